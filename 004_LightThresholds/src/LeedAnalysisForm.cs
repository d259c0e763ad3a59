using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using CCManager;
using ClimateData;
using ThresholdResults;
using Environment = RevitRaaS.Environment;

namespace LightThresholds
{
    /// <summary>
    /// The analysis dialog: the levels to analyse, quality, analysis type, e-mail notice, the
    /// credits quote for the chosen levels and quality, and the climate the analysis will use.
    /// OK is refused (with a message) when no level is chosen, when the type needs rooms the model
    /// lacks, or when the quote is more than the credits available.
    /// </summary>
    public class LeedAnalysisForm : Form
    {
        /// <summary>When set (by a test), answers the dialog instead of showing it; OK still goes through the checks.</summary>
        public static Func<LeedAnalysisForm, DialogResult> Answer;

        private readonly Label location = new Label { AutoSize = true };
        private readonly CheckedListBox levels = new CheckedListBox { Width = 380, Height = 100, CheckOnClick = true };
        private readonly ComboBox quality = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 380 };
        private readonly ComboBox analysisType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 380 };
        private readonly CheckBox email = new CheckBox { AutoSize = true };
        private readonly Label credits = new Label { AutoSize = true };
        private readonly Label climate = new Label { AutoSize = true, MaximumSize = new Size(380, 0) };
        private LightAnalysis lightAnalysis;
        private bool roomsDefined = true;
        private int cost, available;
        private bool checkingAll;

        public LeedAnalysisForm()
        {
            Text = Resources.Title;
            Size = new Size(420, 560);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            foreach (AnalysisQuality q in Enum.GetValues(typeof(AnalysisQuality))) quality.Items.Add(q);
            quality.SelectedIndex = 0;
            analysisType.Items.AddRange(AnalysisUtil.GetAnalysisTypeStringsForDisplay().ToArray());
            analysisType.SelectedItem = AnalysisUtil.AnalysisTypeDisplayNameMap[AnalysisType.LEED];

            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, Padding = new Padding(8) };
            panel.Controls.AddRange(new Control[] { location, Caption("Levels"), levels, Caption("Quality"), quality, Caption("Analysis type"), analysisType, email, credits, climate });
            var ok = new Button { Text = "OK" };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var settings = new Button { Text = "Settings…", AutoSize = true };
            ok.Click += (s, e) => { if (CanStart()) { DialogResult = DialogResult.OK; Close(); } };
            settings.Click += (s, e) => { using (var f = new Settings()) f.ShowDialog(this); };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            buttons.Controls.AddRange(new Control[] { cancel, ok, settings });
            Controls.Add(panel);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;

            levels.ItemCheck += (s, e) => { if (!checkingAll) BeginInvokeIfShown(() => LevelChecked(e.Index)); };
            quality.SelectedIndexChanged += (s, e) => UpdateCost();
        }

        private static Label Caption(string text) => new Label { Text = text, AutoSize = true, Margin = new Padding(0, 8, 0, 0) };

        public new DialogResult ShowDialog()
        {
            if (Answer == null) return base.ShowDialog();
            var answer = Answer(this);
            return answer == DialogResult.OK && !CanStart() ? DialogResult.Cancel : answer;
        }

        public void SetRoomsDefined(bool defined) { roomsDefined = defined; }

        public void SetLightAnalysis(LightAnalysis analysis) { lightAnalysis = analysis; }

        public void SetLocation(string place) { location.Text = place; }

        /// <summary>Lists the levels lowest first ("All" leads), all of them checked.</summary>
        public void SetLevels(SortedList<DisplayLevel, DisplayLevel> list)
        {
            checkingAll = true;
            levels.Items.Clear();
            foreach (var level in list.Keys) levels.Items.Add(level, true);
            checkingAll = false;
        }

        public void SetEmailAddress(string address)
        {
            email.Text = "E-mail " + address + " when the analysis is done";
        }

        public void SetCreditData(int cost, int available, int total)
        {
            this.cost = cost;
            this.available = available;
            credits.Text = string.Format(Resources.RequiredCredits, cost) + "\n" +
                string.Format(Resources.AvailableCredits, available < 0 ? Resources.Unlimited : available.ToString());
        }

        public void SetClimateData(ClimateServerUtil climateData, Environment am, Environment pm)
        {
            climate.Text = string.Format("{0}: GHI {1:0} W/m²\n{2}: GHI {3:0} W/m²", am.Time, am.SkyModel.GHI, pm.Time, pm.SkyModel.GHI);
        }

        public List<DisplayLevel> GetSelectedLevels() =>
            levels.CheckedItems.Cast<DisplayLevel>().Where(l => l.Name != Resources.All || l.ID != 0).ToList();

        public bool GetEmailFlag() => email.Checked;

        public AnalysisQuality GetQuality() => (AnalysisQuality)quality.SelectedItem;

        public AnalysisType GetAnalysisType() => AnalysisUtil.GetAnalysisTypeForString((string)analysisType.SelectedItem);

        private void BeginInvokeIfShown(Action action)
        {
            if (IsHandleCreated) BeginInvoke(action); else action();
        }

        /// <summary>"All" checks or clears every level and is checked when they all are; the quote follows the levels checked.</summary>
        private void LevelChecked(int index)
        {
            checkingAll = true;
            if (index == 0)
                for (int i = 1; i < levels.Items.Count; i++) levels.SetItemChecked(i, levels.GetItemChecked(0));
            else
                levels.SetItemChecked(0, Enumerable.Range(1, levels.Items.Count - 1).All(levels.GetItemChecked));
            checkingAll = false;
            UpdateCost();
        }

        private void UpdateCost()
        {
            int c, a, t;
            if (lightAnalysis != null && lightAnalysis.GetCost(GetSelectedLevels(), GetQuality(), out c, out a, out t)) SetCreditData(c, a, t);
        }

        private bool CanStart()
        {
            string problem = null;
            var type = GetAnalysisType();
            UpdateCost();
            if (GetSelectedLevels().Count == 0) problem = Resources.NoLevelsSelected;
            else if (!roomsDefined && type != AnalysisType.none && type != AnalysisType.SolarAccess) problem = Resources.RoomsNeeded;
            else if (available >= 0 && cost > available) problem = Resources.NotEnoughCredits + "\n" + credits.Text;
            if (problem == null) return true;
            new TaskDialog(Resources.Title) { TitleAutoPrefix = false, MainInstruction = problem }.Show();
            return false;
        }
    }
}
