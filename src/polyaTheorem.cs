/*
 * Expands a cycle-index style formula by replacing each variable with a weight expression, then
 * collects the result as integer coefficients over standardized monomial strings. PolyaAnalysis is
 * the entry point. It drops any label before '=' and splits "n/d(...)" with ParseFormula. For each
 * '+' term it looks up the substitution for every factor and expands it with helpers inherited
 * from polynomial. It normalizes monomials with StandardizeTerm, merges the terms, and finally
 * scales every coefficient by n/d. splitTerm handles numbers, fractions and parentheses. Mid,
 * Left, Right, Len and IsCap/IsLow/IsNum are 1-based, ASCII-only string helpers used by splitTerm
 * and StandardizeTerm.
 */
using System;

namespace CombiPorphyrin
{
    /// <summary>
    /// Keeps no fields of its own; the expansion and merging helpers (polynomialMultiple,
    /// polynomialPlus, Simplify, SimplifiedAdd, combinationPlus, combinationMultiple) come from
    /// polynomial.
    /// </summary>
    class polyaTheorem : polynomial
    {
        // Parses the cycle index formula into numerator, denominator, coefficients and terms
        private void ParseFormula(char sep1, string fmul, out int nom, out int denom, out int[] coefs, out string[] terms )
        {
            int termLen;
            string[] tempst;
            int itemp;
            string instring;
            int coef;
            int termDenom;
            string otherString;

            // These defaults are what an empty fmul returns. PolyaAnalysis then fails on the null
            // terms1 and returns false through its catch.
            nom = 1;
            denom = 0;
            coefs = null;
            terms = null;

	        if (fmul.Length == 0) return;

            // Peels off the leading fraction and takes the text inside the first balanced
            // parentheses. For example, "1/24(T1^6+3T1^2*T2^2)" gives nom 1, denom 24 and instring
            // "T1^6+3T1^2*T2^2".
            splitTerm(fmul, out nom, out denom, out instring);

            tempst = instring.Split(sep1);
            termLen = tempst.Length;
            coefs = new int[termLen];
            terms = new string[termLen];

            // Each term's leading integer becomes its coefficient and any per-term denominator is
            // discarded. For example, "3T1^2*T2^2" gives 3 and "T1^2*T2^2", and "T1^6" gives 1 and
            // "T1^6".
            for (itemp = 0;itemp < termLen ;itemp++)
            { 
                string st = tempst[itemp].Trim();
                splitTerm(st, out coef, out termDenom, out otherString);
                coefs[itemp] = coef;
                terms[itemp] = otherString ;
            }
        }

        // Parses a term expression (x represents 1 term)
        private void ParseTermExpression(string termExpression, out int[] coefs, out string[] vars)
        {
            string[] st;
            int len;
            int coef;
            int denom;
            int i;
            string s;
            const char PolySeparNP = '+';

            // For example, "A+2B" gives coefs [1,2] and vars ["A","B"].
            st = termExpression.Split(PolySeparNP);
            len = st.Length;

            coefs = new int[len];
            vars = new string[len];

            for(i = 0;i < len;i++)
            {
                splitTerm(st[i], out coef, out denom, out s);
                coefs[i] = coef;
                vars[i] = s.Trim();
            }
            
        }

