/*
 * Presents and collects insolation study settings: weather location, analysis period, building
 * area and energy, electricity cost and escalation, panel type, coverage, payback limit and
 * analysis grid density. A caller fills the controls through the Set methods, shows the form, and
 * then reads values back through the Get methods and three change flags, one each for solar, study
 * and results settings. Most Set methods detach a control's change handler around the assignment,
 * so loading a value raises no flag, while user edits run the handlers and raise them.
 * SetInfoForAnalysisGridSelection supplies the model, selection and spacing table that the grid
 * slider needs to estimate analysis points, so it has to run before that slider can change. The
 * constructor flag decides at Load which groups of controls are editable.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Form = System.Windows.Forms.Form;

using Autodesk.Revit.DB;
using Autodesk.Ecotect.EcotectServices;

using InsolationAnalysis.Controls;
using InsolationAnalysis.Properties;

namespace InsolationAnalysis
{
    public partial class FormStudySettings : Form
    {
        /// <summary>
        /// Returns flag if user changed the solar setting
        /// </summary>
        public bool SolarSettingsChanged
        {
            get { return solarSettingsChanged; }
            set { solarSettingsChanged = value; }
        }

        /// <summary>
        /// Returns flag if user changed the study setting
        /// </summary>
        public bool StudySettingsChanged
        {
            get { return studySettingsChanged; }
            set { studySettingsChanged = value; }
        }

        /// <summary>
        /// Returns flag if user changed the results setting
        /// </summary>
        public bool ResultsSettingsChanged
        {
            get { return resultsSettingsChanged; }
            set { resultsSettingsChanged = value; }
        }

        /// <summary>
        /// Read only at Load. True keeps the analysis period editable and disables the building,
        /// cost, panel, coverage and payback controls. False does the reverse and forces the period
        /// to Full Annual.
        /// </summary>
        private bool customAnalysisSettings = true;
        /// <summary>
        /// Set only when the settings dialog opened from the gear image closes with OK.
        /// </summary>
        private bool solarSettingsChanged = false;
        /// <summary>
        /// Set by the analysis period, panel type and grid slider handlers, and when focus leaves
        /// the energy cost or escalation box.
        /// </summary>
        private bool studySettingsChanged = false;
        /// <summary>
        /// Set by the coverage and payback sliders, both building combo boxes and the TextChanged
        /// handlers of all four text boxes.
        /// </summary>
        private bool resultsSettingsChanged = false;

        /// <summary>
        /// These four fields stay unset until SetInfoForAnalysisGridSelection stores them, and
        /// UpdatePointEstimation reads all of them.
        /// </summary>
        private InsolationAnalysisModel m_Model;
        private DisplayUnit m_displayUnit;
        private Dictionary<int, double> m_calculationPtDistTable;
        private IList<Reference> m_selectObjects;
        /// <summary>
        /// Running total that UpdatePointEstimation rebuilds from zero on each call and writes into
        /// the grid slider caption.
        /// </summary>
        private int m_pointEstimation = 0;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="custom">If custom, Results tab values will be disabled.</param>
        public FormStudySettings(bool custom)
        {
            // Stored before InitializeComponent and takes effect only when the Load handler reads
            // it.
            customAnalysisSettings = custom;

            InitializeComponent();
        }

        /// <summary>
        /// Set location text.
        /// </summary>
        /// <param name="location">Location text</param>
        public void SetLocation(string location)
        {
            locationLabel.Text = location;
        }

        /// <summary>
        /// Set analysis period.
        /// </summary>
        /// <param name="period">Analysis period</param>
        public void SetAnalysisPeriod(EAnalysisPeriod period)
        {
            // Index 1 is "<use sun settings>" and index 0 is "Full Annual", matching the designer
            // item order. Any other period value leaves the current selection as it is.
            switch (period)
            {
                case EAnalysisPeriod.FromSunSettings:
                    this.SetAnalysisPeriodComboBox(1);
                    break;
                case EAnalysisPeriod.FullAnnual:
                    this.SetAnalysisPeriodComboBox(0);
                    break;
            }
        }

        /// <summary>
        /// Set building area text.
        /// </summary>
        /// <param name="area">Building area</param>
        public void SetBuildingArea(double area)
        {
            // Detaching TextChanged keeps a programmatic load from setting resultsSettingsChanged.
            // N0 rounds, so 1234.6 shows as "1,235" in a culture with comma separators, and
            // GetBuildingArea parses that back because double.TryParse accepts thousands
            // separators by default.
            this.textBox_BuildingArea.TextChanged -= textBox_BuildingArea_TextChanged;
            this.textBox_BuildingArea.Text = area.ToString("N0"); // 0 decimal places, with thousands separators
            this.textBox_BuildingArea.TextChanged += textBox_BuildingArea_TextChanged;
        }

        /// <summary>
        /// Set building energy for the given option.
        /// </summary>
        /// <param name="energyOption">Energy option</param>
        /// <param name="energy">Building energy</param>
        public void SetBuildingEnergy(EBuildingEnergy energyOption, double energy)
        {
            // The handler is detached for the same reason as in SetBuildingArea: loading a value
            // must not mark results as changed.
            this.textBox_BuildingEnergy.TextChanged -= textBox_BuildingEnergy_TextChanged;
            this.textBox_BuildingEnergy.Text = energy.ToString("N0"); // 0 decimal places, with thousands separators
            this.textBox_BuildingEnergy.TextChanged += textBox_BuildingEnergy_TextChanged;

            this.comboBox_BuildingEnergy.SelectedIndexChanged -= comboBox_BuildingEnergy_SelectedIndexChanged;
            // The enum value is used directly as the combo index, so its order must match the
            // items "<user entered>" (0) and "EUI" (1).
            this.SetBuildingEnergyComboBox((int)energyOption);
            // Called explicitly because the SelectedIndexChanged handler, which normally refreshes
            // the units label, is detached at this point.
            this.UpdateBuildingEnergyUnits();
            this.comboBox_BuildingEnergy.SelectedIndexChanged += comboBox_BuildingEnergy_SelectedIndexChanged;
        }

        /// <summary>
        /// Set energy cost and escalation percent text.
        /// </summary>
        /// <param name="cost">Energy cost</param>
        /// <param name="escalation">Escalation percent</param>
        public void SetEnergyCost(double cost, double escalation)
        {
            this.textBox_EnergyCost.TextChanged -= textBox_EnergyCost_TextChanged;
            // Formatting with "C" and the later parse in GetEnergyCost both use the current
            // culture. Under a dollar culture 0.15 shows as "$0.15" and parses back with
            // NumberStyles.Currency.
            this.textBox_EnergyCost.Text = cost.ToString("C"); //currency
            this.textBox_EnergyCost.TextChanged += textBox_EnergyCost_TextChanged;

            this.textBox_EscalationPercent.TextChanged -= textBox_EscalationPercent_TextChanged;
            // N1 writes no percent sign, so 2.5 becomes "2.5". The designer default "0%" would not
            // parse in GetEscalationPercent and would read as 0.
            this.textBox_EscalationPercent.Text = escalation.ToString("N1"); // 1 decimal places, with thousands separators
            this.textBox_EscalationPercent.TextChanged += textBox_EscalationPercent_TextChanged;
        }

        /// <summary>
        /// Init panel types combo box box.
        /// </summary>
        public void InitPanelTypes()
        {
            try
            {
                // Assigning DataSource can change the selected index and raise
                // SelectedIndexChanged, so the handler is detached to keep loading from setting
                // studySettingsChanged. If GetPanelList throws, the exception is discarded and the
                // combo box keeps its designer items.
                this.PanelTypeComboBox.SelectedIndexChanged -= PanelTypeComboBox_SelectedIndexChanged;
                var list = ResultsUtil.GetPanelList();
                PanelTypeComboBox.DataSource = list;
                // Items are shown by their Name property, which is also the text that GetPanelType
                // returns.
                PanelTypeComboBox.DisplayMember = "Name";
                this.PanelTypeComboBox.SelectedIndexChanged += PanelTypeComboBox_SelectedIndexChanged;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Set panel type combo box box with the given panel name.
        /// </summary>
        /// <param name="paneltype">Panel name</param>
        public void SetPanelType(string paneltype)
        {
            // The selection changes only when GetPanel finds a panel for the name. A null result
            // keeps the current selection.
            var ret = ResultsUtil.GetPanel(paneltype);
            if (ret != null)
            {
                this.PanelTypeComboBox.SelectedIndexChanged -= PanelTypeComboBox_SelectedIndexChanged;
                this.PanelTypeComboBox.SelectedItem = ret;
                this.PanelTypeComboBox.SelectedIndexChanged += PanelTypeComboBox_SelectedIndexChanged;
            }
        }

        /// <summary>
        /// Set coverage track bar.
        /// </summary>
        /// <param name="coverage">Coverage</param>
        public void SetCoverage(int coverage)
        {
            // The ValueChanged handler stays attached here so that it refreshes the caption. The
            // results flag is restored afterwards, so loading a value does not mark it changed.
            bool changed = this.resultsSettingsChanged;
            this.coverageTrackBar.Value = coverage;
            this.resultsSettingsChanged = changed;
        }

        /// <summary>
        /// Set payback limit track bar.
        /// </summary>
        /// <param name="payback">Payback limit</param>
        public void SetPaybackLimit(int payback)
        {
            // The ValueChanged handler stays attached here so that it refreshes the caption. The
            // results flag is restored afterwards, so loading a value does not mark it changed.
            bool changed = this.resultsSettingsChanged;
            this.customTrackBar_PaybackLimit.Value = payback;
            this.resultsSettingsChanged = changed;
        }

        /// <summary>
        /// Get complexity number.
        /// </summary>
        /// <returns>Complexity number</returns>
        public int GetComplexity()
        {
            // Returns the raw slider position. UpdatePointEstimation passes the same value to
            // GetCalculationPoints and uses it as the spacing table key.
            return this.customTrackBar_AnalysisGrid.Value;
        }

        /// <summary>
        /// Get analysis period.
        /// </summary>
        /// <returns>Analysis period</returns>
        public EAnalysisPeriod GetAnalysisPeriod()
        {
            EAnalysisPeriod period;
            // Index -1 (nothing selected) also falls to the else branch and yields
            // FromSunSettings.
            if (this.analysisPeriodComboBox.SelectedIndex == 0)  // index 0 is 'Full Annual'
            {
                period = EAnalysisPeriod.FullAnnual;
            }
            else  // any other index is from user's settings
            {
                period = EAnalysisPeriod.FromSunSettings;
            }
            return period;
        }

        /// <summary>
        /// Get building area.
        /// </summary>
        /// <returns>Building area</returns>
        public double GetBuildingArea()
        {
            double area = 0;
            // Parses with the current culture, so the "N0" text written by SetBuildingArea reads
            // back. Text that fails to parse, including an empty box, gives 0 rather than an
            // error.
            if (!double.TryParse(this.textBox_BuildingArea.Text, out area))
            {
                area = 0;
            }
            return area;
        }

        /// <summary>
        /// Get the selected building area.
        /// </summary>
        /// <returns>Building area selection</returns>
        public int GetBuildingEnergySelection()
        {
           // Returns -1 when nothing is selected. Otherwise 0 and 1 are the "<user entered>" and
           // "EUI" items.
           return this.comboBox_BuildingEnergy.SelectedIndex;
        }

        /// <summary>
        /// Get building energy. 
        /// </summary>
        /// <returns>Building energy</returns>
        public double GetBuildingEnergy()
        {
            double building_energy = 0;
            // Follows the same rule as GetBuildingArea: text that does not parse reads as 0.
            if (!double.TryParse(this.textBox_BuildingEnergy.Text, out building_energy))
            {
                building_energy = 0;
            }
            return building_energy; 
        }

        /// <summary>
        /// Get energy cost.
        /// </summary>
        /// <returns>Energy cost</returns>
        public double GetEnergyCost()
        {
            double energy_cost = 0;
            // NumberStyles.Currency lets the currency symbol and separators through, so "$0.15"
            // gives 0.15 under a dollar culture. A null provider means the current culture.
            if (!double.TryParse(this.textBox_EnergyCost.Text, NumberStyles.Currency, null, out energy_cost))
            {
                energy_cost = 0;
            }
            return energy_cost; 
        }

        /// <summary>
        /// Get escalation percent.
        /// </summary>
        /// <returns>Escalation percent</returns>
        public double GetEscalationPercent()
        {
            double escalation = 0;
            // The default number styles do not allow a percent sign, so text such as "3%" reads as
            // 0.
            if (!double.TryParse(this.textBox_EscalationPercent.Text, out escalation))
            {
                escalation = 0;
            }
            return escalation;
        }

        /// <summary>
        /// Get panel type.
        /// </summary>
        /// <returns>Panel type</returns>
        public string GetPanelType()
        {
            // Returns the displayed text rather than the selected object. Once InitPanelTypes has
            // bound the list, this is the panel Name shown through DisplayMember.
            return this.PanelTypeComboBox.Text;
        }

        /// <summary>
        /// Get coverage track bar value.
        /// </summary>
        /// <returns>Coverage</returns>
        public int GetCoverage()
        {
            return this.coverageTrackBar.Value;
        }

        /// <summary>
        /// Get payback limit track bar value.
        /// </summary>
        /// <returns>Payback limit</returns>
        public int GetPaybackLimit()
        {
            return this.customTrackBar_PaybackLimit.Value; 
        }

        /// <summary>
        /// Set analysis grid's sliders and points information.
        /// </summary>
        /// <param name="calculationPtDistTable">Calculation point distribution</param>
        /// <param name="selectObjects">Selected objects</param>
        /// <param name="model">Insolation Analysis model</param>
        /// <param name="complexity">Complexity value</param>
        /// <param name="displayUnit">Display unit</param>
        public void SetInfoForAnalysisGridSelection(Dictionary<int, double> calculationPtDistTable, IList<Reference> selectObjects, InsolationAnalysisModel model, int complexity, DisplayUnit displayUnit)
        {
            // Must run before the grid slider can change or UpdatePointEstimation is called, since
            // that method loops over m_selectObjects and calls into m_Model.
            m_calculationPtDistTable = calculationPtDistTable;
            m_selectObjects = selectObjects;
            m_Model = model;
            m_displayUnit = displayUnit;

            this.customTrackBar_AnalysisGrid.ValueChanged -= customTrackBar_AnalysisGrid_ValueChanged;
            // The handler is detached, so this initial value neither sets studySettingsChanged nor
            // updates Distance. The caption is refreshed by the explicit UpdatePointEstimation
            // call below.
            this.customTrackBar_AnalysisGrid.Value = complexity;
            this.customTrackBar_AnalysisGrid.ValueChanged += customTrackBar_AnalysisGrid_ValueChanged;

            this.UpdatePointEstimation();
        }

        /// <summary>
        /// Update the analysis grid's sliders and points information.
        /// </summary>
        public void UpdatePointEstimation()
        {
            // Resets the total, then adds the points each selected reference yields at the current
            // slider value. Three faces with 40, 60 and 58 points give 158.
            m_pointEstimation = 0;
            foreach (Reference obj in m_selectObjects)
            {
                IList<CalculationPoint> ptList = m_Model.CalculationPointMgr.GetCalculationPoints(obj, customTrackBar_AnalysisGrid.Value);
                this.m_pointEstimation += ptList.Count;
            }

            string spacing = "Unknown spacing";
            // The guard compares the table's entry count with the slider value before indexing by
            // that value. A table of 5 entries with the slider at 7 gives "Unknown spacing".
            if (m_calculationPtDistTable != null && m_calculationPtDistTable.Count >= customTrackBar_AnalysisGrid.Value)
            {
                spacing = m_calculationPtDistTable[customTrackBar_AnalysisGrid.Value].GetValueWithUnitString(m_displayUnit);
            }
            // The point total is passed through SetSigFigs(2) and formatted, together with the
            // spacing text, into the slider caption through a resource format string.
            this.customTrackBar_AnalysisGrid.Text = String.Format(Properties.Resources.AnalysisPointsEstimate,
                    spacing, ((double)this.m_pointEstimation).SetSigFigs(2));
        }

        #region EventHandler

        private void FormStudySettings_Load(object sender, EventArgs e)
        {
            // Selects "<user entered>", the only building area item, without raising its handler.
            this.SetBuildingAreaComboBox(0);

            // disable analysis period selection and energy cost selection for creating instance
            analysisPeriodComboBox.Enabled = customAnalysisSettings;
            if (!customAnalysisSettings)
            {
                // Forced to "Full Annual" because the combo box is disabled in this mode.
                this.SetAnalysisPeriodComboBox(0);
            }

            // Every control from here on takes the opposite enabled state to the analysis period
            // combo box.
            buildingAreaLabel.Enabled = !customAnalysisSettings;
            comboBox_BuildingArea.Enabled = !customAnalysisSettings;
            textBox_BuildingArea.Enabled = !customAnalysisSettings;

            label_BuildingEnergy.Enabled = !customAnalysisSettings;
            comboBox_BuildingEnergy.Enabled = !customAnalysisSettings;
            textBox_BuildingEnergy.Enabled = !customAnalysisSettings;

            label_EnergyCost.Enabled = !customAnalysisSettings;
            textBox_EnergyCost.Enabled = !customAnalysisSettings;
            label_EnergyCostUnits.Enabled = !customAnalysisSettings;
            textBox_EscalationPercent.Enabled = !customAnalysisSettings;
            label_Escalation.Enabled = !customAnalysisSettings;
            panelTypeLabel.Enabled = !customAnalysisSettings;
            PanelTypeComboBox.Enabled = !customAnalysisSettings;

            label_Coverage.Enabled = !customAnalysisSettings;
            coverageTrackBar.Enabled = !customAnalysisSettings;
            label_PaybackFilter.Enabled = !customAnalysisSettings;
            customTrackBar_PaybackLimit.Enabled = !customAnalysisSettings;

            // The range is set here, so before the form loads the slider still has the designer
            // Minimum of 1.
            customTrackBar_AnalysisGrid.Minimum = CalculationSetting.MinComplexity;
            customTrackBar_AnalysisGrid.Maximum = CalculationSetting.MaxComplexity;
        }

        /// <summary>
        /// This helper and the two after it select an item without running its change handler, so a
        /// selection made in code leaves the change flags untouched.
        /// </summary>
        private void SetBuildingAreaComboBox(int selectedIndex)
        {
            this.comboBox_BuildingArea.SelectedIndexChanged -= comboBox_BuildingArea_SelectedIndexChanged;
            this.comboBox_BuildingArea.SelectedIndex = selectedIndex;
            this.comboBox_BuildingArea.SelectedIndexChanged += comboBox_BuildingArea_SelectedIndexChanged;
        }

        private void SetBuildingEnergyComboBox(int selectedIndex)
        {
            this.comboBox_BuildingEnergy.SelectedIndexChanged -= comboBox_BuildingEnergy_SelectedIndexChanged;
            this.comboBox_BuildingEnergy.SelectedIndex = selectedIndex;
            this.comboBox_BuildingEnergy.SelectedIndexChanged += comboBox_BuildingEnergy_SelectedIndexChanged;
        }

        private void SetAnalysisPeriodComboBox(int selectedIndex)
        {
            this.analysisPeriodComboBox.SelectedIndexChanged -= analysisPeriodComboBox_SelectedIndexChanged;
            this.analysisPeriodComboBox.SelectedIndex = selectedIndex;
            this.analysisPeriodComboBox.SelectedIndexChanged += analysisPeriodComboBox_SelectedIndexChanged;
        }

        /// <summary>
        /// Changes the form's cursor. The gear's MouseEnter and MouseLeave handlers switch it to
        /// the hand and back.
        /// </summary>
        private void SetCursor(bool clickable)
        {
            if (clickable)
            {
                Cursor = Cursors.Hand;
            }
            else
            {
                Cursor = Cursors.Default;
            }
        }
        
        #region TrackBar

        private void coverageTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // This also runs when SetCoverage assigns a value, which is why that method restores
            // resultsSettingsChanged afterwards.
            coverageTrackBar.Text = String.Format(Resources.PanelCoverageDetailLabel, coverageTrackBar.Value);
            this.resultsSettingsChanged = true;
        }

        private void customTrackBar_PaybackLimit_ValueChanged(object sender, EventArgs e)
        {
            // Like the coverage handler, this refreshes the caption and marks results changed, and
            // SetPaybackLimit undoes the flag when it loads a value.
            this.customTrackBar_PaybackLimit.Text = String.Format(Resources.PaybackLimit, this.customTrackBar_PaybackLimit.Value);
            this.resultsSettingsChanged = true;
        }

        private void customTrackBar_AnalysisGrid_ValueChanged(object sender, EventArgs e)
        {
            // The cast truncates the spacing to a whole number, so 1.5 becomes 1. The table is null
            // until faces were picked in this session (a model saved with its own picks opens
            // without any), and then the spacing is left as it is.
            if (m_calculationPtDistTable != null)
                customTrackBar_AnalysisGrid.Distance = (int)m_calculationPtDistTable[customTrackBar_AnalysisGrid.Value];
            // Any grid change counts as a study setting change, and then the points are recounted
            // for the new slider value.
            this.studySettingsChanged = true;

            UpdatePointEstimation();
        }

        #endregion

        private void pictureBox_Settings_Click(object sender, EventArgs e)
        {
            //Show the settings dialog in case user's Weather client has changed
            FormSettings form = new FormSettings();

            // Only an OK result sets SolarSettingsChanged; cancelling leaves it as it was.
            if (form.ShowDialog() == DialogResult.OK)
            {
                this.SolarSettingsChanged = true;
            }
        }

        private void pictureBox_Settings_MouseEnter(object sender, EventArgs e)
        {
            SetCursor(true);
        }

        private void pictureBox_Settings_MouseLeave(object sender, EventArgs e)
        {
            SetCursor(false);
        }

        private void pictureBox_Settings_MouseHover(object sender, EventArgs e)
        {
            // Creates a new ToolTip on each hover and attaches the settings text to the gear
            // image.
            ToolTip tooltip = new ToolTip();
            tooltip.SetToolTip(pictureBox_Settings, Resources.TooltipSettings);
        }

        private void locationLabel_MouseHover(object sender, EventArgs e)
        {
            ToolTip tooltip = new ToolTip();
            tooltip.SetToolTip(this.locationLabel, Resources.ToolTipLocation);
        }

        /// <summary>
        /// The button's DialogResult is OK, so a click closes a modally shown form with OK and this
        /// handler adds nothing.
        /// </summary>
        private void button_Apply_Click(object sender, EventArgs e)
        {
        }

        private void comboBox_BuildingArea_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.resultsSettingsChanged = true;
        }

        private void comboBox_BuildingEnergy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Also refreshes the units label to match the new selection.
            this.resultsSettingsChanged = true;
            this.UpdateBuildingEnergyUnits();
        }

        private void UpdateBuildingEnergyUnits()
        {
            // Index 0 ("<user entered>") shows the per-year label. Any other index, including -1,
            // shows the per-square-metre label.
            if (comboBox_BuildingEnergy.SelectedIndex == 0)
            {
                this.label_BuildingEnergyUnits.Text = Resources.KiloWattsPerYearLabel;
            }
            else
            {
                this.label_BuildingEnergyUnits.Text = Resources.KilowattsPerMeterSquarePerYearLabel;
            }
        }

        private void textBox_BuildingArea_TextChanged(object sender, EventArgs e)
        {
            // Fires on every keystroke and also when a Leave handler reformats the text.
            this.resultsSettingsChanged = true;
        }

        private void textBox_BuildingEnergy_TextChanged(object sender, EventArgs e)
        {
            this.resultsSettingsChanged = true;
        }

        private void textBox_EnergyCost_TextChanged(object sender, EventArgs e)
        {
            // Edits mark results changed, while leaving the box also marks study settings changed.
            this.resultsSettingsChanged = true;
        }

        private void textBox_EscalationPercent_TextChanged(object sender, EventArgs e)
        {
            this.resultsSettingsChanged = true;
        }

        /// <summary>
        /// Panel type changes count as study settings, not results settings.
        /// </summary>
        private void PanelTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.studySettingsChanged = true;
        }

        private void textBox_EnergyCost_Leave(object sender, EventArgs e)
        {
            double energy_cost = 0;
            // Reformats to currency only when the text parses. The study flag is set on every
            // leave, even when nothing was typed.
            if (double.TryParse(this.textBox_EnergyCost.Text, NumberStyles.Currency, null, out energy_cost))
            {
                this.textBox_EnergyCost.Text = energy_cost.ToString("C"); //currency
            }
            this.studySettingsChanged = true;
        }

        private void textBox_BuildingArea_Leave(object sender, EventArgs e)
        {
            double area = 0;
            // Reformats with N0, so "2500" becomes "2,500". The new text raises TextChanged, which
            // sets the results flag. Text that does not parse is left untouched.
            if (double.TryParse(this.textBox_BuildingArea.Text, out area))
            {
                this.textBox_BuildingArea.Text = area.ToString("N0"); //0 decimal places, with thousands separators
            }
        }

        private void textBox_BuildingEnergy_Leave(object sender, EventArgs e)
        {
            double building_energy = 0;
            // Follows the same reformatting rule as the building area box, with the same
            // TextChanged side effect.
            if (double.TryParse(this.textBox_BuildingEnergy.Text, out building_energy))
            {
                this.textBox_BuildingEnergy.Text = building_energy.ToString("N0"); //0 decimal places, with thousands separators
            }
        }

        private void textBox_EscalationPercent_Leave(object sender, EventArgs e)
        {
            // Sets the study flag on every leave without looking at the text.
            this.studySettingsChanged = true;
        }

        private void analysisPeriodComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only user selections reach this handler, because code selects through
            // SetAnalysisPeriodComboBox with the handler detached.
            this.studySettingsChanged = true;
        }

        private void ShowTooltip(Control control, string tooltip)
        {
            // Creates a fresh ToolTip on each call and binds the text to the given control. The
            // hover handlers below share this method.
            ToolTip mToolTip = new ToolTip();
            mToolTip.SetToolTip(control, tooltip);
        }

        #region tool tips

        private void textBox_BuildingEnergy_MouseHover(object sender, EventArgs e)
        {
            ShowTooltip(this.textBox_BuildingEnergy, Resources.TooltipBuildingEnergy);
        }

        private void textBox_EnergyCost_MouseHover(object sender, EventArgs e)
        {
            ShowTooltip(this.textBox_EnergyCost, Resources.TooltipEnergyCost);
        }

        private void textBox_EscalationPercent_MouseHover(object sender, EventArgs e)
        {
            ShowTooltip(this.textBox_EscalationPercent, Resources.TooltipEscalation);
        }

        private void coverageTrackBar_MouseHover(object sender, EventArgs e)
        {
            ShowTooltip(this.coverageTrackBar, Resources.TooltipCoverage);
        }

        private void customTrackBar_PaybackLimit_MouseHover(object sender, EventArgs e)
        {
            ShowTooltip(this.customTrackBar_PaybackLimit, Resources.TooltipPaybackFilter);
        }
        #endregion

        #endregion
    }
}
