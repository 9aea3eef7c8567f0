/*
 * Tests of exact mass, formula simplification and isotope patterns from the element table
 * mwtable.csv, and of Pólya counting of substituent patterns. They also cover the mass and
 * ionization setting dialogs, and the condensed-formula, isotope and spectrum windows built from a
 * generated library. Window tests type into controls found by name and press buttons, while Ui.Run
 * closes and records message boxes. The spectrum tests paint into a bitmap and replay mouse events
 * to check zooming.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace CombiPorphyrin.Tests
{
    public class MassTests
    {
        /// <summary>
        /// The element table is read from the test output folder that Ui.Dir names.
        /// </summary>
        static string table = Path.Combine(Ui.Dir, "mwtable.csv");

        [Fact]
        public void ExactMassAndSimplifiedFormula()
        {
            mwcalculation mw = new mwcalculation(table);
            // Exact masses add the monoisotopic masses, so C2H6 is 2*12 + 6*1.007825 = 30.04695;
            // C20H6N4[CH3]8 expands to C28H30N4, which is 422.24705.
            Assert.Equal(30.04695, mw.CaculateMW("C2H6"), 5);
            Assert.Equal(422.24705, mw.CaculateMW("C20H6N4[CH3]8"), 5);
            Assert.Equal("C2H6", mw.GetSimplifiedFormula("H6C2"));
            // An unknown symbol gives the ERROR value and an empty simplified formula.
            Assert.Equal(mwcalculation.ERROR, mw.CaculateMW("Xx2"));
            Assert.Equal("", mw.GetSimplifiedFormula("Xx2"));
            string blankLine = Ui.TempName("mwtable-blank.csv");
            // Blank lines added to the end of the table must not break loading.
            File.WriteAllText(blankLine, File.ReadAllText(table) + "\n\n");
            Assert.Equal("C2H6", new mwcalculation(blankLine).GetSimplifiedFormula("H6C2"));
        }

        [Fact]
        public void IsotopePatternOfSmallFormula()
        {
            double[] mass, abund;
            new mwcalculation(table).calculateIsotopDistribution("C2H6", 10000, 0.0001, out mass, out abund);
            Assert.Equal(30.04695, mass[0], 5);
            // The lightest peak needs every atom to be 12C or 1H, so its abundance is 0.9893^2 *
            // 0.999885^6. One 13C on either carbon adds about 1.00336 and gives 2 * 0.0107 *
            // 0.9893 * 0.999885^6.
            Assert.Equal(Math.Pow(0.9893, 2) * Math.Pow(0.999885, 6), abund[0], 4);
            int m13C = Array.FindIndex(mass, m => Math.Abs(m - 31.05031) < 0.0001);
            Assert.Equal(2 * 0.0107 * 0.9893 * Math.Pow(0.999885, 6), abund[m13C], 4);
            // The abundances add up to 1 within 0.001, and an unknown formula gives an empty mass
            // array.
            Assert.Equal(1.0, abund.Sum(), 3);
            new mwcalculation(table).calculateIsotopDistribution("Xx2", 10000, 0.0001, out mass, out abund);
            Assert.Empty(mass);
        }

        [Fact]
        public void PolyaCountForFourPositionsOfTwoSubstituents()
        {
            int[] coefs;
            string[] terms;
            // Each xk becomes Ak + Bk. This is the cycle index of the square's eight symmetries,
            // and with two letters it gives (16 + 2*2 + 3*4 + 2*4*2)/8 = 6 patterns, two of them
            // A2B2.
            string[] defs = Enumerable.Range(1, 4).Select(k => string.Format("x{0}=A{0}+B{0}", k)).ToArray();
            Assert.True(new polyaTheorem().PolyaAnalysis("1/8(x1^4+2x4^1+3x2^2+2x1^2*x2^1)", defs, out coefs, out terms));
            Assert.Equal(6, coefs.Sum());
            Assert.Equal(2, coefs[Array.IndexOf(terms, "A2B2")]);
            string[] twoLetters = defs.Select(d => d.Replace("B", "Bc")).ToArray();
            // The two-letter symbol Bc must also work. The call runs on a task, so a hang fails
            // the test after 10 seconds instead of blocking it.
            Task<bool> withTwoLetters = Task.Run(() => new polyaTheorem().PolyaAnalysis(
                "1/8(x1^4+2x4^1+3x2^2+2x1^2*x2^1)", twoLetters, out coefs, out terms));
            Assert.True(withTwoLetters.Wait(10000) && withTwoLetters.Result);
        }

        [Fact]
        public void CalculatorShowsErrorForUnknownSymbol()
        {
            mwcalculator calc = new mwcalculator(0);
            // The private cmw field is set by reflection to a calculation on the test table before
            // the form is shown.
            typeof(mwcalculator).GetField("cmw", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(calc, new mwcalculation(table));
            calc.Show();
            // An unknown formula shows the error text, a resolution that is not a number gives one
            // message, and a valid formula shows its mass and fills listBox1.
            Ui.Find(calc, "textBox1").Text = "Xx2";
            ((Button)Ui.Find(calc, "btnTest")).PerformClick();
            Assert.Equal("Error - can't calculate the entering formula", Ui.Find(calc, "lblResult").Text);
            Ui.Find(calc, "txtResolution").Text = "ten";
            Ui.Run(() => { ((Button)Ui.Find(calc, "btnTest")).PerformClick(); return 0; });
            Assert.Single(Ui.Messages);
            Ui.Find(calc, "txtResolution").Text = "10000";
            Ui.Find(calc, "textBox1").Text = "C2H6";
            ((Button)Ui.Find(calc, "btnTest")).PerformClick();
            Assert.StartsWith("30.04695", Ui.Find(calc, "lblResult").Text);
            Assert.NotEmpty(((ListBox)Ui.Find(calc, "listBox1")).Items);
            calc.Close();
        }

        [Fact]
        public void SettingDialogsTakeTheListedIonAndRefuseText()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // German formatting uses a comma as the decimal separator. Choosing entry 1 must still
            // give 1.00728 and 0.0001 under it.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                IonizationSettingDlg dlg = new IonizationSettingDlg(99);
                dlg.Show();
                ((ListBox)Ui.Find(dlg, "lstIonization")).SelectedIndex = 1;
                Ui.Run(() => { ((Button)Ui.Find(dlg, "btnOK")).PerformClick(); return 0; });
                Assert.Equal(DialogResult.OK, dlg.DialogResult);
                Assert.Equal(new[] { 1.00728, 0.0001 }, new[] { dlg.ionizedMassAdj, dlg.abundcut });
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            IonizationSettingDlg text = new IonizationSettingDlg(99);
            text.Show();
            // A resolution typed as text is refused with one message, and the dialog result does
            // not become OK.
            Ui.Find(text, "txtResolution").Text = "ten";
            Ui.Run(() => { ((Button)Ui.Find(text, "btnOK")).PerformClick(); return 0; });
            Assert.Single(Ui.Messages);
            Assert.NotEqual(DialogResult.OK, text.DialogResult);

            mwcalculator ion = new mwcalculator(100);
            ion.Show();
            ((ListBox)Ui.Find(ion, "lstIonization")).SelectedIndex = 2;
            Ui.Run(() => { ((Button)Ui.Find(ion, "btnRun")).PerformClick(); return 0; });
            Assert.Equal(DialogResult.OK, ion.DialogResult);
            Assert.Equal(1.00728, ion.ionizedMassAdj);
            Assert.Equal("H", ion.ionSymbl);
            mwcalculator settings = new mwcalculator(99);
            settings.Show();
            Ui.Find(settings, "txtMinAbundCut").Text = "";
            Ui.Run(() => { ((Button)Ui.Find(settings, "btnRun")).PerformClick(); return 0; });
            Assert.Single(Ui.Messages);
            Assert.NotEqual(DialogResult.OK, settings.DialogResult);
        }

        [Fact]
        public void CondensedFormulaTableMergesRows()
        {
            MainForm main = Ui.NewMain();
            DataGridView grid = Ui.Grid(main.ShowCondensedFormulas(LibraryTests.Library(main, "condensed")));
            // Rows with the same formula are merged: A6B2 is C30H34N4 at 450.2783 with count 28,
            // which is 28/256*100 = 10.9375 percent.
            Assert.Equal(9, grid.Rows.Count);
            Assert.Equal(new object[] { "A6B2", "C30H34N4", "450.2783", "28", "10.9375" },
                grid.Rows[2].Cells.Cast<DataGridViewCell>().Select(c => c.Value).ToArray());
        }

        [Fact]
        public void IsotopeTableOfLibraryIsMovedToTheIon()
        {
            MainForm main = Ui.NewMain();
            DOEdata res = LibraryTests.Library(main, "isotopes");
            // The grid shifts masses by the ion adjustment, so C28H30N4 shows 422.24705 + 1.00728,
            // while the saved .Isotop.csv keeps the neutral 422.24705.
            DataGridView grid = Ui.Grid(main.ShowIsotopes(res, 10000, 0.0001, 1.00728));
            Assert.Equal(MainForm.ISOTOPETABLE, ((DOEdata)grid.Parent).tblType);
            Assert.Equal("C28H30N4", grid[0, 0].Value);
            Assert.Equal(422.24705 + 1.00728, (double)grid[2, 0].Value, 4);
            double abund = double.Parse((string)grid[3, 0].Value);
            Assert.Equal(abund * 8, double.Parse((string)grid[4, grid.Rows.Cast<DataGridViewRow>()
                .First(r => (string)r.Cells[0].Value == "C29H32N4").Index].Value), 1);
            string[] saved = File.ReadAllLines(Ui.TempName("isotopes") + ".Isotop.csv");
            Assert.Equal(MainForm.ISOTOPEHEADER, saved[0]);
            Assert.Equal(422.24705, double.Parse(saved[1].Split(',')[2]), 4);

            // Isotopes can also be built from the condensed table, whose first column then holds
            // the pattern name, such as A6B2.
            DataGridView fromCondensed = Ui.Grid(main.ShowIsotopes(main.ShowCondensedFormulas(res), 10000, 0.0001, 0));
            Assert.Equal("A6B2", fromCondensed[0, fromCondensed.Rows.Cast<DataGridViewRow>()
                .First(r => (string)r.Cells[1].Value == "C30H34N4").Index].Value);
        }

        static MDIChildForm Spectrum(MainForm main, string name)
        {
            DOEdata res = LibraryTests.Library(main, name);
            // Chains library, isotope table with the 1.00728 ion shift, and spectrum window.
            return main.ShowSpectrum(main.ShowIsotopes(res, 10000, 0.0001, 1.00728));
        }

        static Bitmap Paint(MDIChildForm plot)
        {
            // Paints the plot into a white bitmap by calling OnPaint directly, so no screen
            // drawing is needed.
            Bitmap bmp = new Bitmap(plot.ClientSize.Width, plot.ClientSize.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                Ui.Raise(plot, "OnPaint", new PaintEventArgs(g, plot.ClientRectangle));
            }
            return bmp;
        }

        static int BluePixels(Bitmap bmp)
        {
            int n = 0;
            for (int x = 0; x < bmp.Width; x++)
                for (int y = 0; y < bmp.Height; y++)
                    if (bmp.GetPixel(x, y).ToArgb() == Color.Blue.ToArgb())
                        n++;
            return n;
        }

        static void Drag(MDIChildForm plot, Point from, Point to)
        {
            // A press, one move and a release at the end point, each raised the way real mouse
            // input would be.
            Ui.Raise(plot, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
            Ui.Raise(plot, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
            Ui.Raise(plot, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
        }

        [Fact]
        public void SpectrumShowsBarsAndADragZooms()
        {
            MainForm main = Ui.NewMain();
            MDIChildForm plot = Spectrum(main, "spectrum");
            plot.ClientSize = new Size(600, 400);
            Assert.True(BluePixels(Paint(plot)) > 100);
            Charts chart = plot.myChart;
            Assert.Equal("m/z", chart.xLabel);
            double xlow = chart.xLowValue, xhigh = chart.xHighValue;
            // A press and release at the same point is not a drag and leaves bChanged false.
            Ui.Raise(plot, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 300, 200, 0));
            Ui.Raise(plot, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 300, 200, 0));
            Assert.False(plot.bChanged);
            // A drag inside the plot area between corners t1 and t2 narrows the x range and sets
            // bChanged, and the bars must still be drawn afterwards.
            Drag(plot, new Point(chart.t1.X + 150, chart.t1.Y + 20), new Point(chart.t1.X + 300, chart.t2.Y - 5));
            Assert.True(plot.bChanged);
            Assert.True(chart.xLowValue > xlow && chart.xHighValue < xhigh);
            Assert.True(BluePixels(Paint(plot)) > 0);
            // A one-pixel drag clears bChanged, and the next paint brings back the original x
            // range.
            Drag(plot, new Point(100, 100), new Point(101, 100));
            Assert.False(plot.bChanged);
            Paint(plot);
            Assert.Equal(xlow, chart.xLowValue, 6);
        }

        [Fact]
        public void DragOutsideThePlotAreaKeepsTheRanges()
        {
            Charts chart = new Charts(12);
            chart.t1 = new Point(20, 20);
            chart.t2 = new Point(220, 120);
            chart.xLowValue = 400;
            chart.xHighValue = 600;
            // The x range 400 to 600 spans 200 pixels, one unit per pixel, and the 100 pixels of
            // height cover y from 0 to 1, as the expected values show.
            chart.ComputeChartBasics(10, 1);
            double xlow, xhigh, ylow, yhigh;
            // A drag wholly outside the area returns 1. A drag inside returns 2 with x = 400 + (70
            // - 20) = 450 to 400 + (120 - 20) = 500, and y from 1 at pixel 20 down to 0.5 at pixel
            // 70.
            Assert.Equal(1, chart.GetRangeInfo(new Point(230, 10), new Point(280, 200), out xlow, out xhigh, out ylow, out yhigh));
            Assert.Equal(2, chart.GetRangeInfo(new Point(70, 20), new Point(120, 70), out xlow, out xhigh, out ylow, out yhigh));
            Assert.Equal(new[] { 450.0, 500.0, 0.5, 1.0 }, new[] { xlow, xhigh, ylow, yhigh });
        }

        [Fact]
        public void NormalizedSpectrumPeaksAt100()
        {
            MainForm main = Ui.NewMain();
            MDIChildForm plot = Spectrum(main, "normalized");
            // Normalized mode makes both the axis top and the largest value in the y column equal
            // to 100.
            main.SetNormalized(plot, true);
            Paint(plot);
            Assert.Equal(100, plot.myChart.yHighValue);
            Assert.Equal(100, MyMatrix.GetColMax(plot.myChart.yArr, 0), 6);
        }

        [Fact]
        public void PolyaCountsOfTheReagentTableOnBetaPositions()
        {
            MainForm main = Ui.NewMain();
            // On eight positions this index gives (256 + 2*4 + 5*16)/8 = 43 patterns in 9
            // compositions, 13 of them A4B4; the grid has one row beyond those 9.
            DataGridView grid = Ui.Grid(main.PolyaAnalysis(Ui.ReagentTable(main), "1/8(x1^8+2x4^2+5x2^4)"));
            Assert.Equal(9, grid.Rows.Count - 1);
            Assert.Equal(43, Enumerable.Range(0, 9).Sum(r => int.Parse((string)grid[1, r].Value)));
            Assert.Equal("13", grid[1, Enumerable.Range(0, 9).First(r => (string)grid[0, r].Value == "A4B4")].Value);
        }

        [Fact]
        public void CycleIndexThatCannotBeReadGivesNothing()
        {
            MainForm main = Ui.NewMain();
            // The index uses y1, which no definition covers, so it cannot be read and null is
            // returned.
            Assert.Null(main.PolyaAnalysis(Ui.ReagentTable(main), "1/8(y1^8+2x4^2)"));
        }
    }
}
