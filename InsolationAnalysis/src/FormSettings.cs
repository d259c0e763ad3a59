/*
 * Builds a fixed dialog in code with two check boxes loaded from Properties.User.Default when the
 * form is constructed. OK's Click handler writes both values back and saves them, and the button's
 * DialogResult then closes the form; Cancel closes it without touching the stored settings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace InsolationAnalysis
{
    /// <summary>
    /// The solar settings behind the gear of the study settings: whether detail (non-mass) surfaces
    /// may be picked and whether the fast (sky-bucket) calculation is used. OK saves them to the
    /// user settings.
    /// </summary>
    public class FormSettings : System.Windows.Forms.Form
    {
        private readonly CheckBox checkBox_IncludeDetailSurfaces;
        private readonly CheckBox checkBox_SmartFastCalc;

        public FormSettings()
        {
            Text = Properties.Resources.Title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 120);

            checkBox_IncludeDetailSurfaces = new CheckBox { Name = "checkBox_IncludeDetailSurfaces", Text = "Include detail (non-mass) surfaces", Location = new Point(12, 12), Size = new Size(296, 24) };
            checkBox_SmartFastCalc = new CheckBox { Name = "checkBox_SmartFastCalc", Text = "Fast calculation (sky patches)", Location = new Point(12, 42), Size = new Size(296, 24) };
            // Loaded once, in the constructor, so a new instance shows the values saved last.
            checkBox_IncludeDetailSurfaces.Checked = Properties.User.Default.IncludeDetailSurfaces;
            checkBox_SmartFastCalc.Checked = Properties.User.Default.SmartFastCalc;

            // The DialogResult on the button closes the dialog after button_OK_Click runs; nothing
            // is checked before closing.
            Button button_OK = new Button { Name = "button_OK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(152, 82), Size = new Size(75, 25) };
            Button button_Cancel = new Button { Name = "button_Cancel", Text = Properties.Resources.Cancel, DialogResult = DialogResult.Cancel, Location = new Point(233, 82), Size = new Size(75, 25) };
            button_OK.Click += button_OK_Click;
            AcceptButton = button_OK;
            CancelButton = button_Cancel;
            Controls.AddRange(new Control[] { checkBox_IncludeDetailSurfaces, checkBox_SmartFastCalc, button_OK, button_Cancel });
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            // Both flags are written together, from the check boxes as they stand when OK is
            // pressed.
            Properties.User.Default.IncludeDetailSurfaces = checkBox_IncludeDetailSurfaces.Checked;
            Properties.User.Default.SmartFastCalc = checkBox_SmartFastCalc.Checked;
            // Save is called on every OK, even when neither box changed.
            Properties.User.Default.Save();
        }
    }
}
