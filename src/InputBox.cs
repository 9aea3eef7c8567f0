/*
 * A modal text-entry dialog whose pick list is filled from a text file, one trimmed line per
 * entry. The constructor loads the file, and picking an entry copies it, or in DISPLAYONE mode one
 * field of it, into the text box. Ok stores the box text in input. To show single fields, set
 * displayType, sep and displayMask before the user picks an entry.
 */
namespace CombiPorphyrin
{
    using System; 

    public class InputBox : System.Windows.Forms.Form {
        public const int DISPLAYALL = 10;
        public const int DISPLAYONE = 11;
        /// <summary>
        /// Assigned only by the Ok handler, so it keeps its previous value (null at first) when the
        /// dialog is cancelled.
        /// </summary>
        public string input;
        private String filename;
        public int displayType;
        public char sep;
        private int[] a_displayMask;
        public int[] displayMask
        {
            get { return a_displayMask; }
            set { a_displayMask = value; }
        }

        private System.Windows.Forms.MaskedTextBox txtInput;
        private System.Windows.Forms.Label lblCaption;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ListBox lstBaseMass;
        private System.Windows.Forms.Label lblReminder;
        private System.ComponentModel.IContainer components = null;
         
        /// <summary>
        /// InitializeComponent must run first, because the label assignments and the file load
        /// below use controls that it creates.
        /// </summary>
        public InputBox(string lblText, string name, string lblreminder) {
            InitializeComponent();
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.filename = name;
            lblCaption.Text = lblText; 
            lblReminder.Text = lblreminder;
            LoadTextFile();
        }

        /// <summary>
        /// Any exception stops the read but keeps the lines already added. The "Can't find" message
        /// appears only when OpenText itself threw; otherwise the reader is just closed.
        /// </summary>
        private void LoadTextFile() {
            System.IO.StreamReader myFile = null;
            try {
                myFile = System.IO.File.OpenText(filename);
                String line = null;
                while ((line = myFile.ReadLine()) != null) {
                    line = line.Trim();
                    lstBaseMass.Items.Add(line);
                }
            } catch {
                // A null reader here means opening failed, so there is nothing to close.
                if (myFile == null) System.Windows.Forms.MessageBox.Show("Can't find " + filename + "in the application folder. \nPlease enter data manually", "Warnning");
                else myFile.Close();
                return;
            }
            myFile.Close();
        }

        private void btnOk_Click(object sender, System.EventArgs e) {
            input = txtInput.Text;
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void btnCancel_Click(object sender, System.EventArgs e) {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// With DISPLAYONE, the line is split on sep and the first field whose displayMask entry is
        /// positive replaces it. For example, "A,12.3" with sep ',' and mask {0,1} gives "12.3".
        /// With no positive entry, the whole line stays.
        /// </summary>
        private void lstBaseMass_SelectedIndexChanged(object sender, System.EventArgs e) {
            string Temp = lstBaseMass.SelectedItem.ToString();
            if (displayType == InputBox.DISPLAYONE) {
                string lineEntry = Temp;
                string[] strLeters = lineEntry.Split(sep);
                int ct = strLeters.Length;
                for (int i = 0; i < ct; i++) {
                    // displayMask is indexed by field position, so it needs at least as many
                    // entries as the line has fields.
                    if (displayMask[i] > 0) {
                        Temp = strLeters[i];
                        break;
                    }
                }
            }
            txtInput.Text = Temp;
        }

        #region  Windows Form Designer generated code

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls and hooks btnOk, btnCancel and the list selection to the handlers
        /// above.
        /// </summary>
        private void InitializeComponent() {
            this.txtInput = new System.Windows.Forms.MaskedTextBox();
            this.lblCaption = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lstBaseMass = new System.Windows.Forms.ListBox();
            this.lblReminder = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtInput
            // 
            this.txtInput.Location = new System.Drawing.Point(15, 26);
            this.txtInput.Name = "txtInput";
            this.txtInput.Size = new System.Drawing.Size(229, 20);
            this.txtInput.TabIndex = 0;
            // 
            // lblCaption
            // 
            this.lblCaption.AutoSize = true;
            this.lblCaption.Location = new System.Drawing.Point(12, 10);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(58, 13);
            this.lblCaption.TabIndex = 1;
            this.lblCaption.Text = "Base mass";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(266, 26);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(59, 21);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "Ok";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(266, 53);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(59, 21);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lstBaseMass
            // 
            this.lstBaseMass.FormattingEnabled = true;
            this.lstBaseMass.Location = new System.Drawing.Point(15, 78);
            this.lstBaseMass.Name = "lstBaseMass";
            this.lstBaseMass.Size = new System.Drawing.Size(229, 160);
            this.lstBaseMass.TabIndex = 4;
            this.lstBaseMass.SelectedIndexChanged += new System.EventHandler(this.lstBaseMass_SelectedIndexChanged);
            // 
            // lblReminder
            // 
            this.lblReminder.AutoSize = true;
            this.lblReminder.Location = new System.Drawing.Point(12, 50);
            this.lblReminder.Name = "lblReminder";
            this.lblReminder.Size = new System.Drawing.Size(161, 13);
            this.lblReminder.TabIndex = 5;
            this.lblReminder.Text = "Type entry or choose from below";
            // 
            // InputBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(337, 254);
            this.Controls.Add(this.lblReminder);
            this.Controls.Add(this.lstBaseMass);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.txtInput);
            this.Name = "InputBox";
            this.Text = "InputBox";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
