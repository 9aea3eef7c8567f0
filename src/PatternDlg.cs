/*
 * Collects the settings for a library search: a result file path, up to five lists of search
 * conditions (one per line), each used only when its checkbox is ticked, and an optional mass
 * range. The caller passes a starting file path to the constructor, shows the dialog, and reads
 * the public fields afterwards. OkOnClick copies each ticked text box's lines into its matching
 * public array, uses IsEmptyArray to reject blank input, parses the mass range, and sets error
 * when any check fails. btnOk carries DialogResult.OK, so the dialog can close with OK even after
 * a failed check; callers need error to tell the two apart.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CombiPorphyrin
{
	/// <summary>
	/// Dialog for entering library search conditions.
	/// </summary>
	public class PatternDlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set by OkOnClick when any ticked section is blank, the mass range is negative, or
		/// parsing throws.
		/// </summary>
		public bool error = false;
		public string[] conditions;
		public string GWAfile="";
        /// <summary>
        /// Each of these arrays is filled only when its checkbox is ticked and its first line is
        /// non-blank; otherwise it stays or is set to null.
        /// </summary>
        public string[] searchingPatternConditions = null;
        public string[] searchingProductConditions = null;
        public string[] searchingFormulaConditions = null;
        public string[] searchingCondensedFml = null;
        public string[] searchingPyrroleCollocates = null;
		public string starSign;
        /// <summary>
        /// Lower and upper mass bound; -1 marks a bound that was never parsed because the mass
        /// range box was unticked.
        /// </summary>
        public double[] mw = { -1, -1 };
        public int searchingType;
        
        private Button btnOk;
        private Button btnCancel;
        private Label label2;
        private Button btnRemove;
        private MaskedTextBox minMW;
        private MaskedTextBox maxMW;
        private MaskedTextBox txtGWAfile;
        private Button btnBrowse;
        private Label label4;
        private CheckBox chckboxPattern;
        private CheckBox checkBoxProduct;
        private CheckBox checkBoxFormula;
        private Label label3;
        private TextBox txtPatterns;
        private TextBox txtProducts;
        private TextBox txtFormulas;
        private CheckBox chckMassrange;
        private CheckBox chckPolarityCategory;
        private TextBox txtPolarityCategory;
        private CheckBox chckPolaritySets;
        private TextBox txtPolaritySets;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        /// <param name="filename"></param>
		public PatternDlg(string filename) : base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // The field and the text box start with the same path; OkOnClick later reads the text
            // box back as the final value.
            this.GWAfile = filename;
            this.txtGWAfile.Text = GWAfile;
			StartPosition = FormStartPosition.CenterScreen;
		}

        /// <summary>
        /// Click the remove button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void btnRemove_Click(object sender, System.EventArgs e)
		{
            // Clears only the sections whose checkbox is ticked; unticked sections keep their
            // text. Setting Lines to one empty string leaves each box with a single blank line.
            if (chckboxPattern.Checked)
                txtPatterns.Lines = new string[] { "" };
            if (checkBoxProduct.Checked)
                txtProducts.Lines = new string[] { "" };
            if (checkBoxFormula.Checked)
			    txtFormulas.Lines = new string[]{""};
            if (chckPolarityCategory.Checked)
                txtPolarityCategory.Lines = new string[] { "" };
            if (chckPolaritySets.Checked)
                txtPolaritySets.Lines = new string[] { "" };
		}

        /// <summary>
        /// Click the Browse button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Title = "PorphyrinViLiGe Open";
			ofd.Filter = "PorphyrinViLiGe result file (*.All.dat)|*.dat";
			ofd.FilterIndex = 3;
			ofd.RestoreDirectory = true;
			// The field and the text box change only when the user confirms a file; cancelling
			// keeps the previous path.
			if(ofd.ShowDialog() == DialogResult.OK)
			{
                txtGWAfile.Text=ofd.FileName;
                GWAfile=ofd.FileName;
			}
		}

        /// <summary>
        /// if the conditions for searching are empty, return true
        /// </summary>
        /// <param name="conditions"></param>
        /// <returns></returns>
        private bool IsEmptyArray(string[] conditions)
        {
            bool emptyBln = false;
            try
            {
                // A null array makes this throw, and the catch reports it as empty.
                int length = conditions.Length;
                if (length < 1)           //Array.Length = 0
                    emptyBln = true;
                else
                {
                    // Only the first line is examined: {"", "AB"} counts as empty, while {"AB",
                    // ""} does not.
                    string condition = conditions[0];
                    if (condition.Trim() == "")                    //no entered
                        emptyBln = true;
                }
            }
            catch
            {
                // Any failure in the check, including a null first element, is treated as no
                // input.
                emptyBln = true;
            }
            return emptyBln;
        }
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer-created components are released only on an explicit dispose, not during
			// finalization.
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.btnRemove = new System.Windows.Forms.Button();
            this.minMW = new System.Windows.Forms.MaskedTextBox();
            this.maxMW = new System.Windows.Forms.MaskedTextBox();
            this.txtGWAfile = new System.Windows.Forms.MaskedTextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.chckboxPattern = new System.Windows.Forms.CheckBox();
            this.checkBoxProduct = new System.Windows.Forms.CheckBox();
            this.checkBoxFormula = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtPatterns = new System.Windows.Forms.TextBox();
            this.txtProducts = new System.Windows.Forms.TextBox();
            this.txtFormulas = new System.Windows.Forms.TextBox();
            this.chckMassrange = new System.Windows.Forms.CheckBox();
            this.chckPolarityCategory = new System.Windows.Forms.CheckBox();
            this.txtPolarityCategory = new System.Windows.Forms.TextBox();
            this.chckPolaritySets = new System.Windows.Forms.CheckBox();
            this.txtPolaritySets = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(883, 169);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(58, 21);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "Ok";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.OkOnClick);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(883, 196);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(58, 21);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.CancelOnClick);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(711, 223);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(160, 39);
            this.label2.TabIndex = 6;
            this.label2.Text = "* Any symbol (all searching)\r\n$ Any symbols excluding existing\r\n   ones (formula s" +
                "earching)";
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(883, 81);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(58, 20);
            this.btnRemove.TabIndex = 9;
            this.btnRemove.Text = "Clear";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // minMW
            // 
            this.minMW.Location = new System.Drawing.Point(540, 241);
            this.minMW.Name = "minMW";
            this.minMW.Size = new System.Drawing.Size(74, 20);
            this.minMW.TabIndex = 15;
            this.minMW.Text = "1";
            // 
            // maxMW
            // 
            this.maxMW.Location = new System.Drawing.Point(628, 241);
            this.maxMW.Name = "maxMW";
            this.maxMW.Size = new System.Drawing.Size(76, 20);
            this.maxMW.TabIndex = 16;
            this.maxMW.Text = "1000";
            // 
            // txtGWAfile
            // 
            this.txtGWAfile.Location = new System.Drawing.Point(16, 23);
            this.txtGWAfile.Name = "txtGWAfile";
            this.txtGWAfile.Size = new System.Drawing.Size(341, 20);
            this.txtGWAfile.TabIndex = 18;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(363, 24);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(58, 19);
            this.btnBrowse.TabIndex = 19;
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 7);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(171, 13);
            this.label4.TabIndex = 20;
            this.label4.Text = "PorphyrinViLiGe result file (*.All.dat)";
            // 
            // chckboxPattern
            // 
            this.chckboxPattern.AutoSize = true;
            this.chckboxPattern.Location = new System.Drawing.Point(15, 64);
            this.chckboxPattern.Name = "chckboxPattern";
            this.chckboxPattern.Size = new System.Drawing.Size(110, 17);
            this.chckboxPattern.TabIndex = 25;
            this.chckboxPattern.Text = "Searching polarity";
            this.chckboxPattern.UseVisualStyleBackColor = true;
            // 
            // checkBoxProduct
            // 
            this.checkBoxProduct.AutoSize = true;
            this.checkBoxProduct.Location = new System.Drawing.Point(541, 64);
            this.checkBoxProduct.Name = "checkBoxProduct";
            this.checkBoxProduct.Size = new System.Drawing.Size(118, 17);
            this.checkBoxProduct.TabIndex = 26;
            this.checkBoxProduct.Text = "Searching products";
            this.checkBoxProduct.UseVisualStyleBackColor = true;
            // 
            // checkBoxFormula
            // 
            this.checkBoxFormula.AutoSize = true;
            this.checkBoxFormula.Location = new System.Drawing.Point(712, 65);
            this.checkBoxFormula.Name = "checkBoxFormula";
            this.checkBoxFormula.Size = new System.Drawing.Size(116, 17);
            this.checkBoxFormula.TabIndex = 27;
            this.checkBoxFormula.Text = "Searching formulas";
            this.checkBoxFormula.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(615, 245);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(14, 13);
            this.label3.TabIndex = 28;
            this.label3.Text = "~";
            // 
            // txtPatterns
            // 
            this.txtPatterns.Location = new System.Drawing.Point(16, 82);
            this.txtPatterns.Multiline = true;
            this.txtPatterns.Name = "txtPatterns";
            this.txtPatterns.Size = new System.Drawing.Size(167, 134);
            this.txtPatterns.TabIndex = 29;
            this.txtPatterns.Text = "GWWWWWWW";
            // 
            // txtProducts
            // 
            this.txtProducts.Location = new System.Drawing.Point(538, 83);
            this.txtProducts.Multiline = true;
            this.txtProducts.Name = "txtProducts";
            this.txtProducts.Size = new System.Drawing.Size(166, 134);
            this.txtProducts.TabIndex = 30;
            this.txtProducts.Text = "AA-AA-AA-AA";
            // 
            // txtFormulas
            // 
            this.txtFormulas.Location = new System.Drawing.Point(712, 83);
            this.txtFormulas.Multiline = true;
            this.txtFormulas.Name = "txtFormulas";
            this.txtFormulas.Size = new System.Drawing.Size(162, 134);
            this.txtFormulas.TabIndex = 31;
            this.txtFormulas.Text = "A2B2*";
            // 
            // chckMassrange
            // 
            this.chckMassrange.AutoSize = true;
            this.chckMassrange.Location = new System.Drawing.Point(541, 224);
            this.chckMassrange.Margin = new System.Windows.Forms.Padding(2);
            this.chckMassrange.Name = "chckMassrange";
            this.chckMassrange.Size = new System.Drawing.Size(81, 17);
            this.chckMassrange.TabIndex = 32;
            this.chckMassrange.Text = "Mass range";
            this.chckMassrange.UseVisualStyleBackColor = true;
            // 
            // chckPolarityCategory
            // 
            this.chckPolarityCategory.AutoSize = true;
            this.chckPolarityCategory.Location = new System.Drawing.Point(190, 64);
            this.chckPolarityCategory.Name = "chckPolarityCategory";
            this.chckPolarityCategory.Size = new System.Drawing.Size(154, 17);
            this.chckPolarityCategory.TabIndex = 33;
            this.chckPolarityCategory.Text = "Searching polarity category";
            this.chckPolarityCategory.UseVisualStyleBackColor = true;
            // 
            // txtPolarityCategory
            // 
            this.txtPolarityCategory.Location = new System.Drawing.Point(190, 82);
            this.txtPolarityCategory.Multiline = true;
            this.txtPolarityCategory.Name = "txtPolarityCategory";
            this.txtPolarityCategory.Size = new System.Drawing.Size(167, 134);
            this.txtPolarityCategory.TabIndex = 34;
            this.txtPolarityCategory.Text = "G4W4";
            // 
            // chckPolaritySets
            // 
            this.chckPolaritySets.AutoSize = true;
            this.chckPolaritySets.Location = new System.Drawing.Point(363, 64);
            this.chckPolaritySets.Name = "chckPolaritySets";
            this.chckPolaritySets.Size = new System.Drawing.Size(132, 17);
            this.chckPolaritySets.TabIndex = 35;
            this.chckPolaritySets.Text = "Searching polarity sets";
            this.chckPolaritySets.UseVisualStyleBackColor = true;
            // 
            // txtPolaritySets
            // 
            this.txtPolaritySets.Location = new System.Drawing.Point(364, 82);
            this.txtPolaritySets.Multiline = true;
            this.txtPolaritySets.Name = "txtPolaritySets";
            this.txtPolaritySets.Size = new System.Drawing.Size(167, 134);
            this.txtPolaritySets.TabIndex = 36;
            this.txtPolaritySets.Text = "[GG][WW][WW][WW]";
            // 
            // PatternDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(956, 277);
            this.Controls.Add(this.txtPolaritySets);
            this.Controls.Add(this.chckPolaritySets);
            this.Controls.Add(this.txtPolarityCategory);
            this.Controls.Add(this.chckPolarityCategory);
            this.Controls.Add(this.chckMassrange);
            this.Controls.Add(this.txtFormulas);
            this.Controls.Add(this.txtProducts);
            this.Controls.Add(this.txtPatterns);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.checkBoxFormula);
            this.Controls.Add(this.checkBoxProduct);
            this.Controls.Add(this.chckboxPattern);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.txtGWAfile);
            this.Controls.Add(this.maxMW);
            this.Controls.Add(this.minMW);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Name = "PatternDlg";
            this.Text = "Library Search";
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		#endregion

        /// <summary>
        /// Judge whether the conditions entered is ordinary.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkOnClick(object sender, System.EventArgs e)
		{
            // The text box is the final source of the path, so any path typed by hand replaces the
            // one picked with Browse.
            GWAfile = txtGWAfile.Text;
            try
            {
                if (chckboxPattern.Checked)
                {
                    // Lines splits the box's text into one string per line; each line is one
                    // condition.
                    searchingPatternConditions = txtPatterns.Lines;
                    if (IsEmptyArray(searchingPatternConditions))
                    {
                        // Blank input is stored as null rather than an empty array, so callers can
                        // test for null to skip a section.
                        searchingPatternConditions = null;
                        error = true;
                        MessageBox.Show("No pattern(s) entered", "Warnning");
                    }
                }
                if (checkBoxProduct.Checked)
                {
                    searchingProductConditions = txtProducts.Lines;
                    if (IsEmptyArray(searchingProductConditions))
                    {
                        searchingProductConditions = null;
                        error = true;
                        MessageBox.Show("No product(s) entered", "Warnning");
                    }
                }
                if (chckPolaritySets.Checked)
                {
                    searchingPyrroleCollocates = txtPolaritySets.Lines;
                    if (IsEmptyArray(searchingPyrroleCollocates))
                    {
                        searchingPyrroleCollocates = null;
                        error = true;
                        MessageBox.Show("No pyrrole collocate(s) entered", "Warnning");
                    }
                }
				if(chckPolarityCategory.Checked)
				{
                    searchingCondensedFml = txtPolarityCategory.Lines;
                    if (IsEmptyArray(searchingCondensedFml))
                    {
                        searchingCondensedFml = null;
                        error = true;
                        MessageBox.Show("No condensed formula(s) entered", "Warnning");
                    }
				}
                if (checkBoxFormula.Checked)
                {
                    searchingFormulaConditions = txtFormulas.Lines;
                    if (IsEmptyArray(searchingFormulaConditions))
                    {
                        searchingFormulaConditions = null;
                        error = true;
                        MessageBox.Show("No formula(s) entered", "Warnning");
                    }
                }
                // The bounds are parsed only when the mass range box is ticked, so mw keeps {-1,
                // -1} otherwise.
                if (chckMassrange.Checked)
                {
                    // double.Parse throws on text such as "abc" or an empty box; the outer catch
                    // turns this into a general error.
                    mw[0] = double.Parse(minMW.Text);
                    mw[1] = double.Parse(maxMW.Text);
                    // A bound below zero is rejected; for example, min "-5" and max "1000" set
                    // error and show a warning.
                    if (mw[0] < 0 || mw[1] < 0)
                    {
                        error = true;
                        MessageBox.Show("Invalid mass range", "Warnning");
                    }
                }
			}
            catch
            {
                // Any exception from the steps above ends the handler before the line that sets
                // the OK result.
                MessageBox.Show("Field(s) not filled with proper data.");
                error = true;
                return;
            }
            // Reached after all checks, even if one of them set error, because the warnings do not
            // return early.
            DialogResult = DialogResult.OK;
		}

        /// <summary>
        /// Click the Cancel button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void CancelOnClick(object sender, System.EventArgs e)
		{
			// Closes the dialog with Cancel and leaves the public fields untouched.
			DialogResult = DialogResult.Cancel;
		}
    }
}
