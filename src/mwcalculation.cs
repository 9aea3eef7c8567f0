/*
 * Loads a comma-separated table of element symbols, masses and isotope pairs, then reads chemical
 * formula text against it to give a molecular weight, per-element atom counts, a rewritten formula
 * or an isotope peak list. The table rows fill three parallel lists that share one index. The
 * count arrays from FindFormulaExpression use that same index, so GetSimplifiedFormula and
 * calculateIsotopDistribution can map counts back to symbols and isotope patterns. CaculateMW and
 * FindFormulaExpression walk the text with the same 1-based scanner built on Mid, IsCap, IsLow and
 * IsNum, recursing into brackets and multiplying by the number that follows them. The isotope path
 * raises each element's pattern to its atom count with polynomialTheoren, then merges the
 * per-element results with the base class's combination.
 */
using System;
using System.Linq;

namespace CombiPorphyrin
{
	/// <summary>
	/// Summary description for mwcalcul.
	/// </summary>
    class mwcalculation : polynomial
    {
        /// <summary>
        /// Sentinel returned by CaculateMW and GetAMU. Callers test for it with a less-than-zero
        /// check rather than equality, so a negative mass read from the table is also treated as
        /// failure.
        /// </summary>
        public const int ERROR = -9999;
        public int[] coeffiecients;

        /// <summary>
        /// symbols, mass and isotoplist gain one entry each per table row, in file order, so an
        /// index found in symbols addresses the same row in the other two lists.
        /// </summary>
        private System.Collections.ArrayList symbols = new System.Collections.ArrayList();
        private System.Collections.ArrayList mass = new System.Collections.ArrayList();
        private System.Collections.ArrayList isotoplist = new System.Collections.ArrayList();
        /// <summary>
        /// Number of table rows loaded. It sizes every count array from FindFormulaExpression, and
        /// 0 marks a missing or unreadable table.
        /// </summary>
        private int iLen;
        private string filename;

        /// <summary>
        /// Loads the table at once. A bad path does not throw; it leaves iLen at 0, so every
        /// table-based call on this instance then fails.
        /// </summary>
        public mwcalculation(string name)
        {
            filename = name;
            symbols.Clear();
            mass.Clear();
            isotoplist.Clear();

            LoadLookUpTable();
        }

        /// <summary>
        /// No table is loaded here, so iLen stays 0. FindFormulaExpression returns null and
        /// CaculateMW returns ERROR for any formula. GetFormula, parseFormula and the text helpers
        /// do not use the table.
        /// </summary>
        public mwcalculation()
        {
            filename = "";
            symbols.Clear();
            mass.Clear();
            isotoplist.Clear();
        }

        /// <summary>
        /// Expects one row per element: symbol, mass, then isotope fields. The three lists are
        /// appended to, not replaced, so the table is read once per instance.
        /// </summary>
        private void LoadLookUpTable()
        {
            System.IO.StreamReader myFile = null;
            try
            {
                myFile = System.IO.File.OpenText(filename);

                string str = null;
                // The first line is read and dropped as a header; a table without a header loses
                // its first element.
                str = myFile.ReadLine();
                int i = 0;
                while ((str = myFile.ReadLine()) != null)
                {
                    // Trimming first keeps leading or trailing whitespace out of the symbol and
                    // the last isotope field. Spaces after commas are not removed, so " H" would
                    // not match "H".
                    str = str.Trim();
                    string[] tokens = str.Split(',');
                    // A blank or one-field row is passed over.
                    if (tokens.Length < 2)
                        continue;
                    symbols.Add(tokens[0]);
                    mass.Add(tokens[1]);
                    int k = str.IndexOf(',');
                    // The isotope text is everything after the first comma, so it begins with the
                    // mass field. For the row "Ab,10,10,90,11,10" the mass is "10" and the isotope
                    // text is "10,10,90,11,10". GetIsotopDistribution pairs these fields from the
                    // start.
                    string isotop = str.Substring(k + 1, str.Length - (k + 1));
                    isotoplist.Add(isotop);
                    i++;
                }

                // i counts only rows that were added, so skipped short rows do not take up a slot.
                coeffiecients = new int[i];
                iLen = i;
            }
            catch
            {
                // Any exception, from opening or from reading, lands here. Rows added before the
                // failure stay in the three lists even though iLen is reset.
                if (myFile != null)
                    myFile.Close();

                // If the file cannot be opened, iLen stays 0. FindFormulaExpression then returns
                // null for every formula.
                iLen = 0;
                return;
            }
            myFile.Close();

        }

