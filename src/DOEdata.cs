/*
 * A Windows Forms window that shows one DataGridView and builds the program's tables from CSV text
 * and binary library files, then derives isomer, pattern-search and isotope tables from them and
 * writes them out as CSV. Static lists hold the data between steps and are shared by every
 * instance. arr holds the lines read by LoadFileData, subarr holds the records of one product from
 * LoadSubResults or the matches from MiningData, and AnalyseIsomers turns subarr into the parallel
 * lists isomerNum, isomerSequence and otherInfo. So LoadFileData must run before PopulateData or
 * PopulateResult, and AnalyseIsomers before PopulateIsomers, SaveIsomersToFile,
 * PopulatePatternSearchSummary or GetIsomerData. Other methods copy reagent and pattern rows from
 * the grid into the static lists of CombiPorph.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

namespace CombiPorphyrin
{
    /// <summary>
    /// A form wrapping the grid held in ugGrid; tblType chooses how clicks and right-clicks behave,
    /// and resultFileName is the base from which every sibling output and input file name is
    /// derived.
    /// </summary>
    public class DOEdata : System.Windows.Forms.Form
    {
        /// <summary>
        /// Folder prefix joined with a backslash to find mwtable.csv and Reagents.txt.
        /// </summary>
        public string appPath = "";
        /// <summary>
        /// Static, so shared by every instance: the lines of the last file read by LoadFileData,
        /// with the header line at index 0.
        /// </summary>
        static ArrayList arr = new ArrayList();
        /// <summary>
        /// Static working set of comma-joined records: the chain of one product read by
        /// LoadSubResults, or the library records accepted by MiningData.
        /// </summary>
        static ArrayList subarr = new ArrayList();
        /// <summary>
        /// Filled by PopulateResult with each row's frequency text, then the grand total as a
        /// double; RedisplayColumn reads it back to restore column 2.
        /// </summary>
        static ArrayList summaryNum = new ArrayList();
        /// <summary>
        /// Parallel to isomerSequence and otherInfo, one entry per rotation group found by
        /// AnalyseIsomers: the summed frequency as a double.
        /// </summary>
        static ArrayList isomerNum = new ArrayList();
        /// <summary>
        /// The sequence of the first record in each rotation group.
        /// </summary>
        static ArrayList isomerSequence = new ArrayList();
        /// <summary>
        /// The full subarr record of the first member of each rotation group.
        /// </summary>
        static ArrayList otherInfo = new ArrayList();
        public static AutoCompleteStringCollection autodata = null;
        /// <summary>
        /// The grid that every data method reads and writes: either the grid passed to the
        /// constructor or this form's own dataGridView1.
        /// </summary>
        private DataGridView ugGrid;
        private string tblTitle, productFM, productNM;
        /// <summary>
        /// Set by PopulateIsomers and read by SaveIsomers so the saved isomer list comes from the
        /// product row shown last.
        /// </summary>
        private int currentRowIdx, productNum;
        /// <summary>
        /// Slash-separated replacements for each '*' in NormalizePatterns; "A/B" gives two choices
        /// per '*'.
        /// </summary>
        public string starsign = "";
        /// <summary>
        /// Number of data rows, read by GetResultData as its matrix height.
        /// </summary>
        public int rowNum;
        private int colNum;
        /// <summary>
        /// Sized by PopulateResult to the ten result columns.
        /// </summary>
        private int[] iToggles;
        /// <summary>
        /// Characters per unit in pyrrole sequences; it sets the rotation step in ExtendPatterns,
        /// the bracket positions in PopulatePatternSearchSummary and the rotation count in
        /// MiningData (8 unless it is 1).
        /// </summary>
        public int iSubUnit = 2;
        private int checkBoxColIdx = -1;
        /// <summary>
        /// Flipped by a click on column 0's header in a type 13 table and passed to
        /// ToggleReverseColumnPyrroleTable.
        /// </summary>
        bool bReverse = true;
        /// <summary>
        /// Integer total of the frequencies set by PopulateResult; RedisplayColumn divides by it
        /// when it shows percentages.
        /// </summary>
        int totalNum = 0;
        /// <summary>
        /// Sum of the frequencies of every record MiningData reads, matched or not, so
        /// pattern-search percentages are shares of the whole library.
        /// </summary>
        double totalFrs = 0.0;
        /// <summary>
        /// Table kind; the mouse handlers act only for the values 11 to 16, and value 13 gets its
        /// own click path.
        /// </summary>
        int DGVType = 0;
        private System.ComponentModel.IContainer components = null;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn Diones;
        private DataGridViewTextBoxColumn MW1;
        private DataGridViewTextBoxColumn CAT1;
        private DataGridViewTextBoxColumn AminoKetone;
        private DataGridViewTextBoxColumn MW2;
        private DataGridViewTextBoxColumn CAT2;
        /// <summary>
        /// Path ending in ".Summary.csv"; the sibling names .All.dat, .IDs.dat, .AllIsomers.csv,
        /// .Stats.csv and .Isotop.csv are made by replacing that suffix, so it must contain that
        /// text.
        /// </summary>
        public string resultFileName;
        public static ArrayList m_Diones = new ArrayList();
        public static ArrayList m_MWofDiones = new ArrayList();
        public static ArrayList m_FRofDiones = new ArrayList();
        public static ArrayList m_CATofDiones = new ArrayList();
        public static ArrayList m_AmineKetons = new ArrayList();
        public static ArrayList m_MWofAmineKetons = new ArrayList();
        public static ArrayList m_FRofAmineKetons = new ArrayList();
        public static ArrayList m_CATofAmineKetons = new ArrayList();
        public static ArrayList m_IDofPorphyrins = new ArrayList();
        public static ArrayList m_COUNTofPorphyrins = new ArrayList();
        public static ArrayList m_ISOMERSofPorphyrins = new ArrayList();

        public int tblType 
        { 
            get { return DGVType; }
            set { DGVType = value; } 
        }
        public string tbltile
        {
            get { return tblTitle; }
            set { tblTitle = value; } 
        }
        /// <summary>
        /// Gate for dataGridView1_CellContentClick; while false, content clicks do nothing.
        /// </summary>
        public bool bAllowCellClick = false;
        /// <summary>
        /// Together with a window title of "-1", the only way DOEForm_Closing lets the form close.
        /// </summary>
        public bool bAllowClosing = false;
        /// <summary>
        /// Uses an external grid: the title is stored before InitializeComponent because that
        /// method copies tblTitle into Text, and ugGrid is repointed afterwards so data methods act
        /// on dgv while the event handlers stay wired to the designer grid.
        /// </summary>
        public DOEdata(string title, DataGridView dgv)
        {
            tblTitle = title;
            InitializeComponent();
            ugGrid = dgv;
        }
        public void SetTableTitle(string title)
        {
            this.Text = title;
        }
        /// <summary>
        /// Setting ColumnCount adds or removes plain text columns until the grid has colN; it also
        /// gives the headers an aqua bold style.
        /// </summary>
        private void AddColumns(int colN)
        {
            ugGrid.ColumnCount = colN;
            ugGrid.ColumnHeadersVisible = true;
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            headerStyle.BackColor = Color.Aqua;
            headerStyle.Font = new Font("Verdana", 8, FontStyle.Bold);
            ugGrid.ColumnHeadersDefaultCellStyle = headerStyle;
        }

        /// <summary>
        /// Fills the grid from arr: the header line fixes the column count as its field count minus
        /// iShift, and each later line loses its first iShift fields. With a six-field header and
        /// iShift 1 there are five columns, and the line "7,a,b,c,d,TRUE" with ckColIdx 4 shows a,
        /// b, c, d and a ticked box.
        /// </summary>
        public void PopulateData(int iShift, int ckColIdx)
        {
            int n = arr.Count;
            // arr must hold at least the header line, or indexing element 0 throws.
            string str = (string) arr[0];
            string[] strs = str.Split(',');
            colNum = strs.Count() - iShift;
            rowNum = n - 1;
            // Cuts the grid down to a single row before the data rows are added.
            ugGrid.RowCount = 1;
            for (int i = 1; i < n; i++)
            {
                str = (string)arr[i];
                string[] IStr = str.Split(',');
                string[] datalist = new string[colNum];

                // A data line with fewer fields than colNum + iShift throws here.
                for (int j = 0; j < colNum; j++ )
                    datalist[j] = IStr[j + iShift];
                // Only the text "TRUE" in any case ticks the box; empty, null or other text leaves
                // it clear.
                bool bc = false;
                if (ckColIdx >= 0)
                {
                    string s = datalist[ckColIdx];
                    if (s != "" && s != null && s.ToUpper() == "TRUE")
                        bc = true;
                    // The text is taken out of the array so the checkbox cell is given a bool
                    // afterwards instead of a string.
                    datalist[ckColIdx] = null;
                }


                ugGrid.Rows.Add(datalist);
                if (ckColIdx >= 0)
                    ugGrid.Rows[i - 1].Cells[ckColIdx].Value = bc;
                // Row headers number the rows from 1 in file order, so row i-1 shows i.
                ugGrid.Rows[i - 1].HeaderCell.Value = i.ToString();
            }
            ResizeAllColumns();
        }

        /// <summary>
        /// Appends one grid row per comma-separated string, stopping at the first null entry. The
        /// header numbers carry on from the existing row count: with 3 rows present, the first new
        /// string is labelled 3 and its label goes on index 2.
        /// </summary>
        public void AttachData(string[] aStr)
        {
            int n = aStr.Count();
            int rcount = ugGrid.RowCount;
            for (int i = rcount; i < rcount + n; i++)
            {
                string str = aStr[i - rcount];
                if(str == null)
                {
                    break;
                }

                string[] IStr = str.Split(',');

                ugGrid.Rows.Add(IStr);
                ugGrid.Rows[i - 1].HeaderCell.Value = i.ToString();
            }
            ResizeAllColumns();
        }

        /// <summary>
        /// Hands the conversion of a set string into a formula of the given type to
        /// mwcalculation.GetFormula.
        /// </summary>
        private string GetFormula(string pyrSet, int type)
        {
            return mwcalculation.GetFormula(pyrSet, type);
        }

        /// <summary>
        /// Converts each condition with the single-string overload, keeping the order, so ret[i]
        /// belongs to conditions[i].
        /// </summary>
        private string[] GetFormula(string[] conditions, int type)
        {
            int n = conditions.Length;
            string[] ret = new string[n];

            for (int i = 0; i < n; i++)
            {
                string ele = conditions[i];
                ret[i] = GetFormula(ele, type);
            }

            return ret;
        }
        /// <summary>
        /// Reverses character by character, so "AB-CD" becomes "DC-BA".
        /// </summary>
        private string ReverseString(string s)
        {
            string newString = "";
            int l = s.Length;
            for (int i = 0; i < l; i++)
                newString += s.Substring(l - 1 - i, 1);
            return newString;
        }

        /// <summary>
        /// Builds a table with one row per condition and 2 x cyclicNum columns: columns 0 to
        /// cyclicNum-1 hold successive rotations and column cyclicNum + i holds the reversed text
        /// of column i. MatchFound compares a candidate against every column, so matching ignores
        /// both rotation and reading direction.
        /// </summary>
        private string[,] ExtendPatterns(string[] conditions, int cyclicNum, int linearType)
        {
            int k2 = conditions.Length;
            string[,] tmpArr = new string[k2, 2 * cyclicNum];
            string ele;

            for (int k = 0; k < k2; k++)
            {
                ele = conditions[k];

                // Type 14 conditions are written with brackets around units; these are stripped so
                // rotations work on bare unit characters.
                if (linearType == 14)
                {
                    ele = ele.Replace("[", "");
                    ele = ele.Replace("]", "");
                }

                // num is fixed before rotating, and each rotation keeps the length, so the same
                // cut positions hold on every pass.
                int num = ele.Length;
                tmpArr[k, 0] = ele;
                tmpArr[k, cyclicNum] = ReverseString(ele);

                for (int i = 1; i < cyclicNum; i++)
                {
                    string toolPattern;

                    // Type 11 rotates one character to the right: "ABCD" gives "DABC", then
                    // "CDAB", then "BCDA".
                    if (linearType == 11)
                    {
                        toolPattern = ele;
                        ele = toolPattern.Substring(num - 1);
                        ele = toolPattern.Insert(0, ele);
                        ele = ele.Remove(num);
                        tmpArr[k, i] = ele;
                        tmpArr[k, cyclicNum + i] = ReverseString(ele);
                    }
                    else if (linearType == 12)
                    {
                        toolPattern = ele;
                        ele = toolPattern.Substring(num - iSubUnit, iSubUnit) + "-";
                        ele = toolPattern.Insert(0, ele);
                        ele = ele.Remove(num, iSubUnit + 1);
                        tmpArr[k, i] = ele;
                        tmpArr[k, cyclicNum + i] = ReverseString(ele);
                    }
                    else if (linearType == 14)
                    {
                        toolPattern = ele;
                        ele = toolPattern.Substring(num - iSubUnit, iSubUnit);
                        ele = toolPattern.Insert(0, ele);
                        ele = ele.Remove(num, iSubUnit);
                        tmpArr[k, i] = ele;
                        tmpArr[k, cyclicNum + i] = ReverseString(ele);
                    }
                }
            }
            return tmpArr;
        }
        /// <summary>
        /// Turns the summary lines in arr into a ten-column result table. The first two fields of
        /// each line swap places, fields 2 to 5 fill columns 2 to 5, and columns 6 to 9 stay empty
        /// for isomer data. A last row carries the total frequency and "100.0000".
        /// </summary>
        public void PopulateResult()
        {
            summaryNum.Clear();

            int n = arr.Count;
            string str = (string)arr[0];
            string[] strs = str.Split(',');
            colNum = strs.Count();
            rowNum = n - 1;

            // Used only for its field count, which sets the width of every row array.
            str = "Condensed formulas of substituents,Pyrrole collocate sets,Frequency,%,Mol Formul,Mass,Products," +
                "Frequency,%,# of Isomers";
            string[] header = str.Split(',');
            int m = header.Count();
            string[] strArr = new string[m];
            iToggles = new int[m];

            totalNum = 0;
            double ckNum = 0.0;
            for (int i = 1; i < n; i++)
            {
                str = (string)arr[i];
                string[] IStr = str.Split(',');
                // Field 2 must parse as a number; it is summed in ckNum for the total row.
                ckNum += double.Parse(IStr[2]);
                string s = IStr[0];
                strArr[1] = s;
                // Column 0 receives field 1 and column 1 receives field 0.
                strArr[0] = IStr[1];
                strArr[2] = IStr[2];
                strArr[3] = IStr[3];
                strArr[4] = IStr[4];
                strArr[5] = IStr[5];
                ugGrid.Rows.Add(strArr);
                // Row i-1 is labelled i, which assumes the grid holds no rows before this call.
                ugGrid.Rows[i - 1].HeaderCell.Value = i.ToString();
                summaryNum.Add(IStr[2]);
            }
            // The total is cut to an integer for the percentages in RedisplayColumn; 37.6 becomes
            // 37.
            totalNum = (int)ckNum;
            for (int i = 0; i < m; i++) strArr[i] = "";
            strArr[2] = ckNum.ToString();
            // The total row's percent column is written as a fixed text, not summed.
            strArr[3] = "100.0000";
            ugGrid.Rows.Add(strArr);
            // The total goes in as a double after the per-row strings, so summaryNum has one more
            // entry than there are data rows.
            summaryNum.Add(ckNum);
            ResizeAllColumns();
        }

        /// <summary>
        /// Shows the rotation groups of the product in row ipos, as found by the last
        /// AnalyseIsomers, in columns 6 to 8, and its group count in column 9, all highlighted.
        /// Each group's percent is the row percent times group frequency over row frequency: with a
        /// row frequency of 40, a row percent of 20 and a group frequency of 10, it shows 5.0000.
        /// </summary>
        public void PopulateIsomers(int ipos)
        {
            Color hColor = Color.LightGreen;
            string frequency = (string)ugGrid.Rows[ipos].Cells[2].Value;
            double total = double.Parse(frequency);
            string pft = (string)ugGrid.Rows[ipos].Cells[3].Value;
            double iP = double.Parse(pft);

            int n = isomerNum.Count;
            int r = ugGrid.Rows.Count;
            int col = ugGrid.Columns.Count;
            colNum = col;
            int r1 = r - n;
            int r2 = r - ipos;
            int r0 = 0;
            // If more than n rows follow ipos, the list starts on the product's own row;
            // otherwise, when the grid has more than n rows, it starts at r - n - 1 so it stays
            // inside the grid; with no more rows than groups it starts at row 0.
            if (r2 > n)
                r0 = ipos;
            else if (r1 > 0 && r >= n)
                r0 = r1 - 1;

            for (int j = 0; j < col; j++)
               ugGrid.Rows[ipos].Cells[j].Style.BackColor =  hColor;

            // Column 9 gets the number of groups, which SaveIsomers relies on through productNum.
            ugGrid.Rows[ipos].Cells[9].Value = n;
            currentRowIdx = ipos;
            productNum = n;


            for (int i = 0; i < n; i++)
            {
                string ID = isomerSequence[i].ToString();
                string frStr2 = isomerNum[i].ToString();
                double val2 = double.Parse(frStr2);
                double pf = (iP * val2 / total);
                string pfStr = string.Format("{0:0.0000}", pf);
                
                ugGrid.Rows[r0].Cells[6].Value = ID + "-";
                ugGrid.Rows[r0].Cells[6].Style.BackColor = hColor;
                ugGrid.Rows[r0].Cells[7].Value = string.Format("{0:0}", val2);
                ugGrid.Rows[r0].Cells[7].Style.BackColor = hColor;
                ugGrid.Rows[r0].Cells[8].Value = pfStr;
                ugGrid.Rows[r0].Cells[8].Style.BackColor = hColor;
                r0++;
                // When the list runs past the last row a blank row is appended; r is not updated,
                // so each later group also adds one.
                if(r0 >= r)
                { 
                    string[] empStr = new string[col];
                    for (int j = 0; j < col - 2; j++) empStr[j] = "";
                    ugGrid.Rows.Add(empStr);
                    ugGrid.Rows[i].HeaderCell.Value = r0.ToString();
                }
            }

            ResizeAllColumns();
        }

        /// <summary>
        /// Builds the pattern-search table from the rotation groups, one row per group plus a total
        /// row. Each group row is filled from the fields of the group's first record in otherInfo,
        /// and its percent is 100 x frequency / totalFrs, so with totalFrs 200 and a frequency of 5
        /// it shows 2.5000.
        /// </summary>
        public void PopulatePatternSearchSummary()
        {
            
            int n = isomerNum.Count;
            int ipos = 0;
            double total = 0.0;
            double ipcs = 0.0;
           
            for (int i = 0; i < n; i++)
            {
                string ID = isomerSequence[i].ToString();
                string siNum = isomerNum[i].ToString();
                string sinfo = otherInfo[i].ToString();
                string[] strInfo = sinfo.Split(',');
                double dNum = double.Parse(siNum);
                total += dNum;
                // totalFrs covers every library record MiningData read, so these percentages need
                // not add up to 100.
                double pcent = 100.0 * dNum / totalFrs;
                ipcs += pcent;

                // Used only for its ten fields; every entry is overwritten below.
                string str = "Products,Pyrrole collocate sets,Condensed formulas of substituents,Polarity category,Polarity,Polarity sets,"+
                    "Mass,Frequency,%,Patterns";
                string[] header = str.Split(',');


                string pyrs = strInfo[1];

                string pyrs2 = pyrs;
                // The brackets go in from the highest position down so earlier positions stay
                // valid. With iSubUnit 2, "ABCDEFGH" becomes "ABCDEFGH]", then "ABCDEF][GH]", then
                // "ABCD][EF][GH]", then "AB][CD][EF][GH]", and finally "[AB][CD][EF][GH]". The
                // text needs at least 4 x iSubUnit characters.
                pyrs = pyrs.Insert(iSubUnit * 4, "]");
                pyrs = pyrs.Insert(iSubUnit * 3, "][");
                pyrs = pyrs.Insert(iSubUnit * 2, "][");
                pyrs = pyrs.Insert(iSubUnit, "][");
                pyrs = pyrs.Insert(0, "[");

                string psfml = strInfo[0];
                // Each dash-separated unit gets its own brackets: "AB-CD" becomes "[AB][CD]".
                psfml = psfml.Replace("-", "][");
                psfml = "[" + psfml + "]";
                header[0] = strInfo[0] + "-";
                header[1] = psfml;
                header[2] = strInfo[6];
                header[3] = strInfo[7];
                header[4] = pyrs2;
                header[5] = pyrs;
                header[6] = strInfo[2];
                header[7] = string.Format("{0:0}", dNum);
                header[8] = string.Format("{0:0.0000}", pcent);
                header[9] = strInfo[5];

                ugGrid.Rows.Add(header);
                ipos++;
                // Labels row i, which assumes the grid was empty when the method began.
                ugGrid.Rows[i].HeaderCell.Value = ipos.ToString();
            }

            
            string str2 = "Products,Pyrrole collocate sets,Condensed formulas of substituents,Polarity category,Polarity,Polarity sets," +
                    "Mass,Frequency,%,Patterns";
            string[] header2 = str2.Split(',');

                // The total row fills only frequency and percent: the summed group frequencies and
                // the summed percentages.
                header2[4] = "";
                header2[0] = "";
                header2[2] = "";
                header2[1] = "";
                header2[3] = "";
                header2[5] = "";
                header2[6] = "";
                header2[7] = string.Format("{0:0}", total);
                header2[8] = string.Format("{0:0.0000}", ipcs);
                header2[9] = "";

                ugGrid.Rows.Add(header2);
                ipos++;
                ugGrid.Rows[ipos-1].HeaderCell.Value = ipos.ToString();
            

            ResizeAllColumns();
        }
        /// <summary>
        /// Writes the product row last shown by PopulateIsomers to a CSV file: a header, the row's
        /// pyrrole set, substituent formula and frequency, a blank line, then one line per group
        /// read back from columns 6 to 8. The start row is found with the same rule PopulateIsomers
        /// uses, based on currentRowIdx, and productNum lines are read.
        /// </summary>
        public void SaveIsomers(string isomerfile)
        {
            int n = isomerNum.Count;
            int r = ugGrid.Rows.Count;
            int r1 = r - n;
            int r2 = r - currentRowIdx;
            int r0 = 0;
            if (r2 > n)
                r0 = currentRowIdx;
            else if (r1 > 0 && r >= n)
                r0 = r1 - 1;

                FileInfo fileInfo = new FileInfo(isomerfile);
                StreamWriter sr = fileInfo.CreateText();
                string pyrset = (string)ugGrid.Rows[currentRowIdx].Cells[1].Value;
                string subset = (string)ugGrid.Rows[currentRowIdx].Cells[0].Value;
                string frequ = (string)ugGrid.Rows[currentRowIdx].Cells[2].Value;
                // The summary line lists column 1 before column 0 to follow the header written
                // next.
                pyrset = pyrset + "," + subset + "," + frequ;
                sr.Write("Pyrrole collocate sets,Condensed formula of substituents,Frequency");
                sr.Write(sr.NewLine);
                sr.Write(pyrset);
                sr.Write(sr.NewLine);
                sr.Write(sr.NewLine);
                sr.Write("Products,Frequency,%");
                sr.Write(sr.NewLine);
                string ID, val, percent;

                for (int i = 0; i < productNum; i++ )
                {
                    ID = (string)ugGrid.Rows[r0].Cells[6].Value;
                    val = (string)ugGrid.Rows[r0].Cells[7].Value;
                    percent = (string)ugGrid.Rows[r0].Cells[8].Value;
                    r0++;

                    string outStr = ID + "," + val + "," + percent;
                    sr.Write(outStr);
                    sr.Write(sr.NewLine);
                }
                sr.Close();
        }


        /// <summary>
        /// Undoes PopulateIsomers: it sets every cell back to white and empties columns 6 to 9 in
        /// every row, so the grid needs at least ten columns.
        /// </summary>
        public void ResetTable()
        {
            int col = ugGrid.Columns.Count;
            int r = ugGrid.Rows.Count;
            Color dColor = Color.White;
            // Colours are reset first and values second, so the highlight goes even on rows whose
            // values are kept.
            for(int j = 0; j < col; j++)
            for (int i = 0; i < r; i++)
            {
                ugGrid.Rows[i].Cells[j].Style.BackColor = dColor;
            }

            for (int i = 0; i < r; i++)
            {
                ugGrid.Rows[i].Cells[6].Value = "";
                ugGrid.Rows[i].Cells[7].Value = "";
                ugGrid.Rows[i].Cells[8].Value = "";
                ugGrid.Rows[i].Cells[9].Value = "";
            }
        }
        /// <summary>
        /// Switches a column between raw counts and percentages according to itoggles entries whose
        /// absolute value equals colIdx. A negative entry writes back the original value from
        /// summaryNum (column 2) or isomerNum (column 6); a positive entry writes 100 x value /
        /// totalNum with three decimals, so 25 with totalNum 200 shows "12.500".
        /// </summary>
        public void RedisplayColumn(int colIdx, int[] itoggles)
        {
            int n = ugGrid.Rows.Count;
            int m = itoggles.Count();
            int tmpNum;
            double fnum;
            int k = 0;
            for(int i=0; i < n; i++)
            {
                string volr = (string)ugGrid.Rows[i].Cells[colIdx].Value;
                if (volr == null || volr == "")
                    continue;

                for(int j = 0; j < m; j++)
                {
                    int itag = itoggles[j];
                    // Only entries that refer to this column act; the sign chooses between restore
                    // and percentage.
                    if (Math.Abs(itag) != colIdx)
                        continue;

                    string ov;
                    // Only columns 2 and 6 keep stored originals; for any other column the method
                    // returns at the first matching entry.
                    if(colIdx == 2)
                        ov = summaryNum[k].ToString();
                    else if(colIdx == 6)
                        ov = isomerNum[k].ToString();
                    else
                        return;

                    // k moves once per matching entry on each non-empty row, so stored originals
                    // line up with non-empty rows in order when one entry refers to the column.
                    k++;

                    if (itag < 0)
                    {
                        ugGrid.Rows[i].Cells[colIdx].Value = ov;
                    }
                    else if(itag > 0)
                    {
                        // The cell must still hold an integer count here for the percentage to be
                        // computed.
                        tmpNum = int.Parse(volr);
                        fnum = 100.0 * tmpNum / totalNum;
                        ugGrid.Rows[i].Cells[colIdx].Value = string.Format("{0:0.000}", fnum);
                    }                    
                }
            }
        }

        /// <summary>
        /// Groups the records in subarr whose four-unit sequences are rotations of each other,
        /// adding up their frequencies. Each record gives its sequence in field 0, an alternative
        /// form in field 3 and a frequency in field 4. A later record joins an earlier group when
        /// its sequence or field-3 value equals any of the four rotations of the group's sequence.
        /// "A-B-C-D" and "C-D-A-B" join on the second left rotation.
        /// </summary>
        public void AnalyseIsomers()
        {
            isomerNum.Clear();
            isomerSequence.Clear();
            otherInfo.Clear();

            int num = 4;
            int n = subarr.Count;
            // With no records the three output lists are left empty, since they were cleared just
            // above.
            if (n == 0)
                return;
            int[] ints = new int[n];
            double[] dobs = new double[n];
            string[] str2s = new string[n];
            string[] patts = new string[n];
            for (int i = 0; i < n; i++)
            {
                ints[i] = 0;
                string sarr = (string)subarr[i];
                string[] tmpStrs = sarr.Split(',');
                str2s[i] = tmpStrs[0];
                patts[i] = tmpStrs[3];
                dobs[i] = double.Parse(tmpStrs[4]);
            }
            // A single record is its own group and needs no comparison.
            if (n == 1)
            {
                isomerNum.Add(dobs[0]);
                isomerSequence.Add(str2s[0]);
                otherInfo.Add(subarr[0]);
                return;
            }

            for (int i = 0; i < n; i++)
            {
                string s2 = str2s[i];
                double ct = dobs[i];

                // -1 marks a record already merged into an earlier group.
                if (ints[i] == -1)
                    continue;

                for (int j = i + 1; j < n; j++)
                {
                    if (ints[j] == -1)
                        continue;

                    string str = str2s[j];
                    string pat = patts[j];
                    double ct2 = dobs[j];
                    int iter = 0;
                    while (true)
                    {
                        // Each rotation is checked before the next is made, so four passes test
                        // rotations 0 to 3; after four rotations of four units s2 is back where it
                        // started.
                        if (s2 == str || s2 == pat)
                        {
                            ct += ct2;
                            ints[j] = -1;
                            break;
                        }
                        // Only the first four dash-separated units are kept in the rotation, so
                        // the sequence needs at least four.
                        string[] ss = s2.Split('-');
                        s2 = ss[1] + "-" + ss[2] + "-" + ss[3] + "-" + ss[0];
                        iter++;
                        if (iter >= num)
                            break;
                    }

                }
                // Group totals are stored as doubles; GetIsomerData later parses their text as
                // int.
                isomerNum.Add(ct);
                isomerSequence.Add(str2s[i]);
                otherInfo.Add(subarr[i]);
            }
        }

        /// <summary>
        /// Writes the current rotation groups under one product line of the all-isomers CSV and
        /// returns the group count. baseStr holds the id, substituent formula, product, frequency
        /// and yield; the group yield is group frequency x product yield / product frequency. With
        /// a yield of 10, a frequency of 40 and a group frequency of 8 it writes 2.0000.
        /// </summary>
        public int SaveIsomersToFile(StreamWriter sr, string[] baseStr)
        {
            int n = baseStr.Count();
            // Field 4 is the yield and field 3 the frequency; field 3 must be an integer text for
            // int.Parse.
            double mw = double.Parse(baseStr[4]);
            int ct = int.Parse(baseStr[3]);
            string Str1 = "";
            string Str2 = "";
            // Field 0, the id, is left out. Str2 gets one comma per field written, so later groups
            // line up under the first.
            for (int i = 1; i < n; i++)
            {
                Str1 = Str1 + baseStr[i] + ",";
                Str2 += ",";
            }
            int m = isomerNum.Count;
            // The group count fills the "# of Porphyrins" column on the first line only.
            Str1 = Str1 + m.ToString() + ',';
            Str2 += ",";

            for (int i = 0; i < m; i++)
            {
                string ID = isomerSequence[i].ToString() + "-";
                string frStr = isomerNum[i].ToString();
                double val = double.Parse(frStr);
                // A product frequency of zero gives an infinite or NaN yield text rather than an
                // exception, because the division is in doubles.
                double pf = (val * mw / ct);
                string pfStr = string.Format("{0:0.0000}", pf);

                frStr = string.Format("{0:0}", val);
                string outStr = ID + "," + frStr + "," + pfStr;
                // Only the first group line repeats the product's fields; the others start with
                // empty fields.
                if (i == 0)
                    sr.Write(Str1 + outStr);
                else
                    sr.Write(Str2 + outStr);
                sr.Write(sr.NewLine);

            }
            return m;
        }

        /// <summary>
        /// For every product row of a result table, loads its stored records, groups them with
        /// AnalyseIsomers and writes the groups to .AllIsomers.csv, then writes totals per
        /// substituent formula to .Stats.csv. The grid must be laid out as PopulateResult builds
        /// it, and each row header is the product id used to find records in the .dat files. A
        /// progress dialog can stop the run; on a stop or a load failure no statistics file is
        /// written.
        /// </summary>
        public void GenerateAllIsomers()
        {
            int rn = ugGrid.Rows.Count;
            if (rn <= 0)
                return;
            
            // Input and output names come from resultFileName by replacing its ".Summary.csv"
            // suffix.
            string tmpFile = resultFileName.Replace(".Summary.csv", ".All.dat");
            string tmpFile2 = resultFileName.Replace(".Summary.csv", ".IDs.dat");
            string isomerfile = resultFileName.Replace(".Summary.csv", ".AllIsomers.csv");
            FileInfo fileInfo2 = new FileInfo(isomerfile);
                StreamWriter isr = fileInfo2.CreateText();

            string str2 = "Condensed formula of substituents,Pyrrole collocate sets,Frequency,Yield(%),# of Porphyrins,Porphyrins,Frequency,Yield(%)";
            isr.Write(str2);
            isr.Write(isr.NewLine);

            ArrayList arr1 = new ArrayList();
            ArrayList arr2 = new ArrayList();
            ArrayList arr3 = new ArrayList();
            ArrayList arr4 = new ArrayList();
            ArrayList arrt = new ArrayList();
            ArrayList arrf = new ArrayList();
            ArrayList arrp = new ArrayList();
            ArrayList arrc = new ArrayList();
            ArrayList arrr = new ArrayList();


            for (int i = 0; i < rn; i++)
            {
                // Columns follow PopulateResult's layout: 0 substituent formula, 1 pyrrole set, 2
                // frequency, 3 percent, 4 molecular formula, 5 mass.
                string substr = (string)ugGrid[0, i].Value;
                string molfrms = (string)ugGrid[4, i].Value;
                string i2 = (string)ugGrid.Rows[i].HeaderCell.Value;
                // Rows without a header number, such as the total row, or with an empty formula
                // are skipped.
                if (i2 == null || substr.Trim() == "")
                    continue;

                string prds = (string)ugGrid[1, i].Value;
                string mass = (string)ugGrid[5, i].Value;
                string frequency = (string)ugGrid[2, i].Value;
                string ysum = (string)ugGrid[3, i].Value;

                // Rows with the same substituent formula are collected under its first entry, with
                // ids, products, frequencies and yields joined by commas in row order.
                int ipos = arr1.IndexOf(substr);
                if(ipos < 0)
                {
                    arr1.Add(substr);
                    arrt.Add(molfrms);
                    arrf.Add(mass);

                    arrc.Add(frequency);
                    arrp.Add(ysum);

                    arr2.Add(i2);
                    arr3.Add(prds);
                }
                else
                {
                    i2 = arr2[ipos].ToString() + "," + i2;
                    arr2[ipos] = i2;

                    prds = arr3[ipos].ToString() + "," + prds;
                    arr3[ipos] = prds;

                    frequency = arrc[ipos].ToString() + "," + frequency;
                    arrc[ipos] = frequency;

                    ysum = arrp[ipos].ToString() + "," + ysum;
                    arrp[ipos] = ysum;
                }

                // arr4 collects distinct molecular formulas for the count in the statistics file.
                int ipos2 = arr4.IndexOf(molfrms);
                if (ipos2 < 0)
                    arr4.Add(molfrms);
            }

            ArrayList arra = new ArrayList();
            ArrayList arrb = new ArrayList();
            ArrayList arrc1 = new ArrayList();
            ArrayList arrd = new ArrayList();

            ArrayList arrfs = new ArrayList();
            ArrayList arrys = new ArrayList();

            ArrayList arri = new ArrayList();
            int m = arr2.Count;

            // Splits the joined lists back out so all products sharing a substituent formula sit
            // next to each other, in the order the formulas were first seen.
            for (int i = 0; i < m; i++)
            {
                string i2 = arr2[i].ToString();
                string substr = arr1[i].ToString();
                string prds = arr3[i].ToString();
                string frequency = arrc[i].ToString();
                string mass = arrf[i].ToString();
                string molfrms = arrt[i].ToString();
                string ysum = arrp[i].ToString();

                string[] i2s = i2.Split(',');
                string[] prdss = prds.Split(',');
                string[] frequencies = frequency.Split(',');
                string[] ysums = ysum.Split(',');

                int len = i2s.Count();

                for (int j = 0; j < len; j++)
                {
                    arrfs.Add(substr);
                    arrys.Add(mass);
                    arrd.Add(molfrms);

                    arra.Add(i2s[j]);
                    arrb.Add(prdss[j]);
                    arrc1.Add(frequencies[j]);
                    arri.Add(ysums[j]);
                }
            }

            arr2.Clear();
            arr1.Clear();
            arr3.Clear();
            string[] allstr = new string[5];

            int ckNum = 0;
            int itoggle = 0;

            ProgressDlg prss = new ProgressDlg();
            prss.SetTitle("Isomer analysis in progress");
            prss.Show();
            prss.InitializeProgressBar(0, rn, 1);
            bool bl = true;

            // The i-th entry of the grouped lists is used for grid row i, so the isomer file lists
            // products grouped by substituent formula.
            for (int i = 0; i < rn; i++)
            {
                string i2 = (string)ugGrid.Rows[i].HeaderCell.Value;
                string prds = (string)ugGrid[1, i].Value;
                if (i2 == null || prds.Trim() == "")
                    continue;

                // The id must parse as an integer; it selects the product's chain in the
                // .Links.dat file.
                string id = arra[i].ToString();
                allstr[0] = id;
                allstr[1] = arrfs[i].ToString();
                allstr[2] = arrb[i].ToString();
                allstr[3] = arrc1[i].ToString();
                allstr[4] = arri[i].ToString();

                // A missing .All.dat or .IDs.dat file ends the whole run after closing the output
                // and the dialog.
                bl = LoadSubResults(tmpFile, tmpFile2, int.Parse(id));
                if (bl == false)
                {
                    isr.Close();
                    prss.Close();
                    MessageBox.Show("Error in load subset of all file>");
                    return;
                }
                AnalyseIsomers();

                // The group count goes into the returned list, into column 9 of the row and into
                // the grand total.
                int ck = SaveIsomersToFile(isr, allstr);
                arrr.Add(ck);
                ugGrid.Rows[i].Cells[9].Value = ck;

                ckNum += ck;
                itoggle++;

                // Lets the dialog repaint and handle its abort button between products.
                Application.DoEvents();
                if (!prss.bAborted)
                    prss.UpdateProgressBar();
                else
                {
                    bl = false;
                    break;
                }
            }
            // The grand total of groups goes into column 9 of the last row, which in
            // PopulateResult's layout is the total row.
            ugGrid.Rows[rn - 1].Cells[9].Value = ckNum;
            isr.Close();
            prss.Close();
            if (!bl)
                return;

            int ntt = itoggle;
            int[] ipcts = new int[ntt];

            ArrayList arrt1 = new ArrayList();
            ArrayList arrt2 = new ArrayList();
            ArrayList arrt3 = new ArrayList();
            ArrayList arrt4 = new ArrayList();
            ArrayList arrt5 = new ArrayList();

            // Merges the first itoggle processed entries by substituent formula, summing product
            // frequencies and group counts; every later index of the same formula is found with
            // IndexOf and marked -1 so it is not counted again.
            for (int i = 0; i < ntt; i++)
            {
                string substr = arrfs[i].ToString();
                string molfrms = arrd[i].ToString();
                string mass = arrys[i].ToString();

                int frequency = int.Parse(arrc1[i].ToString());
                int isomers = int.Parse(arrr[i].ToString());

                // Entries already folded into an earlier formula are skipped.
                if (ipcts[i] == -1)
                    continue;
                ipcts[i] = -1;
                int j = i + 1;
                do
                {
                    // Searching from j onwards finds each further occurrence of the formula once.
                    int ipos = arrfs.IndexOf(substr, j);
                    if (ipos < 0)
                        break;
                    ipcts[ipos] = -1;
                    frequency += int.Parse(arrc1[ipos].ToString());
                    isomers += int.Parse(arrr[ipos].ToString());
                    j = ipos + 1;
                } while (j < ntt);

                arrt1.Add(substr);
                arrt2.Add(molfrms);
                arrt3.Add(frequency);
                arrt4.Add(isomers);
                arrt5.Add(mass);
            }

            int p1 = arrt1.Count;
            int p2 = arr4.Count;
            // The statistics file starts with four counts, a blank line and then one line per
            // substituent formula.
            string resultSum1 = resultFileName.Replace(".Summary.csv", ".Stats.csv");
            FileInfo fileInfo0 = new FileInfo(resultSum1);
            StreamWriter sr0 = fileInfo0.CreateText();
            sr0.Write("# of porphyrinic macrocycles," + ckNum.ToString());
            sr0.Write(sr0.NewLine);
            sr0.Write("# of pyrrole collocate sets," + itoggle.ToString());
            sr0.Write(sr0.NewLine);
            sr0.Write("# of condensed formula of substituents," + p1.ToString());
            sr0.Write(sr0.NewLine);
            sr0.Write("# of molecule formulas," + p2.ToString());
            sr0.Write(sr0.NewLine);
            sr0.Write(sr0.NewLine);
            sr0.Write("Condensed formulas of substituents,Frequency,Molecular formulas,Mass,# of isomers");
            sr0.Write(sr0.NewLine);
            for (int i = 0; i < p1; i++)
            {
                string substr = arrt1[i].ToString();
                string frequency = arrt3[i].ToString();
                string mass = arrt5[i].ToString();
                string isomers = arrt4[i].ToString();
                string molfrms = arrt2[i].ToString();

                sr0.Write(substr + "," + frequency + "," + molfrms + "," + mass + "," + isomers);
                sr0.Write(sr0.NewLine);
            }
            sr0.Close();
            arrfs.Clear();
            arra.Clear();
            arrb.Clear();
            arr4.Clear();
            arrf.Clear();
            arrc.Clear();
            arrr.Clear();
            arrt1.Clear();
            arrt2.Clear();
            arrt3.Clear();
            arrt4.Clear();
            arrt5.Clear();
        MessageBox.Show("All isomer analysis results are saved", "Finish");
        }


        /// <summary>
        /// Builds an isotope peak table in another DOEdata: for each row it computes the
        /// distribution of column 1's formula and writes one row per peak, giving the abundance
        /// times the numbers in columns 3 and 4. Every cell read must be non-null, because ToString
        /// is called on each value.
        /// </summary>
        public void GenerateIsotopList(DOEdata isotoptbl, int resolutioncut, double abundcut)
        {
            int n = ugGrid.Rows.Count;
            if (n <= 0)
                return;

            string columnhds = "Condensed formulas of substituents,Molecular formulas,Mass,Frequency,Yield(%)";
            string[] hdss = columnhds.Split(',');
            int ipos = 0;
            // mwcalculation is built from mwtable.csv in appPath.
            string path = appPath + "\\mwtable.csv";
            mwcalculation mwcal = new mwcalculation(path);
            for (int i = 0; i < n; i++)
            {
                // Column 0 is a label only; it appears on the first peak row of each formula.
                string s1 = ugGrid[0, i].Value.ToString();
                string s2 = ugGrid[1, i].Value.ToString();

                string s3 = ugGrid[3, i].Value.ToString();
                string s4 = ugGrid[4, i].Value.ToString();

                double a = double.Parse(s3);
                double b = double.Parse(s4);


                double[] massdis, abundodis;
                mwcal.calculateIsotopDistribution(s2, resolutioncut, abundcut, out massdis,
                    out abundodis);

                int peaks = massdis.Length;
                for (int j = 0; j < peaks; j++)
                {
                    // Both numbers are scaled by the same peak abundance: an abundance of 0.5 on
                    // 20 and 40 gives 10 and 20.
                    double sum1 = abundodis[j] * a;
                    double sum2 = abundodis[j] * b;

                    string mass = massdis[j].ToString();
                    string per1 = sum1.ToString();
                    string per2 = sum2.ToString();

                    // Later peaks of the same formula leave the first two columns blank so the
                    // rows read as one block.
                    if (j == 0)
                    {
                        hdss[0] = s1;
                        hdss[1] = s2;
                    }
                    else
                    {
                        hdss[0] = "";
                        hdss[1] = "";
                    }
                    hdss[2] = mass;
                    hdss[3] = per1;
                    hdss[4] = per2;
                    isotoptbl.ugGrid.Rows.Add(hdss);
                    // The target's row headers run from 1 across all formulas, and ipos ends as
                    // its row count.
                    isotoptbl.ugGrid.Rows[ipos].HeaderCell.Value = (++ipos).ToString();
                }
            }
            isotoptbl.rowNum = ipos;
        }

        /// <summary>
        /// Builds an isotope peak table from column 4's molecular formula and column 2's count,
        /// writes one row per peak with mass, abundance and count x abundance, and saves the table
        /// to .Isotop.csv. Rows with no header number or no formula are skipped, which leaves out
        /// the total row of PopulateResult's layout.
        /// </summary>
        public void GenerateIsotopList1(DOEdata isotoptbl, int resolutioncut, double abundcut)
        {
            int n = ugGrid.Rows.Count;
            if (n <= 0)
                return;

            string columnhds = "Mol Formula,Adj. #,Mass,Abundance,Adj x Abund";
            string[] hdss = columnhds.Split(',');
            ArrayList arr1 = new ArrayList();
            int ipos = 0;
            string path = appPath + "\\mwtable.csv";
            mwcalculation mwcal = new mwcalculation(path);
            for (int i = 0; i < n; i++)
            {
                string rowHds = (string)ugGrid.Rows[i].HeaderCell.Value;
                string s2 = (string)ugGrid[4, i].Value;

                // A null formula cell would throw here only when the header is present; the null
                // header test runs first.
                if (rowHds == null || s2.Trim() == "")
                    continue;
                string s3 = (string)ugGrid[2, i].Value;
                double b = double.Parse(s3);


                double[] massdis, abundodis;
                mwcal.calculateIsotopDistribution(s2, resolutioncut, abundcut, out massdis,
                    out abundodis);
                
                int peaks = massdis.Length;
                bool flg = false;
                for (int j = 0; j < peaks; j++)
                {
                    double sum2 = abundodis[j] * b;
                    string mass = massdis[j].ToString();
                    string abudc = abundodis[j].ToString();
                    string per2 = sum2.ToString();
                    
                    int massIdx = arr1.IndexOf(massdis[j]);
                   

                    if (massIdx >= 0 && flg == true)
                    {
                        string s21 = (string)isotoptbl.ugGrid[1, massIdx].Value;
                        string s24 = (string)isotoptbl.ugGrid[3, massIdx].Value;
                        string s23 = (string)isotoptbl.ugGrid[4, massIdx].Value;

                        double b1 = double.Parse(s21) + b;
                        double b2 = double.Parse(s24) + abundodis[j];
                        double b3 = double.Parse(s23) + sum2;

                        isotoptbl.ugGrid[1, massIdx].Value = b1.ToString();
                        isotoptbl.ugGrid[3, massIdx].Value = b2.ToString();
                        isotoptbl.ugGrid[4, massIdx].Value = b3.ToString();
                    }
                    else
                    {
                    // arr1 records each written peak mass in row order, so an index in it is also
                    // a row index in the target table.
                    arr1.Add(massdis[j]);
                    hdss[0] = s2;
                    hdss[1] = s3;
                    hdss[2] = mass;
                    hdss[3] = abudc;
                    hdss[4] = per2;
                    isotoptbl.ugGrid.Rows.Add(hdss);
                    isotoptbl.ugGrid.Rows[ipos].HeaderCell.Value = (++ipos).ToString();
                    }
                }
            }
            isotoptbl.rowNum = ipos;
            // The saved table is the target table, named from this table's resultFileName.
            string s9 = resultFileName.Replace(".Summary.csv", ".Isotop.csv");
            isotoptbl.SaveDGVtoFile(s9);
        }
        public void SetProductInfo(string formular, string counts)
        {
            productFM = formular;
            productNM = counts;
        }
        private string[] NormalizePatterns(string[] patterns, out int[] IDs)
        {
            ArrayList outStr = new ArrayList();
            ArrayList outID = new ArrayList();
            ArrayList tpStr = new ArrayList();
            ArrayList tpID = new ArrayList();
            int n = patterns.Count();

            // Each '*' in a pattern is replaced by every alternative in starsign, so a pattern
            // with two '*' and the starsign "A/B" gives four patterns.
            string[] strArr = starsign.Split('/');
            int p = strArr.Length;

            for(int j = 0; j < n; j++)
            {
                string pat = patterns[j];
                // Patterns without '*' pass through unchanged with their 1-based position as id.
                int pst = pat.IndexOf('*');
                
               int k = 0;
               if (pst >= 0)
               {
                   tpID.Clear();
                   tpStr.Clear();

                   while (true)
                   {
                       k++;
                       // The first '*' seeds one variant per alternative; each later '*' replaces
                       // every variant so far with p new ones. For "X*Y*" and "A/B" this gives
                       // "XAY*" and "XBY*", then "XAYA", "XAYB", "XBYA" and "XBYB". Positions
                       // found in pat stay valid only while each alternative is one character
                       // long.
                       if (k == 1)
                       {
                           string str = pat;
                           for (int i = 0; i < p; i++)
                           {
                               str = str.Remove(pst, 1);
                               str = str.Insert(pst, strArr[i]);

                               tpStr.Add(str);
                               tpID.Add(j + 1);
                           }
                       }
                       else
                       {
                           // Variants from the previous '*' are expanded and then dropped from the
                           // front, which leaves only the new generation.
                           int m2 = tpStr.Count;
                           for (int km = 0; km < m2; km++)
                           {
                               string str = tpStr[km].ToString();
                               for (int i = 0; i < p; i++)
                               {
                                   str = str.Remove(pst, 1);
                                   str = str.Insert(pst, strArr[i]);
                                   tpStr.Add(str);
                                   tpID.Add(j + 1);
                               }
                           }
                           for (int km = 0; km < m2; km++)
                           {
                               tpStr.RemoveAt(0);
                               tpID.RemoveAt(0);
                           }
                       }

                       // The search resumes after the current '*'; no further '*' ends the
                       // expansion.
                       pst = pat.IndexOf('*', pst + 1);
                       if (pst <= 0)
                            break;
                   }
                   int m = tpStr.Count;
                   for (int i = 0; i < m; i++)
                   {
                       outStr.Add(tpStr[i]);
                       outID.Add(tpID[i]);
                   }
               }
               else
               {
                   outStr.Add(pat);
                   outID.Add(j + 1);
               }
            }


            // IDs[j] is the 1-based index of the input pattern that outPats[j] came from.
            n = outStr.Count;
            string[] outPats = new string[n];
            IDs = new int[n];

            for (int j = 0; j < n; j++)
            {
                outPats[j] = outStr[j].ToString();
                IDs[j] = int.Parse(outID[j].ToString());
            }
            return outPats; 
        }

        /// <summary>
        /// Streams a binary library file of length-prefixed strings up to the "EOFSTRING" sentinel
        /// and keeps every record that passes all criteria given. Null criteria arrays are not
        /// applied, and the mass range is applied only when both bounds are positive. Records kept
        /// are put in subarr together with the text of the matched criteria and two computed
        /// formulas, then grouped, shown as a pattern-search table and saved to .Patterns.csv.
        /// </summary>
        public void MiningData(string[] products, string[] patterns, string[] asformul, double[] mws,
           string[] gwFml, string[] polarCollocates, string filename)
        {
            string[,] tmp1 = null;
            string[,] tmp2 = null;
            string[,] tmp4 = null;
            string str1, str2, str3, str4;

            if (!File.Exists(filename))
                return;

            // FileShare.ReadWrite lets the file be opened while another handle has it open for
            // reading or writing.
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

            BinaryReader br = new BinaryReader(fs);

            br.BaseStream.Seek(0, SeekOrigin.Begin);

            // Products are compared as four rotating units; patterns are rotated one character at
            // a time over 4 or 8 positions depending on iSubUnit.
            int cyclenum = 4;
            int linenum;
            if (iSubUnit == 1)
                linenum = 4;
            else
                linenum = 8;

            // Each criteria list is expanded once, before the read loop, into its rotations and
            // reversals.
            if (products != null)
                tmp1 = ExtendPatterns(products, cyclenum, 12);

            if (patterns != null)
                tmp2 = ExtendPatterns(patterns, linenum, 11);

            if (polarCollocates != null)
                tmp4 = ExtendPatterns(polarCollocates, cyclenum, 14);

            string line;
            str1 = "";
            str2 = "";
            str3 = "";
            str4 = "";
            subarr.Clear();
            try
            {
                bool isMatch;
                string[] strs;
                double pcentage, molecule;
                int res1, res2, res3, res4, res5;
                string datarow, restStr;
                totalNum = 0;
                totalFrs = 0.0;
                // ReadString reads a length-prefixed string; a file without the sentinel ends in
                // an exception that the catch below reports.
                while ((line = br.ReadString()) != "EOFSTRING")
                {
                    isMatch = true;
                    strs = line.Split(',');
                    // Each record needs at least five fields: field 0 is the substituent sequence,
                    // field 1 the pyrrole sequence, field 2 the mass and field 4 the frequency.
                    pcentage = double.Parse(strs[4]);
                    totalFrs += pcentage;
                    molecule = double.Parse(strs[2]);

                    str2 = strs[1];
                    str1 = strs[0];
                    // Both formulas are made for every record, because they are stored with each
                    // match as well as used for matching.
                    str3 = GetFormula(str1, 201);
                    str4 = GetFormula(str2, 201);
                    res1 = -1; res2 = -1; res3 = -1; res4 = -1; res5 = -1;

                    if (isMatch && tmp1 != null)
                        isMatch = MatchFound(str1, tmp1, cyclenum, ref res1);

                    if (isMatch && tmp2 != null)
                        isMatch = MatchFound(str2, tmp2, linenum, ref res2);

                    if (isMatch && asformul != null)
                        isMatch = FormulaMatchFound(str3, asformul, 201, ref res3);

                    if (isMatch && gwFml != null)
                        isMatch = FormulaMatchFound(str4, gwFml, 200, ref res4);

                    if (isMatch && tmp4 != null)
                        isMatch = MatchFound(str2, tmp4, cyclenum, ref res5);

                    // mws must hold at least two values; the range is inclusive, so a mass equal
                    // to either bound passes.
                    if (isMatch && mws[0] > 0.0 && mws[1] > 0.0)
                    {
                        if(mws[0] <= molecule && molecule <= mws[1])
                            isMatch = true;
                        else
                            isMatch = false;
                    }

                    if (isMatch)
                    {
                        // The match text is the product entry with the polar entry added directly
                        // after it, then the formula and pattern entries each after a "<".
                        datarow = "";
                        if (res1 >= 0)
                        {
                            datarow = products[res1];
                        }
                        if (res5 >= 0)
                        {
                            datarow += polarCollocates[res5];
                        }
                        if (res3 >= 0)
                        {
                            datarow = datarow + "<" + asformul[res3];
                        }
                        if (res4 >= 0)
                        {
                            datarow = datarow + "<" + gwFml[res4];
                        }

                        if (res2 >= 0)
                        {
                            datarow = datarow + "<" + patterns[res2];
                        }

                        // The record becomes: original line, match text, substituent formula,
                        // pyrrole formula, joined by commas.
                        string[] allRst = new string[7];
                        allRst[0] = line;
                        allRst[1] = ",";
                        allRst[2] = datarow;
                        allRst[3] = ",";
                        allRst[4] = str3;
                        allRst[5] = ",";
                        allRst[6] = str4;
                        restStr = string.Concat(allRst);
                        subarr.Add(restStr);
                    }
                }
            }
            catch
            {
                // Any failure while reading or matching ends the method here, so nothing is
                // grouped, shown or saved.
                MessageBox.Show("Error in reading the library file");
                return;
            }
            finally
            {
                br.Close();
            }

            // Grouping, display and saving run only after the whole library has been read.
            AnalyseIsomers();
            PopulatePatternSearchSummary();
            // The output name is made by replacing ".All.dat" in the input name.
            string tmpFile2 = filename.Replace(".All.dat", ".Patterns.csv");
            SaveDGVtoFile(tmpFile2);
            ResizeAllColumns();
        }

        /// <summary>
        /// True if linearStr equals any rotation or reversed rotation of any condition once the
        /// positions of '*' in that condition are taken out of both strings. A match stops the
        /// rotation loop only, so the condition loop keeps going and conidx ends as the last
        /// matching condition.
        /// </summary>
        private bool MatchFound(string linearStr, string[,] conditions, int cyclicNum, ref int conidx)
        {
            // conidx is 0, not -1, when nothing matches; callers look at it only after a true
            // result.
            conidx = 0;
            bool isMatch = false;
            int n = conditions.GetLength(0);
            for (int i = 0; i < n; i++)
            {
                string rs1 = "";
                string rs2 = "";

                string strcond1 = "";
                string strcond2 = "";
                // The reversed form is compared too, so a sequence read in the opposite direction
                // also matches.
                for (int j = 0; j < cyclicNum; j++)
                {
                    rs1 = linearStr;
                    rs2 = linearStr;
                    strcond1 = conditions[i, j];
                    strcond2 = conditions[i, cyclicNum + j];

                    // Positions are tracked separately for the forward and reversed forms, since
                    // the '*' positions differ between them.
                    int s1 = 0;
                    int s2 = 0;
                    // Removing the same index from condition and candidate makes '*' match any one
                    // character: "A*C" and "ABC" both become "AC". The search resumes at the same
                    // index because the removal shifts later characters left.
                    while (strcond1.IndexOf('*') >= 0)
                    {
                        s1 = strcond1.IndexOf('*', s1);
                        s2 = strcond2.IndexOf('*', s2);
                        if (s1 < 0)
                            break;
                        strcond1 = strcond1.Remove(s1, 1);
                        rs1 = rs1.Remove(s1, 1);
                        strcond2 = strcond2.Remove(s2, 1);
                        rs2 = rs2.Remove(s2, 1);
                    }

                    // The strings are rebuilt from linearStr for every rotation, so removals do
                    // not add up across rotations.
                    if (strcond1 == rs1 || strcond2 == rs2)
                    {
                        isMatch = true;
                        conidx = i;
                        break;
                    }
                }
            }

            return isMatch;
        }

        private bool FormulaMatchFound(string sfml, string[] conditions, int type,
            ref int fmlidx)
        {
            bool isMatch = true;
            // The alphabet sets which symbols are counted: all capital letters for type 201, G, H
            // and W for type 200, and A, B and C otherwise.
            string symbl = "ABC";
            if (type == 201)
                symbl = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            else if (type == 200)
                symbl = "GHW";

            int[] con1 = null;
            int[] con2 = null;
            mwcalculation mwcal = new mwcalculation();
            // An unparsable candidate fails at once, whatever the conditions.
            if (!mwcal.parseFormula(sfml, symbl, ref con1))
                return false;

            // With an empty conditions array the loop never runs and true is returned with fmlidx
            // unchanged.
            int nf = conditions.Count();
            for (int i = 0; i < nf; i++)
            {
                isMatch = true;
                string condition = conditions[i];
                // A '*' marks the condition counts as minimums and a '$' marks them as exact; both
                // signs are removed before parsing.
                int pscondn = condition.IndexOf('*');
                if (pscondn >= 0)
                    condition = condition.Replace("*", "");
                int pscondp = condition.IndexOf('$');
                if (pscondp >= 0)
                    condition = condition.Replace("$", "");

                if (!mwcal.parseFormula(condition, symbl, ref con2))
                {
                    isMatch = false;
                    continue;
                }

                int no = con1.Length;
                for (int j = 0; j < no; j++)
                {
                    // Symbols the condition counts as 0 are not checked, so the condition
                    // constrains only the symbols it names.
                    if (con2[j] == 0)
                        continue;

                    // With no sign or with '$' each named count must equal the candidate's; with
                    // '*' the candidate needs at least as many, so 3 passes a minimum of 2 and
                    // fails an exact 2.
                    if ((con1[j] != con2[j]) && pscondn < 0 && pscondp < 0)
                    {
                        isMatch = false;
                        break;
                    }
                    else if ((con1[j] < con2[j]) && pscondn >= 0)
                    {
                        isMatch = false;
                        break;
                    }
                    else if ((con1[j] != con2[j]) && pscondp >= 0)
                    {
                        isMatch = false;
                        break;
                    }
                }

                // The first condition that passes wins, and its index goes back through fmlidx.
                if (isMatch)
                {
                    fmlidx = i;
                    break;
                }
            }
            return isMatch;
        }

        public void ResizeAllColumns()
        {
            // Sizes the columns to their content, then makes the grid exactly as wide as its
            // columns plus the row headers.
            ugGrid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
            ugGrid.AutoResizeRowHeadersWidth(
                DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders);
            
            int col = ugGrid.Columns.Count;
            int wid = 0;
            for (int i = 0; i < col; i++)
                wid += ugGrid.Columns[i].Width;

            ugGrid.Width = wid + ugGrid.RowHeadersWidth;
        }

        /// <summary>
        /// Copies a reagent table into the static CombiPorph lists: columns 1 to 4 give dione name,
        /// ratio, mass and category; columns 6 to 9 give the same for amine ketones. A row counts
        /// only if name, mass and category are all present. The last grid row is not read.
        /// </summary>
        public void GetDataFromDOEtable(int itype)
        {
            CombiPorph.ClearArraylists();

            // Rows.Count - 1 leaves out the final row.
            int n = ugGrid.Rows.Count - 1;
            int ck;

            for (int j = 0; j < n; j++)
            {
                string doe = (string)ugGrid.Rows[j].Cells[1].Value;
                string frs = (string)ugGrid.Rows[j].Cells[2].Value;
                string mw = (string)ugGrid.Rows[j].Cells[3].Value;
                string cat = (string)ugGrid.Rows[j].Cells[4].Value;
                // Both empty and null are refused; the ratio alone may be missing.
                if (doe != "" && mw != "" && cat != "")
                {
                    if (doe != null && mw != null && cat != null)
                    {
                        // A missing ratio becomes "1"; "a:b" becomes a / b, so "3:2" becomes
                        // "1.5", and a zero or negative b also gives "1". Other text is kept as
                        // typed.
                        if (frs == "" || frs == null)
                            frs = "1";
                        else
                        {
                            string[] strs3 = frs.Split(':');
                            ck = strs3.Count();
                            if (ck == 2)
                            {
                                double dk = double.Parse(strs3[0]);
                                double dk2 = double.Parse(strs3[1]);
                                if (dk2 > 0.0)
                                    frs = (dk / dk2).ToString();
                                else
                                    frs = "1";
                            }
                        }
                        CombiPorph.m_Diones.Add(doe);
                        CombiPorph.m_FRofDiones.Add(frs);
                        CombiPorph.m_MWofDiones.Add(mw);
                        CombiPorph.m_CATofDiones.Add(cat);
                    }
                }


                // Type 15 tables read only the dione side.
                if (itype == 15) continue;
                string doeOne = (string)ugGrid.Rows[j].Cells[6].Value;
                string frsOne = (string)ugGrid.Rows[j].Cells[7].Value;
                string mwOne = (string)ugGrid.Rows[j].Cells[8].Value;
                string catOne = (string)ugGrid.Rows[j].Cells[9].Value;
                if (doeOne != "" && mwOne != "" && catOne != "")
                {
                    if (doeOne != null && mwOne != null && catOne != null)
                    {
                        if (frsOne == "" || frsOne == null)
                            frsOne = "1";
                        else
                        {
                            string[] strs3 = frsOne.Split(':');
                            ck = strs3.Count();
                            if (ck == 2)
                            {
                                double dk = double.Parse(strs3[0]);
                                double dk2 = double.Parse(strs3[1]);
                                if (dk2 > 0.0)
                                    frsOne = (dk / dk2).ToString();
                                else
                                    frsOne = "1";
                            }
                        }
                        CombiPorph.m_AmineKetons.Add(doeOne);
                        CombiPorph.m_FRofAmineKetons.Add(frsOne);
                        CombiPorph.m_MWofAmineKetons.Add(mwOne);
                        CombiPorph.m_CATofAmineKetons.Add(catOne);
                    }
                }

            }
            // For type 15 the dione lists are also appended to the amine ketone lists, so both
            // sides draw from the same reagents.
            if (itype == 15)
            {
                CombiPorph.m_AmineKetons.AddRange(CombiPorph.m_Diones);
                CombiPorph.m_FRofAmineKetons.AddRange(CombiPorph.m_FRofDiones);
                CombiPorph.m_MWofAmineKetons.AddRange(CombiPorph.m_MWofDiones);
                CombiPorph.m_CATofAmineKetons.AddRange(CombiPorph.m_CATofDiones);
            }

        }
        /// <summary>
        /// Copies the reagents of one block of rows into the CombiPorph lists. Column 10 divides
        /// the rows into blocks numbered from 1 that change whenever the label changes. Returns
        /// false if block count does not exist, and otherwise true only when the block held a row
        /// not labelled "P".
        /// </summary>
        public bool GetMultipleDataFromTable(int itype, int count)
        {
            bool flag = true;
            int ip = 1;
            int Pnum = 0;
            CombiPorph.ClearArraylists();

            int n = ugGrid.Rows.Count - 1;
            int ck;

            // Counts the blocks: the first row starts block 1 and each change of column 10's label
            // starts the next, so labels "1,1,2,2,P" give three blocks.
            int tmpnum = 1;
            for (int j = 0; j < n; j++)
            {
                string doem0 = (string)ugGrid.Rows[j].Cells[10].Value;
                string doem2 = doem0;
                if(j - 1 >= 0)
                    doem2 = (string)ugGrid.Rows[j - 1].Cells[10].Value;
                if (doem0 != null && doem0 != "" && doem2.Trim() != doem0.Trim())
                    tmpnum++;
            }

            // A block number beyond the last block yields false before anything is copied.
            if (count > tmpnum)
                return false;

            for (int j = 0; j < n; j++)
            {
                string doem = (string)ugGrid.Rows[j].Cells[10].Value;
                string doem2 = doem;
                if (j - 1 >= 0)
                    doem2 = (string)ugGrid.Rows[j - 1].Cells[10].Value;
                // The same numbering runs again; the first empty label ends the table.
                if (doem != null && doem != "" && doem2.Trim() != doem.Trim())
                    ip++;
                else if (doem == null || doem == "")
                    break;

                // Only rows of the requested block go on.
                if (ip != count)
                    continue;

                // Rows labelled "P" in any case belong to the block but add no reagents.
                if (doem.ToUpper() != "P")
                {
                    Pnum++;
                    string doe = (string)ugGrid.Rows[j].Cells[1].Value;
                    string frs = (string)ugGrid.Rows[j].Cells[2].Value;
                    string mw = (string)ugGrid.Rows[j].Cells[3].Value;
                    string cat = (string)ugGrid.Rows[j].Cells[4].Value;
                    if(doe != "" && mw != "" && cat != "")
                    {
                        if(doe != null && mw != null && cat != null)
                        {
                            if (frs == "" || frs == null)
                                frs = "1";
                            else
                            {
                                string[] strs3 = frs.Split(':');
                                ck = strs3.Count();
                                if (ck == 2)
                                {
                                    double dk = double.Parse(strs3[0]);
                                    double dk2 = double.Parse(strs3[1]);
                                    if (dk2 > 0.0)
                                        frs = (dk / dk2).ToString();
                                    else
                                        frs = "1";
                                }
                            }
                            CombiPorph.m_Diones.Add(doe); 
                            CombiPorph.m_FRofDiones.Add(frs);
                            CombiPorph.m_MWofDiones.Add(mw);
                            CombiPorph.m_CATofDiones.Add(cat);
                        }
                    }


                    string doeOne = (string)ugGrid.Rows[j].Cells[6].Value;
                    string frsOne = (string)ugGrid.Rows[j].Cells[7].Value;
                    string mwOne = (string)ugGrid.Rows[j].Cells[8].Value;
                    string catOne = (string)ugGrid.Rows[j].Cells[9].Value;
                    if (doeOne != "" && mwOne != "" && catOne != "")
                    {
                        if (doeOne != null && mwOne != null && catOne != null)
                        {
                            if (frsOne == "" || frsOne == null)
                                frsOne = "1";
                            else
                            {
                                string[] strs3 = frsOne.Split(':');
                                ck = strs3.Count();
                                if (ck == 2)
                                {
                                    double dk = double.Parse(strs3[0]);
                                    double dk2 = double.Parse(strs3[1]);
                                    if (dk2 > 0.0)
                                        frsOne = (dk / dk2).ToString();
                                    else
                                        frsOne = "1";
                                }
                            }
                            CombiPorph.m_AmineKetons.Add(doeOne);
                            CombiPorph.m_FRofAmineKetons.Add(frsOne);
                            CombiPorph.m_MWofAmineKetons.Add(mwOne);
                            CombiPorph.m_CATofAmineKetons.Add(catOne);
                        }
                    }
                }

            }

            // Pnum counts the non-"P" rows of the block, whether or not their cells were complete.
            if(Pnum > 0)
                flag = true;
            else
                flag = false;
            return flag;
        }
        /// <summary>
        /// Returns columns 5 to 9, comma-joined, of every row whose column 10 equals symbl,
        /// ignoring case and surrounding spaces. The array is sized for all rows but the last, so
        /// entries after the matches stay null.
        /// </summary>
        public string[] GetPyrroleDataFromTable(string symbl)
        {
            int n = ugGrid.Rows.Count - 1;

            string[] strArr = new string[n];
            int nj = 0;
            for (int j = 0; j < n; j++)
            {
                string pyrset = (string)ugGrid.Rows[j].Cells[10].Value;
                // A row with a null column 10 throws here.
                if(symbl.ToUpper().Trim() == pyrset.ToUpper().Trim())
                {
                    string col1 = (string)ugGrid.Rows[j].Cells[5].Value;
                    string col2 = (string)ugGrid.Rows[j].Cells[6].Value;
                    string col3 = (string)ugGrid.Rows[j].Cells[7].Value;
                    string col4 = (string)ugGrid.Rows[j].Cells[8].Value;

                    string col5 = (string)ugGrid.Rows[j].Cells[9].Value;
                    strArr[nj] = col1 + "," + col2 + "," +
                        col3 + "," + col4 + "," + col5;


                    nj++;
                }
            }
            return strArr;
        }

        /// <summary>
        /// Loads a pattern table into the static CombiPorph lists: it registers each new symbol
        /// with its bracketed formula piece, gives each pattern a group id shared with repeats and
        /// negated for reversed forms, adds a molecular weight, and sets each row's frequency to
        /// the average over its group. Returns false if a formula's weight cannot be computed.
        /// </summary>
        public bool GetDataFromTable(int fmultype)
        {
            CombiPorph.ClearArraylists();

            int n = ugGrid.Rows.Count - 1;
            string path = appPath + "\\mwtable.csv";
            mwcalculation mwcal = new mwcalculation(path);
            
            // ckv counts the rows merged into a head row, or for a merged row holds minus its head
            // row's index; sump holds frequency sums.
            int[] ckv = new int[n];
            double[] sump = new double[n];
            int iv = 1000;
            for (int j = 0; j < n; j++)
            {
                string pattern = (string)ugGrid.Rows[j].Cells[1].Value;
                string freq = (string)ugGrid.Rows[j].Cells[2].Value;
                string condesed_formula = (string)ugGrid.Rows[j].Cells[3].Value;
                string category = (string)ugGrid.Rows[j].Cells[4].Value;

                // The first row with no frequency, or an empty formula, ends the table.
                if (freq == null || freq.Trim() == "" || condesed_formula == "")
                    break;

                ckv[j] = 1;
                sump[j] = double.Parse(freq);

                int p = 0;
                string revstr = "";
                int plen = pattern.Length;
                // The n-th character of the pattern is paired with the n-th bracketed piece of the
                // formula: "AB" with "[X][Y]" registers A as "[X]" and B as "[Y]". Only the first
                // appearance of each symbol is registered.
                for (int k = 0; k < plen; k++)
                {
                    string v = pattern.Substring(k, 1);

                    revstr += pattern.Substring(plen - 1 - k, 1);
                    int u2 = CombiPorph.m_aSymbols.IndexOf(v);

                    if (u2 < 0)
                    {
                        // Splitting on ']' drops the closing brackets, which are added back; the
                        // pieces keep their '['.
                        string[] adf = condesed_formula.Split(']');
                        CombiPorph.m_aSymbols.Add(v);
                        CombiPorph.m_aFomulas.Add(adf[p] + "]");
                    }
                    p++;
                }

                // Both lookups happen before this row is added, so they find earlier rows only.
                int ip = CombiPorph.m_aGroups.IndexOf(pattern);
                int jp = CombiPorph.m_aGroups.IndexOf(revstr);

                CombiPorph.m_aGroups.Add(pattern);
                CombiPorph.m_aGroupFlips.Add(revstr);
                CombiPorph.m_aCats.Add(category);

                double mwt = mwcal.CaculateMW(condesed_formula);
                // ERROR is the value CaculateMW returns for a formula it cannot compute; the whole
                // table load is then abandoned.
                if (mwt == mwcalculation.ERROR)
                    return false;
                CombiPorph.m_aMWs.Add(mwt);

                // A new pattern takes the next id from 1001; a repeat reuses the earlier row's id;
                // a reversal of an earlier pattern gets that id negated, so "AB" is 1001 and a
                // later "BA" is -1001.
                if (ip < 0 && jp < 0)
                {
                    iv++;
                    CombiPorph.m_aIDofGroups.Add(iv);
                }
                else if (ip >= 0)
                {
                    CombiPorph.m_aIDofGroups.Add(CombiPorph.m_aIDofGroups[ip]);
                }
                else
                {
                    int ll = -1 * int.Parse(CombiPorph.m_aIDofGroups[jp].ToString());
                    CombiPorph.m_aIDofGroups.Add(ll);
                }


                // The frequency goes to whichever of the same or reversed earlier rows comes
                // first, and that row's count rises by one. A palindrome finds itself both ways
                // and takes the first branch.
                if ((ip >= 0 && jp < 0) || (ip >= 0 && ip <= jp))
                {
                    sump[ip] = sump[ip] + sump[j];
                    ckv[ip] = ckv[ip] + 1;
                    ckv[j] = -ip;
                }
                else if ((jp >= 0 && ip < 0) || (jp >= 0 && jp <= ip))
                {
                    sump[jp] = sump[jp] + sump[j];
                    ckv[jp] = ckv[jp] + 1;
                    ckv[j] = -jp;
                }
            }
            // Head rows get sum / count; merged rows copy their head's average. A row merged into
            // row 0 stores -0, which is not positive and so also takes the copy branch. With "AB"
            // at 4 and "BA" at 2 both rows get 3.
            for (int j = 0; j < n; j++)
            {
                int em = ckv[j];
                double ks = sump[j];
                // A head row is handled before any row merged into it, since merges point only to
                // earlier rows.
                if (em > 0)
                    sump[j] = ks / em;
                else
                    sump[j] = sump[-em];
                CombiPorph.m_aFRs.Add(sump[j]);
            }
            return true;
        }
        /// <summary>
        /// Builds a rowNum-row matrix of numbers from one or two grid columns. Two columns are read
        /// only when both indices are above 0; otherwise col2 is used if positive, else col1, so
        /// (0, 3) reads column 3 and (0, 0) reads column 0.
        /// </summary>
        public MyMatrix GetResultData(int col1, int col2)
        {
            int n = rowNum;
            bool twoColumns = false;
            MyMatrix dbMat = null;
            if (col1 > 0 && col2 > 0)
            {
                dbMat = new MyMatrix(n, 2);
                twoColumns = true;
            }
            else
            {
                dbMat = new MyMatrix(n, 1);
                // With one column, a positive col2 takes the place of col1.
                if (col2 > 0)
                    col1 = col2;
            }

            double dM;
            string scM;
            for (int i = 0; i < n; i++)
            {
                scM = ugGrid.Rows[i].Cells[col1].Value.ToString();
                scM.Trim();
                dM = double.Parse(scM);
                dbMat[i, 0] = dM;

                if (twoColumns)
                {
                    scM = (string)ugGrid.Rows[i].Cells[col2].Value;
                    scM.Trim();
                    dM = double.Parse(scM);
                    dbMat[i, 1] = dM;
                }

            }
            return dbMat;
        }

        /// <summary>
        /// Appends to this grid one row for each row of fromTbl except its last, keeping only the
        /// columns listed in fromcols, in that order.
        /// </summary>
        public void TransferMassData(DOEdata fromTbl, int[] fromcols)
        {
            int fromCount = fromTbl.ugGrid.Rows.Count - 1;
            int m = fromcols.Length;
            string[] toData = new string[m];

            for (int i = 0; i < fromCount; i++)
            {
                for (int j = 0; j < m; j++)
                    toData[j] = (string)fromTbl.ugGrid.Rows[i].Cells[fromcols[j]].Value;
                ugGrid.Rows.Add(toData);
            }
        }

        /// <summary>
        /// Copies the chosen columns of another table and merges rows sharing the text of the first
        /// chosen column. The datacols[0] value is kept from the first row, and the datacols[1] and
        /// datacols[2] values are summed: rows (500, 3, 10) and (500, 2, 5) with the same key
        /// become (500, 5, 15). The result is written as five columns, so fromcols needs at least
        /// five entries.
        /// </summary>
        public void ShowCondensedFormulaTable(DOEdata fromTbl, int[] fromcols, int[] datacols)
        {
            int fromCount = fromTbl.ugGrid.Rows.Count - 1;

            ArrayList arr1 = new ArrayList();
            ArrayList arr2 = new ArrayList();
            double[,] arrs1 = new double[fromCount, 3];
            double[,] arrs2 = new double[fromCount, 3];

            int m = fromcols.Length;
            string[] stbl1 = new string[m];
            int i = 0;
            int j;
            while(i < fromCount)
            {
                for (j = 0; j < m; j++)
                    stbl1[j] = (string)fromTbl.ugGrid.Rows[i].Cells[fromcols[j]].Value;
                // Column 1's text is kept from the first row of each key; values in later rows are
                // dropped.
                arr1.Add(stbl1[0]);
                arr2.Add(stbl1[1]);
                arrs1[i, 0] = double.Parse(stbl1[datacols[0]]);
                arrs1[i, 1] = double.Parse(stbl1[datacols[1]]);
                arrs1[i, 2] = double.Parse(stbl1[datacols[2]]);
                i++;
            }

            // iter marks rows already merged into an earlier key with -1.
            int[] iter = new int[fromCount];
            int km = 0;
            ArrayList lst1 = new ArrayList();
            ArrayList lst2 = new ArrayList();
            i = 0;
            while (i < fromCount)
            {
                string stb1 = arr1[i].ToString();
                string stb2 = arr2[i].ToString();
                if (iter[i] == -1)
                {
                    i++;
                    continue;
                }
                iter[i] = -1;
                arrs2[km, 0] = arrs1[i, 0];
                arrs2[km, 1] = arrs1[i, 1];
                arrs2[km, 2] = arrs1[i, 2];
                // Every later row with the same key is found with IndexOf from j and its values
                // added to the current entry.
                j = i + 1;
                do
                {
                    int ll = arr1.IndexOf(stb1, j);
                    if (ll < 0)
                        break;
                    iter[ll] = -1;
                    arrs2[km, 1] = arrs2[km, 1] + arrs1[ll, 1];
                    arrs2[km, 2] = arrs2[km, 2] + arrs1[ll, 2];

                    j = ll + 1;
                } while (j < fromCount);
                lst1.Add(stb1);
                lst2.Add(stb2);
                km++;
                i++;
            }


            // rowNum becomes the number of distinct keys written.
            this.rowNum = km;
            for (i = 0; i < km; i++)
            {
                stbl1[0] = lst1[i].ToString();
                stbl1[1] = lst2[i].ToString();
                stbl1[2] = arrs2[i, 0].ToString();
                stbl1[3] = arrs2[i, 1].ToString();
                stbl1[4] = arrs2[i, 2].ToString();
                ugGrid.Rows.Add(stbl1);

            }

        }

        /// <summary>
        /// Puts the group frequencies from AnalyseIsomers into a one-column matrix, or returns null
        /// when there are no groups. Each total must print as an integer for int.Parse to accept
        /// it.
        /// </summary>
        public MyMatrix GetIsomerData()
        {
            int n = isomerNum.Count;
            if (n <= 0)
                return null;

            MyMatrix dbMat = new MyMatrix(n, 1);
            for (int i = 0; i < n; i++)
            {
                string atr = isomerNum[i].ToString();
                int val = int.Parse(atr);
                dbMat[i, 0] = val;
            }
            return dbMat;
        }
        /// <summary>
        /// Writes the grid as comma-separated text: one header line of column titles, then every
        /// row, including a final new-entry row if there is one. Null cells are written as empty
        /// fields. Any error closes the file and is otherwise ignored.
        /// </summary>
        public void SaveDGVtoFile(string filename)
        {
            FileInfo fileInfo = new FileInfo(filename);
            StreamWriter sr = fileInfo.CreateText();
            try
            {
                int c = ugGrid.Columns.Count;
                int r = ugGrid.Rows.Count;
                int j;
                // The last column is written without a trailing comma, on the header line and on
                // each data line.
                for (j = 0; j < c - 1; j++)
                    sr.Write(ugGrid.Columns[j].HeaderText + ",");
                sr.Write(ugGrid.Columns[c - 1].HeaderText);
                sr.Write(sr.NewLine);

                for (int i = 0; i < r; i++)
                {
                    for (j = 0; j < c; j++)
                        if (j < c - 1)
                            sr.Write(ugGrid.Rows[i].Cells[j].Value + ",");
                        else
                            sr.Write(ugGrid.Rows[i].Cells[j].Value);
                    sr.Write(sr.NewLine);
                }
                sr.Close();
            }
            catch
            {
                if (sr != null)
                    sr.Close();
            }
        }

        /// <summary>
        /// Reads a CSV file into the static arr, header first, and returns 1 if the header names
        /// "Meso substituents", 2 for any other accepted file, and 0 if it is refused or cannot be
        /// read. arr is cleared before reading, so a failure leaves it empty or partly filled.
        /// </summary>
        public static int LoadFileData(string fileName, string headerFormat)
        {
            int type = 2;
            StreamReader sr = null;
            arr.Clear();
            try
            {
                sr = File.OpenText(fileName);
                string mstr = null;

                mstr = sr.ReadLine();
                // Old headers are recognised by "Meso substituents" and renamed to "Pyrrole
                // collocate sets" before the comparison, so both spellings pass.
                int ic = mstr.IndexOf("Meso substituents");
                if (ic >= 0)
                    type = 1;
                mstr = mstr.Replace("Meso substituents", "Pyrrole collocate sets");


                mstr.Trim();
                // With headerFormat "DATA" any header passes the text check, but it must have
                // exactly ten fields.
                if (mstr != headerFormat && headerFormat != "DATA")
                {
                    sr.Close();
                    return 0;
                }

                if(headerFormat == "DATA")
                {
                    string[] strArr = mstr.Split(',');
                    int nt = strArr.Length;
                    if(nt != 10)
                    {
                        sr.Close();
                        return 0;
                    }
                }
                
                // The header is stored in arr[0] after the rename; PopulateData and PopulateResult
                // rely on it being there.
                arr.Add(mstr);
                while ((mstr = sr.ReadLine()) != null)
                {
                    mstr.Trim();
                    arr.Add(mstr);
                }

                sr.Close();
            }
            catch
            {
                if(sr != null)
                    sr.Close();

                return 0;
            }

            return type;
        }

        /// <summary>
        /// Loads into subarr the records of product ID from three binary files. .Links.dat has two
        /// Int64 values per ID, the second being the start of the product's chain in .IDs.dat. Each
        /// .IDs.dat node is an offset into .All.dat and the offset of the next node, -1 at the end,
        /// and each offset into .All.dat points to a length-prefixed string. Returns false only
        /// when .All.dat or .IDs.dat is missing.
        /// </summary>
        public static bool LoadSubResults(string allfile, string idfile, int ID)
        {
            if (!File.Exists(allfile) || !File.Exists(idfile))
                return false;

            bool flag = true;
            // The links file name is made by replacing ".All.dat" in the name of the all file.
            string linkfile = allfile.Replace(".All.dat", ".Links.dat");

            FileStream fs = new FileStream(linkfile,FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite);
            BinaryReader br = new BinaryReader(fs);
            br.BaseStream.Seek(0, SeekOrigin.Begin);

            FileStream fs2 = new FileStream(idfile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            BinaryReader br2 = new BinaryReader(fs2);
            br2.BaseStream.Seek(0, SeekOrigin.Begin);

            FileStream fs3 = new FileStream(allfile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            BinaryReader br3 = new BinaryReader(fs3);
            br3.BaseStream.Seek(0, SeekOrigin.Begin);

            subarr.Clear();

            try
            {
                string resStr;
                // Reading the first entry also shows its size, 16 bytes for two Int64 values.
                long tnum1 = br.ReadInt64();
                long tnum2 = br.ReadInt64();

                long plen, post;
                // Entries are a fixed size apart, so ID 3 starts at byte 2 x 16 = 32.
                if(ID > 1)
                {
                    plen = br.BaseStream.Position;
                    post = (ID - 1) * plen;
                    br.BaseStream.Position = post;
                    tnum1 = br.ReadInt64();
                    tnum2 = br.ReadInt64();
                }
                // Only the second value of the entry is used; it is where the product's chain
                // starts in the id file.
                br2.BaseStream.Position = tnum2;
                long ln1, ln2;
                bool bt = false;
                // Follows the chain node by node, adding each record to subarr until a next offset
                // of -1.
                do
                {
                    ln1 = br2.ReadInt64();
                    ln2 = br2.ReadInt64();
                    br3.BaseStream.Position = ln1;
                    resStr = br3.ReadString();
                    subarr.Add(resStr);
                    // A chain that never reaches -1 ends when a read runs past a file end; that
                    // exception is caught, and subarr keeps what was read with true returned.
                    if (ln2 == -1)
                        bt = true;
                    else
                        br2.BaseStream.Position = ln2;
                } while (!bt);
                br2.Close();
                br3.Close();
                br.Close();
            }
            catch (EndOfStreamException)
            {
            }
            finally
            {
                br3.Close();
                br2.Close();
                br.Close();
            }
            return flag;
        }

        /// <summary>
        /// Removes the selected rows and renumbers the row headers from 1. The final row is not
        /// numbered, and an error during removal skips the renumbering.
        /// </summary>
        public void deleteRow()
        {

            try
            {
                foreach (DataGridViewRow r in ugGrid.SelectedRows)
                    ugGrid.Rows.Remove(r);
            }
            catch
            {
                return;
            }
            int n = ugGrid.Rows.Count - 1;
            for (int i = 0; i < n; i++)
                ugGrid.Rows[i].HeaderCell.Value = (i + 1).ToString();
        }

        public void addRow()
        {
            // Adds an empty row and renumbers every row header except the last.
            ugGrid.Rows.Add();

            int n = ugGrid.Rows.Count - 1;
            for (int i = 0; i < n; i++)
                ugGrid.Rows[i].HeaderCell.Value = (i + 1).ToString();
        }
        /// <summary>
        /// Appends a reversed copy of each leading row that has both column 1 and column 3 filled.
        /// Columns 1 and 4 are reversed character by character over column 1's length, and column
        /// 3's bracketed pieces are put in reverse order. Pattern "AB", formula "[X][Y]" and "pq"
        /// become "BA", "[Y][X]" and "qp".
        /// </summary>
        public void AddReversible()
        {
            int n = ugGrid.Rows.Count;
            int n2 = ugGrid.Columns.Count;
            int n3 = 0;

            // Only the block of filled rows at the top is copied; the first row missing either
            // value ends it.
            for (int i = 0; i < n; i++)
            {
                string strg1 = null;
                if (ugGrid.Rows[i].Cells[1].Value != null)
                    strg1 = ugGrid.Rows[i].Cells[1].Value.ToString();
                string strg2 = null;
                if (ugGrid.Rows[i].Cells[3].Value != null)
                    strg2 = ugGrid.Rows[i].Cells[3].Value.ToString();

                if(strg1 == null || strg2 == null)
                    break;
                if( strg1.Trim() =="" || strg2.Trim()=="")
                    break;
                n3++;
            }

            // Every cell of a copied row must be non-null, since each value is read with ToString.
            string[] strs = new string[n2];
            for (int i = 0; i < n3; i++)
            {
                for (int j = 0; j < n2; j++)
                    strs[j] = ugGrid.Rows[i].Cells[j].Value.ToString();

                string str2 = strs[1];
                string st3 = strs[4];
                string str3 = strs[3];
                int len = str2.Length;
                string desireStr = "";
                string ds2 = "";
                for (int j = 0; j < len; j++)
                {
                    desireStr += str2.Substring(len - 1 - j, 1);
                    ds2 += st3.Substring(len - 1 - j, 1);
                }

                // Pieces are taken by the pattern's length, so the formula needs one bracketed
                // piece per pattern character.
                string[] strArr = str3.Split(']');
                string strfml = "";
                for (int j = 0; j < len; j++)
                    strfml += strArr[len - 1 - j] + "]";

                strs[1] = desireStr;
                strs[4] = ds2;
                strs[3] = strfml;
                ugGrid.Rows.Add(strs);
            }

           
            // After the copies are appended, every row, the last one included, is renumbered from
            // 1.
            n = ugGrid.Rows.Count;
            for (int i = 0; i < n; i++)
                ugGrid.Rows[i].HeaderCell.Value = (i + 1).ToString();
        }
        /// <summary>
        /// Splits a reagent string by ch and writes it into one row. For a column below 5, fields
        /// from startidx onwards fill columns 0, 1 and so on; otherwise the first five fields fill
        /// columns 5 to 9. Too few fields or too many columns raise an error that is shown as a
        /// message, after part of the row may already be written.
        /// </summary>
        public void PopulateRow(int rowIdx, int colIdx, string str, char ch, int startidx)
        {
            string[] strArr = str.Split(ch);
            int num = strArr.Length;
            try
            {
                if (colIdx < 5)
                {
                    for (int i = startidx; i < num; i++)
                    {
                        ugGrid.Rows[rowIdx].Cells[i - startidx].Value = strArr[i];
                    }
                }
                else
                {
                        // The right-hand half is filled whatever the clicked column, as long as
                        // that column is 5 or higher.
                        ugGrid.Rows[rowIdx].Cells[5].Value = strArr[0];
                        ugGrid.Rows[rowIdx].Cells[6].Value = strArr[1];
                        ugGrid.Rows[rowIdx].Cells[7].Value = strArr[2];
                        ugGrid.Rows[rowIdx].Cells[8].Value = strArr[3];
                        ugGrid.Rows[rowIdx].Cells[9].Value = strArr[4];
                }
            }
            catch
            {
                MessageBox.Show("Error in reagent string definition");
            }
        }

        /// <summary>
        /// Adds shift to every number in a column; an index outside the grid does nothing. Every
        /// cell must hold numeric text, including the last row. Cells then hold double values
        /// rather than strings.
        /// </summary>
        public void Add(int colidx, double shift)
        {
            int n = ugGrid.Columns.Count;
            if (colidx > n-1 || colidx < 0)
                return;

            int r = ugGrid.Rows.Count;
            double vl;
            for (int i = 0; i < r; i++)
            {
                string cl = (string)ugGrid.Rows[i].Cells[colidx].Value;
                // 2.5 in a cell with a shift of 1 becomes 3.5.
                vl = double.Parse(cl) + shift;
                ugGrid.Rows[i].Cells[colidx].Value = vl;
            }
        }

        /// <summary>
        /// Appends symbol to the text of every cell in the column; a null cell becomes just the
        /// symbol.
        /// </summary>
        public void Add(int colidx, string symbol)
        {
            int n = ugGrid.Columns.Count;
            if (colidx > n - 1 || colidx < 0)
                return;

            int r = ugGrid.Rows.Count;
            string vl;
            for (int i = 0; i < r; i++)
            {
                string cl = (string)ugGrid.Rows[i].Cells[colidx].Value;
                // "AB" with symbol "*" becomes "AB*".
                vl = cl + symbol;
                ugGrid.Rows[i].Cells[colidx].Value = vl;
            }
        }

        /// <summary>
        /// Sets the checkboxes in column 0 of a pyrrole table from the integer group numbers in
        /// column 3, stopping at the first empty one. True ticks every row. False goes through the
        /// rows and clears the box of each later row whose number has the same absolute value as an
        /// earlier one, so 1, -1, 2 clears the second row only.
        /// </summary>
        public void ToggleReverseColumnPyrroleTable(bool breverse)
        {
            int nrow = ugGrid.Rows.Count - 1;

            if (breverse)
            {
                for (int i = 0; i < nrow; i++)
                {
                    string cl = (string)ugGrid.Rows[i].Cells[3].Value;
                    if (cl.Trim() == "")
                        break;

                    ugGrid.Rows[i].Cells[0].Value = true;
                }
            }
            else
            {
                // ivk marks rows already placed in a group, so each group is looked for once, from
                // its first row.
                int[] ivk = new int[nrow];
                int k = 0;
                for (int i = 0; i < nrow; i++)
                {
                    int kj = ivk[i];
                    if (kj < 0)
                        continue;

                    string cl = (string)ugGrid.Rows[i].Cells[3].Value;
                    if (cl.Trim() == "")
                        break;
                    k++;
                    ivk[i] = -k;
                    // The sign is ignored, so a group and its reversed entry count as one.
                    int index = Math.Abs(int.Parse(cl));
                    for (int j = i + 1; j < nrow; j++)
                    {
                        string dk = (string)ugGrid.Rows[j].Cells[3].Value;
                        if (dk.Trim() == "")
                            break;

                        int index2 = Math.Abs(int.Parse(dk));
                        // The first row of a group keeps its checkbox as it was; only the rows
                        // after it are cleared.
                        if (index == index2)
                        {
                            ugGrid.Rows[j].Cells[0].Value = false;
                            ivk[j] = -k;
                        }
                    }
                }

            }

        }
        /// <summary>
        /// Uses the form's own grid; as in the other constructor, the title is stored before
        /// InitializeComponent reads it.
        /// </summary>
        public DOEdata(string title)
        {
            tblTitle = title;
            InitializeComponent();
            ugGrid = dataGridView1;
        }
        public void SetReadOnly()
        {
            // New-row entry is turned off before RowCount is set to 0, because a grid that allows
            // added rows must keep at least one row.
            ugGrid.AllowUserToAddRows = false;
            ugGrid.AllowUserToDeleteRows = false;
            ugGrid.ReadOnly = true;
            ugGrid.RowCount = 0;
        }

        public void AdjustDGV(string headers, char ch)
        {
            string[] strArr = headers.Split(ch);
            int num = strArr.Count();
            colNum = num;
            // The header string sets both the column count and every header text, so "A,B,C" with
            // ',' gives three columns.
            AddColumns(colNum);

            for (int i = 0; i < num; i++)
                ugGrid.Columns[i].HeaderText = strArr[i];
        }

        public void SetCheckboxColumn(int colidx)
        {
            checkBoxColIdx = colidx;
            string headtext = ugGrid.Columns[colidx].HeaderText;
            // A text column cannot show checkboxes, so it is replaced at the same index by a
            // checkbox column with the same header text.
            ugGrid.Columns.RemoveAt(colidx);
            DataGridViewCheckBoxColumn checkColumn =
                new DataGridViewCheckBoxColumn();
            ugGrid.Columns.Insert(colidx, checkColumn);
            ugGrid.Columns[colidx].HeaderText = headtext;
            ugGrid.Columns[colidx].SortMode = 
                DataGridViewColumnSortMode.Programmatic;            
        }

        public void setColSortMode(string headers, char ch)
        {
            string[] strArr = headers.Split(ch);
            int num = strArr.Count();
            for (int i = 0; i < num; i++)
            {
                // Code 0 blocks sorting, 1 leaves sorting to code, 2 sorts on header click and 3
                // hides the column; other numbers change nothing, and text that is not a number
                // throws.
                switch (int.Parse(strArr[i]))
                {
                    case 0:
                        ugGrid.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                        break;
                    case 1:
                        ugGrid.Columns[i].SortMode = DataGridViewColumnSortMode.Programmatic;
                        break;
                    case 2:
                        ugGrid.Columns[i].SortMode = DataGridViewColumnSortMode.Automatic;
                        break;
                    case 3:
                        ugGrid.Columns[i].Visible = false;
                        break;
                }

            }
        }

        private void DOEForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The window refuses to close unless its title is "-1" or bAllowClosing is set.
            if (this.Text == "-1" || bAllowClosing)
                e.Cancel = false;
            else
                e.Cancel = true;
        }
        private void dataGridView1_CellMouseDown(object sender,
            System.Windows.Forms.DataGridViewCellMouseEventArgs e)
        { 
            if(e.Button != MouseButtons.Right)
                return;

            // Right-clicking in a reagent or pattern table (types 11 to 16) asks for a reagent
            // entry and writes it into the clicked row.
            if (tblType == 12 || tblType == 11 || tblType == 15 || tblType == 13 || tblType == 14 ||
                tblType == 16)
            {
                int iStart = 0;
                int row = ugGrid.Rows.Count; 
                // A right-click on the last row first adds a row, then moves the selection from
                // the row below back to the clicked row.
                if (row - 1 == e.RowIndex)
                {
                    addRow();
                    ugGrid.Rows[row - 1].Cells[e.ColumnIndex].Selected = true;
                    ugGrid.Rows[row].Cells[e.ColumnIndex].Selected = false;
                }

                int ci = e.ColumnIndex;
                int ri = e.RowIndex;

                // The choices offered in the input box come from Reagents.txt in appPath.
                string path = appPath + "\\Reagents.txt";
                InputBox tinput = new InputBox("Reagent selection", path,
                    "Type entry or choose from below");
                tinput.displayType = InputBox.DISPLAYALL;
                if (tinput.ShowDialog() == DialogResult.OK)
                {
                    string instr = tinput.input;
                    PopulateRow(ri, ci, instr, ',', iStart);
                }
                else
                {
                    return;
                }
            }
        } 
        
        private void dataGridView1_CellContentClick(object sender,
            DataGridViewCellEventArgs e)
        {
            if (!bAllowCellClick)
                return;

            if (e.ColumnIndex < 0)
                return;
            int clidx = e.ColumnIndex;

            // In a type 13 table only a click on column 0's header does anything: it flips
            // bReverse and resets the checkboxes.
            if (tblType == 13 && clidx == 0 && e.RowIndex == -1)
            {
                bReverse = !bReverse;
                ToggleReverseColumnPyrroleTable(bReverse);
            }
            else if (tblType == 13)
            {
                return;
            }
            else if (e.RowIndex > -1 && e.ColumnIndex > -1)
            {
                // Other tables react to a single-cell click: the row's header number is used as
                // the product id to load its records, group them and show the groups beside the
                // row.
                if (dataGridView1.SelectedCells.Count <= 1)
                {
                    dataGridView1.ClearSelection();
                    dataGridView1[e.ColumnIndex, e.RowIndex].Selected = true;
                    dataGridView1.CurrentCell = dataGridView1[e.ColumnIndex, e.RowIndex];
                    string rowHds = (string)dataGridView1.Rows[e.RowIndex].HeaderCell.Value;
                    string col2 = (string)dataGridView1[0, e.RowIndex].Value;
                    string col3 = (string)dataGridView1[2, e.RowIndex].Value;
                    if (col2 == null || col2 == "")
                        return;

                    SetProductInfo(col2, col3);
                    // The record files are named from resultFileName as in GenerateAllIsomers.
                    string tmpFile = resultFileName.Replace(".Summary.csv", ".All.dat");
                    string tmpFile2 = resultFileName.Replace(".Summary.csv", ".IDs.dat");

                    // The row header must hold an integer id, or int.Parse throws.
                    bool bl = LoadSubResults(tmpFile, tmpFile2, int.Parse(rowHds));
                    if (bl == false)
                    {
                        MessageBox.Show("Error in load subset of all file>");
                        return;
                    }
                    // Grouping comes first, then the old highlight and isomer columns are cleared,
                    // and then the new groups are shown.
                    AnalyseIsomers();
                    ResetTable();
                    PopulateIsomers(e.RowIndex);
                }
                else
                {
                    MessageBox.Show("Please only select one product");
                }

            }
        }
        /// <summary>
        /// Disposes the designer components along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the designer grid with six text columns for diones and amine ketones, docks it to
        /// fill the form, wires the click, mouse-down and closing handlers, and sets the window
        /// title from tblTitle.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.Diones = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MW1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CAT1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AminoKetone = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MW2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CAT2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Diones,
            this.MW1,
            this.CAT1,
            this.AminoKetone,
            this.MW2,
            this.CAT2});
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ShowEditingIcon = false;
            this.dataGridView1.Size = new System.Drawing.Size(652, 266);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            this.dataGridView1.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_CellMouseDown);
            // 
            // Diones
            // 
            this.Diones.HeaderText = "Diones";
            this.Diones.Name = "Diones";
            this.Diones.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // MW1
            // 
            this.MW1.HeaderText = "MW";
            this.MW1.Name = "MW1";
            this.MW1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // CAT1
            // 
            this.CAT1.HeaderText = "CAT";
            this.CAT1.Name = "CAT1";
            this.CAT1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // AminoKetone
            // 
            this.AminoKetone.HeaderText = "Amino Ketones";
            this.AminoKetone.Name = "AminoKetone";
            this.AminoKetone.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // MW2
            // 
            this.MW2.HeaderText = "MW";
            this.MW2.Name = "MW2";
            this.MW2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // CAT2
            // 
            this.CAT2.HeaderText = "CAT";
            this.CAT2.Name = "CAT2";
            this.CAT2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // DOEdata
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(652, 266);
            this.Controls.Add(this.dataGridView1);
            this.Name = "DOEdata";
            this.Text = tblTitle;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.DOEForm_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
