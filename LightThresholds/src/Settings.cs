/*
 * Modal dialog that edits the flags stored in User.Default. On Load it copies each stored flag
 * into its checkbox. Save copies every checkbox back, persists the settings with User.Default.Save
 * and closes the form. Cancel has no handler: its DialogResult closes the dialog and nothing is
 * written, so unsaved edits are discarded. The title-bar help button opens an online help page.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;


namespace LightThresholds
{
    /// <summary>
    /// Summary description for Settings.
    /// </summary>
    public class Settings : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.GroupBox grpboxTroubleshooting;
        /// <summary>
        /// Bound to DisableInWorkshared, so a checked box means the disable setting is on, as its
        /// label says.
        /// </summary>
        private System.Windows.Forms.CheckBox ckboxEnableInWorkshared;
        private System.Windows.Forms.CheckBox ckboxLogDebugFile;
        private System.Windows.Forms.GroupBox grpboxRenderingSettings;
        private System.Windows.Forms.CheckBox ckboxOverrideViewTemplate;
        private System.Windows.Forms.CheckBox ckBoxSetPhaseFilter;
        private System.Windows.Forms.CheckBox ckboxTurnOffVisibility;
        private System.Windows.Forms.CheckBox ckboxDisableSectionBox;
        private System.Windows.Forms.CheckBox ckboxOverrideBackgroundStyle;
        private System.Windows.Forms.CheckBox ckboxOverrideLightingScheme;
        private System.Windows.Forms.GroupBox grpboxValidation;
        private System.Windows.Forms.CheckBox ckboxExportRawData;
        private System.Windows.Forms.CheckBox ckboxTrackChanges;
        /// <summary>
        /// Disposed in Dispose when non-null; the designer code here adds nothing to it, so it
        /// stays null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public Settings()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Runs on the Load event before the form is first shown, so each opening of the dialog
        /// starts from the stored values rather than the previous edits.
        /// </summary>
        private void Settings_Load(object sender, System.EventArgs e)
        {
            ckboxLogDebugFile.Checked = User.Default.LogDebugFile;
            // The checkbox takes the value of the disable flag directly, not its inverse.
            ckboxEnableInWorkshared.Checked = User.Default.DisableInWorkshared;
            ckboxOverrideLightingScheme.Checked = User.Default.OverrideLightingScheme;
            ckboxOverrideBackgroundStyle.Checked = User.Default.OverrideBackgroundStyle;
            ckboxDisableSectionBox.Checked = User.Default.DisableSectionBox;
            ckboxTurnOffVisibility.Checked = User.Default.TurnOffVisibility;
            ckBoxSetPhaseFilter.Checked = User.Default.SetPhaseFilterComplete;
            ckboxOverrideViewTemplate.Checked = User.Default.OverrideViewTemplate;
            ckboxTrackChanges.Checked = User.Default.TrackModelChanges;
            ckboxExportRawData.Checked = User.Default.ExportRawData;
        }

        /// <summary>
        /// Must mirror Settings_Load field for field; a flag missing here would show in the dialog
        /// but never be saved.
        /// </summary>
        private void SaveValues()
        {
            User.Default.LogDebugFile = ckboxLogDebugFile.Checked;
            User.Default.DisableInWorkshared = ckboxEnableInWorkshared.Checked;
            User.Default.OverrideLightingScheme = ckboxOverrideLightingScheme.Checked;
            User.Default.OverrideBackgroundStyle = ckboxOverrideBackgroundStyle.Checked;
            User.Default.DisableSectionBox = ckboxDisableSectionBox.Checked;
            User.Default.TurnOffVisibility = ckboxTurnOffVisibility.Checked;
            User.Default.SetPhaseFilterComplete = ckBoxSetPhaseFilter.Checked;
            User.Default.OverrideViewTemplate = ckboxOverrideViewTemplate.Checked;
            User.Default.TrackModelChanges = ckboxTrackChanges.Checked;
            User.Default.ExportRawData = ckboxExportRawData.Checked;

            // The assignments above change only the in-memory settings; this call writes them to
            // storage so they outlast the session.
            User.Default.Save();
        }

        /// <summary>
        /// The button's DialogResult is OK, so ShowDialog returns OK after the values are saved and
        /// the form closes.
        /// </summary>
        private void saveButton_Click(object sender, System.EventArgs e)
        {
            SaveValues();
            this.Close();
        }

        /// <summary>
        /// Process.Start hands the address to the system's default handler, usually the browser.
        /// The event is not cancelled.
        /// </summary>
        private void Settings_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            Process.Start("http://help.autodesk.com/view/BUILDING_PERFORMANCE_ANALYSIS/ENU/?guid=GUID-073B1C6B-ED36-400B-8993-2571D35F9770");
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // disposing is true only on an explicit Dispose, so the managed container is released
            // then and never from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The base call must still run in both cases so the form releases its window handle
            // and child controls.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.saveButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.grpboxTroubleshooting = new System.Windows.Forms.GroupBox();
            this.grpboxRenderingSettings = new System.Windows.Forms.GroupBox();
            this.grpboxValidation = new System.Windows.Forms.GroupBox();
            this.ckboxLogDebugFile = new System.Windows.Forms.CheckBox();
            this.ckboxEnableInWorkshared = new System.Windows.Forms.CheckBox();
            this.ckboxOverrideLightingScheme = new System.Windows.Forms.CheckBox();
            this.ckboxOverrideBackgroundStyle = new System.Windows.Forms.CheckBox();
            this.ckboxDisableSectionBox = new System.Windows.Forms.CheckBox();
            this.ckboxTurnOffVisibility = new System.Windows.Forms.CheckBox();
            this.ckBoxSetPhaseFilter = new System.Windows.Forms.CheckBox();
            this.ckboxOverrideViewTemplate = new System.Windows.Forms.CheckBox();
            this.ckboxTrackChanges = new System.Windows.Forms.CheckBox();
            this.ckboxExportRawData = new System.Windows.Forms.CheckBox();
            this.grpboxTroubleshooting.SuspendLayout();
            this.grpboxRenderingSettings.SuspendLayout();
            this.grpboxValidation.SuspendLayout();
            this.SuspendLayout();
            // 
            // saveButton
            // 
            this.saveButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.saveButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.saveButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.saveButton.Location = new System.Drawing.Point(165, 333);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(75, 23);
            this.saveButton.TabIndex = 13;
            this.saveButton.Text = "Save";

           
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cancelButton.Location = new System.Drawing.Point(247, 333);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(76, 23);
            this.cancelButton.TabIndex = 12;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // grpboxTroubleshooting
            // 
            this.grpboxTroubleshooting.Controls.Add(this.ckboxEnableInWorkshared);
            this.grpboxTroubleshooting.Controls.Add(this.ckboxLogDebugFile);
            this.grpboxTroubleshooting.Location = new System.Drawing.Point(13, 13);
            this.grpboxTroubleshooting.Name = "grpboxTroubleshooting";
            this.grpboxTroubleshooting.Size = new System.Drawing.Size(307, 69);
            this.grpboxTroubleshooting.TabIndex = 16;
            this.grpboxTroubleshooting.TabStop = false;
            this.grpboxTroubleshooting.Text = "Troubleshooting";
            // 
            // grpboxRenderingSettings
            // 
            this.grpboxRenderingSettings.Controls.Add(this.ckboxOverrideViewTemplate);
            this.grpboxRenderingSettings.Controls.Add(this.ckBoxSetPhaseFilter);
            this.grpboxRenderingSettings.Controls.Add(this.ckboxTurnOffVisibility);
            this.grpboxRenderingSettings.Controls.Add(this.ckboxDisableSectionBox);
            this.grpboxRenderingSettings.Controls.Add(this.ckboxOverrideBackgroundStyle);
            this.grpboxRenderingSettings.Controls.Add(this.ckboxOverrideLightingScheme);
            this.grpboxRenderingSettings.Location = new System.Drawing.Point(13, 88);
            this.grpboxRenderingSettings.Name = "grpboxRenderingSettings";
            this.grpboxRenderingSettings.Size = new System.Drawing.Size(307, 160);
            this.grpboxRenderingSettings.TabIndex = 17;
            this.grpboxRenderingSettings.TabStop = false;
            this.grpboxRenderingSettings.Text = "Rendering Settings for _Lighting Analysis Model View";
            // 
            // grpboxValidation
            // 
            this.grpboxValidation.Controls.Add(this.ckboxExportRawData);
            this.grpboxValidation.Controls.Add(this.ckboxTrackChanges);
            this.grpboxValidation.Location = new System.Drawing.Point(12, 254);
            this.grpboxValidation.Name = "grpboxValidation";
            this.grpboxValidation.Size = new System.Drawing.Size(308, 68);
            this.grpboxValidation.TabIndex = 18;
            this.grpboxValidation.TabStop = false;
            this.grpboxValidation.Text = "Results assistant";
            // 
            // ckboxLogDebugFile
            // 
            this.ckboxLogDebugFile.AutoSize = true;
            this.ckboxLogDebugFile.Location = new System.Drawing.Point(11, 19);
            this.ckboxLogDebugFile.Name = "ckboxLogDebugFile";
            this.ckboxLogDebugFile.Size = new System.Drawing.Size(249, 17);
            this.ckboxLogDebugFile.TabIndex = 0;
            this.ckboxLogDebugFile.Text = "Log debug file in C:\\Autodesk\\RevitDaylighting";
            this.ckboxLogDebugFile.UseVisualStyleBackColor = true;
            // 
            // ckboxEnableInWorkshared
            // 
            this.ckboxEnableInWorkshared.AutoSize = true;
            this.ckboxEnableInWorkshared.Location = new System.Drawing.Point(11, 42);
            this.ckboxEnableInWorkshared.Name = "ckboxEnableInWorkshared";
            this.ckboxEnableInWorkshared.Size = new System.Drawing.Size(209, 17);
            this.ckboxEnableInWorkshared.TabIndex = 1;
            this.ckboxEnableInWorkshared.Text = "Disable LAR in workshared documents";
            this.ckboxEnableInWorkshared.UseVisualStyleBackColor = true;
            // 
            // ckboxOverrideLightingScheme
            // 
            this.ckboxOverrideLightingScheme.AutoSize = true;
            this.ckboxOverrideLightingScheme.Location = new System.Drawing.Point(11, 21);
            this.ckboxOverrideLightingScheme.Name = "ckboxOverrideLightingScheme";
            this.ckboxOverrideLightingScheme.Size = new System.Drawing.Size(167, 17);
            this.ckboxOverrideLightingScheme.TabIndex = 1;
            this.ckboxOverrideLightingScheme.Text = "Override \"Lighting > Scheme\"";
            this.ckboxOverrideLightingScheme.UseVisualStyleBackColor = true;
            // 
            // ckboxOverrideBackgroundStyle
            // 
            this.ckboxOverrideBackgroundStyle.AutoSize = true;
            this.ckboxOverrideBackgroundStyle.Location = new System.Drawing.Point(11, 44);
            this.ckboxOverrideBackgroundStyle.Name = "ckboxOverrideBackgroundStyle";
            this.ckboxOverrideBackgroundStyle.Size = new System.Drawing.Size(172, 17);
            this.ckboxOverrideBackgroundStyle.TabIndex = 2;
            this.ckboxOverrideBackgroundStyle.Text = "Override \"Background > Style\"";
            this.ckboxOverrideBackgroundStyle.UseVisualStyleBackColor = true;
            // 
            // ckboxDisableSectionBox
            // 
            this.ckboxDisableSectionBox.AutoSize = true;
            this.ckboxDisableSectionBox.Location = new System.Drawing.Point(11, 67);
            this.ckboxDisableSectionBox.Name = "ckboxDisableSectionBox";
            this.ckboxDisableSectionBox.Size = new System.Drawing.Size(133, 17);
            this.ckboxDisableSectionBox.TabIndex = 3;
            this.ckboxDisableSectionBox.Text = "Turn off \"Section Box\"";
            this.ckboxDisableSectionBox.UseVisualStyleBackColor = true;
            // 
            // ckboxTurnOffVisibility
            // 
            this.ckboxTurnOffVisibility.AutoSize = true;
            this.ckboxTurnOffVisibility.Location = new System.Drawing.Point(11, 90);
            this.ckboxTurnOffVisibility.Name = "ckboxTurnOffVisibility";
            this.ckboxTurnOffVisibility.Size = new System.Drawing.Size(273, 17);
            this.ckboxTurnOffVisibility.TabIndex = 4;
            this.ckboxTurnOffVisibility.Text = "Turn off visibility for non-permanent model categories";
            this.ckboxTurnOffVisibility.UseVisualStyleBackColor = true;
            // 
            // ckBoxSetPhaseFilter
            // 
            this.ckBoxSetPhaseFilter.AutoSize = true;
            this.ckBoxSetPhaseFilter.Location = new System.Drawing.Point(11, 113);
            this.ckBoxSetPhaseFilter.Name = "ckBoxSetPhaseFilter";
            this.ckBoxSetPhaseFilter.Size = new System.Drawing.Size(169, 17);
            this.ckBoxSetPhaseFilter.TabIndex = 5;
            this.ckBoxSetPhaseFilter.Text = "Set Phase Filter to \"Complete\"";
            this.ckBoxSetPhaseFilter.UseVisualStyleBackColor = true;
            // 
            // ckboxOverrideViewTemplate
            // 
            this.ckboxOverrideViewTemplate.AutoSize = true;
            this.ckboxOverrideViewTemplate.Location = new System.Drawing.Point(11, 136);
            this.ckboxOverrideViewTemplate.Name = "ckboxOverrideViewTemplate";
            this.ckboxOverrideViewTemplate.Size = new System.Drawing.Size(149, 17);
            this.ckboxOverrideViewTemplate.TabIndex = 6;
            this.ckboxOverrideViewTemplate.Text = "Override \"View Template\"";
            this.ckboxOverrideViewTemplate.UseVisualStyleBackColor = true;
            // 
            // ckboxTrackChanges
            // 
            this.ckboxTrackChanges.AutoSize = true;
            this.ckboxTrackChanges.Location = new System.Drawing.Point(11, 19);
            this.ckboxTrackChanges.Name = "ckboxTrackChanges";
            this.ckboxTrackChanges.Size = new System.Drawing.Size(129, 17);
            this.ckboxTrackChanges.TabIndex = 7;
            this.ckboxTrackChanges.Text = "Track model changes";
            this.ckboxTrackChanges.UseVisualStyleBackColor = true;
            // 
            // ckboxExportRawData
            // 
            this.ckboxExportRawData.AutoSize = true;
            this.ckboxExportRawData.Location = new System.Drawing.Point(11, 42);
            this.ckboxExportRawData.Name = "ckboxExportRawData";
            this.ckboxExportRawData.Size = new System.Drawing.Size(234, 17);
            this.ckboxExportRawData.TabIndex = 8;
            this.ckboxExportRawData.Text = "Export raw analysis data (caution: large files)";
            this.ckboxExportRawData.UseVisualStyleBackColor = true;
            // 
            // Settings
            // 
            this.AcceptButton = this.saveButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(335, 368);
            this.Controls.Add(this.grpboxValidation);
            this.Controls.Add(this.grpboxRenderingSettings);
            this.Controls.Add(this.grpboxTroubleshooting);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.cancelButton);
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Settings";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Light Analysis Settings";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.Settings_HelpButtonClicked);
            this.Load += new System.EventHandler(this.Settings_Load);
            this.grpboxTroubleshooting.ResumeLayout(false);
            this.grpboxTroubleshooting.PerformLayout();
            this.grpboxRenderingSettings.ResumeLayout(false);
            this.grpboxRenderingSettings.PerformLayout();
            this.grpboxValidation.ResumeLayout(false);
            this.grpboxValidation.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

    }
}
