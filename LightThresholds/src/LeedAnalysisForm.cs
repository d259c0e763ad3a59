/*
 * Builds a dialog in code that a caller fills through the Set methods (location, levels, e-mail,
 * credits, climate, rooms flag, LightAnalysis) and reads back through the Get methods. Checking a
 * level does two things: it keeps the "All" entry at index 0 and the other levels in step, and it
 * has UpdateCost ask the LightAnalysis for a new quote, as a quality change also does. The
 * checkingAll flag makes levels_ItemCheck ignore check changes the form makes itself, so they
 * don't re-enter LevelChecked. Settings opens a separate Settings dialog and doesn't change this
 * form's fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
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
    /// OK is refused (with a message) when no level is chosen, or when the type needs rooms the
    /// model lacks. The quote is only shown: credits are settled when the jobs complete.
    /// </summary>
    public class LeedAnalysisForm : Form
    {
        private readonly Label location = new Label { AutoSize = true };
        private readonly CheckedListBox levels = new CheckedListBox { Width = 380, Height = 100, CheckOnClick = true };
        private readonly ComboBox quality = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 380 };
        private readonly ComboBox analysisType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 380 };
        private readonly CheckBox email = new CheckBox { AutoSize = true };
        private readonly Label credits = new Label { AutoSize = true };
        private readonly Label climate = new Label { AutoSize = true, MaximumSize = new Size(380, 0) };
        private LightAnalysis lightAnalysis;
        /// <summary>
        /// Starts true, so the rooms check in CanStart passes unless the caller reports that the
        /// model has no rooms.
        /// </summary>
        private bool roomsDefined = true;
        /// <summary>
        /// Set while SetLevels or LevelChecked change check states themselves.
        /// </summary>
        private bool checkingAll;

        public LeedAnalysisForm()
        {
            Text = Resources.Title;
            Size = new Size(420, 560);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            // Every AnalysisQuality value is listed in enum order, and the first one is selected.
            foreach (AnalysisQuality analysisQuality in Enum.GetValues(typeof(AnalysisQuality)))
            {
                quality.Items.Add(analysisQuality);
            }
            // Selected before the SelectedIndexChanged handler is attached below, so constructing
            // the form asks for no quote.
            quality.SelectedIndex = 0;
            analysisType.Items.AddRange(AnalysisUtil.GetAnalysisTypeStringsForDisplay().ToArray());
            // The LEED display name is preselected; it must be one of the strings added just above
            // for the selection to take.
            analysisType.SelectedItem = AnalysisUtil.AnalysisTypeDisplayNameMap[AnalysisType.LEED];

            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, Padding = new Padding(8) };
            panel.Controls.AddRange(new Control[] { location, Caption("Levels"), levels, Caption("Quality"), quality, Caption("Analysis type"), analysisType, email, credits, climate });
            // OK has no DialogResult, so both a click and Enter (AcceptButton) go through
            // okButton_Click and CanStart.
            var okButton = new Button { Text = "OK" };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var settingsButton = new Button { Text = "Settings…", AutoSize = true };
            okButton.Click += new EventHandler(okButton_Click);
            settingsButton.Click += new EventHandler(settingsButton_Click);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            // Right-to-left flow puts Cancel at the right edge, then OK, then Settings.
            buttons.Controls.AddRange(new Control[] { cancelButton, okButton, settingsButton });
            Controls.Add(panel);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;

            levels.ItemCheck += new ItemCheckEventHandler(levels_ItemCheck);
            quality.SelectedIndexChanged += new EventHandler(quality_SelectedIndexChanged);
        }

        private static Label Caption(string text)
        {
            return new Label { Text = text, AutoSize = true, Margin = new Padding(0, 8, 0, 0) };
        }

        public void SetRoomsDefined(bool defined)
        {
            roomsDefined = defined;
        }

        public void SetLightAnalysis(LightAnalysis analysis)
        {
            lightAnalysis = analysis;
        }

        public void SetLocation(string place)
        {
            location.Text = place;
        }

        /// <summary>Lists the levels lowest first ("All" leads), all of them checked.</summary>
        public void SetLevels(SortedList<DisplayLevel, DisplayLevel> list)
        {
            // Keeps the ItemCheck handler quiet during the fill; no quote is requested here, so
            // the credits text changes only on a later check change or quality change.
            checkingAll = true;
            levels.Items.Clear();
            foreach (DisplayLevel level in list.Keys)
            {
                levels.Items.Add(level, true);
            }
            checkingAll = false;
        }

        public void SetEmailAddress(string address)
        {
            email.Text = "E-mail " + address + " when the analysis is done";
        }

        public void SetCreditData(int cost, int available, int total)
        {
            // A negative available count is shown as Unlimited instead of a number.
            credits.Text = string.Format(Resources.RequiredCredits, cost) + "\n" +
                string.Format(Resources.AvailableCredits, available < 0 ? Resources.Unlimited : available.ToString());
        }

        public void SetClimateData(ClimateServerUtil climateData, Environment am, Environment pm)
        {
            // Shows the morning and afternoon environments' times and their GHI, rounded to whole
            // W/m².
            climate.Text = string.Format("{0}: GHI {1:0} W/m²\n{2}: GHI {3:0} W/m²", am.Time, am.SkyModel.GHI, pm.Time, pm.SkyModel.GHI);
        }

        public List<DisplayLevel> GetSelectedLevels()
        {
            List<DisplayLevel> selected = new List<DisplayLevel>();
            foreach (DisplayLevel level in levels.CheckedItems)
            {
                // Only the entry named All with ID 0 is left out; a level with either value
                // different is kept.
                if (level.Name != Resources.All || level.ID != 0)
                {
                    selected.Add(level);
                }
            }
            return selected;
        }

        public bool GetEmailFlag()
        {
            return email.Checked;
        }

        public AnalysisQuality GetQuality()
        {
            // The items are AnalysisQuality values, so the unboxing cast matches what the
            // constructor added.
            return (AnalysisQuality)quality.SelectedItem;
        }

        public AnalysisType GetAnalysisType()
        {
            // Maps the selected display string back to its AnalysisType.
            return AnalysisUtil.GetAnalysisTypeForString((string)analysisType.SelectedItem);
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (CanStart())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void settingsButton_Click(object sender, EventArgs e)
        {
            using (Settings settingsForm = new Settings())
            {
                settingsForm.ShowDialog(this);
            }
        }

        private void levels_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (checkingAll)
            {
                return;
            }
            int index = e.Index;
            // The new check state is in the list only after this event, so the follow-up runs once
            // the event is done.
            if (IsHandleCreated)
            {
                // The index is copied into a local for the queued call. Before the handle exists
                // BeginInvoke cannot be used, so LevelChecked runs at once and sees the check
                // state from before this change.
                BeginInvoke(new Action(() => LevelChecked(index)));
            }
            else
            {
                LevelChecked(index);
            }
        }

        private void quality_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateCost();
        }

        /// <summary>"All" checks or clears every level and is checked when they all are; the quote follows the levels checked.</summary>
        private void LevelChecked(int index)
        {
            checkingAll = true;
            if (index == 0)
            {
                // Index 0 is "All": its state is copied to every other level. Example: clearing
                // All clears every level, GetSelectedLevels returns none, and CanStart refuses OK.
                for (int i = 1; i < levels.Items.Count; i++)
                {
                    levels.SetItemChecked(i, levels.GetItemChecked(0));
                }
            }
            else
            {
                // All ends up checked only when every other level is; clearing one level clears
                // All.
                bool allChecked = true;
                for (int i = 1; i < levels.Items.Count; i++)
                {
                    allChecked = allChecked && levels.GetItemChecked(i);
                }
                levels.SetItemChecked(0, allChecked);
            }
            // The flag is cleared before UpdateCost, which quotes from the levels now checked.
            checkingAll = false;
            UpdateCost();
        }

        private void UpdateCost()
        {
            int cost;
            int available;
            int totalAvailable;
            // Without a LightAnalysis, or when GetCost returns false, the credits label keeps its
            // previous text.
            if (lightAnalysis != null && lightAnalysis.GetCost(GetSelectedLevels(), GetQuality(), out cost, out available, out totalAvailable))
            {
                SetCreditData(cost, available, totalAvailable);
            }
        }

        private bool CanStart()
        {
            string problem = null;
            AnalysisType type = GetAnalysisType();
            // The count excludes the "All" entry, so All checked alone with no levels is still
            // refused.
            if (GetSelectedLevels().Count == 0)
            {
                problem = Resources.NoLevelsSelected;
            }
            else if (!roomsDefined && type != AnalysisType.none && type != AnalysisType.SolarAccess)
            {
                problem = Resources.RoomsNeeded;
            }
            if (problem == null)
            {
                return true;
            }
            // With TitleAutoPrefix off, the title appears exactly as given, and the form stays
            // open after the message.
            new TaskDialog(Resources.Title) { TitleAutoPrefix = false, MainInstruction = problem }.Show();
            return false;
        }
    }
}
