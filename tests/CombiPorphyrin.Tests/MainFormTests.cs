/*
 * Tests of the main window's menus, creating tables, saving and reopening table files, the
 * right-click substituent picker, and a menu command refused on the wrong table kind. Each test
 * starts its own main window from Ui.NewMain.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CombiPorphyrin.Tests
{
    public class MainFormTests
    {
        static ToolStripMenuItem Item(MainForm main, string menu, string item)
        {
            // Finds a top menu by its text, ampersand included, then an item of its drop-down;
            // First throws if either one is missing.
            ToolStripMenuItem m = main.MainMenuStrip.Items.Cast<ToolStripMenuItem>().First(i => i.Text == menu);
            return m.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == item);
        }

        [Fact]
        public void MainWindowStartsWithItsMenus()
        {
            MainForm main = Ui.NewMain();
            Assert.True(main.IsMdiContainer);
            Assert.NotNull(main.Icon);
            Assert.Equal(new[] { "&File", "&Edit", "&Library", "&Mass", "&Tools" },
                main.MainMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text));
            // The New reagent table command makes the active child a table of type 11 whose column
            // headers, joined by commas, equal REAGENTHEADER.
            Item(main, "&File", "&New reagent table").PerformClick();
            DOEdata tbl = (DOEdata)main.ActiveMdiChild;
            Assert.Equal(11, tbl.tblType);
            Assert.Equal(MainForm.REAGENTHEADER,
                string.Join(",", Ui.Grid(tbl).Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText)));
            tbl.Close();
            // Closing the child disposes it, and closing the main window disposes that window too.
            Assert.True(tbl.IsDisposed);
            main.Close();
            Assert.True(main.IsDisposed);
        }

        [Fact]
        public void EachTableKindComesBackAsItselfWithItsRows()
        {
            MainForm main = Ui.NewMain();
            DOEdata reagents = Ui.ReagentTable(main);
            DOEdata single = main.NewTable("Single", 15, MainForm.SINGLEHEADER);
            Ui.Grid(single).Rows.Add("Methyl", "A", "1:4", "CH3", "H");
            DOEdata multi = main.NewTable("Multi", 16, MainForm.MULTIHEADER);
            Ui.Grid(multi).Rows.Add("Methyl", "A", "1", "CH3", "H", "Methyl", "A", "1", "CH3", "H", "1");
            foreach (DOEdata tbl in new[] { reagents, single, multi })
            {
                string file = Ui.TempName("table" + tbl.tblType + ".csv");
                // Each table kind is saved and reopened. The header alone must bring back the same
                // table type, and every cell except those in the last grid row must match.
                tbl.SaveDGVtoFile(file);
                DOEdata back = main.OpenTableFile(file);
                Assert.Equal(tbl.tblType, back.tblType);
                for (int r = 0; r < Ui.Grid(tbl).Rows.Count - 1; r++)
                    for (int c = 0; c < Ui.Grid(tbl).Columns.Count; c++)
                        Assert.Equal(Ui.Grid(tbl)[c, r].Value, Ui.Grid(back)[c, r].Value);
            }
        }

        [Fact]
        public void FileWithUnknownHeaderIsRefused()
        {
            MainForm main = Ui.NewMain();
            string file = Ui.TempName("unknown.csv");
            File.WriteAllText(file, "Name,Value\nA,1\n");
            // A header that matches no known table makes OpenTableFile return null.
            Assert.Null(main.OpenTableFile(file));
        }

        [Fact]
        public void RightClickPickerFillsTheHalfThatWasClicked()
        {
            MainForm main = Ui.NewMain();
            DOEdata tbl = main.NewTable("Reagent table", 11, MainForm.REAGENTHEADER);
            Ui.Run(() =>
            {
                // A right click on column 7, in the right half of the ten columns, opens a modal
                // picker. The dialog callback selects entry 1 and presses OK, which fills columns
                // 5 to 9 and leaves columns 0 to 4 empty.
                Ui.Raise(Ui.Grid(tbl), "OnCellMouseDown", new DataGridViewCellMouseEventArgs(7, 0, 1, 1,
                    new MouseEventArgs(MouseButtons.Right, 1, 1, 1, 0)));
                return 0;
            }, dialog: f =>
            {
                ((ListBox)Ui.Find(f, "lstBaseMass")).SelectedIndex = 1;
                ((Button)Ui.Find(f, "btnOk")).PerformClick();
            });
            DataGridViewRow row = Ui.Grid(tbl).Rows[0];
            Assert.Equal(new object[] { null, null, null, null, null, "Ethyl", "B", "1", "C2H5", "H" },
                row.Cells.Cast<DataGridViewCell>().Select(c => c.Value).ToArray());
        }

        [Fact]
        public void MenuItemOnTheWrongTableSaysSoAndDoesNothing()
        {
            MainForm main = Ui.NewMain();
            DOEdata tbl = Ui.ReagentTable(main);
            int rows = Ui.Grid(tbl).Rows.Count;
            // Add reversed pyrroles on a reagent table shows one message and adds no row, while
            // Add row adds exactly one.
            Ui.Run(() => { Item(main, "&Edit", "Add &reversed pyrroles").PerformClick(); return 0; });
            Assert.Equal(rows, Ui.Grid(tbl).Rows.Count);
            Assert.Single(Ui.Messages);
            Item(main, "&Edit", "&Add row").PerformClick();
            Assert.Equal(rows + 1, Ui.Grid(tbl).Rows.Count);
        }
    }
}
