/*
 * Integration tests that build porphyrin libraries from small reagent tables and check the written
 * files and result grids. Each test makes a fresh main window and runs the long job through
 * Ui.Run, which closes and records message boxes. It then reads back the .Summary.csv and other
 * outputs by their temp-file base name. Library is shared with MassTests, which start from the
 * same two-reagent library.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CombiPorphyrin.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Builds the two-row reagent table and generates its library with base formula C20H6N4;
        /// callers find the output files again through Ui.TempName(name).
        /// </summary>
        public static DOEdata Library(MainForm main, string name)
        {
            DOEdata tbl = Ui.ReagentTable(main);
            return Ui.Run(() => main.GenerateLibrary(tbl, Ui.TempName(name), "C20H6N4"));
        }

        static string[] Rows(string file)
        {
            // Drops the header line, so index 0 is the first product row.
            return File.ReadAllLines(file).Skip(1).ToArray();
        }

        [Fact]
        public void ReagentTableGivesTheLibraryFilesAndSummary()
        {
            MainForm main = Ui.NewMain();
            DOEdata res = Library(main, "lib");
            string name = Ui.TempName("lib");
            foreach (string ext in new[] { ".All.dat", ".IDs.dat", ".Links.dat" })
                Assert.True(File.Exists(name + ext));
            string[] rows = Rows(name + ".Summary.csv");
            // The counts in the third column add up to 256, and the percentage is count/256*100: 1
            // gives 0.3906 and 48 gives 18.7500.
            Assert.Equal(15, rows.Length);
            Assert.Equal("[AA][AA][AA][AA],A8,1,0.3906,C28H30N4,422.2470", rows[0]);
            Assert.Equal("[AA][AB][AB][BB],A4B4,48,18.7500,C32H38N4,478.3096", rows[7]);
            Assert.Equal(256, rows.Sum(r => int.Parse(r.Split(',')[2])));
            Assert.Equal(MainForm.RESULTTABLE, res.tblType);
            DataGridView grid = Ui.Grid(res);
            // The grid has one row more than the 15 file rows; its last row holds 256, the total
            // of the counts, in column 2.
            Assert.Equal(16, grid.Rows.Count);
            Assert.Equal("A8", grid[0, 0].Value);
            Assert.Equal("[AA][AA][AA][AA]", grid[1, 0].Value);
            Assert.Equal("256", grid[2, 15].Value);
            // Code 2 redisplays column 2 as a percentage with three decimals; code -2 turns it
            // back into the raw count.
            res.RedisplayColumn(2, new[] { 2 });
            Assert.Equal("18.750", grid[2, 7].Value);
            res.RedisplayColumn(2, new[] { -2 });
            Assert.Equal("48", grid[2, 7].Value);
        }

        [Fact]
        public void SummaryFileOpensAsResultsTableWithItsSubUnit()
        {
            MainForm main = Ui.NewMain();
            Library(main, "open");
            string name = Ui.TempName("open");
            // Reopening detects a results table and takes the sub-unit from the header text: 2 for
            // "Pyrrole collocate sets", and 1 once that text is replaced with "Meso substituents".
            DOEdata res = main.OpenTableFile(name + ".Summary.csv");
            Assert.Equal(MainForm.RESULTTABLE, res.tblType);
            Assert.Equal(2, res.iSubUnit);
            Assert.Equal(16, Ui.Grid(res).Rows.Count);
            File.WriteAllText(name + ".Summary.csv", File.ReadAllText(name + ".Summary.csv")
                .Replace("Pyrrole collocate sets", "Meso substituents"));
            Assert.Equal(1, main.OpenTableFile(name + ".Summary.csv").iSubUnit);
        }

        [Fact]
        public void ClickedProductListsItsIsomersAndSavesThem()
        {
            MainForm main = Ui.NewMain();
            DOEdata res = Library(main, "click");
            DataGridView grid = Ui.Grid(res);
            // Clicking column 1 of row 3 lists that product's isomers from row 3 down: column 9
            // holds their number, 5, and their counts in column 7 add up to 24.
            Ui.Click(grid, 1, 3);
            int n = (int)grid[9, 3].Value;
            Assert.Equal(5, n);
            Assert.Equal("3.1250", grid[8, 3].Value);
            Assert.Equal(24, Enumerable.Range(3, n).Sum(r => int.Parse((string)grid[7, r].Value)));
            Assert.Equal("AA-AA-AB-AB-", grid[6, 3].Value);
            string file = Ui.TempName("isomers.csv");
            res.SaveIsomers(file);
            string[] lines = File.ReadAllLines(file);
            Assert.Equal("[AA][AA][AB][AB],A6B2,24", lines[1]);
            Assert.Equal(4 + n, lines.Length);
        }

        [Fact]
        public void AllIsomerAnalysisCountsThePorphyrins()
        {
            MainForm main = Ui.NewMain();
            DOEdata res = Library(main, "all");
            // The analysis ends with a single "Finish" message. The 43 macrocycles match (256 +
            // 2*4 + 5*16)/8 from the cycle index in MassTests; for A4B4, 70 equals C(8,4) and 13
            // is its count from that index.
            Ui.Run(() => { res.GenerateAllIsomers(); return 0; });
            Assert.Equal(new[] { "Finish" }, Ui.Messages);
            string[] stats = File.ReadAllLines(Ui.TempName("all") + ".Stats.csv");
            Assert.Equal("# of porphyrinic macrocycles,43", stats[0]);
            Assert.Contains("A4B4,70,C32H38N4,478.3096,13", stats);
            Assert.True(File.Exists(Ui.TempName("all") + ".AllIsomers.csv"));
            Assert.Equal(43, Ui.Grid(res)[9, 15].Value);
        }

        [Fact]
        public void SearchKeepsTheMatchingProductsOnly()
        {
            MainForm main = Ui.NewMain();
            Library(main, "search");
            string name = Ui.TempName("search");
            // The dialog's file box is pointed at the library's .All.dat before OK is pressed; the
            // formula conditions are then set straight on the field.
            PatternDlg dlg = new PatternDlg(name + ".Other.All.dat");
            dlg.Show();
            Ui.Find(dlg, "txtGWAfile").Text = name + ".All.dat";
            ((Button)Ui.Find(dlg, "btnOk")).PerformClick();
            dlg.searchingFormulaConditions = new[] { "Ab6", "A6B2", "" };
            // Seven rows result with no message: six at 450.2783, the mass of C30H34N4, and a last
            // row with count 28, which is 28/256*100 = 10.9375 percent.
            DataGridView grid = Ui.Grid(Ui.Run(() => main.SearchLibrary(dlg, 2)));
            Assert.Empty(Ui.Messages);
            Assert.Equal(7, grid.Rows.Count);
            Assert.All(Enumerable.Range(0, 6), r => Assert.Equal("450.2783", grid[6, r].Value));
            Assert.Equal("28", grid[7, 6].Value);
            Assert.Equal("10.9375", grid[8, 6].Value);
            Assert.True(File.Exists(name + ".Patterns.csv"));
        }

        [Fact]
        public void AbortStopsTheGenerationAndLeavesNoFiles()
        {
            MainForm main = Ui.NewMain();
            // With abort set, Ui.Run flags the progress dialog. GenerateLibrary then returns null
            // after one "Generate library" message, and none of the four output files is left.
            Assert.Null(Ui.Run(() => main.GenerateLibrary(Ui.ReagentTable(main), Ui.TempName("aborted"), "C20H6N4"), true));
            Assert.Equal(new[] { "Generate library" }, Ui.Messages);
            foreach (string ext in new[] { ".All.dat", ".IDs.dat", ".Links.dat", ".Summary.csv" })
                Assert.False(File.Exists(Ui.TempName("aborted") + ext));
        }

        [Fact]
        public void BaseFormulaThatCannotBeComputedStops()
        {
            MainForm main = Ui.NewMain();
            // Xx is not in the element table, so the base formula has no mass; the run stops with
            // one message before any .All.dat is written.
            Assert.Null(Ui.Run(() => main.GenerateLibrary(Ui.ReagentTable(main), Ui.TempName("noformula"), "C20Xx4")));
            Assert.Single(Ui.Messages);
            Assert.False(File.Exists(Ui.TempName("noformula") + ".All.dat"));
        }

        [Fact]
        public void PyrroleTableGivesItsLibrary()
        {
            MainForm main = Ui.NewMain();
            DOEdata tbl = main.NewTable("Reagent table", 11, MainForm.REAGENTHEADER);
            // The second row fills only the right half of the ten columns.
            Ui.Grid(tbl).Rows.Add("Methyl", "A", "1", "CH3", "H", "Methyl", "A", "1", "CH3", "H");
            Ui.Grid(tbl).Rows.Add(null, null, null, null, null, "Ethyl", "B", "1", "C2H5", "W");
            string name = Ui.TempName("pyrroles");
            // The result is a table of type 12, and its .Pyrroles.csv lists AA, AB, AA and BA in
            // the second column.
            DOEdata pyr = main.GeneratePyrroles(tbl, name);
            Assert.Equal(12, pyr.tblType);
            Assert.Equal(new[] { "AA", "AB", "AA", "BA" }, Rows(name + ".Pyrroles.csv").Select(r => r.Split(',')[1]));
            // Built from the pyrrole table, [AA][AA][AA][AA] has count 16, which is 16/256*100 =
            // 6.25 percent, and the summary has only 5 rows.
            Ui.Run(() => main.GenerateLibrary(pyr, name, "C20H6N4"));
            string[] rows = Rows(name + ".Summary.csv");
            Assert.Equal("[AA][AA][AA][AA],A8,16,6.2500,C28H30N4,422.2470", rows[0]);
            Assert.Equal(5, rows.Length);
        }

        [Fact]
        public void MultiSetTableGivesOneLibraryPerSet()
        {
            MainForm main = Ui.NewMain();
            DOEdata multi = main.NewTable("Multi", 16, MainForm.MULTIHEADER);
            DataGridView grid = Ui.Grid(multi);
            // The last column numbers the set, and each set gets its own library file with the
            // suffix _1, _2 and so on.
            grid.Rows.Add("Methyl", "A", "1", "CH3", "H", "Methyl", "A", "1", "CH3", "H", "1");
            grid.Rows.Add("Methyl", "A", "1", "CH3", "H", "Methyl", "A", "1", "CH3", "H", "2");
            grid.Rows.Add("Phenyl", "C", "1", "C6H5", "H", "Phenyl", "C", "1", "C6H5", "H", "2");
            string name = Ui.TempName("multi");
            Ui.Run(() => main.GenerateLibrary(multi, name, "C20H6N4"));
            // Set 1 has a single reagent row, so its only product has count 1 and 100 percent. In
            // set 2 the all-phenyl product C68H46N4 has 20 + 8*6 carbons and 6 + 8*5 hydrogens,
            // and it is 1 of 256.
            Assert.Equal(new[] { "[AA][AA][AA][AA],A8,1,100.0000,C28H30N4,422.2470" }, Rows(name + "_1.Summary.csv"));
            Assert.Equal("[CC][CC][CC][CC],C8,1,0.3906,C68H46N4,918.3722", Rows(name + "_2.Summary.csv")[14]);
            Assert.False(File.Exists(name + "_3.Summary.csv"));
        }
    }
}
