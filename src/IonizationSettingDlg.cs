/*
 * A modal settings dialog for resolution, minimum abundance and an adduct picked from a fixed
 * four-entry list. The constructor's type code decides which inputs are enabled and the window
 * title. Picking a list entry records its index and copies its tab-delimited text into
 * txtIonizedMass. On Ok, the index picks the charge, symbol and mass shift from three parallel
 * arrays, and the number after the tab becomes ionizedMassAdj. The caller reads the public fields
 * once DialogResult is OK.
 */
namespace CombiPorphyrin
{
    using System; 
    using System.Globalization;

    public class IonizationSettingDlg : System.Windows.Forms.Form {
        public int resol;
        public double abundcut;
        public double ionizedMassAdj;
        public string ionSymbl = "";
        public int chargeStatus = 1;
        public double massdiff = 0;
        private System.Windows.Forms.ListBox lstIonization;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtMinAbundCut;
        private System.Windows.Forms.TextBox txtResolution;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TextBox txtIonizedMass;
        /// <summary>
        /// Stays -1 with the parameterless constructor. That path also never selects a list entry,
        /// so Ok is refused until the user picks one.
        /// </summary>
        private int itype = -1;
        private int selectedIndex = 0;
        /// <summary>
        /// charges, symbols and massgainorloss are parallel arrays indexed by selectedIndex,
        /// matched one-to-one with the four list items. Adding a list item needs an entry in each
        /// array.
        /// </summary>
        int[] charges = { 1, 1, 1, 1 };
        string[] symbols = { "x", "H", "Na", "K" };
        /// <summary>
        /// All four values are equal, so massdiff does not change with the chosen adduct.
        /// </summary>
        double[] massgainorloss = { -0.000549, -0.000549, -0.000549, -0.000549 };
        private System.ComponentModel.IContainer components = null;

        public IonizationSettingDlg() {
            InitializeComponent();
        }

        public IonizationSettingDlg(int type) {
            itype = type;
            InitializeComponent();
            // Selecting index 0 raises SelectedIndexChanged, which fills txtIonizedMass with the
            // first entry, so Ok passes the empty-text check without a user pick.
            lstIonization.SelectedIndex = 0;
            // Type 100 disables the resolution and abundance boxes, but Ok still parses them, so
            // their designer defaults (10000 and 0.0001) must stay valid.
            if (itype == 100) {
                Text = "Ionization";
                lstIonization.Enabled = true;
                txtIonizedMass.Enabled = true;
                txtResolution.Enabled = false;
                txtMinAbundCut.Enabled = false;
            } else if (itype == 99) {
                Text = "Isotope calculation";
                lstIonization.Enabled = true;
                txtIonizedMass.Enabled = true;
                txtResolution.Enabled = true;
                txtMinAbundCut.Enabled = true;
            } else if (itype == 97) {
                Text = "Isotope calculation";
                lstIonization.Enabled = false;
                txtIonizedMass.Enabled = false;
                txtResolution.Enabled = true;
                txtMinAbundCut.Enabled = true;
            }
        }

        /// <summary>
        /// Both numbers are parsed even when their boxes are disabled; text that is not a number
        /// counts as -1 and is refused by the checks below. Numbers are read with a decimal point
        /// whatever the locale. The dialog closes only when every check passes.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e) {
            if (!int.TryParse(txtResolution.Text, out resol))
                resol = -1;
            if (!double.TryParse(txtMinAbundCut.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out abundcut))
                abundcut = -1;

            if (resol <= 0) {
                System.Windows.Forms.MessageBox.Show("Error - You enter a negative resolution number");
                return;
            }

            if (abundcut < 0 || abundcut >= 1) {
                System.Windows.Forms.MessageBox.Show("Error - Out of range (0 ~ 1.0)");
                return;
            }

            if (txtIonizedMass.Text.Trim() == "" && itype != 97) {
                System.Windows.Forms.MessageBox.Show("Please select an ionization method");
                return;
            }

            // These are read before the type 97 branch, so massdiff and chargeStatus still follow
            // the current list index even in that mode.
            massdiff = massgainorloss[selectedIndex];
            ionSymbl = symbols[selectedIndex];
            chargeStatus = charges[selectedIndex];

