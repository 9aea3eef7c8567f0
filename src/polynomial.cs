/*
 * Expands products of term lists the way polynomials are multiplied out: every term of one list is
 * paired with every term of the other, with positions added (masses or formula strings) and
 * weights multiplied. Both results use the same outer-then-inner order, so entry k of each belongs
 * together. Raising to a power repeats this pairing, and the double-based combination then merges
 * entries whose masses match at a given resolution and drops small weights. The int/string
 * overloads do the same for formula terms with integer coefficients, with helpers to concatenate
 * arrays and merge like terms.
 */
using System.Linq;
using System.Windows.Forms;

namespace CombiPorphyrin
{
    /// <summary>
    /// PolyL for representing polynimial expression
    /// </summary>
    class polynomial
    {
        #region functions to combine two polynomials
        /// <summary>
        /// Multiple two polynomials
        /// </summary>
        public double[] combinationMultiple(double[] a, double[] b)
        {
            // The result has a.Length*b.Length entries in a-major order, e.g. a={0.9,0.1} and
            // b={0.5,0.5} give {0.45,0.45,0.05,0.05}.
            int i1 = a.Length;
            int i2 = b.Length;
            double[] c = new double[i2 * i1];
            int counter = 0;
            for (int i = 0; i < i1; i++)
            {
                for (int j = 0; j < i2; j++)
                {
                    c[counter] = a[i] * b[j];
                    counter++;
                }
            }
            return c;
        }
        /// <summary>
        /// Combine two polynomails
        /// </summary>
        public double[] combinationPlus(double[] a, double[] b)
        {
            // Uses the same ordering as combinationMultiple, so sums here line up with products
            // there, e.g. {12,13} and {1,2} give {13,14,14,15}.
            int i1 = a.Length;
            int i2 = b.Length;
            double[] c = new double[i2 * i1];
            int counter = 0;
            for (int i = 0; i < i1; i++)
            {
                for (int j = 0; j < i2; j++)
                {
                    c[counter] = a[i] + b[j];
                    counter++;
                }
            }
            return c;
        }
        /// <summary>
        /// Polynomials multiple 
        /// </summary>
        public double[] polynomialMultiple(double[] a, int npower)
        {
            // Recurses npower-1 times, so a 2-entry list raised to power 3 gives 8 entries. npower
            // must be at least 1, because 0 or less never reaches the base case.
            double[] a1;
            if (npower == 1)
                a1 = a;
            else
            {
                npower--;
                double[] a2 = polynomialMultiple(a, npower);
                a1 = combinationMultiple(a, a2);
            }
            return a1;
        }
        /// <summary>
        /// Polynomial plus
        /// </summary>
        public double[] polynomialPlus(double[] a, int npower)
        {
            // Uses the same recursion as polynomialMultiple, so results from both calls stay
            // aligned when given the same npower.
            double[] a1;
            if (npower == 1)
                a1 = a;
            else
            {
                npower--;
                double[] a2 = polynomialPlus(a, npower);
                a1 = combinationPlus(a, a2);
            }
            return a1;
        }
        /// <summary>
        /// Calculate two polynomials
        /// </summary>
        public void combination(double[] a, double[] b, double[] a1, double[] b1, out double[] a2, out double[] b2, int resolution, double abundcut)
        {
            // a1 is the outer list in both calls, so a2[k] and b2[k] stay paired.
            a2 = combinationPlus(a1, a);
            b2 = combinationMultiple(b1, b);
            // simplify
            // 2 - Combine peaks from one molecule with the same mass at the given resolution
            int i1 = a2.Length;
            // Masses are compared after scaling by resolution and truncating to long. E.g. with
            // resolution 1000, 13.0031 and 13.0034 both give 13003, so they merge into the first
            // entry, which takes the summed abundance. -100 marks a removed entry, and counter
            // counts removals.
            long[] intMass = new long[i1];
            for (int k = 0; k < i1; k++) intMass[k] = (long)(a2[k] * resolution);
            int counter = 0;
            int i, j;
            for (i = 0; i < i1 - 1; i++)
            {
                long p1 = intMass[i];
                if (p1 < 0) continue;
                for (j = i + 1; j < i1; j++)
                {
                    long p2 = intMass[j];
                    if (p2 < 0) continue;
                    if (p1 == p2)
                    {
                        b2[i] += b2[j];
                        intMass[j] = -100;
                        counter++;
                    }
                }
            }

            // 3 - Remove peaks with abundance less than abundcut
            for (i = 0; i < i1; i++)
            {
                long p1 = intMass[i];
                if (p1 < 0) continue;
                // The cut applies to merged abundances, so peaks that are small on their own can
                // survive once combined.
                if (b2[i] < abundcut)
                {
                    intMass[i] = -100;
                    counter++;
                }
            }

            // create new entities
            int newEntity = i1 - counter;
            // If every entry was removed, a single entry with zero mass and zero abundance is
            // returned instead of an empty array.
            if (newEntity == 0) newEntity = 1;
            double[] newA2 = new double[newEntity];
            double[] newB2 = new double[newEntity];
            counter = 0;
            for (i = 0; i < i1; i++)
            {
                long p1 = intMass[i];
                if (p1 < 0) continue;
                newA2[counter] = a2[i];
                newB2[counter] = b2[i];
                counter++;
            }
            // The out arrays are replaced by compacted copies that keep the surviving entries in
            // their original order.
            a2 = newA2;
            b2 = newB2;
        }
        #endregion
        #region functions to combine two polynomials using molecular formulas

