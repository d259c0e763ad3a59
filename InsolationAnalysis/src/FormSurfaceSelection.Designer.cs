namespace InsolationAnalysis
{
    partial class FormSurfaceSelection
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSurfaceSelection));
            this.label_Instructions = new System.Windows.Forms.Label();
            this.label_Message1 = new System.Windows.Forms.Label();
            this.label_Message2 = new System.Windows.Forms.Label();
            this.checkBox_DoNotShow = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label_Instructions
            // 
            resources.ApplyResources(this.label_Instructions, "label_Instructions");
            this.label_Instructions.Name = "label_Instructions";
            // 
            // label_Message1
            // 
            resources.ApplyResources(this.label_Message1, "label_Message1");
            this.label_Message1.Name = "label_Message1";
            // 
            // label_Message2
            // 
            resources.ApplyResources(this.label_Message2, "label_Message2");
            this.label_Message2.Name = "label_Message2";
            // 
            // checkBox_DoNotShow
            // 
            resources.ApplyResources(this.checkBox_DoNotShow, "checkBox_DoNotShow");
            this.checkBox_DoNotShow.Name = "checkBox_DoNotShow";
            this.checkBox_DoNotShow.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // FormSurfaceSelection
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.checkBox_DoNotShow);
            this.Controls.Add(this.label_Message2);
            this.Controls.Add(this.label_Message1);
            this.Controls.Add(this.label_Instructions);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSurfaceSelection";
            this.ShowIcon = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormSurfaceSelection_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label_Instructions;
        private System.Windows.Forms.Label label_Message1;
        private System.Windows.Forms.Label label_Message2;
        private System.Windows.Forms.CheckBox checkBox_DoNotShow;
        private System.Windows.Forms.Label label3;
    }
}