        // Polya analysis
        //finalcoefs, finalterms => output
	      public bool PolyaAnalysis(string fmul, string[] termExpressions, out int[] finalcoefs, out string[] finalterms)
	      {
            try
            {
                // Assigned first so every early return false leaves both outputs null.
                finalterms = null;
                finalcoefs = null;
                int indexEqual = fmul.IndexOf('='); //CH = C*H
                if (indexEqual < 0)
                {
                }
                else
                {
                    // Keeps the piece after the first '=', so "CH = 1/2(...)" becomes the bare
                    // formula.
                    fmul = fmul.Split('=')[1];
                }
                int termLen;
                string st;
                int itemp,jtemp;
	            char[] PolySeparC  = {'*'};
	            char[] PolySeparP  = {'^'};

                termLen = termExpressions.Length;
                string[] tempexp1 = new string[termLen];  // T1,T2,...
                string[] tempexp2 = new string[termLen];  // S1,S2,...

                // p counts only non-blank lines, so trailing slots stay null and never match a
                // symbol. A line without '=' throws at tempst[1], and the catch turns that into
                // false.
                int p = 0;
                for (itemp = 0;itemp < termLen;itemp++)
                {
                    st = termExpressions[itemp];

                    if (st.Trim() == "")
                    {
                        continue;
                    }

                    string[] tempst = st.Split('=');
                    tempexp1[p] = tempst[0].Trim();
                    tempexp2[p] = tempst[1].Trim();
                    p = p + 1;
                }

                int nom1;
                int denom1;
                int[] coefs1;
                string[] terms1;
                ParseFormula('+', fmul, out nom1, out denom1, out coefs1, out terms1);

                // Running sum of all terms processed so far, as parallel coefficient and term
                // arrays; null until the first term is added.
                int[] finaltermelimed = null;
                string[] finaltermnaka = null;

                for (itemp = 0;itemp < terms1.Length;itemp++)
                {
                    int k = coefs1[itemp];
                    string term = terms1[itemp];
                    int nPos = term.IndexOf('*');
                    // With no '*', the term is a single factor such as "T2^3"; otherwise it is a
                    // product of factors.
                    if(nPos < 0)
                    {
                        //"(H^2+C^-4)"
                        string[] termelimed = term.Split(PolySeparP); //like H^2  
                        // A factor must contain '^' and an integer exponent. A bare "T1" throws
                        // here, and the analysis returns false.
                        int pow = int.Parse(termelimed[1]);           //power num 
                        string termelimSymbl = termelimed[0].Trim();  //symbol of the term: C,H

                        int imat = -1;
                        for(jtemp = 0;jtemp < termLen;jtemp++)
                        {
                            if(termelimSymbl == tempexp1[jtemp])
                            {
                                imat = jtemp;
                                break;
                            }
                        }
                
                        // A factor symbol missing from the substitution lines makes the whole
                        // analysis fail.
                        if(imat < 0)
                        {
                            return false;
                        }

                        int[] coef1;
                        string[] term2;

                        ParseTermExpression(tempexp2[imat], out coef1, out term2);   

                        // The two inherited helpers return parallel arrays built from the
                        // substituted expression and pow; both are indexed together below.
                        int[] mulcoef = polynomialMultiple(coef1, pow);
                        string[] moveterm = polynomialPlus(term2, pow);

                        //same term
                        int nPoly2 = moveterm.Length;
                        for (jtemp = 0;jtemp < nPoly2;jtemp++)
                        {
                            // Standardizing gives equal monomials equal strings before they are
                            // merged, e.g. "BA" and "AB" both become "A1B1". Here k multiplies
                            // each coefficient before the merge.
                            moveterm[jtemp] = StandardizeTerm(moveterm[jtemp]);
                            mulcoef[jtemp] = k * mulcoef[jtemp];
                        }

                        int[] finalcoef;
                        string[] finalterm;
                        Simplify(mulcoef, moveterm, out finalcoef, out finalterm);

                        // The first term seeds the sum; later terms are merged into it with
                        // SimplifiedAdd.
                        if (finaltermelimed == null)
                        {
                            finaltermelimed = finalcoef;
                            finaltermnaka = finalterm;
                        }
                        else
                        {
                            int[] sumcoefs;
                            string[] sumterms;
                            SimplifiedAdd(finalcoef, finalterm, finaltermelimed, finaltermnaka, out sumcoefs, out sumterms);

                            finaltermelimed = sumcoefs;
                            finaltermnaka = sumterms;
                        }
                    }
                    else
                    {
                        //(?C7D8)
                        string[] termsplit = term.Split(PolySeparC);  //may be 1term- divide by '*'    
                        int numtime = termsplit.Length;

                        int[] mulcoef = null;
                        string[] finaltermnaka2 = null;

                        // Each factor is expanded as in the single-factor case, then multiplied
                        // into the running product mulcoef and finaltermnaka2.
                        for(int stim = 0;stim < numtime;stim++)
                        { 
                            term = termsplit[stim];
                                string[] termelimed = term.Split(PolySeparP);    //like H^2
                                int pow = int.Parse(termelimed[1]);              //power
                                string termelimSymbl = termelimed[0].Trim();     //term symbol, like H

                                int imat = -1;
                                for (jtemp = 0; jtemp < termLen; jtemp++)
                                {
                                    if (termelimSymbl == tempexp1[jtemp])
                                    {
                                        imat = jtemp;
                                        break;
                                    }
                                }
                                if (imat < 0)
                                {
                                    return false;
                                }

                                int[] coef1;
                                string[] term2;
                                ParseTermExpression(tempexp2[imat], out coef1, out term2);

                                int[] mulcoef2 = polynomialMultiple(coef1, pow);
                                string[] moveterm = polynomialPlus(term2, pow);

                                //same term
                                int nPoly = moveterm.Length;
                                for (jtemp = 0; jtemp < nPoly; jtemp++)
                                {
                                    moveterm[jtemp] = StandardizeTerm(moveterm[jtemp]);
                                }

                                int[] finalcoef;
                                string[] finalterm;
                                Simplify(mulcoef2, moveterm, out finalcoef, out finalterm);

                                if (mulcoef == null)
                                {
                                    mulcoef = finalcoef;
                                    finaltermnaka2 = finalterm;
                                }
                                else
                                {
                                    string[] addedterm = combinationPlus(finalterm, finaltermnaka2);
                                    int[] newcoef = combinationMultiple(finalcoef, mulcoef);
                                    int nPoly2 = addedterm.Length;
                                    for (jtemp = 0; jtemp < nPoly2; jtemp++)
                                    {
                                        // Joined monomial strings can repeat letters;
                                        // StandardizeTerm folds them, e.g. "A2A1B1" becomes
                                        // "A3B1".
                                        addedterm[jtemp] = StandardizeTerm(addedterm[jtemp]);
                                    }

                                    int[] fincoef1;
                                    string[] fincoef1term;
                                    Simplify(newcoef, addedterm, out fincoef1, out fincoef1term);

                                    mulcoef = fincoef1;
                                    finaltermnaka2 = fincoef1term;
                                }
                        }

                        // In a product, k is applied once after all factors have been multiplied,
                        // not to each factor.
                        int numm = mulcoef.Length;
                        for (jtemp = 0; jtemp < numm; jtemp++)
                            mulcoef[jtemp] = k * mulcoef[jtemp];

                        if (finaltermelimed == null)
                        {
                            finaltermelimed = mulcoef;
                            finaltermnaka = finaltermnaka2;
                        }
                        else
                        {
                            int[] sumcoefs;
                            string[] sumterms;

                            SimplifiedAdd(mulcoef, finaltermnaka2, finaltermelimed, finaltermnaka, out sumcoefs, out sumterms);
                            finaltermelimed = sumcoefs;
                            finaltermnaka = sumterms;
                        }
                    }
                }

                int numes = finaltermelimed.Length;
                for (itemp = 0;itemp < numes;itemp++)
                    finaltermelimed[itemp] = nom1 * finaltermelimed[itemp] / denom1;// numerator, denominator

                finalcoefs = finaltermelimed;
                finalterms = finaltermnaka;

                return true;
            }
            catch
            {
                // Any parse or index failure along the way ends here with null outputs.
                finalcoefs = null;
                finalterms = null;
                return false;
            }
	      }

