/*
 * Progress dialog whose layout and text come from resources. The caller first calls
 * SetProgressTotal(n) and then calls Step once per finished unit, so the bar fills as work
 * completes. The close button or Enter (AcceptButton) closes the form. TopMost keeps it above
 * other windows while work runs.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LightThresholds
{
	public class UploadStatus : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label uploadingLabel;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.TextBox textBox1;
        private System.ComponentModel.IContainer components;

		public UploadStatus()
		{
			InitializeComponent();
			         // Continuous draws a smooth bar instead of segmented blocks; it is set after
			         // InitializeComponent so the resources cannot override it.
			         progressBar1.Style = ProgressBarStyle.Continuous;
		}

        
        /// <summary>
        /// Step = 1 makes each Step() add one unit. For example, with steps = 4 each call fills a
        /// quarter of the bar from a zero Value.
        /// </summary>
        public void SetProgressTotal(int steps)
        {
            this.progressBar1.Step = 1;
            this.progressBar1.Maximum = steps;
        }

        public void Step()
        {
            // PerformStep stops at Maximum, so calls beyond the total leave the bar full.
            this.progressBar1.PerformStep();
        }

        public void Finished()
        {
        }

        /// <summary>
        /// Close also covers a form opened with Show(), where the button's DialogResult alone would
        /// not close it.
        /// </summary>
        private void closeButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UploadStatus));
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.uploadingLabel = new System.Windows.Forms.Label();
            this.closeButton = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            // 
            // uploadingLabel
            // 
            resources.ApplyResources(this.uploadingLabel, "uploadingLabel");
            this.uploadingLabel.Name = "uploadingLabel";
            // 
            // closeButton
            // 
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.closeButton, "closeButton");
            this.closeButton.Name = "closeButton";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.Color.White;
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            // 
            // UploadStatus
            // 
            this.AcceptButton = this.closeButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.uploadingLabel);
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "UploadStatus";
            this.ShowIcon = false;
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