        /// <summary>
        /// Sums table mass times count for each element. A bracketed group recurses, and its total
        /// is multiplied by the number after it. A count may be whole ("H2"), decimal ("H1.5") or a
        /// fraction: "H1/2" gives 0.5, and "H/2" also gives 0.5 because a missing numerator counts
        /// as 1.
        /// </summary>
        public double CaculateMW(string chemicalSpecies)
        {
            string tempSpecies;
            tempSpecies = StandardizeChemicalFormula(chemicalSpecies);

            // A formula made only of removed characters, such as " - ", is empty after
            // standardizing and fails here.
            if (tempSpecies.Length ==0)
                return ERROR;

            int i, j;
            int numrBrace;
            double coefficient1;
            string coefficient, fraction, divchar;
            double mw;
            double mwi;
            string tc, tn;

            mw = 0;
            //
            // Main loop
            //
            for (i = 1; i <= tempSpecies.Length; i++)
            {
                tc = Mid(tempSpecies, i, 1);
                if (IsCap(tc))
                {
                    //
                    // Found new element
                    //
                    // 
                    // Get symbol string
                    //
                    tn = Mid(tempSpecies, i, 1);
                    // The i < Length guard keeps Mid(i + 1) inside the string. The same guard is
                    // used in every look-ahead loop below.
                    while (i < tempSpecies.Length)
                    {
                        if (IsLow(Mid(tempSpecies, i + 1, 1)))
                        {
                            i = i + 1;
                            tn = tn + Mid(tempSpecies, i, 1);
                        }
                        else
                        {
                            break;
                        }
                    }

                    // The symbol match is exact and case-sensitive. An unknown symbol such as "Xx"
                    // gets ERROR back from GetAMU.
                    mwi = GetAMU(tn);
                    if (mwi < 0)
                        return ERROR;

                    coefficient1 = 1;
                    coefficient = "";
                    fraction = "";
                    divchar = "";

                    // 
                    // Get coefficient string if any
                    //
                    while (i < tempSpecies.Length)
                    {
                        // Reads digits until the first non-digit. A "." or "/" right after the
                        // digits is consumed and ends this loop, so the next loop reads the digits
                        // after it.
                        if (IsNum(Mid(tempSpecies, i + 1, 1)))
                        {
                            i = i + 1;
                            coefficient = coefficient + Mid(tempSpecies, i, 1);
                        }
                        else
                        {
                            if (Mid(tempSpecies,i+1,1) == ".")
                            {
                                divchar = ".";
                                i = i + 1;
                                break;
                            }
                            else if (Mid(tempSpecies, i + 1, 1) == "/")
                            {
                                divchar = "/";
                                i = i + 1;
                                break;
                            }
                            break;
                        }
                    }

                    //
                    // Get decimal coefficient string if any
                    //
                    while (i < tempSpecies.Length)
                    {
                        // Only gathers digits after a "." or "/". Without one, the previous loop
                        // already stopped at a non-digit, so this loop exits at once.
                        if (IsNum(Mid(tempSpecies, i + 1, 1)))
                        {
                            i = i + 1;
                            fraction = fraction + Mid(tempSpecies, i, 1);
                        }
                        else
                        {
                            break;
                        }
                    }
                    // 
                    // Get atom coefficient
                    //
                    if (coefficient == "")
                        coefficient = "1";
                    // For example, "C12" gives 12, "C2.5" gives 2.5, "C3/2" gives 1.5 and "C"
                    // gives 1. Int32.Parse throws OverflowException for digit runs beyond the int
                    // range, and nothing here catches it.
                    switch (divchar)
                    {
                        case "":
                            coefficient1 = Int32.Parse(coefficient);
                            break;
                        case ".":
                            coefficient1 = Double.Parse(coefficient + divchar + fraction);
                            break;
                        case "/":
                            if (fraction.Length > 0 && Double.Parse(fraction) > 0)
                                coefficient1 = Int32.Parse(coefficient) / Double.Parse(fraction);
                            else
                                return ERROR;
                            break;
                    }

                    // With table masses H = 1.008 and O = 15.999, "H2O" adds 2 × 1.008 and then 1
                    // × 15.999, giving 18.015.
                    mw = mw + mwi * coefficient1;
                }
                else if (Mid(tempSpecies, i, 1) == "(")
                {
                    //
                    // Get the complete expression in the parenthesis
                    //

                    numrBrace = 1;
                    // Scans forward for the matching ")", counting nested brackets. For "(OH)2"
                    // with i = 1, the scan stops at j = 3, on the ")" at position 4.
                    for (j = 1; j <= (tempSpecies.Length - i); j++)
                    {
                        switch (Mid(tempSpecies, i + j, 1))
                        {
                            case "(":
                                numrBrace++;
                                break;
                            case ")":
                                numrBrace--;
                                break;
                        }
                        if (numrBrace == 0)
                        {
                            break;
                        }
                    }
                    // The end of the string was reached with brackets still open, as in "(OH".
                    if (numrBrace != 0)
                        return ERROR;

                    // 
                    // Recure this function
                    mwi = CaculateMW(Mid(tempSpecies, i + 1, j - 1));
                    // An empty group "()" recurses on an empty string and fails too.
                    if (mwi < 0)
                        return ERROR;

                    // Moves i onto the closing bracket, so the count after it is read next. In
                    // "(OH)2", i becomes 4 and the "2" at position 5 is the group count.
                    i = i + j;

                    coefficient1 = 1;
                    coefficient = "";
                    fraction = "";
                    divchar = "";

                    // 
                    // Get coefficient
                    //
                    while (i < tempSpecies.Length)
                    {
                        if (IsNum(Mid(tempSpecies, i + 1, 1)))
                        {
                            i = i + 1;
                            coefficient = coefficient + Mid(tempSpecies, i, 1);
                        }
                        else
                        {
                            if (Mid(tempSpecies, i + 1, 1) == ".")
                            {
                                divchar = ".";
                                i = i + 1;
                                break;
                            }
                            else if (Mid(tempSpecies, i + 1, 1) == "/")
                            {
                                divchar = "/";
                                i = i + 1;
                                break;
                            }
                            break;
                        }
                    }

                    while (i < tempSpecies.Length)
                    {
                        if (IsNum(Mid(tempSpecies, i + 1, 1)))
                        {
                            i = i + 1;
                            fraction = fraction + Mid(tempSpecies, i, 1);
                        }
                        else
                        {
                            break;
                        }
                    }
                    //
                    // Get number
                    //
                    if (coefficient == "")
                        coefficient = "1";
                    switch (divchar)
                    {
                        case "":
                            coefficient1 = Int32.Parse(coefficient);
                            break;
                        case ".":
                            coefficient1 = Double.Parse(coefficient + divchar + fraction);
                            break;
                        case "/":
                            if (fraction.Length > 0 && Double.Parse(fraction) > 0)
                                coefficient1 = Int32.Parse(coefficient) / Double.Parse(fraction);
                            else
                                return ERROR;
                            break;
                    }

                    // The group's total mass is scaled like a single element. With the masses
                    // above, "(OH)2" gives 2 × 17.007 = 34.014.
                    mw = mw + mwi * coefficient1;
                }
                else
                {
                    // Anything else at the start of a token fails the whole formula, for example a
                    // leading digit in "2H2O", a stray ")", a lowercase letter or a "+".
                    return ERROR;
                }
            }

            return mw;
        }

