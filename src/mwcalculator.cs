/*
 * Runs a Windows Forms dialog around an mwcalculation object loaded from mwtable.csv in the
 * executable's folder. The constructor's itype picks one of three modes by enabling or disabling
 * controls. Calculate works out the exact mass and the isotope list for the typed formula. Ok
 * checks the inputs and copies them into the public fields resol, abundcut, ionizedMassAdj,
 * massdiff, ionSymbl and chargeStatus, then sets DialogResult to OK, which closes a modal form so
 * the caller can read those fields.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Globalization;

namespace CombiPorphyrin
{
	/// <summary>
	/// Calculator to calculate Molecular weight by using the entering chemical formula and 
    /// the table in mwtable.csv
	/// </summary>
	public class mwcalculator : System.Windows.Forms.Form
	{
		/// <summary>
		/// Built once in the constructor and used only by btnTest_Click.
		/// </summary>
		mwcalculation cmw;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblResult;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.Button btnTest;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtResolution;
        private System.Windows.Forms.TextBox txtMinAbundCut;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button btnRun;
        private System.Windows.Forms.TextBox txtIonizedMass;
        private System.Windows.Forms.ListBox lstIonization;
        /// <summary>
        /// Resolution (1/x Da)
        /// </summary>
        public int resol;
        /// <summary>
        /// diaplay type
        /// </summary>
        public int dialogType;
        /// <summary>
        /// Rarity cut
        /// </summary>
        public double abundcut;
        /// <summary>
        /// Adjusted mass by amount of ionized mass(i.e. proton), which is introduced by ESI or so.
        /// </summary>
        public double ionizedMassAdj;
        /// <summary>
        /// ion symbol, which usually show the mass spec peak type such as (M+H)+
        /// </summary>
        public string ionSymbl = "";
        /// <summary>
        /// charge status: 1, 2, -2, -1
        /// </summary>
        public int chargeStatus = 1;
        /// <summary>
        /// Mass difference to show upper side in mass spectoromeetry
        /// </summary>
        public double massdiff = 0d;
        /// <summary>
        /// Holds the constructor's itype; btnRun_Click parses the ionization row only when it is
        /// 100.
        /// </summary>
        private int mwcalType = 0;
        /// <summary>
        /// Column positions in a tab-split row of lstIonization; column 0 holds the molecule label
        /// such as "(M+H)+" and is never read.
        /// </summary>
        private int MASSIDX = 1;
        private int MASSDIFFIDX = 2;
        private int ISOTOPESYMBLIDX = 3;
        private int CHARGENUMIDX = 4;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// initial function of MWCALCUMATOR Class
        /// </summary>
        /// <param name="itype">100 : ionization selection, Ok button enabled
        /// 99 : isotope calculation settings, Ok button enabled
        /// other : calculator only</param>
		public mwcalculator(int itype)
		{
			// Must run first, because the controls enabled or disabled below are created here.
			InitializeComponent();
			string folder = Path.GetDirectoryName(Application.ExecutablePath);
            // The table is looked up next to the executable, not in the working directory.
            string fn = folder + "\\mwtable.csv";
			cmw = new mwcalculation(fn);
			
            mwcalType = itype;
            // In mode 100 the resolution box is disabled, but btnRun_Click still parses its text
            // (default "10000"), so it must keep a positive integer.
            if (itype == 100)
            {
                this.Text = "Ionization selection";
                btnRun.Enabled = true;
                btnTest.Enabled = false; //Calculate 
                textBox1.Enabled = false;
                lstIonization.Enabled = true;
                txtIonizedMass.Enabled = true;
                txtResolution.Enabled = false;
                txtMinAbundCut.Enabled = false;
            }
            else if (itype == 99)
            {
                this.Text = "Isotope calculation settings";
                btnRun.Enabled = true;
                btnTest.Enabled = true; //Calculate 
                textBox1.Enabled = true;
                lstIonization.Enabled = false;
                txtIonizedMass.Enabled = false;
                txtResolution.Enabled = true;
                txtMinAbundCut.Enabled = true;
            }
            else
            {
                // Calculator-only mode: Ok stays disabled, so the public result fields are never
                // confirmed.
                btnRun.Enabled = false;
                btnTest.Enabled = true; //Calculate 
                textBox1.Enabled = true;
                lstIonization.Enabled = false;
                txtIonizedMass.Enabled = false;
                txtResolution.Enabled = true;
                txtMinAbundCut.Enabled = true;
            }
		}

		private void CalBtn_Click(object sender, System.EventArgs e)
		{
		}
	
		private void btnTest_Click(object sender, System.EventArgs e)
		{
			listBox1.Items.Clear();
			string result = "Error - can't calculate the entering formula";
			string line = textBox1.Text;
            // Text that is not a number counts as -1, so the checks below refuse it.
            int resolution;
            double abundcut;
            // The resolution uses the current culture. The abundance below uses the invariant
            // culture, so its decimal separator is always '.'.
            if (!int.TryParse(txtResolution.Text, out resolution))
                resolution = -1;
            if (!double.TryParse(txtMinAbundCut.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out abundcut))
                abundcut = -1;
            // Zero is refused as well as negative values.
            if (resolution <= 0)
            {
                MessageBox.Show("Error - You enter a negative resolution number");
            }
            else if (abundcut < 0 || abundcut >= 1)
            {
                MessageBox.Show("Error - Out of range (0 ~ 1.0)");
            }
            else
            {
                double r = cmw.CaculateMW(line);
                // ERROR is the failure value from CaculateMW; the error text stays shown in that
                // case.
                if (r != mwcalculation.ERROR)
                    result = r.ToString();
                
                double[] massValIsotope = new double[0];
                double[] massNum = new double[0];
                // Fills two parallel arrays: mass values and their relative abundances, listed row
                // by row below; only for a formula whose mass could be calculated.
                if (r != mwcalculation.ERROR)
                    cmw.calculateIsotopDistribution(line, resolution, abundcut, out massValIsotope, out massNum);

                // When r is ERROR both arrays stay empty, so the list stays cleared.
                int imax = massValIsotope.Length;
                for (int i = 0; i < imax; i++)
                {
                    // Each row shows the mass to six decimals, a tab, then the abundance to five
                    // decimals.
                    listBox1.Items.Add(string.Format("{0:0.000000}",
                            massValIsotope[i]) + "  \t" + string.Format("{0:0.00000}", massNum[i]));
                }
                // Only reached with valid inputs, so a refused click leaves the previous result on
                // screen.
                lblResult.Text = result;
            }
		}

        private void mwcalculator_Load(object sender, EventArgs e)
        {
            textBox1.Text = "C28H30N4[C2H5]8";
        }
        /// <summary>
        /// Click Run Button(ok button)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRun_Click(object sender, EventArgs e)
        {
            // Parses straight into the public fields, so even a refused click changes them. A
            // refused value is reset to -1, so a caller can tell it is invalid.
            if (!int.TryParse(txtResolution.Text, out resol))
                resol = -1;
            if (!double.TryParse(txtMinAbundCut.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out abundcut))
                abundcut = -1;
            if (resol <= 0)
            {
                MessageBox.Show("Error - You enter a negative resolution number");
                resol = -1;
            }
            else if (txtIonizedMass.Text.Trim() == "" && mwcalType == 100)
            {
                MessageBox.Show("Please select an ionization method");
            }
            else
            {
                if (txtIonizedMass.Text.Trim() != "" && mwcalType == 100)
                {
                    string s = txtIonizedMass.Text;

                    // split by tab '\t'
                    string[] sp = s.Split('\t');
                    // Fields parsed before a failure keep their new values. The return keeps the
                    // dialog open. For example, "(M+H)+\t1.00728\t-0.000549\tH\t1" gives 1.00728,
                    // -0.000549, "H" and 1.
                    try
                    {
                        // A definition needs all five fields, as the list rows have them.
                        ionizedMassAdj = double.Parse(sp[MASSIDX], CultureInfo.InvariantCulture);
                        massdiff = double.Parse(sp[MASSDIFFIDX], CultureInfo.InvariantCulture);
                        ionSymbl = sp[ISOTOPESYMBLIDX];
                        chargeStatus = int.Parse(sp[CHARGENUMIDX]);
                    }
                    catch
                    {
                        MessageBox.Show("Error in ionization method definition");
                        return;
                    }
                }
                // Checked after the ionization parse, so in mode 100 the ion fields are already
                // set even when the cut is refused. In that mode the box is disabled but still
                // holds its default "0.0001".
                if (abundcut < 0 || abundcut >= 1)
                {
                    MessageBox.Show("Error - Out of range (0 ~ 1.0)");
                    abundcut = -1;
                }
                else
                {
                    // Setting DialogResult on a modal form closes it; this is the only path that
                    // does.
                    this.DialogResult = DialogResult.OK;
                }
            }
        }

        private void lstIonization_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the header row and -1 means nothing is selected; both are ignored, so the
            // header is never copied.
            if (lstIonization.SelectedIndex <= 0)
            {
                return;
            }
            string s = lstIonization.SelectedItem.ToString();
            // The whole tab-separated row is copied; the user may edit it before btnRun_Click
            // parses it.
            txtIonizedMass.Text = s;
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null ) 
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
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblResult = new System.Windows.Forms.Label();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.btnTest = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtResolution = new System.Windows.Forms.TextBox();
            this.txtMinAbundCut = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.btnRun = new System.Windows.Forms.Button();
            this.txtIonizedMass = new System.Windows.Forms.TextBox();
            this.lstIonization = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(16, 31);
            this.textBox1.Margin = new System.Windows.Forms.Padding(4);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(341, 22);
            this.textBox1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 11);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(93, 17);
            this.label1.TabIndex = 2;
            this.label1.Text = "Enter formula";
            // 
            // lblResult
            // 
            this.lblResult.AutoSize = true;
            this.lblResult.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.lblResult.Location = new System.Drawing.Point(111, 59);
            this.lblResult.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblResult.Name = "lblResult";
            this.lblResult.Size = new System.Drawing.Size(0, 17);
            this.lblResult.TabIndex = 3;
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.ItemHeight = 16;
            this.listBox1.Location = new System.Drawing.Point(16, 138);
            this.listBox1.Margin = new System.Windows.Forms.Padding(4);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(341, 228);
            this.listBox1.TabIndex = 5;
            // 
            // btnTest
            // 
            this.btnTest.Location = new System.Drawing.Point(259, 378);
            this.btnTest.Margin = new System.Windows.Forms.Padding(4);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(100, 28);
            this.btnTest.TabIndex = 7;
            this.btnTest.Text = "Calculate";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 116);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(127, 17);
            this.label2.TabIndex = 8;
            this.label2.Text = "Isotope distribution";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(375, 114);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(119, 17);
            this.label3.TabIndex = 9;
            this.label3.Text = "Ionization method";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(16, 66);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(83, 17);
            this.label4.TabIndex = 10;
            this.label4.Text = "Exact mass:";
            // 
            // txtResolution
            // 
            this.txtResolution.Location = new System.Drawing.Point(384, 31);
            this.txtResolution.Margin = new System.Windows.Forms.Padding(4);
            this.txtResolution.Name = "txtResolution";
            this.txtResolution.Size = new System.Drawing.Size(143, 22);
            this.txtResolution.TabIndex = 11;
            this.txtResolution.Text = "10000";
            // 
            // txtMinAbundCut
            // 
            this.txtMinAbundCut.Location = new System.Drawing.Point(619, 31);
            this.txtMinAbundCut.Margin = new System.Windows.Forms.Padding(4);
            this.txtMinAbundCut.Name = "txtMinAbundCut";
            this.txtMinAbundCut.Size = new System.Drawing.Size(144, 22);
            this.txtMinAbundCut.TabIndex = 12;
            this.txtMinAbundCut.Text = "0.0001";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(615, 15);
            this.label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(138, 17);
            this.label5.TabIndex = 13;
            this.label5.Text = "Minimum abundance";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(380, 15);
            this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(129, 17);
            this.label6.TabIndex = 14;
            this.label6.Text = "Resolution (1/x Da)";
            // 
            // btnRun
            // 
            this.btnRun.Location = new System.Drawing.Point(667, 377);
            this.btnRun.Margin = new System.Windows.Forms.Padding(4);
            this.btnRun.Name = "btnRun";
            this.btnRun.Size = new System.Drawing.Size(99, 30);
            this.btnRun.TabIndex = 15;
            this.btnRun.Text = "Ok";
            this.btnRun.UseVisualStyleBackColor = true;
            this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
            // 
            // txtIonizedMass
            // 
            this.txtIonizedMass.Location = new System.Drawing.Point(500, 111);
            this.txtIonizedMass.Margin = new System.Windows.Forms.Padding(4);
            this.txtIonizedMass.Name = "txtIonizedMass";
            this.txtIonizedMass.Size = new System.Drawing.Size(264, 22);
            this.txtIonizedMass.TabIndex = 16;
            // 
            // lstIonization
            // 
            this.lstIonization.FormattingEnabled = true;
            this.lstIonization.ItemHeight = 16;
            this.lstIonization.Items.AddRange(new object[] {
            "Molecule\tIon mass\tMass difference\tIon\tCharge",
            "(M)+\t-0.00055\t-0.000549\tx\t1",
            "(M+H)+\t1.00728\t-0.000549\tH\t1",
            "(M+Na)+\t22.98922\t-0.000549\tNa\t1",
            "(M+K)+\t38.96316\t-0.000549\tK\t1"});
            this.lstIonization.Location = new System.Drawing.Point(381, 138);
            this.lstIonization.Margin = new System.Windows.Forms.Padding(4);
            this.lstIonization.Name = "lstIonization";
            this.lstIonization.Size = new System.Drawing.Size(383, 228);
            this.lstIonization.TabIndex = 17;
            this.lstIonization.SelectedIndexChanged += new System.EventHandler(this.lstIonization_SelectedIndexChanged);
            // 
            // mwcalculator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(781, 421);
            this.Controls.Add(this.lstIonization);
            this.Controls.Add(this.txtIonizedMass);
            this.Controls.Add(this.btnRun);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtMinAbundCut);
            this.Controls.Add(this.txtResolution);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.lblResult);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "mwcalculator";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Molecular weight calculator";
            this.Load += new System.EventHandler(this.mwcalculator_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

    }//class mwclcualtor end
}//namespace CombiPorphyrin  E