            if (itype == 97) {
                ionizedMassAdj = 0;
                // Type 97 overrides only the symbol; massdiff and chargeStatus keep the values
                // just taken from the arrays.
                ionSymbl = "x";
            } else {
                try {
                    string text = txtIonizedMass.Text;
                    string[] words = text.Split('\t');
                    // The text "(M+H)+\t1.00728" splits into two parts, and words[1] parses to
                    // 1.00728. Text without a tab makes words[1] throw, which the catch turns into
                    // the format message.
                    ionizedMassAdj = double.Parse(words[1], CultureInfo.InvariantCulture);
                } catch {
                    System.Windows.Forms.MessageBox.Show("Wrong format for ionization method (should be tab delimited)");
                    return;
                }
            }
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void lstIonization_SelectedIndexChanged_1(object sender, System.EventArgs e) {
            // Kept so Ok can index the parallel arrays without reading the list again.
            selectedIndex = lstIonization.SelectedIndex;
            string temp = lstIonization.SelectedItem.ToString();
            txtIonizedMass.Text = temp;
        }

        #region  Windows Form Designer generated code

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.lstIonization = new System.Windows.Forms.ListBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.txtMinAbundCut = new System.Windows.Forms.TextBox();
            this.txtResolution = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.txtIonizedMass = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lstIonization
            // 
            this.lstIonization.FormattingEnabled = true;
            this.lstIonization.ItemHeight = 16;
            this.lstIonization.Items.AddRange(new object[] {
            "(M)+\t-0.00055", 
            "(M+H)+\t1.00728", 
            "(M+Na)+\t22.98922", 
            "(M+K)+\t38.96316"});
            this.lstIonization.Location = new System.Drawing.Point(10, 116);
            this.lstIonization.Margin = new System.Windows.Forms.Padding(4);
            this.lstIonization.Name = "lstIonization";
            this.lstIonization.Size = new System.Drawing.Size(305, 116);
            this.lstIonization.TabIndex = 24;
            this.lstIonization.SelectedIndexChanged += new System.EventHandler(this.lstIonization_SelectedIndexChanged_1);
            //
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(7, 13);
            this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(129, 17);
            this.label6.TabIndex = 22;
            this.label6.Text = "Resolution (1/x Da)";
            //
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(7, 45);
            this.label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(138, 17);
            this.label5.TabIndex = 21;
            this.label5.Text = "Minimum abundance";
            //
            // txtMinAbundCut
            // 
            this.txtMinAbundCut.Location = new System.Drawing.Point(165, 42);
            this.txtMinAbundCut.Margin = new System.Windows.Forms.Padding(4);
            this.txtMinAbundCut.Name = "txtMinAbundCut";
            this.txtMinAbundCut.Size = new System.Drawing.Size(150, 22);
            this.txtMinAbundCut.TabIndex = 20;
            this.txtMinAbundCut.Text = "0.0001";
            //
            // txtResolution
            // 
            this.txtResolution.Location = new System.Drawing.Point(165, 12);
            this.txtResolution.Margin = new System.Windows.Forms.Padding(4);
            this.txtResolution.Name = "txtResolution";
            this.txtResolution.Size = new System.Drawing.Size(150, 22);
            this.txtResolution.TabIndex = 19;
            this.txtResolution.Text = "10000";
            //
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(7, 94);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(119, 17);
            this.label3.TabIndex = 18;
            this.label3.Text = "Ionization method";
            //
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(242, 245);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(73, 26);
            this.btnOK.TabIndex = 25;
            this.btnOK.Text = "Ok";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            //
            // txtIonizedMass
            // 
            this.txtIonizedMass.Location = new System.Drawing.Point(165, 89);
            this.txtIonizedMass.Margin = new System.Windows.Forms.Padding(4);
            this.txtIonizedMass.Name = "txtIonizedMass";
            this.txtIonizedMass.Size = new System.Drawing.Size(150, 22);
            this.txtIonizedMass.TabIndex = 26;
            //
            // IonizationSettingDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(329, 279);
            this.Controls.Add(this.txtIonizedMass);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lstIonization);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtMinAbundCut);
            this.Controls.Add(this.txtResolution);
            this.Controls.Add(this.label3);
            this.Name = "IonizationSettingDlg";
            this.Text = "Ionization Setting";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