        /// <summary>
        /// Writes counts in lookup-table order, not in the order of the input. Every count is
        /// written, even 1; zero counts are skipped. With the table order C, H, the input "H6C2"
        /// becomes "C2H6". FindFormulaExpression returns null on failure, and the result is then
        /// empty.
        /// </summary>
        public string GetSimplifiedFormula(string chemicalSpecies)
        {
            int[] coeffs = FindFormulaExpression(chemicalSpecies);
            string newFormula = "";
            if (coeffs == null)
                return newFormula;

            int length = coeffs.Length;
            int i = 0;
            while (i < length)
            {
                int temp = coeffs[i];
                string temp1 = GetSymbol(i);
                if (temp1 == "" || temp ==0)
                {
                    i = i + 1;
                    continue;
                }
                    newFormula = newFormula + temp1 + temp;
                i = i + 1;
            }

            return newFormula;
        }

        /// <summary>
        /// Returns atom counts indexed like the lookup table rows, with parentheses multiplied out.
        /// For example, "(CH3)2" adds 2 to C and 6 to H. It returns null when the formula is empty,
        /// no table is loaded, a symbol is unknown, a bracket is unbalanced, or a "/" has a zero
        /// or missing denominator.
        /// </summary>
        protected int[] FindFormulaExpression(string chemicalSpecies)
        {
            // Walks the text the same way as CaculateMW, but adds counts into a per-row array
            // instead of summing masses.
            string tempSpecies = StandardizeChemicalFormula(chemicalSpecies);
            if (tempSpecies.Length == 0 || iLen == 0)
                return null;

            // Starts at zero for every table row; rows not named in the formula stay 0.
            int[] tempSmblMt = new int[iLen];

            int i, j;
            int numrBrace;
            int[]  mwi ;
            double coefficient1;
            string coefficient, fraction, element, divchar;
            string tc;
            int elementIdx=0;

            //
            // Main loop
            //
            for (i = 1; i <= tempSpecies.Length; i++)
            {
                tc = Mid(tempSpecies, i, 1);
                if (IsCap(tc))
                {
                    //
                    // Found new element
                    //

                    // 
                    // Get element string
                    //
                    element = Mid(tempSpecies, i, 1);
                    while (i < tempSpecies.Length)
                    {
                        if (IsLow(Mid(tempSpecies, i + 1, 1)))
                        {
                            i = i + 1;
                            element = element + Mid(tempSpecies, i, 1);
                        }
                        else
                        {
                            break;
                        }
                    }

                    // Takes the first table row with this exact symbol. If the table holds the
                    // symbol twice, the later row never receives counts.
                    elementIdx = GetAMUIndex(element);

                    if (elementIdx < 0)
                        return null;


                    coefficient1 = 1;
                    coefficient = "";
                    fraction = "";
                    divchar = "";
             
                    // 
                    // Get coefficient string if any
                    //
                    while (i < tempSpecies.Length)
                    {
                        if (IsNum(Mid(tempSpecies, i + 1, 1)))
                        {
                            i = i + 1;
                            coefficient = coefficient + Mid(tempSpecies, i, 1);
                        }
                        else
                        {
                            if (Mid(tempSpecies, i + 1, 1) == ".")
                            {
                                divchar = ".";
                                i = i + 1;
                                break;
                            }
                            else if (Mid(tempSpecies, i + 1, 1) == "/")
                            {
                                divchar = "/";
                                i = i + 1;
                                break;
                            }
                            break;
                        }
                    }
                    //
                    // Get decimal coefficient string if any
                    //
                    while (i < tempSpecies.Length)
                    {
                        if (IsNum(Mid(tempSpecies, i + 1, 1)))
                        {
                            i = i + 1;
                            fraction = fraction + Mid(tempSpecies, i, 1);
                        }
                        else
                        {
                            break;
                        }
                    }
                    // 
                    // Get atom coefficient
                    //
                    if (coefficient == "")
                        coefficient = "1";
                    switch (divchar)
                    {
                        case "":
                            coefficient1 = Int32.Parse(coefficient);
                            break;
                        case ".":
                            coefficient1 = Double.Parse(coefficient + divchar + fraction);
                            break;
                        case "/":
                            if (fraction.Length > 0 && Double.Parse(fraction) > 0)
                                coefficient1 = Int32.Parse(coefficient) / Double.Parse(fraction);
                            else
                                return null;
                            break;
                    }

                    // The cast cuts toward zero, so "H1.5" adds 1 and "H1/2" adds 0. Fractional
                    // counts that CaculateMW weighs exactly are whole atoms here. A repeated
                    // element adds up: "CH3CH3" gives C 2 and H 6.
                    tempSmblMt[elementIdx] = tempSmblMt[elementIdx] + (int) coefficient1;
                }
                else if (Mid(tempSpecies, i, 1) == "(")
                {
                    //
                    // Get the complete expression in the parenthesis
                    //

                    numrBrace = 1;
                    // Same bracket scan as in CaculateMW; j ends as the offset of the matching
                    // ")".
                    for (j = 1; j <= (tempSpecies.Length - i); j++)
                    {
                        switch (Mid(tempSpecies, i + j, 1))
                        {
                            case "(":
                                numrBrace++;
                                break;
                            case ")":
                                numrBrace--;
                                break;
                        }
                        if (numrBrace == 0)
                        {
                            break;
                        }
                    }

                    if (numrBrace != 0)
                        return null;


                    // 
                    // Recure this function
                    mwi = FindFormulaExpression(Mid(tempSpecies, i + 1, j - 1));

                    // A null from the recursion covers an unknown symbol, an empty group or a bad
                    // count inside the brackets.
                    if (mwi == null || mwi.Length < 1)
                        return null;

                    i = i + j;

                    coefficient1 = 1;
                    coefficient = "";
                    fraction = "";
                    divchar = "";

                    // 
                    // Get coefficient
                    //
                    while (i < tempSpecies.Length)
                    {
                        if (IsNum(Mid(tempSpecies, i + 1, 1)))
                        {
                            i = i + 1;
                            coefficient = coefficient + Mid(tempSpecies, i, 1);
                        }
                        else
                        {
                            if (Mid(tempSpecies, i + 1, 1) == ".")
                            {
                                divchar = ".";
                                i = i + 1;
                                break;
                            }
                            else if (Mid(tempSpecies, i + 1, 1) == "/")
                            {
                                divchar = "/";
                                i = i + 1;
                                break;
                            }
                            break;
                        }
                    }

                    while (i < tempSpecies.Length)
                    {
                        if (IsNum(Mid(tempSpecies, i + 1, 1)))
                        {
                            i = i + 1;
                            fraction = fraction + Mid(tempSpecies, i, 1);
                        }
                        else
                        {
                            break;
                        }
                    }
                    //
                    // Get number
                    //
                    if (coefficient == "")
                        coefficient = "1";
                    switch (divchar)
                    {
                        case "":
                            coefficient1 = Int32.Parse(coefficient);
                            break;
                        case ".":
                            coefficient1 = Double.Parse(coefficient + divchar + fraction);
                            break;
                        case "/":
                            if (fraction.Length > 0 && Double.Parse(fraction) > 0)
                                coefficient1 = Int32.Parse(coefficient) / Double.Parse(fraction);
                            else
                                return null;
                            break;
                    }

                    // Multiplies every inner count by the truncated group count. For "(CH3)2" the
                    // inner array has C 1 and H 3, which adds C 2 and H 6. For "(CH3)/2" the
                    // factor truncates to 0, and the group adds nothing.
                    for(int j1 =0;j1<iLen;j1++)
                        tempSmblMt[j1] = tempSmblMt[j1] + mwi[j1] * (int)coefficient1;
                }
                else
                {
                    return null;
                }
            }

            return tempSmblMt;
        }

