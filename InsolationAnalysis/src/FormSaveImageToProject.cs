/*
 * Builds a fixed dialog in code that proposes an image name from the manager, lists the
 * resolutions from DPIEnumUtility and shows the image size for the chosen one. The manager holds
 * the chosen resolution as shared state: UpdateImageSize pushes the selection with
 * SetResolutionAsPrinterOption before asking GetImageSizeInfo, so the size shown follows the
 * selection. The dialog closes with DialogResult.OK only after IsValidImageViewName accepts the
 * trimmed name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace InsolationAnalysis
{
    /// <summary>
    /// Asks for the name and resolution of the image of the view that is saved into the project, and
    /// shows its size. OK only with a name that no other image in the project has.
    /// </summary>
    public class FormSaveImageToProject : System.Windows.Forms.Form
    {
        private readonly Document m_doc;
        private readonly SaveImageToProjectMgr m_mgr;
        private readonly TextBox textBox_Name;
        private readonly ComboBox comboBox_Resolution;
        private readonly Label label_ImageSize;

        public FormSaveImageToProject(Document doc, SaveImageToProjectMgr mgr)
        {
            m_doc = doc;
            m_mgr = mgr;
            Text = Properties.Resources.Title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(340, 150);

            // The proposed name comes from GetValidImageViewName, so an unedited dialog starts
            // with a name the manager generated.
            textBox_Name = new TextBox { Name = "textBox_Name", Location = new Point(12, 12), Size = new Size(316, 22), Text = mgr.GetValidImageViewName(doc) };
            comboBox_Resolution = new ComboBox { Name = "comboBox_Resolution", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(12, 42), Size = new Size(150, 22) };
            // These display strings are the keys UpdateImageSize looks up in
            // ImageResolutionStringToEnumMap, so both must come from DPIEnumUtility.
            comboBox_Resolution.Items.AddRange(DPIEnumUtility.GetDPIEnumStrings().ToArray());
            label_ImageSize = new Label { Name = "label_ImageSize", Location = new Point(12, 74), Size = new Size(316, 36) };
            Button button_OK = new Button { Name = "button_OK", Text = "OK", Location = new Point(172, 116), Size = new Size(75, 25) };
            Button button_Cancel = new Button { Name = "button_Cancel", Text = Properties.Resources.Cancel, DialogResult = DialogResult.Cancel, Location = new Point(253, 116), Size = new Size(75, 25) };
            // Attached before SelectedIndex is set below, so that first selection already fills
            // the size label.
            comboBox_Resolution.SelectedIndexChanged += (s, e) => UpdateImageSize();
            button_OK.Click += button_OK_Click;
            AcceptButton = button_OK;
            CancelButton = button_Cancel;
            Controls.AddRange(new Control[] { textBox_Name, comboBox_Resolution, label_ImageSize, button_OK, button_Cancel });
            // With an empty list nothing is selected and UpdateImageSize, which indexes the map
            // with SelectedItem, never runs; the label stays blank.
            if (comboBox_Resolution.Items.Count > 0)
                comboBox_Resolution.SelectedIndex = 0;
        }

        private void UpdateImageSize()
        {
            m_mgr.SetResolutionAsPrinterOption(DPIEnumUtility.ImageResolutionStringToEnumMap[(string)comboBox_Resolution.SelectedItem]);
            ImageSizeInfo info;
            // When the size can't be obtained the label keeps its previous text.
            if (m_mgr.GetImageSizeInfo(m_doc, out info))
            {
                label_ImageSize.Text = Properties.Resources.ImageSize + " " + String.Format(Properties.Resources.WidthFormat, info.Width)
                    + " " + String.Format(Properties.Resources.HeightFormat, info.Height);
            }
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            // Leading and trailing spaces are ignored when the name is checked.
            string name = textBox_Name.Text.Trim();
            if (!m_mgr.IsValidImageViewName(m_doc, name))
            {
                // The dialog stays open after the message, so the user can edit the name.
                MessageBox.Show(this, Properties.Resources.NameNotUnique, Properties.Resources.Title);
                return;
            }
            // The OK button has no preset DialogResult, so both clicks and Enter (AcceptButton)
            // pass the uniqueness check first.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
