/*
 * Runs the main window, which hosts table windows (DOEdata) and spectrum plots (MDIChildForm) as
 * MDI children and routes every menu command to them. A command finds the active child, checks its
 * tblType number against the table kinds the command accepts, asks for file names or formulas,
 * then calls a public method that does the work. The work mostly follows one chain: reagent table,
 * pyrrole file, library summary opened as a results table, condensed formulas, isotope table,
 * spectrum. appPath is shared state, handed to each table and generator and used to find the data
 * and list files next to the program.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

namespace CombiPorphyrin
{
    /// <summary>
    /// MDI main window. Each menu item asks its dialog and hands the answers to a public method,
    /// which does the work on a table window.
    /// </summary>
    public class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Column list that AdjustDGV splits on commas. It pairs the dione columns with the amino
        /// ketone columns, and it also labels files whose header is just "DATA".
        /// </summary>
        public const string REAGENTHEADER = "Dione,Symbol,Ratio,Substituent formula,CAT," +
            "Amino ketone,Symbol,Ratio,Substituent formula,CAT";
        public const string SINGLEHEADER = "Reagent,Symbol,Ratio,Substituent formula,CAT";
        /// <summary>
        /// The reagent columns plus a final Set column, which tells the rows of the separate
        /// reagent sets apart.
        /// </summary>
        public const string MULTIHEADER = REAGENTHEADER + ",Set";
        /// <summary>
        /// OpenResults passes this header to LoadFileData, and the nonzero value it gets back is
        /// kept as the table's iSubUnit.
        /// </summary>
        public const string SUMMARYHEADER = "Pyrrole collocate sets,Condensed formulas of substituents," +
            "Frequency,Yield(%),Molecular formaula,Mass";
        public const string PYRROLEHEADER = "Reagent,Symbol,Fr,Substituent Formula,CAT";
        public const string RESULTHEADER = "Condensed formulas of substituents,Pyrrole collocate sets," +
            "Frequency,%,Mol Formul,Mass,Products,Frequency,%,# of Isomers";
        public const string SEARCHHEADER = "Products,Pyrrole collocate sets,Condensed formulas of substituents," +
            "Polarity category,Polarity,Polarity sets,Mass,Frequency,%,Patterns";
        public const string CONDENSEDHEADER = "Condensed formulas of substituents,Molecular formulas,Mass," +
            "Frequency,Yield(%)";
        public const string ISOTOPEHEADER = "Mol Formula,Adj. #,Mass,Abundance,Adj x Abund";
        public const string POLYAHEADER = "Condensed formulas of substituents,# of isomers";
        /// <summary>
        /// tblType of the tables that only the main window makes; the reagent and pyrrole tables
        /// keep the types 11, 12, 15 and 16 that DOEdata knows.
        /// </summary>
        public const int RESULTTABLE = 21;
        public const int CONDENSEDTABLE = 22;
        public const int ISOTOPETABLE = 23;

        /// <summary>
        /// Folder of the running executable, set in the constructor. Every table and CombiPorph
        /// built here gets a copy, and mwtable.csv and the input-box list files are looked up in
        /// it.
        /// </summary>
        public string appPath;
        private System.ComponentModel.IContainer components = null;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileMenu;
        private ToolStripMenuItem newReagentItem;
        private ToolStripMenuItem newSingleItem;
        private ToolStripMenuItem newMultiItem;
        private ToolStripMenuItem openItem;
        private ToolStripMenuItem saveItem;
        private ToolStripMenuItem exitItem;
        private ToolStripMenuItem editMenu;
        private ToolStripMenuItem addRowItem;
        private ToolStripMenuItem deleteRowItem;
        private ToolStripMenuItem reverseItem;
        private ToolStripMenuItem libraryMenu;
        private ToolStripMenuItem pyrrolesItem;
        private ToolStripMenuItem libraryItem;
        private ToolStripMenuItem saveIsomersItem;
        private ToolStripMenuItem allIsomersItem;
        private ToolStripMenuItem searchItem;
        private ToolStripMenuItem massMenu;
        private ToolStripMenuItem condensedItem;
        private ToolStripMenuItem isotopeItem;
        private ToolStripMenuItem spectrumItem;
        private ToolStripMenuItem normalizedItem;
        private ToolStripMenuItem printItem;
        private ToolStripMenuItem calculatorItem;
        private ToolStripMenuItem toolsMenu;
        private ToolStripMenuItem polyaItem;

        public MainForm()
        {
            InitializeComponent();
            appPath = Path.GetDirectoryName(Application.ExecutablePath);
        }

        /// <summary>
        /// Opens an empty, closable table window with the given columns.
        /// </summary>
        public DOEdata NewTable(string title, int type, string headers)
        {
            // Type and columns are set before the window is shown, and MdiParent makes it a child
            // inside this window rather than a separate top-level form.
            DOEdata tbl = new DOEdata(title);
            tbl.appPath = appPath;
            tbl.tblType = type;
            tbl.AdjustDGV(headers, ',');
            tbl.bAllowClosing = true;
            tbl.MdiParent = this;
            tbl.Show();
            return tbl;
        }

        /// <summary>
        /// The active table when it is one of the given types (any type when none is given);
        /// otherwise says what is needed and returns null.
        /// </summary>
        private DOEdata GetActiveTable(string need, params int[] types)
        {
            // ActiveMdiChild is null when no window is open, and the cast gives null when a plot
            // is active, so both cases fall through to the message.
            DOEdata tbl = ActiveMdiChild as DOEdata;
            // An empty types array accepts any table, as the Save command uses it. For example,
            // types {11, 15, 16} rejects an active pyrrole table of type 12.
            if (tbl != null && (types.Length == 0 || Array.IndexOf(types, tbl.tblType) >= 0))
                return tbl;
            MessageBox.Show("Please activate " + need + " first", "CombiPorphyrin");
            return null;
        }

        /// <summary>
        /// The active mass spectrum; otherwise says that one is needed and returns null.
        /// </summary>
        private MDIChildForm GetActivePlot()
        {
            MDIChildForm plot = ActiveMdiChild as MDIChildForm;
            if (plot == null)
                MessageBox.Show("Please activate a mass spectrum first", "CombiPorphyrin");
            return plot;
        }

        /// <summary>
        /// Opens a table file by its header: a library summary, a pyrrole table, a single-list, a
        /// multi-set or a reagent table, in that order. Returns null for an unknown header.
        /// </summary>
        public DOEdata OpenTableFile(string file)
        {
            DOEdata results = OpenResults(file);
            if (results != null)
                return results;
            // headers and types are parallel arrays: header i opens as type i. Example: a file
            // headed "DATA" matches at i = 3, so it opens as type 11 with REAGENTHEADER columns,
            // because only i < 3 uses its own header as the column list.
            string[] headers = { PYRROLEHEADER, SINGLEHEADER, MULTIHEADER, "DATA" };
            int[] types = { 12, 15, 16, 11 };
            for (int i = 0; i < headers.Length; i++)
            {
                // A zero from LoadFileData means the file does not carry this header, so the next
                // one is tried.
                if (DOEdata.LoadFileData(file, headers[i]) == 0)
                    continue;
                DOEdata tbl = NewTable(Path.GetFileName(file), types[i],
                    i < 3 ? headers[i] : REAGENTHEADER);
                tbl.PopulateData(0, -1);
                return tbl;
            }
            return null;
        }

        /// <summary>
        /// Shows a library summary as a results table; clicking a product lists its isomers.
        /// </summary>
        public DOEdata OpenResults(string summaryFile)
        {
            // Zero means the file is not a library summary, so OpenTableFile goes on to try the
            // other table headers.
            int subUnit = DOEdata.LoadFileData(summaryFile, SUMMARYHEADER);
            if (subUnit == 0)
                return null;
            DOEdata tbl = NewTable(Path.GetFileName(summaryFile), RESULTTABLE, RESULTHEADER);
            tbl.iSubUnit = subUnit;
            tbl.SetReadOnly();
            tbl.PopulateResult();
            // searchItem_Click later derives the library data file from this name, so it must stay
            // the summary's path.
            tbl.resultFileName = summaryFile;
            tbl.bAllowCellClick = true;
            return tbl;
        }

        /// <summary>
        /// Writes name.Pyrroles.csv from a reagent table and opens it as a pyrrole table.
        /// </summary>
        public DOEdata GeneratePyrroles(DOEdata tbl, string name)
        {
            // The CombiPorph below is given only a name. The table's rows therefore reach it
            // through shared state filled by this call, such as the static CombiPorph.m_Diones
            // that PolyaAnalysis reads, and this call must come before generation.
            tbl.GetDataFromDOEtable(tbl.tblType);
            CombiPorph porph = new CombiPorph(name);
            porph.appPath = appPath;
            porph.GeneratePyrroles(true, false);
            // The written file is reopened through OpenTableFile, which recognises it by its
            // pyrrole header and opens it as type 12.
            return OpenTableFile(name + ".Pyrroles.csv");
        }

        /// <summary>
        /// Generates the library of a reagent, single-list, pyrrole or multi-set table on the base
        /// formula and opens its summary; a multi-set table gives one library per set, name_1,
        /// name_2 and so on. Returns the last results table, or null when nothing was generated.
        /// </summary>
        public DOEdata GenerateLibrary(DOEdata tbl, string name, string formula)
        {
            // mwtable.csv is read from the program folder, and the base formula's mass is computed
            // once here and shared by every library of a multi-set table.
            mwcalculation mw = new mwcalculation(appPath + "\\mwtable.csv");
            double baseMass = mw.CaculateMW(formula);
            if (baseMass == mwcalculation.ERROR)
            {
                MessageBox.Show("Error - can't calculate the base formula " + formula, "Generate library");
                return null;
            }
            // Every table type except the multi-set one gives a single library under the chosen
            // name.
            if (tbl.tblType != 16)
                return GenerateOneLibrary(tbl, name, baseMass, formula);
            DOEdata results = null;
            // Each call fills the reagent lists with set number count and returns false once no
            // such set exists. Example: three sets give name_1, name_2 and name_3, and the loop
            // ends when count reaches 4. A table with no sets leaves results null.
            for (int count = 1; tbl.GetMultipleDataFromTable(16, count); count++)
            {
                results = GenerateOneLibrary(tbl, string.Format("{0}_{1}", name, count), baseMass, formula);
                // A failed set stops the loop, but the libraries and windows already made for
                // earlier sets stay open.
                if (results == null)
                    return null;
            }
            return results;
        }

        /// <summary>
        /// One library into fileName: from the pyrrole table's rows, or from the reagent lists
        /// (read here from a reagent or single-list table; a multi-set table has filled them).
        /// </summary>
        private DOEdata GenerateOneLibrary(DOEdata tbl, string fileName, double baseMass, string formula)
        {
            CombiPorph porph = new CombiPorph(fileName);
            porph.appPath = appPath;
            // A pyrrole table supplies the pyrroles directly through GetDataFromTable(201), so no
            // combination step is run.
            if (tbl.tblType == 12)
            {
                if (!tbl.GetDataFromTable(201))
                {
                    MessageBox.Show("Error in the pyrrole table", "Generate library");
                    return null;
                }
            }
            else
            {
                // A multi-set table has already loaded its set in GetMultipleDataFromTable, and
                // reading it again here would replace that set with the whole table.
                if (tbl.tblType != 16)
                    tbl.GetDataFromDOEtable(tbl.tblType);
                porph.GenerateCombination();
            }
            // RunSimulation returns false when generation stops, and in that case no summary is
            // opened.
            if (!porph.RunSimulation(true, baseMass, formula))
            {
                MessageBox.Show("The library generation stopped", "Generate library");
                return null;
            }
            // The summary is expected under the name given to CombiPorph followed by
            // ".Summary.csv".
            return OpenResults(fileName + ".Summary.csv");
        }

        /// <summary>
        /// Searches the library file chosen in the search dialog and opens the matches.
        /// </summary>
        public DOEdata SearchLibrary(PatternDlg dlg, int subUnit)
        {
            // Type 0 belongs to none of the type checks in the menu handlers, so only Save accepts
            // a search table.
            DOEdata tbl = NewTable("Library search", 0, SEARCHHEADER);
            tbl.SetReadOnly();
            tbl.iSubUnit = subUnit;
            tbl.MiningData(dlg.searchingProductConditions, dlg.searchingPatternConditions,
                dlg.searchingFormulaConditions, dlg.mw, dlg.searchingCondensedFml,
                dlg.searchingPyrroleCollocates, dlg.GWAfile);
            return tbl;
        }

        /// <summary>
        /// Merges the rows of a results table that share a condensed formula.
        /// </summary>
        public DOEdata ShowCondensedFormulas(DOEdata results)
        {
            DOEdata tbl = NewTable("Condensed formulas", CONDENSEDTABLE, CONDENSEDHEADER);
            tbl.SetReadOnly();
            tbl.ShowCondensedFormulaTable(results, new int[] { 0, 4, 5, 2, 3 }, new int[] { 2, 3, 4 });
            return tbl;
        }

        /// <summary>
        /// Lists the isotope peaks of a results or condensed-formula table, moved to the ion mass.
        /// </summary>
        public DOEdata ShowIsotopes(DOEdata tbl, int resol, double abundcut, double ionizedMassAdj)
        {
            // A results table gives ISOTOPEHEADER columns through GenerateIsotopList1. A
            // condensed-formula table keeps CONDENSEDHEADER columns and uses GenerateIsotopList.
            bool bResults = tbl.tblType == RESULTTABLE;
            DOEdata iso = NewTable("Isotope distribution", ISOTOPETABLE,
                bResults ? ISOTOPEHEADER : CONDENSEDHEADER);
            iso.SetReadOnly();
            if (bResults)
                tbl.GenerateIsotopList1(iso, resol, abundcut);
            else
                tbl.GenerateIsotopList(iso, resol, abundcut);
            // Column 2 is Mass under both headers, so ionizedMassAdj is added to the mass column
            // whichever list was built.
            iso.Add(2, ionizedMassAdj);
            return iso;
        }

        /// <summary>
        /// Plots mass against weighted abundance of an isotope table.
        /// </summary>
        public MDIChildForm ShowSpectrum(DOEdata iso)
        {
            CombiPorph porph = new CombiPorph();
            // Columns 2 and 4 become the x and y data. Under ISOTOPEHEADER these are Mass and Adj
            // x Abund.
            porph.dataMat = iso.GetResultData(2, 4);
            MDIChildForm plot = new MDIChildForm(102, "Mass spectrum", porph);
            plot.plotType = 12;
            plot.xlbl = "m/z";
            plot.ylbl = "Abundance";
            plot.allowClose = true;
            plot.MdiParent = this;
            plot.Show();
            return plot;
        }

        public void SetNormalized(MDIChildForm plot, bool bNormalized)
        {
            // The plot keeps the setting itself; Invalidate makes the form repaint with it.
            plot.bNormalizedY = bNormalized;
            plot.bChanged = false;
            plot.Invalidate();
        }

        /// <summary>
        /// Counts the isomers of the table's substituents under the cycle index. Returns null when
        /// the cycle index can't be read.
        /// </summary>
        public DOEdata PolyaAnalysis(DOEdata tbl, string cycleIndex)
        {
            tbl.GetDataFromDOEtable(tbl.tblType);
            // Joins the dione and amino ketone symbols, keeping each symbol once, diones first.
            // Example: diones A, B and amino ketones B, C give A, B, C.
            ArrayList symbols = new ArrayList();
            foreach (object s in CombiPorph.m_Diones)
                if (!symbols.Contains(s)) symbols.Add(s);
            foreach (object s in CombiPorph.m_AmineKetons)
                if (!symbols.Contains(s)) symbols.Add(s);
            string[] termExpressions = new string[8];
            // Builds the eight substitutions x1 to x8, each the sum of every symbol raised to that
            // power as text. Example with A, B, C: k = 2 gives "x2=A2+B2+C2".
            for (int k = 1; k <= 8; k++)
            {
                string[] powers = new string[symbols.Count];
                for (int i = 0; i < symbols.Count; i++)
                    powers[i] = symbols[i].ToString() + k;
                termExpressions[k - 1] = string.Format("x{0}={1}", k, string.Join("+", powers));
            }
            int[] coefs;
            string[] terms;
            polyaTheorem polya = new polyaTheorem();
            // A false return means the cycle index could not be parsed; the caller reports it, and
            // no window is opened.
            if (!polya.PolyaAnalysis(cycleIndex, termExpressions, out coefs, out terms))
                return null;
            string[] rows = new string[terms.Length];
            // Each row becomes "term,count" to match the two columns of POLYAHEADER.
            for (int i = 0; i < terms.Length; i++)
                rows[i] = terms[i] + "," + coefs[i];
            DOEdata result = NewTable("Polya analysis", 0, POLYAHEADER);
            result.AttachData(rows);
            return result;
        }

        /// <summary>
        /// Returns null when the dialog is cancelled, so each caller's null check covers Cancel.
        /// </summary>
        private string AskFileName(FileDialog dlg, string title)
        {
            dlg.Title = title;
            dlg.Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*";
            if (dlg.ShowDialog() != DialogResult.OK)
                return null;
            return dlg.FileName;
        }

        /// <summary>
        /// Asks the base name of the files to write, the chosen name without its extension.
        /// </summary>
        private string AskBaseName(string title)
        {
            string file = AskFileName(new SaveFileDialog(), title);
            if (file == null)
                return null;
            // Drops only the extension. Example: "run\lib.csv" gives "run\lib", to which the
            // generators add ".Pyrroles.csv" or ".Summary.csv".
            return Path.Combine(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file));
        }

        private string AskListEntry(string caption, string listFile)
        {
            // The choices come from a list file in the program folder. The returned text is
            // whatever was typed or chosen, or null on Cancel.
            InputBox tinput = new InputBox(caption, appPath + "\\" + listFile,
                "Type entry or choose from below");
            tinput.displayType = InputBox.DISPLAYONE;
            tinput.sep = ',';
            tinput.displayMask = new int[] { 0, 1 };
            if (tinput.ShowDialog() != DialogResult.OK)
                return null;
            return tinput.input;
        }

        private void newReagentItem_Click(object sender, EventArgs e)
        {
            NewTable("Reagent table", 11, REAGENTHEADER);
        }

        private void newSingleItem_Click(object sender, EventArgs e)
        {
            NewTable("Single-list reagent table", 15, SINGLEHEADER);
        }

        private void newMultiItem_Click(object sender, EventArgs e)
        {
            NewTable("Multi-set reagent table", 16, MULTIHEADER);
        }

        private void openItem_Click(object sender, EventArgs e)
        {
            string file = AskFileName(new OpenFileDialog(), "Open table");
            // A null from OpenTableFile means no known header matched.
            if (file != null && OpenTableFile(file) == null)
                MessageBox.Show("Unknown table format: " + file, "Open table");
        }

        private void saveItem_Click(object sender, EventArgs e)
        {
            DOEdata tbl = GetActiveTable("a table");
            if (tbl == null)
                return;
            string file = AskFileName(new SaveFileDialog(), "Save table");
            if (file != null)
                tbl.SaveDGVtoFile(file);
        }

        private void exitItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void addRowItem_Click(object sender, EventArgs e)
        {
            // 11, 12, 15 and 16 are the reagent, pyrrole, single-list and multi-set tables.
            DOEdata tbl = GetActiveTable("a reagent or pyrrole table", 11, 12, 15, 16);
            if (tbl != null)
                tbl.addRow();
        }

        private void deleteRowItem_Click(object sender, EventArgs e)
        {
            DOEdata tbl = GetActiveTable("a reagent or pyrrole table", 11, 12, 15, 16);
            if (tbl != null)
                tbl.deleteRow();
        }

        private void reverseItem_Click(object sender, EventArgs e)
        {
            DOEdata tbl = GetActiveTable("a pyrrole table", 12);
            if (tbl != null)
                tbl.AddReversible();
        }

        private void pyrrolesItem_Click(object sender, EventArgs e)
        {
            // Pyrroles are made only from reagent lists, so a pyrrole table (12) is refused here
            // even though Generate library accepts it.
            DOEdata tbl = GetActiveTable("a reagent table", 11, 15, 16);
            if (tbl == null)
                return;
            string name = AskBaseName("Base name of the pyrrole file");
            if (name != null)
                GeneratePyrroles(tbl, name);
        }

        private void libraryItem_Click(object sender, EventArgs e)
        {
            DOEdata tbl = GetActiveTable("a reagent or pyrrole table", 11, 12, 15, 16);
            if (tbl == null)
                return;
            string name = AskBaseName("Base name of the library files");
            if (name == null)
                return;
            string formula = AskListEntry("Base formula", "BaseFormula.txt");
            // Trimmed so that spaces around a typed formula do not reach the mass calculation.
            if (formula != null)
                GenerateLibrary(tbl, name, formula.Trim());
        }

        private void saveIsomersItem_Click(object sender, EventArgs e)
        {
            // The results table itself tracks the clicked product, so only the table is checked
            // here.
            DOEdata tbl = GetActiveTable("a results table and click a product", RESULTTABLE);
            if (tbl == null)
                return;
            string file = AskFileName(new SaveFileDialog(), "Save isomers");
            if (file != null)
                tbl.SaveIsomers(file);
        }

        private void allIsomersItem_Click(object sender, EventArgs e)
        {
            DOEdata tbl = GetActiveTable("a results table", RESULTTABLE);
            if (tbl != null)
                tbl.GenerateAllIsomers();
        }

        private void searchItem_Click(object sender, EventArgs e)
        {
            // Without an active results table, the dialog starts with an empty file name and a
            // sub-unit of 2.
            DOEdata results = ActiveMdiChild as DOEdata;
            string file = "";
            int subUnit = 2;
            if (results != null && results.tblType == RESULTTABLE)
            {
                // The library data file sits next to the summary. Example: "lib_1.Summary.csv"
                // gives "lib_1.All.dat".
                file = results.resultFileName.Replace(".Summary.csv", ".All.dat");
                subUnit = results.iSubUnit;
            }
            PatternDlg dlg = new PatternDlg(file);
            // OK alone is not enough, because the dialog can close with OK and still flag its
            // input as wrong in dlg.error.
            if (dlg.ShowDialog() == DialogResult.OK && !dlg.error)
                SearchLibrary(dlg, subUnit);
        }

        private void condensedItem_Click(object sender, EventArgs e)
        {
            DOEdata tbl = GetActiveTable("a results table", RESULTTABLE);
            if (tbl != null)
                ShowCondensedFormulas(tbl);
        }

        private void isotopeItem_Click(object sender, EventArgs e)
        {
            DOEdata tbl = GetActiveTable("a results or condensed-formula table", RESULTTABLE, CONDENSEDTABLE);
            if (tbl == null)
                return;
            IonizationSettingDlg dlg = new IonizationSettingDlg(99);
            if (dlg.ShowDialog() == DialogResult.OK)
                ShowIsotopes(tbl, dlg.resol, dlg.abundcut, dlg.ionizedMassAdj);
        }

        private void spectrumItem_Click(object sender, EventArgs e)
        {
            DOEdata tbl = GetActiveTable("an isotope table", ISOTOPETABLE);
            if (tbl != null)
                ShowSpectrum(tbl);
        }

        private void normalizedItem_Click(object sender, EventArgs e)
        {
            MDIChildForm plot = GetActivePlot();
            if (plot == null)
                return;
            // The check mark is set from the active plot's own state, not from the menu's, so it
            // stays right when the user switches between plots.
            normalizedItem.Checked = !plot.bNormalizedY;
            SetNormalized(plot, normalizedItem.Checked);
        }

        private void printItem_Click(object sender, EventArgs e)
        {
            MDIChildForm plot = GetActivePlot();
            if (plot != null)
                plot.PrintPlot();
        }

        private void calculatorItem_Click(object sender, EventArgs e)
        {
            new mwcalculator(0).ShowDialog();
        }

        private void polyaItem_Click(object sender, EventArgs e)
        {
            // Only reagent tables are allowed, because PolyaAnalysis reads the symbols through
            // GetDataFromDOEtable into the dione and amino ketone lists.
            DOEdata tbl = GetActiveTable("a reagent table", 11, 15, 16);
            if (tbl == null)
                return;
            string cycleIndex = AskListEntry("Cycle index", "CycleIndex.txt");
            // A null result here can only come from the cycle index, since a cancelled input has
            // already been caught.
            if (cycleIndex != null && PolyaAnalysis(tbl, cycleIndex.Trim()) == null)
                MessageBox.Show("The cycle index could not be read", "Polya analysis");
        }

        protected override void Dispose(bool disposing)
        {
            // components holds the form's designer-made components and is released only on an
            // explicit Dispose, not from the finaliser path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates a menu entry with its click handler already attached, so InitializeComponent
        /// builds each item in one line.
        /// </summary>
        private ToolStripMenuItem NewItem(string text, EventHandler handler)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            item.Click += handler;
            return item;
        }

        /// <summary>
        /// Creates every item first and then fills the menus. The order of each AddRange array is
        /// the order shown on screen, and the separators split Exit and the calculator from the
        /// other entries.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.newReagentItem = NewItem("&New reagent table", this.newReagentItem_Click);
            this.newSingleItem = NewItem("New &single-list reagent table", this.newSingleItem_Click);
            this.newMultiItem = NewItem("New &multi-set reagent table", this.newMultiItem_Click);
            this.openItem = NewItem("&Open table...", this.openItem_Click);
            this.saveItem = NewItem("&Save table...", this.saveItem_Click);
            this.exitItem = NewItem("E&xit", this.exitItem_Click);
            this.fileMenu = new System.Windows.Forms.ToolStripMenuItem("&File");
            this.addRowItem = NewItem("&Add row", this.addRowItem_Click);
            this.deleteRowItem = NewItem("&Delete row", this.deleteRowItem_Click);
            this.reverseItem = NewItem("Add &reversed pyrroles", this.reverseItem_Click);
            this.editMenu = new System.Windows.Forms.ToolStripMenuItem("&Edit");
            this.pyrrolesItem = NewItem("Generate &pyrroles...", this.pyrrolesItem_Click);
            this.libraryItem = NewItem("Generate &library...", this.libraryItem_Click);
            this.saveIsomersItem = NewItem("&Save isomers...", this.saveIsomersItem_Click);
            this.allIsomersItem = NewItem("&Analyse all isomers", this.allIsomersItem_Click);
            this.searchItem = NewItem("Library &search...", this.searchItem_Click);
            this.libraryMenu = new System.Windows.Forms.ToolStripMenuItem("&Library");
            this.condensedItem = NewItem("&Condensed formulas", this.condensedItem_Click);
            this.isotopeItem = NewItem("&Isotope distribution...", this.isotopeItem_Click);
            this.spectrumItem = NewItem("&Mass spectrum", this.spectrumItem_Click);
            this.normalizedItem = NewItem("&Normalized intensity", this.normalizedItem_Click);
            this.printItem = NewItem("&Print spectrum...", this.printItem_Click);
            this.calculatorItem = NewItem("Molecular &weight calculator", this.calculatorItem_Click);
            this.massMenu = new System.Windows.Forms.ToolStripMenuItem("&Mass");
            this.polyaItem = NewItem("&Polya analysis...", this.polyaItem_Click);
            this.toolsMenu = new System.Windows.Forms.ToolStripMenuItem("&Tools");
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenu,
            this.editMenu,
            this.libraryMenu,
            this.massMenu,
            this.toolsMenu});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(900, 24);
            this.menuStrip1.TabIndex = 0;
            // 
            // menus
            // 
            this.fileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newReagentItem,
            this.newSingleItem,
            this.newMultiItem,
            this.openItem,
            this.saveItem,
            new System.Windows.Forms.ToolStripSeparator(),
            this.exitItem});
            this.editMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addRowItem,
            this.deleteRowItem,
            this.reverseItem});
            this.libraryMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pyrrolesItem,
            this.libraryItem,
            this.saveIsomersItem,
            this.allIsomersItem,
            this.searchItem});
            this.massMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.condensedItem,
            this.isotopeItem,
            this.spectrumItem,
            this.normalizedItem,
            this.printItem,
            new System.Windows.Forms.ToolStripSeparator(),
            this.calculatorItem});
            this.toolsMenu.DropDownItems.Add(this.polyaItem);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 600);
            this.Controls.Add(this.menuStrip1);
            this.Icon = CombiPorphyrin.Properties.Resources.vilige;
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.Text = "CombiPorphyrin";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