        /// <summary>
        /// Removes spaces, apostrophes, carets and hyphens, and turns square, angle and curly
        /// brackets into round ones. For example, "{Cu(NH3)4}" becomes "(Cu(NH3)4)". Other
        /// characters, such as "+", are kept and make the parsers fail.
        /// </summary>
        private string StandardizeChemicalFormula(string formula)
        {
            string tempFormula = formula;

            tempFormula = tempFormula.Replace(" ", "");
            tempFormula = tempFormula.Replace("'", "");
            tempFormula = tempFormula.Replace("^", "");
            tempFormula = tempFormula.Replace("-", "");
            tempFormula = tempFormula.Replace("[", "(");
            tempFormula = tempFormula.Replace("<", "(");
            tempFormula = tempFormula.Replace("{", "(");
            tempFormula = tempFormula.Replace("]", ")");
            tempFormula = tempFormula.Replace(">", ")");
            tempFormula = tempFormula.Replace("}", ")");

            return tempFormula;
        }

        /// <summary>
        /// Returns an empty string for an index past the loaded rows; GetSimplifiedFormula skips
        /// those slots.
        /// </summary>
        private string GetSymbol(int idx)
        {
            if (idx >= symbols.Count)
                return "";

            return symbols[idx].ToString();
        }

        /// <summary>
        /// Parses the stored mass text on each call, so a row whose mass field is not a number
        /// throws here, not at load time.
        /// </summary>
        private double GetAMU(string Element)
        {
            double amu = ERROR;
            int idx = symbols.IndexOf(Element);

            if (idx >= 0)
            {
                String strtemp = mass[idx].ToString();
                amu = System.Double.Parse(strtemp);
            }
            return amu;
        }