        /// <summary>
        /// The integer-coefficient counterpart of the double version, in the same a-major order.
        /// </summary>
        public int[] combinationMultiple(int[] a, int[] b)
        {
            int i1 = a.Length;
            int i2 = b.Length;
            int[] c = new int[i2 * i1];
            int counter = 0;
            for (int i = 0; i < i1; i++)
            {
                for (int j = 0; j < i2; j++)
                {
                    c[counter] = a[i] * b[j];
                    counter++;
                }
            }
            return c;
        }
        /// <summary>
        /// Concatenates formula strings pairwise, e.g. {"C","H"} and {"O"} give {"CO","HO"}; like
        /// terms are not merged here.
        /// </summary>
        public string[] combinationPlus(string[] a, string[] b)
        {
            int i1 = a.Length;
            int i2 = b.Length;
            string[] c = new string[i2 * i1];
            int counter = 0;
            for (int i = 0; i < i1; i++)
            {
                for (int j = 0; j < i2; j++)
                {
                    c[counter] = a[i] + b[j];
                    counter++;
                }
            }
            return c;
        }
        /// <summary>
        /// Uses the same recursion as the double version; npower must be at least 1.
        /// </summary>
        public int[] polynomialMultiple(int[] a, int npower)
        {
            int[] a1;
            if (npower == 1)
                a1 = a;
            else
            {
                npower--;
                int[] a2 = polynomialMultiple(a, npower);
                a1 = combinationMultiple(a, a2);
            }
            return a1;
        }
        public string[] polynomialPlus(string[] a, int npower)
        {
            string[] a1;
            if (npower == 1)
                a1 = a;
            else
            {
                npower--;
                string[] a2 = polynomialPlus(a, npower);
                a1 = combinationPlus(a, a2);
            }
            return a1;
        }
        public void combination(string[] a, int[] b, string[] a1, int[] b1, out string[] a2, out int[] b2)
        {
            // Only expands the terms; call Simplify or SimplifiedAdd to merge equal ones.
            a2 = combinationPlus(a1, a);
            b2 = combinationMultiple(b1, b);
        }
        /// <summary>
        /// Appends arr2 after arr1 in a new array, treating null as empty, so two nulls give an
        /// empty array.
        /// </summary>
        public int[] arrayPending(int[] arr1, int[] arr2)
        {
            int l1;
            if (arr1 == null)
                l1 = 0;
            else
                l1 = arr1.Length;
            int l2;
            if (arr2 == null)
                l2 = 0;
            else
                l2 = arr2.Length;
            int[] c = new int[l1 + l2];
            int n = 0;
            for (; n < l1; n++)
                c[n] = arr1[n];
            for (n = l1; n < l1 + l2; n++) c[n] = arr2[n - l1];
            return c;
        }
        public string[] arrayPending(string[] arr1, string[] arr2)
        {
            int l1;
            if (arr1 == null)
                l1 = 0;
            else
                l1 = arr1.Length;
            int l2;
            if (arr2 == null)
                l2 = 0;
            else
                l2 = arr2.Length;
            string[] c = new string[l1 + l2];
            int n = 0;
            for (; n < l1; n++)
                c[n] = arr1[n];
            for (n = l1; n < l1 + l2; n++) c[n] = arr2[n - l1];
            return c;
        }
        /// <summary>
        /// Copies terms1 and coefs1 first. Each term2 then either sets the matching terms1 slot to
        /// the sum of both coefficients or is appended, e.g. {C,H} with {1,2} plus {H,O} with {3,1}
        /// gives {C,H,O} with {1,5,1}. Matching is only against terms1, so equal terms2 entries
        /// absent from terms1 are each appended, and null coefficient arrays count as empty.
        /// </summary>
        public void SimplifiedAdd(int[] coefs2, string[] terms2, int[] coefs1, string[] terms1,
            out int[] coefs, out string[] terms)
        {
            int len1;

            if (coefs1 == null)
                len1 = 0;
            else
                len1 = coefs1.Length;
            int len2;
            if (coefs2 == null)
                len2 = 0;
            else
                len2 = coefs2.Length;
            string[] sTerms = new string[len1 + len2];
            int[] sCoefs = new int[len1 + len2];

            for (int i = 0; i < len1; i++)
            {
                sCoefs[i] = coefs1[i];
                sTerms[i] = terms1[i];
            }

            int pendCounter;
            int j = 0;
            pendCounter = 0;
            for (; j < len2; j++)
            {
                string term2 = terms2[j];
                bool bFound = false;
                for (int i = 0; i < len1; i++)
                {
                    string term1 = terms1[i];
                    if (term2 == term1)
                    {
                        sCoefs[i] = coefs2[j] + coefs1[i];
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                {
                    sCoefs[len1 + pendCounter] = coefs2[j];
                    sTerms[len1 + pendCounter] = terms2[j];
                    pendCounter++;
                }
            }

            // Trims the working arrays to the entries actually filled.
            int newLength = len1 + pendCounter;
            coefs = new int[newLength];
            terms = new string[newLength];

            j = 0;
            for (; j < newLength; j++)
            {
                coefs[j] = sCoefs[j];
                terms[j] = sTerms[j];
            }
        }
        public void Simplify(int[] coefs, string[] terms,
            out int[] coefs1, out string[] terms1)
        {
            // Merges equal terms into their first occurrence by summing coefficients, e.g. {C,H,C}
            // with {1,2,3} gives {C,H} with {4,2}. It changes the caller's coefs and terms arrays
            // in place, blanking merged terms.
            int len = coefs.Length;
            int counter = 0;
            int i = 0;

            for (i = 0; i < len - 1; i++)
            {
                string p1 = terms[i];
                if (p1 == "") continue;
                for (int j = i + 1; j < len; j++)
                {
                    string p2 = terms[j];
                    if (p2 == "") continue;
                    if (p1 == p2)
                    {
                        coefs[i] += coefs[j];
                        terms[j] = "";
                        counter++;
                    }
                }
            }

            // create new entities
            int newEntity = len - counter;
            // Empty input yields one entry with coefficient 0 and a null term.
            if (newEntity == 0) newEntity = 1;
            coefs1 = new int[newEntity];
            terms1 = new string[newEntity];
            counter = 0;
            for (i = 0; i < len; i++)
            {
                string p1 = terms[i];
                if (p1 == "") continue;
                coefs1[counter] = coefs[i];
                terms1[counter] = terms[i];
                counter++;
            }
        }

        #endregion
    }
}