        // Is capital letter
        private bool IsCap (string letter)
        {

            bool functionReturnValue;
            int char1;

            char1 = letter[0];
            // Tests only the first character, against ASCII 'A'..'Z' (65–90); an empty string
            // throws.
            if (char1 > 64 && char1 < 91)
                functionReturnValue = true;
            else
                functionReturnValue = false;
            return functionReturnValue;
        }

        // Is lower-case letter
        private bool IsLow (string letter)
        {

            bool functionReturnValue;
            int char1;

            char1 = letter[0];
            // Tests only the first character, against ASCII 'a'..'z' (97–122).
            if (char1 >96 & char1 <123)
                functionReturnValue = true;
            else
                functionReturnValue = false;
            return functionReturnValue;
        }

        // Is digit
        private bool IsNum (string letter)
        {

            bool functionReturnValue;
            int char1;

            functionReturnValue = false;
            char1 = letter[0];
            // Tests only the first character, against ASCII '0'..'9' (48–57).
            if (char1 >47 & char1 <58)
                functionReturnValue = true;
            return functionReturnValue;
        }

        // Substring with 1-based start
        private string Mid (string chem, int istart, int len)
        {
            // Uses a 1-based start, so Mid(s, 1, 1) is the first character; a range past the end
            // throws.
            string result = chem.Substring(istart-1,len);
            return result;
        }

        // Length of string
        private int Len (string coefficient2)
        {
            return coefficient2.Length;
        }
        
        // Left part of string
        private string Left (string tempForm, int len)
        {
            return tempForm.Substring(0, len);
        }

        // Right part of string
        private string Right (string tempForm, int len)
        {
            return tempForm.Substring(tempForm.Length - len, len);
        }