        /// <summary>
        /// Returns -1 when the symbol is absent; FindFormulaExpression turns that into a null
        /// result.
        /// </summary>
        private int GetAMUIndex(string Element)
        {
            return symbols.IndexOf(Element);
        }

        /// <summary>
        /// Counts building-block letters over all library members, which are separated by "-". For
        /// example, "AB-AC" with the default set gives "A2B1C1". An fmlType
        /// of 200 counts only G, H and W, 201 counts A to Z, and any other value counts A, B and C.
        /// Letters outside the chosen set are ignored.
        /// </summary>
        public static string GetFormula(string pyrSet, int fmlType)
        {
            string newFormula = "";

            // The default set. The loop counts single characters only, so multi-letter tokens are
            // tallied letter by letter.
            string smbls = "ABC";

            if (fmlType == 200)
            {
                smbls = "GHW";
            }
            else if (fmlType == 201)
            {
                smbls = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            }
            int length = smbls.Length;
            int[] tempSmblMt = new int[length];
            tempSmblMt.Initialize();

            // Splitting on "-" only separates members. All letters go into one tally, so each
            // count is a total over the whole set.
            string[] pyrArray = pyrSet.Split('-');
            int numbOfm = pyrArray.Length;
            int j = 0;
            while (j < numbOfm)
            {
                string smbltm = pyrArray[j];
                int tempLen = smbltm.Length;
                int i = 0;
                while (i < tempLen)
                {
                    string tempString = smbltm.Substring(i, 1);
                    int idx = smbls.IndexOf(tempString);
                    if (idx >= 0)
                        tempSmblMt[idx] = tempSmblMt[idx] + 1;

                    i = i + 1;
                }
                j = j + 1;
            }

            // Output follows the order of smbls, not the order of the input. Letters with a count
            // of zero are left out.
            j = 0;
            while (j < length)
            {
                int n = tempSmblMt[j];
                if (n > 0)
                    newFormula = newFormula + smbls.Substring(j, 1) + n;
                j = j + 1;
            }

            return newFormula;
        }

