/*
 * Drives the insolation panel through its controls as a user would, then checks the results in
 * three places: the active view's spatial field manager, the panel's labels and exported files.
 * Each test opens a fresh copy of a model with OpenPanel and sets a combo box or clicks a control.
 * It then pumps the host's idle work and the window messages until the expected state appears, and
 * closes every model in its finally block. Modal dialogs and host prompts are answered by handlers
 * on Application.Idle or on the host's Answer delegates. Tests that set these restore or remove
 * them in finally. FaceMean links a mass face to its field by reference equality.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Ecotect.EcotectServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Host;
using InsolationAnalysis;
using Xunit;
using static Tests.Insolation.InsolationSession;
using View = Autodesk.Revit.DB.View;

namespace Tests.Insolation
{
    /// <summary>Picking surfaces, analysing, showing and exporting the results.</summary>
    [Collection("Host")]
    public class AnalysisTests
    {
        /// <summary>
        /// Expression-bodied, so it is read again on each use rather than cached in the test class.
        /// </summary>
        private static InsolationAnalysisModel Model => InsolationAnalysisModel.GetInstance();
        /// <summary>
        /// Looked up for whatever view is active at each access, so after Session.Activate it
        /// follows the new view.
        /// </summary>
        private static SpatialFieldManager Sfm => SpatialFieldManager.GetSpatialFieldManager(Session.ActiveView);

        /// <summary>The mean shown value (or the given measurement) of one face of a mass (faces: 0 top, 2 south, 3 north).</summary>
        private static double FaceMean(int element, int face, int measurement = -1) =>
            Sfm.Fields.Values.Single(f => f.Reference.Equals(Session.ActiveDocument.GetElement(new ElementId(element)).get_Geometry(new Options())
                .Cast<Solid>().Single().Faces.get_Item(face).Reference)).Values.Average(v => v.Values[measurement < 0 ? Sfm.CurrentMeasurement : measurement]);

        /// <summary>The number the panel shows as its main result.</summary>
        private static double MainResult() =>
            double.Parse(Control<Label>(ThePanel, "label_Results1_Main").Text, NumberStyles.Number, CultureInfo.CurrentCulture);

        /// <summary>Clicks one of the panel's picture controls, as the user does.</summary>
        private static void ClickPicture(string name) =>
            typeof(System.Windows.Forms.Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(Control<PictureBox>(ThePanel, name), new object[] { EventArgs.Empty });

        /// <summary>Opens the results group with its arrow, unless an earlier test left it open.</summary>
        private static void ExpandResults()
        {
            // The group's visibility tells whether it already shows, so the arrow is clicked only
            // when it does not.
            if (Control<GroupBox>(ThePanel, "groupBox_ResultsSettings").Visible) return;
            ClickPicture("resultsMetrics_pictureBox");
            // Pump with no wait runs one round of idle work and messages, so the change lands
            // before the caller reads the group.
            Pump();
        }

        /// <summary>
        /// The references the add-in stores for the active view, keyed by the view's UniqueId. The
        /// tests check for null before counting them.
        /// </summary>
        private static IList<Reference> Picked => Model.AnalyzeFacesMgr.GetViewAnalyzeFaces(Session.ActiveView.UniqueId);

        [Fact]
        public void OwnPicksTakeTheFacesPickedInTheHostDialogAndShowTheirArea()
        {
            OpenPanel("TwoViews.rvt");
            // The host's pick dialog is answered with the first two candidate references on
            // element 100, so two faces of the tall mass come back.
            Selection.Answer = (candidates, pre) => candidates.Where(r => r.ElementId.IntegerValue == 100).Take(2).ToList();
            try
            {
                // Index 0 selects the user's own picks, which opens the host pick dialog answered
                // above.
                Control<ComboBox>(ThePanel, "selectionSet_comboBox").SelectedIndex = 0;
                // The picks arrive only through pumped idle work, so the test waits up to ten
                // seconds for two stored references.
                Assert.True(Pump(() => Picked != null && Picked.Count == 2, 10));
                Assert.All(Picked, r => Assert.Equal(100, r.ElementId.IntegerValue));
                // The area label must not read "0" once faces are picked.
                Assert.NotEqual("0", Control<Label>(ThePanel, "label_Results2").Text);
            }
            finally { Selection.Answer = null; CloseAll(); }
        }

        [Fact]
        public void RoofTopsPickTheTopFaceOfEachRoof()
        {
            OpenPanel("TwoViews.rvt");
            try
            {
                // Index 1 picks roof tops. The test expects one top face, on element 102.
                Control<ComboBox>(ThePanel, "selectionSet_comboBox").SelectedIndex = 1;
                Assert.True(Pump(() => Picked != null && Picked.Count == 1, 10));
                Assert.Equal(102, Picked[0].ElementId.IntegerValue);
            }
            finally { CloseAll(); }
        }

        [Fact]
        public void AnalysingAllMassFacesDrawsValuesPerFaceLowerWhereOneMassShadesTheOther()
        {
            OpenPanel("TwoViews.rvt");
            try
            {
                PickAllMassFacesAndAnalyse();
                // One field for each analysed mass face.
                Assert.Equal(12, Sfm.Fields.Count);
                // The tall mass's south face is partly in the low mass's shadow; the low mass's south face is open.
                Assert.True(FaceMean(100, 2) < FaceMean(101, 2), FaceMean(100, 2) + " vs " + FaceMean(101, 2));
                // The low mass's north face looks at the tall mass, which hides much of its sky.
                Assert.True(FaceMean(101, 3) < FaceMean(100, 3));
                // The test expects the tall mass's top face to receive more than its own south
                // face.
                Assert.True(FaceMean(100, 0) > FaceMean(100, 2));
                // The main result label must be shown and must not read "0" after the run
                // completes.
                Assert.True(Control<Label>(ThePanel, "label_Results1_Main").Visible);
                Assert.NotEqual("0", Control<Label>(ThePanel, "label_Results1_Main").Text);
            }
            finally { CloseAll(); }
        }

        [Fact]
        public void AnalyzePressedAgainDuringTheRunStopsIt()
        {
            OpenPanel();
            // The current answer delegate is kept so the finally block can put it back for later
            // tests.
            var answer = TaskDialog.Answer;
            // The stop query is answered with its first command link. Every other dialog gets Ok.
            TaskDialog.Answer = d => d.CommandLinks.Contains(Res("QueryAnalysisStoppingLink1")) ? TaskDialogResult.CommandLink1 : TaskDialogResult.Ok;
            try
            {
                StartAnalysisOfAllMassFaces();
                // Waits until the run is in progress so that the second press of Analyze lands
                // during it.
                Assert.True(Pump(() => Model.AnalysisPackage?.CalculationStatus == EnumAnalysisStatus.InProgress, 20));
                Click("button_Analyze");
                Assert.True(Pump(() => Model.AnalysisPackage.CalculationStatus == EnumAnalysisStatus.Stopped, 20));
                // Two more seconds of pumping let queued work run before checking that the package
                // never completed.
                Pump(() => false, 2);
                Assert.False(Model.AnalysisPackage.IsCompleted());
            }
            finally { TaskDialog.Answer = answer; CloseAll(); }
        }

        [Fact]
        public void PVEnergyAnalysisGivesAYearlyEnergyAndAPaybackWithinTheLimit()
        {
            OpenPanel("TwoViews.rvt");
            try
            {
                // Index 1 of the analysis type list selects the PV energy analysis checked below.
                Control<ComboBox>(ThePanel, "comboBox_AnalysisType").SelectedIndex = 1;
                // One second of pumping lets the type change settle before faces are picked.
                Pump(() => false, 1);
                PickAllMassFacesAndAnalyse();
                var data = Control<ComboBox>(ThePanel, "comboBox_Data");
                // The data list must offer the PV energy result type, and the title label must
                // switch to the production wording.
                Assert.Contains(Res("PVEnergyAVFType"), data.Items.Cast<object>().Select(o => o.ToString()));
                Assert.Equal(Res("PVEnergyProductionLabel"), Control<Label>(ThePanel, "label_Title_1").Text);
                Assert.True(MainResult() > 0);
                // "<years> years to pay back the system costs", under the default 50 year limit.
                var payback = Control<Label>(ThePanel, "label_CustomSunSettings").Text;
                // The text before the first space is the years, e.g. "12.5 years to pay back ..."
                // gives 12.5. If the label has no space, IndexOf returns -1 and Substring throws.
                double years = double.Parse(payback.Substring(0, payback.IndexOf(' ')), CultureInfo.CurrentCulture);
                Assert.True(years > 0 && years < 50, payback);
                // The panels cover most of the analysed faces, shown in m² (face areas are in ft²).
                double faceArea = Sfm.Fields.Values.Sum(f => ((Face)Session.ActiveDocument.GetElement(f.Reference.ElementId).GetGeometryObjectFromReference(f.Reference)).Area) * 0.092903;
                // Each field's face area in ft² is summed and converted with 0.092903 m² per ft².
                // For example, a 60 ft x 40 ft face of 2400 ft² becomes 222.97 m². The shown panel
                // area must lie between half of that total and all of it.
                Assert.InRange(double.Parse(Control<Label>(ThePanel, "label_Results2").Text, NumberStyles.Number, CultureInfo.CurrentCulture), 0.5 * faceArea, faceArea);
            }
            finally { CloseAll(); }
        }

        [Fact]
        public void StudySettingsGridChangesTheNextAnalysis()
        {
            OpenPanel("TwoViews.rvt");
            // Declared before it is assigned so that the lambda can unsubscribe itself. The
            // finally block can also remove it if the form never opens.
            EventHandler answer = null;
            try
            {
                PickAllMassFacesAndAnalyse();
                // The point count of the first run, compared with the run after the grid changes.
                int before = Sfm.Fields.Values.Sum(f => f.Points.Count);
                answer = (s, e) =>
                {
                    // Idle fires repeatedly, so the handler waits until the study settings form is
                    // open, then detaches itself and acts only once.
                    var form = Application.OpenForms.OfType<FormStudySettings>().FirstOrDefault();
                    if (form == null) return;
                    Application.Idle -= answer;
                    // Sets the grid track bar to 10 and applies it. The next analysis must then
                    // report Complexity 10.
                    Control<InsolationAnalysis.Controls.CustomTrackBar>(form, "customTrackBar_AnalysisGrid").Value = 10;
                    Control<Button>(form, "button_Apply").PerformClick();
                };
                Application.Idle += answer;
                Click("button_StudySettings");
                Pump(() => false, 1);
                PickAllMassFacesAndAnalyse();
                // The host's messages form the failure text, so a rejected setting shows its
                // reason.
                Assert.True(10 == Model.AnalysisPackage.CalcSetting.Complexity, string.Join("\n", Session.Messages));
                // The test expects grid 10 to put fewer calculation points on the faces than the
                // first run did.
                Assert.True(Sfm.Fields.Values.Sum(f => f.Points.Count) < before);
            }
            finally { Application.Idle -= answer; CloseAll(); }
        }

        [Fact]
        public void StudySettingsFullAnnualPeriodMakesTheNextAnalysisAWholeYear()
        {
            var doc = OpenPanel("TwoViews.rvt");
            EventHandler answer = null;
            try
            {
                // The "Solar" view studies June only.
                Session.Activate(doc, (View)doc.GetElement(new ElementId(22)));
                // One second of pumping lets the panel rebind to the activated view before the
                // settings form opens.
                Pump(() => false, 1);
                answer = (s, e) =>
                {
                    var form = Application.OpenForms.OfType<FormStudySettings>().FirstOrDefault();
                    if (form == null) return;
                    Application.Idle -= answer;
                    // Index 0 of the period list is the full annual period, checked below as 1/1
                    // to 12/31.
                    Control<ComboBox>(form, "analysisPeriodComboBox").SelectedIndex = 0;
                    Control<Button>(form, "button_Apply").PerformClick();
                };
                Application.Idle += answer;
                Click("button_StudySettings");
                Pump(() => false, 1);
                PickAllMassFacesAndAnalyse();
                var sun = Session.ActiveView.SunAndShadowSettings;
                // The M/d format in the invariant culture gives culture-free text such as "1/1
                // 12/31" for comparison.
                Assert.Equal("1/1 12/31", sun.StartDateAndTime.ToString("M/d", CultureInfo.InvariantCulture) + " " + sun.EndDateAndTime.ToString("M/d", CultureInfo.InvariantCulture));
                // The roof's total over its daily average: the days studied.
                Assert.Equal(365, FaceMean(100, 0, (int)EnumResultAccumulator.Cumulative) / FaceMean(100, 0, (int)EnumResultAccumulator.Average), 3);
            }
            finally { Application.Idle -= answer; CloseAll(); }
        }

        [Fact]
        public void SunSettingsButtonPostsTheHostCommandAndItsDialogChangesTheView()
        {
            OpenPanel();
            // The stubbed sun settings dialog switches the view to a one-day study and returns
            // true, as a confirmed dialog does.
            SunSettingsDialog.Answer = sun => { sun.SunAndShadowType = SunAndShadowType.OneDayStudy; return true; };
            try
            {
                Click("button_SpecifySunPosition");
                // The button posts a host command that runs during idle work, so the change shows
                // only after pumping.
                Assert.True(Pump(() => Session.ActiveView.SunAndShadowSettings.SunAndShadowType == SunAndShadowType.OneDayStudy, 10));
                Assert.Equal("SunSettings", UIApplication.PostedCommands.Last());
            }
            finally { SunSettingsDialog.Answer = null; CloseAll(); }
        }

        [Fact]
        public void ResultsDisplayFollowsDataUnitsAndStyle()
        {
            OpenPanel("TwoViews.rvt");
            try
            {
                PickAllMassFacesAndAnalyse();
                var data = Control<ComboBox>(ThePanel, "comboBox_Data");
                // Choosing the cumulative item by its resource text must switch the manager's
                // current measurement to the cumulative index.
                data.SelectedItem = Res("CumulativeInsolationLabel");
                Pump(() => false, 1);
                Assert.Equal((int)EnumResultAccumulator.Cumulative, Sfm.CurrentMeasurement);
                // The main result in the units shown before the switch, kept for the ratio check
                // below.
                double wattHours = MainResult();
                Control<ComboBox>(ThePanel, "comboBox_Units").SelectedItem = Res("EnumUnitsBTUperFt2");
                Pump(() => false, 1);
                // The visualisation manager's schema index for the view selects the result schema,
                // whose current units must now be BTU/ft².
                Assert.Equal((int)EnumResultUnits.BTUperft2, Sfm.GetResultSchema(Model.VisualizationMgr.GetSchemaIndex(Session.ActiveView)).CurrentUnits);
                // The same total energy: 1 Wh is 3.412 BTU (0.317 BTU/ft² per Wh/m² over 0.092903 m² per ft²).
                Assert.InRange(MainResult() / (wattHours * 0.317 / 0.092903), 0.99999, 1.00001);
                // Choosing a style by its resource text must set the view's analysis display style
                // to the element of that name.
                Control<ComboBox>(ThePanel, "comboBox_Style").SelectedItem = Res("AVFStyle_SolarAnalysisPVEnergy");
                Pump(() => false, 1);
                Assert.Equal(Res("AVFStyle_SolarAnalysisPVEnergy"), Session.ActiveDocument.GetElement(Session.ActiveView.AnalysisDisplayStyleId).Name);
            }
            finally { CloseAll(); }
        }

        [Fact]
        public void PresentationButtonPostsTheOptionsCommand()
        {
            OpenPanel();
            try
            {
                ExpandResults();
                Click("button_SpecifyPresentationStyle");
                Pump(() => false, 1);
                // The last command posted to the host must be its options command.
                Assert.Equal("Options", UIApplication.PostedCommands.Last());
            }
            finally { CloseAll(); }
        }

        [Fact]
        public void ExportControlWritesTheComputedValuesToTheCsvFileNamedInItsDialog()
        {
            OpenPanel("TwoViews.rvt");
            // A fresh file name under the temp folder, so no earlier file can satisfy the
            // existence check.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            EventHandler answer = null;
            try
            {
                PickAllMassFacesAndAnalyse();
                ExpandResults();
                var export = Control<PictureBox>(ThePanel, "pictureBox_Export");
                // The export picture must be enabled once results are shown.
                Assert.True(export.Enabled);
                answer = (s, e) =>
                {
                    // The file dialog is found among the open forms as the modal form carrying the
                    // export title. Until it appears, the handler returns and waits for the next
                    // idle.
                    var dialog = Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault(f => f.Modal && f.Text == Res("FileDialog_Export_Title"));
                    if (dialog == null) return;
                    Application.Idle -= answer;
                    // The dialog's single editable combo box takes the path, and its accept button
                    // confirms it.
                    dialog.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                    ((Button)dialog.AcceptButton).PerformClick();
                };
                Application.Idle += answer;
                ClickPicture("pictureBox_Export");
                // Waits for a non-empty file, then pumps one more second so writing ends before
                // the file is read.
                Assert.True(Pump(() => File.Exists(path) && new FileInfo(path).Length > 0, 10));
                Pump(() => false, 1);
                // Per surface: id, type, category, object id, average, area, total; faces in pick order (top, bottom, south, ...).
                var surfaces = File.ReadAllLines(path).Select(l => l.Split(',')).Where(f => f.Length == 7 && f[2] == "Mass").ToList();
                // Takes the rows whose object id matches, picks the face-th of them in file order
                // and parses the given field. For example, column(100, 2, 4) is the average of the
                // tall mass's south face.
                Func<int, int, int, double> column = (id, face, index) => double.Parse(surfaces.Where(f => f[3] == id.ToString()).ElementAt(face)[index], CultureInfo.CurrentCulture);
                Assert.Equal(12, surfaces.Count);
                // The exported average of that face must equal the field's mean to six decimals.
                Assert.Equal(FaceMean(100, 2), column(100, 2, 4), 6);
                Assert.True(column(100, 2, 4) < column(101, 2, 4));
                // More than five distinct averages show that the values differ per surface.
                Assert.True(surfaces.Select(f => f[4]).Distinct().Count() > 5);
                // Wh/m² over the area in m²: the tall mass's 60 ft x 40 ft top.
                Assert.Equal(60 * 40 * 0.092903, column(100, 0, 5), 6);
                // Total equals average times area to three decimals. For example, a 222.97 m² top
                // at 1000 Wh/m² gives about 222967 Wh.
                Assert.Equal(column(100, 0, 4) * column(100, 0, 5), column(100, 0, 6), 3);

                // A display update that exports on its own writes the units it has just shown.
                File.Delete(path);
                // Sets the static auto-export path. The finally block resets it to null so later
                // tests do not export.
                CalculationSetting.m_bAutoExportLocationString = path;
                // Raises a display update through the external event with a copy of the current
                // settings, switched to BTU/ft² with auto export on.
                Model.ExternalEventMgr.Raise(ExternalEventTaskType.UpdateDisplay, Session.ActiveView,
                    new CalculationSetting(Model.AnalysisPackage.CalcSetting) { ResultUnits = EnumResultUnits.BTUperft2, AutoExportResults = true });
                Assert.True(Pump(() => File.Exists(path) && new FileInfo(path).Length > 0, 10));
                Pump(() => false, 1);
                // The second line of the new file must end with the BTU/ft² unit text.
                Assert.EndsWith(Res("EnumUnitsBTUperFt2"), File.ReadAllLines(path)[1]);
            }
            finally { Application.Idle -= answer; CloseAll(); File.Delete(path); CalculationSetting.m_bAutoExportLocationString = null; }
        }

        [Fact]
        public void RightDoubleClickShowsTheSkyOfAPointWithItsShadingMask()
        {
            OpenPanel("TwoViews.rvt");
            try
            {
                PickAllMassFacesAndAnalyse();
                // OnMouseDoubleClick is protected, so it is invoked through reflection with the
                // right button, two clicks, at 10,10 on the panel.
                typeof(System.Windows.Forms.Control).GetMethod("OnMouseDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(ThePanel, new object[] { new MouseEventArgs(MouseButtons.Right, 2, 10, 10, 0) });
                Pump(() => false, 1);
                // Single requires exactly one debug form to be open.
                var debug = Application.OpenForms.OfType<InsolationAnalysis.DebugUI.Form_Debug>().Single();
                Assert.True(debug.Visible);
                // A point on the tall mass's south face (after its top and bottom faces' points).
                Control<NumericUpDown>(debug, "numericUpDown_CPIndex").Value = 300;
                // Showing the mask for point 300 fills the sky dome's shading values, which must
                // contain both 0 and 1.
                Control<Button>(debug, "button_ViewShadingMask").PerformClick();
                var dome = Control<InsolationAnalysis.DebugUI.SkyDomeDebugCtrl>(debug, "debugCtrl_SkyDome");
                var values = Control<float[,]>(dome, "ShadingValues").Cast<float>().ToList();
                Assert.Contains(0f, values);
                Assert.Contains(1f, values);
                debug.Hide();
            }
            finally { CloseAll(); }
        }
    
        [Fact]
        public void AWeatherStationFarFromTheSiteIsQueriedAndCanStopTheAnalysis()
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InsolationAnalysis");
            // The model is text, so replacing the latitude attribute's text with 10 moves the site
            // far from its weather station. If that text is absent, the copy stays unchanged.
            File.WriteAllText(Path.Combine(folder, "Far.rvt"), File.ReadAllText(Path.Combine(folder, "TwoViews.rvt")).Replace("latitude=\"42.3601\"", "latitude=\"10\""));
            OpenPanel("Far.rvt");
            var answer = TaskDialog.Answer;
            // The far-station dialog is answered with its first command link, which the test
            // expects to stop the run.
            TaskDialog.Answer = d => d.Title == Res("TaskWeaStnFarAwayTitle") ? TaskDialogResult.CommandLink1 : TaskDialogResult.Ok;
            try
            {
                // Cleared so that only dialogs from this run are searched.
                TaskDialog.Shown.Clear();
                StartAnalysisOfAllMassFaces();
                Assert.True(Pump(() => TaskDialog.Shown.Any(d => d.Title == Res("TaskWeaStnFarAwayTitle")), 20));
                // Two more seconds of pumping let the stop take effect before the status is
                // checked.
                Pump(() => false, 2);
                Assert.Equal(EnumAnalysisStatus.Stopped, Model.AnalysisPackage.CalculationStatus);
            }
            finally { TaskDialog.Answer = answer; CloseAll(); }
        }

        [Fact]
        public void TheSitesStationIsDownloadedAndAStationWithoutDataTellsOfTheDefaultOnce()
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InsolationAnalysis");
            // The copy's station id text is replaced, giving a station that the test expects to
            // have no data.
            File.WriteAllText(Path.Combine(folder, "NoData.rvt"), File.ReadAllText(Path.Combine(folder, "TwoViews.rvt")).Replace("725090_14739", "725095_14739"));
            // The cached station file in the temp MRA folder, named after the model's station id.
            var cache = Path.Combine(Path.GetTempPath(), "MRA", "725090_14739.mra");
            // Counts the shown dialogs whose main instruction is the default weather file message.
            Func<int> defaultMessages = () => TaskDialog.Shown.Count(d => d.MainInstruction == Res("UsingDefaultWeatherDataFile"));
            OpenPanel("TwoViews.rvt");
            try
            {
                // Nothing downloaded or chosen yet.
                File.Delete(cache);
                // Deleting the cache and clearing the chosen station name make the run fetch the
                // station again.
                Model.WeatherStationName = null;
                TaskDialog.Shown.Clear();
                StartAnalysisOfAllMassFaces();
                Assert.True(Pump(() => Model.AnalysisPackage?.CalculationStatus == EnumAnalysisStatus.InProgress, 20));
                // The cache file must exist once the run is in progress, with no default-data
                // message shown.
                Assert.True(File.Exists(cache));
                Assert.Equal(0, defaultMessages());
            }
            finally { CloseAll(); }
            // Cleared between the two models so that the count covers only the second run, which
            // must show the message exactly once.
            TaskDialog.Shown.Clear();
            OpenPanel("NoData.rvt");
            try
            {
                StartAnalysisOfAllMassFaces();
                Assert.True(Pump(() => Model.AnalysisPackage?.CalculationStatus == EnumAnalysisStatus.InProgress, 20));
                Assert.Equal(1, defaultMessages());
            }
            finally { CloseAll(); }
        }
    }
}
