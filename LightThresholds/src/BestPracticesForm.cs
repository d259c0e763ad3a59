/*
 * Builds a fixed dialog of guidance text with OK and Cancel and a "show next time" check box. Both
 * buttons close it with their DialogResult, and the caller then reads the check box through
 * GetShowNextTime.
 */
using System.Drawing;
using System.Windows.Forms;

namespace LightThresholds
{
    /// <summary>Shown before the analysis dialog: how to model for a reliable analysis.</summary>
    public class BestPracticesForm : Form
    {
        /// <summary>
        /// Starts checked, so GetShowNextTime returns true unless the user clears the box.
        /// </summary>
        private readonly CheckBox showNextTime = new CheckBox { Text = Resources.ShowNextTime, Checked = true, AutoSize = true, Dock = DockStyle.Bottom };

        public BestPracticesForm()
        {
            Text = Resources.Title;
            Size = new Size(440, 240);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            // In right-to-left flow the first control added, Cancel, sits at the right edge, with
            // OK to its left.
            buttons.Controls.AddRange(new Control[] { cancelButton, okButton });
            Controls.Add(new Label { Text = Resources.BestPractices, Dock = DockStyle.Fill, Padding = new Padding(8) });
            Controls.Add(showNextTime);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        public bool GetShowNextTime()
        {
            // Reads the live check box, so it can be called after the dialog closes as long as the
            // form is not disposed.
            return showNextTime.Checked;
        }
    }
}