        /// <summary>
        /// This is a flat parse with no brackets or fractions; characters that are not capital
        /// letters are stepped over. Each count is stored at the position where the symbol text is
        /// found inside elemList; a symbol not found there gives false. smblidx is always replaced
        /// with a new zeroed array of length elemList.Length.
        /// </summary>
        public bool parseFormula(string fml, string elemList, ref int[] smblidx)
        {

            string species = fml;

            // An empty formula returns before smblidx is replaced, so the caller's array is left
            // as it was passed.
            if (species.Length == 0)
                return false;


            int i;
            int length = elemList.Length;
            // From here on, smblidx holds a fresh zeroed array. A later false return leaves it
            // partly filled.
            smblidx = new int[length];
            for (i = 0; i < length; i++)
                smblidx[i] = 0;

            string element;
            string coefficient;
            
            i = 1;
            while (i <= species.Length)
            {
                string tc = Mid(species, i, 1);
                if (IsCap(tc))
                {
                    //
                    // Found new element
                    //

                    // 
                    // Get element string
                    //
                    element = Mid(species, i, 1);
                    while (i < species.Length)
                    {
                        if (IsLow(Mid(species, i + 1, 1)))
                        {
                            i = i + 1;
                            element = element + Mid(species, i, 1);
                        }
                        else
                        {
                            break;
                        }
                    }

                    // This is a substring search in elemList, so the index is a character
                    // position. For elemList "CHNO", "C2H6O" gives counts 2, 6, 0 and 1. A
                    // two-letter symbol's count goes at the position of its first letter.
                    int smblidx1 = elemList.IndexOf(element);
                    if (smblidx1 < 0)
                        return false;

                    // 
                    // Get coefficient
                    //
                    coefficient = "";
                    // Only digits are read as a count. In "(CH3)2" the brackets and the "2" after
                    // ")" are stepped over by the outer loop, giving C 1 and H 3.
                    while (i < species.Length)
                    {
                        if (IsNum(Mid(species, i + 1, 1)))
                        {
                            i = i + 1;
                            coefficient = coefficient + Mid(species, i, 1);
                        }
                        else
                        {
                            break;
                        }
                    }
                    int n;
                    if (coefficient == "")
                        n = 1;
                    else
                        n = Int32.Parse(coefficient);

                    smblidx[smblidx1] = smblidx[smblidx1] + n;

                }
                // Moves past the last character consumed, or past a character that does not start
                // an element.
                i = i + 1;
            }

            return true;
        }

        /// <summary>
        /// True only for ASCII 'A' to 'Z' (codes 65 to 90). Only the first character is tested, and
        /// an empty string throws IndexOutOfRangeException.
        /// </summary>
        public bool IsCap(string letter)
        {
            bool returnValue;
            int charChar = letter[0];
            if ((charChar > 64) && (charChar < 91))
                returnValue = true;
            else
                returnValue = false;

            return returnValue;
        }

        /// <summary>
        /// True only for ASCII 'a' to 'z' (codes 97 to 122). Accented letters are not counted as
        /// lowercase.
        /// </summary>
        public bool IsLow(string letter)
        {
            
            bool returnValue;
            int charChar = letter[0];

            if ((charChar > 96) & (charChar < 123))
                returnValue = true;
            else
                returnValue = false;

            return returnValue;
        }

        /// <summary>
        /// True only for ASCII '0' to '9' (codes 48 to 57). Signs and decimal points are handled by
        /// the scanners themselves.
        /// </summary>
        public static bool IsNum(string letter)
        {
            bool returnValue = false;
            int charChar = letter[0];

            if (charChar > 47 & charChar < 58)
                returnValue = true;

            return returnValue;
        }