        // Standardizes a term by summing counts of each symbol
        private string StandardizeTerm (string term)
        {
            
            string atom;
            int itemp;
            int[] si;
            int isum;
            string s1;
            string num;
            int i;
            //symbl : Symbol -> array eliminated same kind Symbol )
            const string symbl = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            //number Symbol
            int nSymbol = symbl.Length;
            // One counter per capital letter; a letter's position in symbl is its counter's index.
            si = new int[nSymbol];// 26

            for (i = 0;i < si.Length;i++)
            {
                si[i] = 0;
            }
            
            itemp = 0;
            num = "";
            // A capital letter starts an atom and the digits after it form its count, 1 if there
            // are none. For example, "C2H1C1" adds up to C 3 and H 1, and "C12" counts 12.
            while (itemp < term.Length)
            {
                s1 = Mid(term, itemp + 1, 1);

                // Characters other than capitals and the digits that follow them are stepped over,
                // so a lowercase letter of a symbol such as "Ab" is not counted.
                if (IsCap(s1))
                {
                    atom = Mid(term, itemp + 1, 1);
                    num = "";
                    itemp = itemp + 1;
                    while (itemp < term.Length)
                    {
                        if (IsNum(Mid(term, itemp + 1, 1)))
                        {
                            itemp = itemp + 1;
                            num = num + Mid(term, itemp, 1);
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (num == "")
                        num = "1";

                    int nindex = symbl.IndexOf(atom);
                    si[nindex] = si[nindex] + int.Parse(num);
                }
                else
                    itemp = itemp + 1;
            }//while loop end

            // Rebuilds the term in alphabetical order with every count written out, even 1, and
            // zero counts left out. So "H1C2" becomes "C2H1", and a term with no capitals becomes
            // "".
            string s2 = "";
            int atomSymblNum = 0;
            while (atomSymblNum < nSymbol)
            {
                isum = si[atomSymblNum];
                s1 = Mid(symbl, atomSymblNum + 1, 1);

                if (s1 == "" || isum == 0)
                {
                    
                }
                else
                    s2 = s2 + s1 + isum.ToString();
                atomSymblNum = atomSymblNum + 1;
            }//While loop end
            return s2;

        }

        // Splits a term into numerator, denominator and symbol part
        private void splitTerm (string chem, out int nom, out int denom, out string symbl)
        {
            
            int ntsc;
            string c1;
            int itemp;
            // Works in three phases: a leading integer numerator, an optional "/" followed by a
            // denominator, then the remainder as symbl.
            string s1 = "";              // numerator
            string s2 = "";              // denominator
            nom = 0;
            denom = 0;
            symbl = "";
            itemp = 0;
            // Stops at the first non-digit. A '/' is consumed so the next loop can read the
            // denominator; any other character is left in place.
            while (itemp < chem.Length)
            {
                if (IsNum(Mid(chem, itemp + 1, 1)))
                {
                    itemp = itemp + 1;
                    s1 = s1 + Mid(chem,itemp,1);
                }
                else
                {
                    if (Mid(chem, itemp + 1, 1) == "/")
                    {
                        itemp = itemp + 1;
                        break;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            // Only gains digits right after a consumed '/', because otherwise itemp already sits
            // on a non-digit.
            while (itemp < chem.Length)
            {
                if (IsNum(Mid(chem, itemp + 1, 1)))
                {
                    itemp = itemp + 1;
                    s2 = s2 + Mid(chem, itemp, 1);
                }
                else
                {
                    break;
                }
            }
            // Missing numbers default to 1, so "H^2" gives nom 1 and denom 1.
            if (s1 == "")
                s1 = "1";
            if (s2 == "")
                s2 = "1";

            nom = int.Parse(s1);
            denom = int.Parse(s2);
            // Turns itemp into the 1-based position of the first character after the numbers, as
            // Mid expects.
            itemp = itemp + 1;
            // Runs at most once because both branches return. With nothing left after the numbers,
            // as in "2/3", symbl stays "".
            while (!(itemp > chem.Length))
            {
                // With a leading '(', only the text up to the matching ')' is kept, with nesting
                // tracked by ntsc. Anything after it is ignored, and an unmatched '(' leaves symbl
                // "".
                if (Mid(chem, itemp, 1) == "(")
                {
                    ntsc = 1;
                    int j = 1;

                    while (!(itemp + j > chem.Length))
                    {
                        c1 = Mid(chem, itemp + j, 1);

                        switch (c1)
                        {
                            case "(":     //"(" ntsc up
                                ntsc = ntsc + 1;
                                break;

                            case ")":     //")" ntsc down
                                ntsc = ntsc - 1;
                                break;
                        }//switch end;
                        if (ntsc == 0)
                        {
                            break;
                        }
                        j = j + 1;

                    }//while end
                    if (ntsc != 0)
                        return;
                    
                    symbl = Mid(chem, itemp + 1, j - 1);
                    return;
                }
                else
                {
                    // Otherwise the rest of the string is kept, so "3T1^2" gives nom 3, denom 1
                    // and symbl "T1^2".
                    symbl = Mid(chem, itemp, chem.Length - itemp + 1);
                    return;
                }
            }
        }

    }//class PolyaTheory End
}//namespace CombiPorphyrin  End
