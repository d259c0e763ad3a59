using System;
using System.Drawing;
using System.Windows.Forms;

namespace EnergyCostRange
{
    /// <summary>
    /// Modeless progress window shown while the model is exported and submitted. The caller keeps
    /// btnClose disabled during the upload and enables it once the run is submitted; the run's
    /// status is then followed in the background, so closing this window does not stop it.
    /// </summary>
    public class AnalyzeDialog : Form
    {
        public Button btnClose;

        private Label lblMessage;

        public AnalyzeDialog()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.lblMessage = new Label();
            this.btnClose = new Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new Point(12, 12);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(376, 60);
            this.lblMessage.Text = "Generating Insight: the model is exported and submitted for energy analysis. " +
                "The analysis goes on after this window is closed.";
            // 
            // btnClose
            // 
            this.btnClose.Location = new Point(313, 80);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.Text = "Close";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // AnalyzeDialog
            // 
            this.ClientSize = new Size(400, 115);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnalyzeDialog";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Generate Insight";
            this.ResumeLayout(false);
        }
    }
}