        /// <summary>
        /// 1-based: Mid(s, 1, 1) is the first character. Substring throws past the end of the
        /// string, which is why every scanner checks i &lt; Length before looking at i + 1.
        /// </summary>
        public string Mid(string chem, int istart, int len)
        {
            string tempForm = chem.Substring(istart-1,len);
            return tempForm;
        }

        public int Len(string coefficient2)
        {
            return coefficient2.Length;
        }
        public string Left(string tempForm, int len)
        {
            return tempForm.Substring(0, len);
        }

        public string Right(string tempForm, int len)
        {
            // Returns the last len characters; len larger than the string length throws.
            return tempForm.Substring(tempForm.Length - len, len);
        }

        /// <summary>
        /// Converts each boxed number to text and parses it back to a double; the list's entries
        /// must all be numeric.
        /// </summary>
        private double[] GetArray(System.Collections.ArrayList list)
        {
            int length = list.Count;
            double[] rtArray = new double[length];

            for (int i = 0; i < length; i++)
                rtArray[i] = System.Double.Parse(list[i].ToString());

            return rtArray;
        }

        /// <summary>
        /// Splits the row's isotope text into mass and abundance pairs. The text starts with the
        /// table's mass field, so that field is read as the first isotope mass. Returns false with
        /// null arrays for an index past the loaded rows.
        /// </summary>
        private bool GetIsotopDistribution(int idx, out double[] mass, out double[] abund)
        {
            if ( idx >= isotoplist.Count)
            {
                mass = null;
                abund = null;
                return false;
            }

            string tmp = isotoplist[idx].ToString();
            string[] tmpArray = tmp.Split(',');
            int length = tmpArray.Length;
            int last;

            last = 0;
            // Stops at the first blank field, so trailing empty cells in a CSV row are not read as
            // pairs.
            for (int i = 0; i < length; i++)
            {
                string tmp1 = tmpArray[i];
                if (tmp1.Trim() == "")
                {
                    break;
                }
                last++;
            }
            length = last;

            // Fields are taken two at a time, so "12,98.9,13,1.1" gives masses 12 and 13.
            mass = new double[length / 2];
            abund = new double[length / 2];

            int j = 0;
            for (int i = 0; i < length; i = i + 2)
            {
                mass[j] = System.Double.Parse(tmpArray[i]);
                // The table holds percentages; 98.9 becomes 0.989.
                abund[j] = double.Parse(tmpArray[i + 1]) / 100;
                j++;
            }

            return true;
        }

        /// <summary>
        /// Reads the atom counts, builds each present element's pattern raised to its count, then
        /// folds those patterns together one by one. Elements are handled in table-row order.
        /// </summary>
        public void calculateIsotopDistribution(string chemicalSpecies, int resolution, double abundcut, out double[] outmass, out double[] outabund)
        {
            // A formula that can't be read, or has no atoms, gives no peaks.
            outmass = new double[0];
            outabund = new double[0];
            int[] coeffs = FindFormulaExpression(chemicalSpecies);
            if (coeffs == null)
                return;
            int length = coeffs.Length;


            int length1 = 0;
            int i = 0;
            int num;

            // The first pass only counts elements with a non-zero count, so the per-element lists
            // can be sized exactly.
            while (i < length)
            {
                num = coeffs[i];
                if (num == 0)
                {
                    i = i + 1;
                    continue;
                }
                length1++;
                i = i + 1;
            }

            System.Collections.ArrayList[] tempMass = new System.Collections.ArrayList[length1];
            System.Collections.ArrayList[] tempAbdc = new System.Collections.ArrayList[length1];

            length1 = 0;
            i = 0;
            while (i < length)
            {
                num = coeffs[i];
                if (num == 0)
                {
                    i = i + 1;
                    continue;
                }

                tempMass[length1] = new System.Collections.ArrayList();
                tempAbdc[length1] = new System.Collections.ArrayList();

                // GetIsotopDistribution
                double[] mass = null;
                double[] abund = null;
                // i is the table row index, which matches isotoplist because the count array
                // shares that index. The return value is not checked.
                GetIsotopDistribution(i, out mass, out abund);

                // polynomialTheoren
                double[] massOut = null;
                double[] abundOut = null;
                // Raises the single-atom pattern to the atom count; for C 2 the pattern is
                // combined with itself once. The caller's resolution and abundcut apply at each
                // step.
                polynomialTheoren(mass, abund, num, out massOut, out abundOut,resolution,abundcut);

                int length2 = massOut.Length;
                for (int j = 0; j < length2; j++)
                {
                    tempMass[length1].Add(massOut[j]);
                    tempAbdc[length1].Add(abundOut[j]);

                }

                length1++;
                i = i + 1;
            }

            // Equals the number of elements with a non-zero count. It is 0 for formulas such as
            // "C0" or "H1/2", whose counts truncate to zero, and then the empty arrays set at the
            // start are returned.
            length = tempMass.Count(); 
            if (length == 0)
                return;
            double[] massArray = GetArray(tempMass[0]);
            double[] abundArray = GetArray(tempAbdc[0]);

            for (i = 1; i < length; i++)
            {
                //
                // Combination
                //
                double[] massA = GetArray(tempMass[i]);
                double[] abundA = GetArray(tempAbdc[i]);

                double[] massD = null;
                double[] abundD = null;
                // Folds the next element into the running pattern. Here the resolution is fixed at
                // 10000 rather than taken from the resolution argument; abundcut is passed
                // through.
                combination(massArray, abundArray, massA, abundA, out massD, out abundD,10000,abundcut);
                massArray = massD;
                abundArray = abundD;

            }

            outmass = massArray;
            outabund = abundArray;

        }

