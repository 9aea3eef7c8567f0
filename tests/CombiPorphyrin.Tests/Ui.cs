using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace CombiPorphyrin.Tests
{
    /// <summary>
    /// Drives the program's windows from the tests: the main window, the grids of its tables, and
    /// the modal message boxes and progress dialogs that the jobs open.
    /// </summary>
    static class Ui
    {
        public static string Dir = AppDomain.CurrentDomain.BaseDirectory;
        public static List<string> Messages = new List<string>();

        public static MainForm NewMain()
        {
            MainForm main = new MainForm();
            main.appPath = Dir.TrimEnd('/', '\\');
            main.Show();
            return main;
        }

        public static DataGridView Grid(Form tbl)
        {
            return (DataGridView)tbl.Controls[0];
        }

        public static string TempName(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "combiporphyrin-tests-" +
                System.Diagnostics.Process.GetCurrentProcess().Id);
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        /// <summary>
        /// A 2 x 2 reagent table: diones and amino ketones A = CH3 and B = C2H5.
        /// </summary>
        public static DOEdata ReagentTable(MainForm main)
        {
            DOEdata tbl = main.NewTable("Reagent table", 11, MainForm.REAGENTHEADER);
            Grid(tbl).Rows.Add("Methyl", "A", "1", "CH3", "H", "Methyl", "A", "1", "CH3", "H");
            Grid(tbl).Rows.Add("Ethyl", "B", "1", "C2H5", "W", "Ethyl", "B", "1", "C2H5", "W");
            return tbl;
        }

        /// <summary>
        /// Runs the job while a timer closes each message box (its text goes to Messages) and,
        /// with abort, presses Abort on the progress dialog.
        /// </summary>
        public static T Run<T>(Func<T> job, bool abort = false, Action<Form> dialog = null)
        {
            Messages.Clear();
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form f in new List<Form>(Application.OpenForms.Cast()))
                {
                    if (abort && f is ProgressDlg)
                        ((ProgressDlg)f).bAborted = true;
                    else if (f.GetType().Name.Contains("MessageBox"))
                    {
                        Messages.Add(f.Text);
                        f.Close();
                    }
                    else if (dialog != null && f.Modal && f.Visible)
                        dialog(f);
                }
            };
            timer.Start();
            try
            {
                return job();
            }
            finally
            {
                timer.Stop();
            }
        }

        static IEnumerable<Form> Cast(this FormCollection forms)
        {
            foreach (Form f in forms)
                yield return f;
        }

        public static Control Find(Control parent, string name)
        {
            return parent.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Calls a protected event raiser of a control, as Windows does on input.
        /// </summary>
        public static void Raise(Control c, string method, EventArgs e)
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null,
                    new Type[] { e.GetType() }, null);
                if (m != null)
                {
                    m.Invoke(c, new object[] { e });
                    return;
                }
            }
        }

        /// <summary>
        /// Raises the grid's CellContentClick, as a click on the cell does.
        /// </summary>
        public static void Click(DataGridView grid, int col, int row)
        {
            Raise(grid, "OnCellContentClick", new DataGridViewCellEventArgs(col, row));
        }
    }
}
