using System;
using System.Drawing;
using System.Windows.Forms;

namespace EnergyCostRange.DialogBox
{
    /// <summary>
    /// Modeless message window: a title, a message and an OK button that closes it.
    /// </summary>
    public class ErrorDialog : Form
    {
        private Label lblMessage;

        public Button btnClose;

        public ErrorDialog(string title, string message)
        {
            InitializeComponent();
            this.Text = title;
            this.lblMessage.Text = message;
        }

        /// <summary>
        /// For a notice that closes itself: without the OK button and the window's close box the
        /// user cannot dismiss it.
        /// </summary>
        public void HideCloseButton()
        {
            this.btnClose.Visible = false;
            this.ControlBox = false;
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
            // 
            // btnClose
            // 
            this.btnClose.Location = new Point(313, 80);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.Text = "OK";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // ErrorDialog
            // 
            this.ClientSize = new Size(400, 115);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ErrorDialog";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