        /// <summary>
        /// Applies the element's isotope pattern npower times. When npower is 1 or less, the input
        /// arrays are returned unchanged. A negative resolution keeps every combined peak, with no
        /// binning and no cut.
        /// </summary>
        public void polynomialTheoren(double[] a, double[] b, int npower, out double[] a1, out double[] b1, int resolution, double abundcut)
        {
            a1 = a;
            b1 = b;

            // Runs npower - 1 times, each time combining the running result with the single-atom
            // pattern a/b. Binning and the cut happen at every step, so peaks dropped early never
            // reach later steps.
            for (int i = 1; i < npower; i++)
            {
                // tempA and tempB are handled as parallel arrays; tempB is indexed with the same j
                // over tempA's length.
                double[] tempA = combinationPlus(a1, a);
                double[] tempB = combinationMultiple(b1, b);

                if (resolution < 0)
                {
                    a1 = tempA;
                    b1 = tempB;
                }
                else
                {
                    int length = tempA.Length;

                    // Convert to the given resolution
                    long []temp = new long[length];
                    // Each mass becomes an integer key by scaling and truncating. With resolution
                    // 100, 24.003 and 24.0099 both give 2400 and merge, while 24.011 gives 2401. A
                    // resolution of 0 makes every key 0, so all peaks merge into the first.
                    for (int j = 0; j < length; j++)
                        temp[j] = (long)(tempA[j] * resolution);

                    int k = 0;
                    // Each entry takes in the abundance of every later entry with the same key and
                    // keeps its own mass. The merged-away entries are marked, and k counts every
                    // removal.
                    for (int j = 0; j < length-1; j++)
                    {
                        long temp1 = temp[j];
                        if ( temp1 < 0 )
                            continue;
                        
                        for (int n = j + 1; n < length; n++)
                        {
                            long temp2 = temp[n];
                            if (temp2 < 0)
                                continue;

                            if (temp1 == temp2)
                            {
                                tempB[j] = tempB[j] + tempB[n];
                                // -100 marks a removed entry. Real keys are non-negative as long
                                // as masses and resolution are non-negative.
                                temp[n] = -100;
                                k++;
                            }
                        }
                    }

                    // The cut runs after merging, so it compares summed abundances. A small peak
                    // that merged into a larger one survives inside it.
                    for (int j = 0; j < length; j++)
                    {
                        long temp1 = temp[j];
                        if ( temp1 < 0 )
                            continue;
                        if (tempB[j] < abundcut)
                        {
                            temp[j] = -100;
                            k++;
                        }
                    }

                    // When every entry is removed, the size is forced to 1. Nothing is copied, so
                    // the result is one peak with mass 0 and abundance 0.
                    int idx = length - k;
                    if (idx == 0)
                        idx = 1;
                    
                    double []tempResA = new double[idx];
                    double[] tempResB = new double[idx];

                    idx = 0;
                    // Copies the surviving entries in their original order.
                    for (int j = 0; j < length; j++)
                    {
                        long temp1 = temp[j];
                        if ( temp1 < 0 )
                            continue;

                        tempResA[idx] = tempA[j];
                        tempResB[idx] = tempB[j];
                        idx++;
                    }

                    a1 = tempResA;
                    b1 = tempResB;
                }
            }

        }


    }
}
