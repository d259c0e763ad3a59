namespace InsolationAnalysis
{
    partial class FormStudySettings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.weatherDataLabel = new System.Windows.Forms.Label();
            this.locationLabel = new System.Windows.Forms.Label();
            this.analysisPeriodLabel = new System.Windows.Forms.Label();
            this.analysisPeriodComboBox = new System.Windows.Forms.ComboBox();
            this.panelTypeLabel = new System.Windows.Forms.Label();
            this.PanelTypeComboBox = new System.Windows.Forms.ComboBox();
            this.label_Coverage = new System.Windows.Forms.Label();
            this.buildingAreaLabel = new System.Windows.Forms.Label();
            this.comboBox_BuildingArea = new System.Windows.Forms.ComboBox();
            this.textBox_BuildingArea = new System.Windows.Forms.TextBox();
            this.textBox_BuildingEnergy = new System.Windows.Forms.TextBox();
            this.comboBox_BuildingEnergy = new System.Windows.Forms.ComboBox();
            this.label_BuildingEnergy = new System.Windows.Forms.Label();
            this.textBox_EnergyCost = new System.Windows.Forms.TextBox();
            this.label_EnergyCost = new System.Windows.Forms.Label();
            this.label_EnergyCostUnits = new System.Windows.Forms.Label();
            this.label_Escalation = new System.Windows.Forms.Label();
            this.textBox_EscalationPercent = new System.Windows.Forms.TextBox();
            this.label_PaybackFilter = new System.Windows.Forms.Label();
            this.label_AnalysisGrid = new System.Windows.Forms.Label();
            this.button_Apply = new System.Windows.Forms.Button();
            this.pictureBox_Settings = new System.Windows.Forms.PictureBox();
            this.label_Coarse = new System.Windows.Forms.Label();
            this.label_Fine = new System.Windows.Forms.Label();
            this.label_1 = new System.Windows.Forms.Label();
            this.label_50 = new System.Windows.Forms.Label();
            this.label_100 = new System.Windows.Forms.Label();
            this.label_10 = new System.Windows.Forms.Label();
            this.label_BuildingAreaUnits = new System.Windows.Forms.Label();
            this.label_BuildingEnergyUnits = new System.Windows.Forms.Label();
            this.customTrackBar_AnalysisGrid = new InsolationAnalysis.Controls.CustomTrackBar();
            this.customTrackBar_PaybackLimit = new InsolationAnalysis.Controls.CustomTrackBar();
            this.coverageTrackBar = new InsolationAnalysis.Controls.CustomTrackBar();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Settings)).BeginInit();
            this.SuspendLayout();
            // 
            // weatherDataLabel
            // 
            this.weatherDataLabel.AutoSize = true;
            this.weatherDataLabel.Location = new System.Drawing.Point(13, 13);
            this.weatherDataLabel.Name = "weatherDataLabel";
            this.weatherDataLabel.Size = new System.Drawing.Size(77, 13);
            this.weatherDataLabel.TabIndex = 0;
            this.weatherDataLabel.Text = "Weather Data:";
            // 
            // locationLabel
            // 
            this.locationLabel.AutoSize = true;
            this.locationLabel.Location = new System.Drawing.Point(101, 13);
            this.locationLabel.Name = "locationLabel";
            this.locationLabel.Size = new System.Drawing.Size(44, 13);
            this.locationLabel.TabIndex = 1;
            this.locationLabel.Text = "location";
            this.locationLabel.MouseHover += new System.EventHandler(this.locationLabel_MouseHover);
            // 
            // analysisPeriodLabel
            // 
            this.analysisPeriodLabel.AutoSize = true;
            this.analysisPeriodLabel.Location = new System.Drawing.Point(13, 38);
            this.analysisPeriodLabel.Name = "analysisPeriodLabel";
            this.analysisPeriodLabel.Size = new System.Drawing.Size(81, 13);
            this.analysisPeriodLabel.TabIndex = 2;
            this.analysisPeriodLabel.Text = "Analysis Period:";
            // 
            // analysisPeriodComboBox
            // 
            this.analysisPeriodComboBox.FormattingEnabled = true;
            this.analysisPeriodComboBox.Items.AddRange(new object[] {
            "Full Annual",
            "<use sun settings>"});
            this.analysisPeriodComboBox.Location = new System.Drawing.Point(101, 35);
            this.analysisPeriodComboBox.Name = "analysisPeriodComboBox";
            this.analysisPeriodComboBox.Size = new System.Drawing.Size(256, 21);
            this.analysisPeriodComboBox.TabIndex = 3;
            this.analysisPeriodComboBox.SelectedIndexChanged += new System.EventHandler(this.analysisPeriodComboBox_SelectedIndexChanged);
            // 
            // panelTypeLabel
            // 
            this.panelTypeLabel.AutoSize = true;
            this.panelTypeLabel.Location = new System.Drawing.Point(13, 145);
            this.panelTypeLabel.Name = "panelTypeLabel";
            this.panelTypeLabel.Size = new System.Drawing.Size(64, 13);
            this.panelTypeLabel.TabIndex = 17;
            this.panelTypeLabel.Text = "Panel Type:";
            // 
            // PanelTypeComboBox
            // 
            this.PanelTypeComboBox.FormattingEnabled = true;
            this.PanelTypeComboBox.Items.AddRange(new object[] {
            "16.0% $2.86/Watt",
            "18.6% $3.06/Watt",
            "20.4% $3.47/Watt "});
            this.PanelTypeComboBox.Location = new System.Drawing.Point(101, 141);
            this.PanelTypeComboBox.Name = "PanelTypeComboBox";
            this.PanelTypeComboBox.Size = new System.Drawing.Size(256, 21);
            this.PanelTypeComboBox.TabIndex = 18;
            this.PanelTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.PanelTypeComboBox_SelectedIndexChanged);
            // 
            // label_Coverage
            // 
            this.label_Coverage.AutoSize = true;
            this.label_Coverage.Enabled = false;
            this.label_Coverage.Location = new System.Drawing.Point(13, 173);
            this.label_Coverage.Name = "label_Coverage";
            this.label_Coverage.Size = new System.Drawing.Size(56, 13);
            this.label_Coverage.TabIndex = 19;
            this.label_Coverage.Text = "Coverage:";
            // 
            // buildingAreaLabel
            // 
            this.buildingAreaLabel.AutoSize = true;
            this.buildingAreaLabel.Location = new System.Drawing.Point(13, 67);
            this.buildingAreaLabel.Name = "buildingAreaLabel";
            this.buildingAreaLabel.Size = new System.Drawing.Size(72, 13);
            this.buildingAreaLabel.TabIndex = 4;
            this.buildingAreaLabel.Text = "Building Area:";
            // 
            // comboBox_BuildingArea
            // 
            this.comboBox_BuildingArea.FormattingEnabled = true;
            this.comboBox_BuildingArea.Items.AddRange(new object[] {
            "<user entered>"});
            this.comboBox_BuildingArea.Location = new System.Drawing.Point(101, 62);
            this.comboBox_BuildingArea.Name = "comboBox_BuildingArea";
            this.comboBox_BuildingArea.Size = new System.Drawing.Size(123, 21);
            this.comboBox_BuildingArea.TabIndex = 5;
            this.comboBox_BuildingArea.SelectedIndexChanged += new System.EventHandler(this.comboBox_BuildingArea_SelectedIndexChanged);
            // 
            // textBox_BuildingArea
            // 
            this.textBox_BuildingArea.Location = new System.Drawing.Point(230, 62);
            this.textBox_BuildingArea.Name = "textBox_BuildingArea";
            this.textBox_BuildingArea.Size = new System.Drawing.Size(60, 20);
            this.textBox_BuildingArea.TabIndex = 6;
            this.textBox_BuildingArea.Text = "0";
            this.textBox_BuildingArea.TextChanged += new System.EventHandler(this.textBox_BuildingArea_TextChanged);
            this.textBox_BuildingArea.Leave += new System.EventHandler(this.textBox_BuildingArea_Leave);
            // 
            // textBox_BuildingEnergy
            // 
            this.textBox_BuildingEnergy.Location = new System.Drawing.Point(230, 89);
            this.textBox_BuildingEnergy.Name = "textBox_BuildingEnergy";
            this.textBox_BuildingEnergy.Size = new System.Drawing.Size(60, 20);
            this.textBox_BuildingEnergy.TabIndex = 10;
            this.textBox_BuildingEnergy.Text = "0";
            this.textBox_BuildingEnergy.TextChanged += new System.EventHandler(this.textBox_BuildingEnergy_TextChanged);
            this.textBox_BuildingEnergy.Leave += new System.EventHandler(this.textBox_BuildingEnergy_Leave);
            this.textBox_BuildingEnergy.MouseHover += new System.EventHandler(this.textBox_BuildingEnergy_MouseHover);
            // 
            // comboBox_BuildingEnergy
            // 
            this.comboBox_BuildingEnergy.FormattingEnabled = true;
            this.comboBox_BuildingEnergy.Items.AddRange(new object[] {
            "<user entered>",
            "EUI"});
            this.comboBox_BuildingEnergy.Location = new System.Drawing.Point(101, 89);
            this.comboBox_BuildingEnergy.Name = "comboBox_BuildingEnergy";
            this.comboBox_BuildingEnergy.Size = new System.Drawing.Size(123, 21);
            this.comboBox_BuildingEnergy.TabIndex = 9;
            this.comboBox_BuildingEnergy.SelectedIndexChanged += new System.EventHandler(this.comboBox_BuildingEnergy_SelectedIndexChanged);
            // 
            // label_BuildingEnergy
            // 
            this.label_BuildingEnergy.AutoSize = true;
            this.label_BuildingEnergy.Location = new System.Drawing.Point(13, 93);
            this.label_BuildingEnergy.Name = "label_BuildingEnergy";
            this.label_BuildingEnergy.Size = new System.Drawing.Size(83, 13);
            this.label_BuildingEnergy.TabIndex = 8;
            this.label_BuildingEnergy.Text = "Building Energy:";
            // 
            // textBox_EnergyCost
            // 
            this.textBox_EnergyCost.Location = new System.Drawing.Point(101, 115);
            this.textBox_EnergyCost.Name = "textBox_EnergyCost";
            this.textBox_EnergyCost.Size = new System.Drawing.Size(55, 20);
            this.textBox_EnergyCost.TabIndex = 13;
            this.textBox_EnergyCost.Text = "$0.15";
            this.textBox_EnergyCost.TextChanged += new System.EventHandler(this.textBox_EnergyCost_TextChanged);
            this.textBox_EnergyCost.Leave += new System.EventHandler(this.textBox_EnergyCost_Leave);
            this.textBox_EnergyCost.MouseHover += new System.EventHandler(this.textBox_EnergyCost_MouseHover);
            // 
            // label_EnergyCost
            // 
            this.label_EnergyCost.AutoSize = true;
            this.label_EnergyCost.Location = new System.Drawing.Point(13, 119);
            this.label_EnergyCost.Name = "label_EnergyCost";
            this.label_EnergyCost.Size = new System.Drawing.Size(79, 13);
            this.label_EnergyCost.TabIndex = 12;
            this.label_EnergyCost.Text = "Electricity Cost:";
            // 
            // label_EnergyCostUnits
            // 
            this.label_EnergyCostUnits.AutoSize = true;
            this.label_EnergyCostUnits.Location = new System.Drawing.Point(160, 119);
            this.label_EnergyCostUnits.Name = "label_EnergyCostUnits";
            this.label_EnergyCostUnits.Size = new System.Drawing.Size(38, 13);
            this.label_EnergyCostUnits.TabIndex = 14;
            this.label_EnergyCostUnits.Text = "/ kWh";
            // 
            // label_Escalation
            // 
            this.label_Escalation.AutoSize = true;
            this.label_Escalation.Location = new System.Drawing.Point(297, 119);
            this.label_Escalation.Name = "label_Escalation";
            this.label_Escalation.Size = new System.Drawing.Size(66, 13);
            this.label_Escalation.TabIndex = 16;
            this.label_Escalation.Text = "% escalation";
            // 
            // textBox_EscalationPercent
            // 
            this.textBox_EscalationPercent.Enabled = false;
            this.textBox_EscalationPercent.Location = new System.Drawing.Point(230, 115);
            this.textBox_EscalationPercent.Name = "textBox_EscalationPercent";
            this.textBox_EscalationPercent.Size = new System.Drawing.Size(60, 20);
            this.textBox_EscalationPercent.TabIndex = 15;
            this.textBox_EscalationPercent.Text = "0%";
            this.textBox_EscalationPercent.TextChanged += new System.EventHandler(this.textBox_EscalationPercent_TextChanged);
            this.textBox_EscalationPercent.Leave += new System.EventHandler(this.textBox_EscalationPercent_Leave);
            this.textBox_EscalationPercent.MouseHover += new System.EventHandler(this.textBox_EscalationPercent_MouseHover);
            // 
            // label_PaybackFilter
            // 
            this.label_PaybackFilter.AutoSize = true;
            this.label_PaybackFilter.Enabled = false;
            this.label_PaybackFilter.Location = new System.Drawing.Point(13, 216);
            this.label_PaybackFilter.Name = "label_PaybackFilter";
            this.label_PaybackFilter.Size = new System.Drawing.Size(77, 13);
            this.label_PaybackFilter.TabIndex = 21;
            this.label_PaybackFilter.Text = "Payback Filter:";
            // 
            // label_AnalysisGrid
            // 
            this.label_AnalysisGrid.AutoSize = true;
            this.label_AnalysisGrid.Location = new System.Drawing.Point(13, 262);
            this.label_AnalysisGrid.Name = "label_AnalysisGrid";
            this.label_AnalysisGrid.Size = new System.Drawing.Size(70, 13);
            this.label_AnalysisGrid.TabIndex = 23;
            this.label_AnalysisGrid.Text = "Analysis Grid:";
            // 
            // button_Apply
            // 
            this.button_Apply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Apply.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_Apply.Location = new System.Drawing.Point(287, 304);
            this.button_Apply.Name = "button_Apply";
            this.button_Apply.Size = new System.Drawing.Size(75, 23);
            this.button_Apply.TabIndex = 25;
            this.button_Apply.Text = "&Apply";
            this.button_Apply.UseVisualStyleBackColor = true;
            this.button_Apply.Click += new System.EventHandler(this.button_Apply_Click);
            // 
            // pictureBox_Settings
            // 
            this.pictureBox_Settings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox_Settings.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox_Settings.Image = global::InsolationAnalysis.Properties.Resources.gear;
            this.pictureBox_Settings.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pictureBox_Settings.Location = new System.Drawing.Point(263, 308);
            this.pictureBox_Settings.Margin = new System.Windows.Forms.Padding(2);
            this.pictureBox_Settings.Name = "pictureBox_Settings";
            this.pictureBox_Settings.Size = new System.Drawing.Size(15, 16);
            this.pictureBox_Settings.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox_Settings.TabIndex = 32;
            this.pictureBox_Settings.TabStop = false;
            this.pictureBox_Settings.Visible = false;
            this.pictureBox_Settings.Click += new System.EventHandler(this.pictureBox_Settings_Click);
            this.pictureBox_Settings.MouseEnter += new System.EventHandler(this.pictureBox_Settings_MouseEnter);
            this.pictureBox_Settings.MouseLeave += new System.EventHandler(this.pictureBox_Settings_MouseLeave);
            this.pictureBox_Settings.MouseHover += new System.EventHandler(this.pictureBox_Settings_MouseHover);
            // 
            // label_Coarse
            // 
            this.label_Coarse.AutoSize = true;
            this.label_Coarse.BackColor = System.Drawing.Color.Transparent;
            this.label_Coarse.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_Coarse.Location = new System.Drawing.Point(81, 285);
            this.label_Coarse.Name = "label_Coarse";
            this.label_Coarse.Size = new System.Drawing.Size(35, 12);
            this.label_Coarse.TabIndex = 33;
            this.label_Coarse.Text = "Coarse";
            // 
            // label_Fine
            // 
            this.label_Fine.AutoSize = true;
            this.label_Fine.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_Fine.Location = new System.Drawing.Point(344, 285);
            this.label_Fine.Name = "label_Fine";
            this.label_Fine.Size = new System.Drawing.Size(23, 12);
            this.label_Fine.TabIndex = 34;
            this.label_Fine.Text = "Fine";
            // 
            // label_1
            // 
            this.label_1.AutoSize = true;
            this.label_1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_1.Location = new System.Drawing.Point(95, 240);
            this.label_1.Name = "label_1";
            this.label_1.Size = new System.Drawing.Size(10, 12);
            this.label_1.TabIndex = 35;
            this.label_1.Text = "1";
            // 
            // label_50
            // 
            this.label_50.AutoSize = true;
            this.label_50.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_50.Location = new System.Drawing.Point(347, 240);
            this.label_50.Name = "label_50";
            this.label_50.Size = new System.Drawing.Size(15, 12);
            this.label_50.TabIndex = 36;
            this.label_50.Text = "50";
            // 
            // label_100
            // 
            this.label_100.AutoSize = true;
            this.label_100.BackColor = System.Drawing.Color.Transparent;
            this.label_100.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_100.Location = new System.Drawing.Point(347, 197);
            this.label_100.Name = "label_100";
            this.label_100.Size = new System.Drawing.Size(20, 12);
            this.label_100.TabIndex = 38;
            this.label_100.Text = "100";
            // 
            // label_10
            // 
            this.label_10.AutoSize = true;
            this.label_10.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_10.Location = new System.Drawing.Point(93, 197);
            this.label_10.Name = "label_10";
            this.label_10.Size = new System.Drawing.Size(15, 12);
            this.label_10.TabIndex = 37;
            this.label_10.Text = "10";
            // 
            // label_BuildingAreaUnits
            // 
            this.label_BuildingAreaUnits.AutoSize = true;
            this.label_BuildingAreaUnits.Location = new System.Drawing.Point(297, 67);
            this.label_BuildingAreaUnits.Name = "label_BuildingAreaUnits";
            this.label_BuildingAreaUnits.Size = new System.Drawing.Size(18, 13);
            this.label_BuildingAreaUnits.TabIndex = 7;
            this.label_BuildingAreaUnits.Text = "m²";
            // 
            // label_BuildingEnergyUnits
            // 
            this.label_BuildingEnergyUnits.AutoSize = true;
            this.label_BuildingEnergyUnits.Location = new System.Drawing.Point(297, 93);
            this.label_BuildingEnergyUnits.Name = "label_BuildingEnergyUnits";
            this.label_BuildingEnergyUnits.Size = new System.Drawing.Size(43, 13);
            this.label_BuildingEnergyUnits.TabIndex = 11;
            this.label_BuildingEnergyUnits.Text = "kWh/yr";
            // 
            // customTrackBar_AnalysisGrid
            // 
            this.customTrackBar_AnalysisGrid.BackColor = System.Drawing.Color.White;
            this.customTrackBar_AnalysisGrid.ColorSchema = InsolationAnalysis.Controls.CustomTrackBar.ColorSchemas.Default;
            this.customTrackBar_AnalysisGrid.Distance = 50;
            this.customTrackBar_AnalysisGrid.LargeChange = ((uint)(2u));
            this.customTrackBar_AnalysisGrid.Location = new System.Drawing.Point(92, 258);
            this.customTrackBar_AnalysisGrid.Minimum = 1;
            this.customTrackBar_AnalysisGrid.Name = "customTrackBar_AnalysisGrid";
            this.customTrackBar_AnalysisGrid.Size = new System.Drawing.Size(273, 30);
            this.customTrackBar_AnalysisGrid.SmallChange = ((uint)(1u));
            this.customTrackBar_AnalysisGrid.TabIndex = 24;
            this.customTrackBar_AnalysisGrid.Text = "5.0 ft grid, 158 analysis points";
            this.customTrackBar_AnalysisGrid.ThumbSize = 1;
            this.customTrackBar_AnalysisGrid.TrackBarBorderColor = System.Drawing.Color.Gray;
            this.customTrackBar_AnalysisGrid.TrackBarInnerColor = System.Drawing.Color.White;
            this.customTrackBar_AnalysisGrid.TrackBarOuterColor = System.Drawing.Color.White;
            this.customTrackBar_AnalysisGrid.ValueChanged += new System.EventHandler(this.customTrackBar_AnalysisGrid_ValueChanged);
            // 
            // customTrackBar_PaybackLimit
            // 
            this.customTrackBar_PaybackLimit.BackColor = System.Drawing.Color.White;
            this.customTrackBar_PaybackLimit.ColorSchema = InsolationAnalysis.Controls.CustomTrackBar.ColorSchemas.Default;
            this.customTrackBar_PaybackLimit.Distance = 50;
            this.customTrackBar_PaybackLimit.LargeChange = ((uint)(2u));
            this.customTrackBar_PaybackLimit.Location = new System.Drawing.Point(92, 213);
            this.customTrackBar_PaybackLimit.Maximum = 50;
            this.customTrackBar_PaybackLimit.Minimum = 1;
            this.customTrackBar_PaybackLimit.Name = "customTrackBar_PaybackLimit";
            this.customTrackBar_PaybackLimit.Size = new System.Drawing.Size(273, 30);
            this.customTrackBar_PaybackLimit.SmallChange = ((uint)(1u));
            this.customTrackBar_PaybackLimit.TabIndex = 22;
            this.customTrackBar_PaybackLimit.Text = "50 year payback limit";
            this.customTrackBar_PaybackLimit.ThumbSize = 1;
            this.customTrackBar_PaybackLimit.TrackBarBorderColor = System.Drawing.Color.Gray;
            this.customTrackBar_PaybackLimit.TrackBarInnerColor = System.Drawing.Color.White;
            this.customTrackBar_PaybackLimit.TrackBarOuterColor = System.Drawing.Color.White;
            this.customTrackBar_PaybackLimit.ValueChanged += new System.EventHandler(this.customTrackBar_PaybackLimit_ValueChanged);
            this.customTrackBar_PaybackLimit.MouseHover += new System.EventHandler(this.customTrackBar_PaybackLimit_MouseHover);
            // 
            // coverageTrackBar
            // 
            this.coverageTrackBar.BackColor = System.Drawing.Color.Transparent;
            this.coverageTrackBar.ColorSchema = InsolationAnalysis.Controls.CustomTrackBar.ColorSchemas.Default;
            this.coverageTrackBar.Distance = 50;
            this.coverageTrackBar.LargeChange = ((uint)(2u));
            this.coverageTrackBar.Location = new System.Drawing.Point(92, 170);
            this.coverageTrackBar.Minimum = 10;
            this.coverageTrackBar.Name = "coverageTrackBar";
            this.coverageTrackBar.Size = new System.Drawing.Size(273, 30);
            this.coverageTrackBar.SmallChange = ((uint)(1u));
            this.coverageTrackBar.TabIndex = 20;
            this.coverageTrackBar.Text = "100% of selected surface area";
            this.coverageTrackBar.ThumbSize = 1;
            this.coverageTrackBar.TrackBarBorderColor = System.Drawing.Color.Gray;
            this.coverageTrackBar.TrackBarInnerColor = System.Drawing.Color.White;
            this.coverageTrackBar.TrackBarOuterColor = System.Drawing.Color.White;
            this.coverageTrackBar.Value = 100;
            this.coverageTrackBar.ValueChanged += new System.EventHandler(this.coverageTrackBar_ValueChanged);
            this.coverageTrackBar.MouseHover += new System.EventHandler(this.coverageTrackBar_MouseHover);
            // 
            // FormStudySettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(373, 339);
            this.Controls.Add(this.label_BuildingEnergyUnits);
            this.Controls.Add(this.label_BuildingAreaUnits);
            this.Controls.Add(this.pictureBox_Settings);
            this.Controls.Add(this.button_Apply);
            this.Controls.Add(this.customTrackBar_AnalysisGrid);
            this.Controls.Add(this.label_AnalysisGrid);
            this.Controls.Add(this.customTrackBar_PaybackLimit);
            this.Controls.Add(this.label_PaybackFilter);
            this.Controls.Add(this.label_Escalation);
            this.Controls.Add(this.textBox_EscalationPercent);
            this.Controls.Add(this.label_EnergyCostUnits);
            this.Controls.Add(this.textBox_EnergyCost);
            this.Controls.Add(this.label_EnergyCost);
            this.Controls.Add(this.textBox_BuildingEnergy);
            this.Controls.Add(this.comboBox_BuildingEnergy);
            this.Controls.Add(this.label_BuildingEnergy);
            this.Controls.Add(this.textBox_BuildingArea);
            this.Controls.Add(this.comboBox_BuildingArea);
            this.Controls.Add(this.buildingAreaLabel);
            this.Controls.Add(this.coverageTrackBar);
            this.Controls.Add(this.label_Coverage);
            this.Controls.Add(this.PanelTypeComboBox);
            this.Controls.Add(this.panelTypeLabel);
            this.Controls.Add(this.analysisPeriodComboBox);
            this.Controls.Add(this.analysisPeriodLabel);
            this.Controls.Add(this.locationLabel);
            this.Controls.Add(this.weatherDataLabel);
            this.Controls.Add(this.label_100);
            this.Controls.Add(this.label_50);
            this.Controls.Add(this.label_Fine);
            this.Controls.Add(this.label_Coarse);
            this.Controls.Add(this.label_1);
            this.Controls.Add(this.label_10);
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormStudySettings";
            this.ShowIcon = false;
            this.Text = "Study Settings";
            this.Load += new System.EventHandler(this.FormStudySettings_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Settings)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Label weatherDataLabel;
        private System.Windows.Forms.Label locationLabel;
        private System.Windows.Forms.Label analysisPeriodLabel;
        private System.Windows.Forms.ComboBox analysisPeriodComboBox;
        private System.Windows.Forms.Label panelTypeLabel;
        private System.Windows.Forms.ComboBox PanelTypeComboBox;
        private System.Windows.Forms.Label label_Coverage;
        private InsolationAnalysis.Controls.CustomTrackBar coverageTrackBar;
        private System.Windows.Forms.Label buildingAreaLabel;
        private System.Windows.Forms.ComboBox comboBox_BuildingArea;
        private System.Windows.Forms.TextBox textBox_BuildingArea;
        private System.Windows.Forms.TextBox textBox_BuildingEnergy;
        private System.Windows.Forms.ComboBox comboBox_BuildingEnergy;
        private System.Windows.Forms.Label label_BuildingEnergy;
        private System.Windows.Forms.TextBox textBox_EnergyCost;
        private System.Windows.Forms.Label label_EnergyCost;
        private System.Windows.Forms.Label label_EnergyCostUnits;
        private System.Windows.Forms.Label label_Escalation;
        private System.Windows.Forms.TextBox textBox_EscalationPercent;
        private InsolationAnalysis.Controls.CustomTrackBar customTrackBar_PaybackLimit;
        private System.Windows.Forms.Label label_PaybackFilter;
        private InsolationAnalysis.Controls.CustomTrackBar customTrackBar_AnalysisGrid;
        private System.Windows.Forms.Label label_AnalysisGrid;
        private System.Windows.Forms.Button button_Apply;
        private System.Windows.Forms.PictureBox pictureBox_Settings;
        private System.Windows.Forms.Label label_Coarse;
        private System.Windows.Forms.Label label_Fine;
        private System.Windows.Forms.Label label_1;
        private System.Windows.Forms.Label label_50;
        private System.Windows.Forms.Label label_100;
        private System.Windows.Forms.Label label_10;
        private System.Windows.Forms.Label label_BuildingAreaUnits;
        private System.Windows.Forms.Label label_BuildingEnergyUnits;
    }
}
