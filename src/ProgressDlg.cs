/*
 * Small fixed dialog with a progress bar and an Abort button. A long job sets the range, steps the
 * bar and polls bAborted between steps; the button only sets that flag and never closes the
 * dialog.
 */
using System;
using System.Windows.Forms;

namespace CombiPorphyrin
{
    /// <summary>
    /// Modeless progress window; Abort sets bAborted, which the caller reads between steps while
    /// it pumps events with Application.DoEvents.
    /// </summary>
    public class ProgressDlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// Nothing here sets it back to false once Abort has been pressed.
        /// </summary>
        public bool bAborted = false;
        private ProgressBar progressBar1;
        private Button btnAbort;
        private System.ComponentModel.IContainer components = null;

        public ProgressDlg()
        {
            InitializeComponent();
        }

        public void SetTitle(string title)
        {
            this.Text = title;
        }

        public void InitializeProgressBar(int min, int max, int step)
        {
            progressBar1.Minimum = min;
            progressBar1.Maximum = max;
            progressBar1.Step = step;
            // Starts the bar at min so that a reused dialog does not keep an old position.
            progressBar1.Value = min;
        }

        public void UpdateProgressBar()
        {
            // Advances by the step given to InitializeProgressBar; the bar does not go past
            // Maximum.
            progressBar1.PerformStep();
        }

        private void btnAbort_Click(object sender, EventArgs e)
        {
            bAborted = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.btnAbort = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(12, 12);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(300, 23);
            this.progressBar1.TabIndex = 0;
            // 
            // btnAbort
            // 
            this.btnAbort.Location = new System.Drawing.Point(237, 45);
            this.btnAbort.Name = "btnAbort";
            this.btnAbort.Size = new System.Drawing.Size(75, 23);
            this.btnAbort.TabIndex = 1;
            this.btnAbort.Text = "Abort";
            this.btnAbort.UseVisualStyleBackColor = true;
            this.btnAbort.Click += new System.EventHandler(this.btnAbort_Click);
            // 
            // ProgressDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(324, 80);
            this.Controls.Add(this.btnAbort);
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ProgressDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Progress";
            this.ResumeLayout(false);

        }
    }
}
