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
    /// <summary>Issue 5: picking surfaces, analysing, showing and exporting the results.</summary>
    [Collection("Host")]
    public class AnalysisTests
    {
        private static InsolationAnalysisModel Model => InsolationAnalysisModel.GetInstance();
        private static SpatialFieldManager Sfm => SpatialFieldManager.GetSpatialFieldManager(Session.ActiveView);

        /// <summary>The mean shown value of one face of a mass (faces: 0 top, 2 south, 3 north).</summary>
        private static double FaceMean(int element, int face) =>
            Sfm.Fields.Values.Single(f => f.Reference.ElementId.IntegerValue == element && f.Reference.ConvertToStableRepresentation(null).EndsWith(":" + face))
                .Values.Average(v => v.Values[Sfm.CurrentMeasurement]);

        private static void ExpandResults()
        {
            typeof(System.Windows.Forms.Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(Control<PictureBox>(ThePanel, "resultsMetrics_pictureBox"), new object[] { EventArgs.Empty });
            Pump();
        }

        private static IList<Reference> Picked => Model.AnalyzeFacesMgr.GetViewAnalyzeFaces(Session.ActiveView.UniqueId);

        [Fact]
        public void OwnPicksTakeTheFacesPickedInTheHostDialogAndShowTheirArea()
        {
            OpenPanel("TwoViews.rvt");
            Selection.Answer = (candidates, pre) => candidates.Where(r => r.ElementId.IntegerValue == 100).Take(2).ToList();
            try
            {
                Control<ComboBox>(ThePanel, "selectionSet_comboBox").SelectedIndex = 0;
                Assert.True(Pump(() => Picked != null && Picked.Count == 2, 10));
                Assert.All(Picked, r => Assert.Equal(100, r.ElementId.IntegerValue));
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
                Assert.Equal(12, Sfm.Fields.Count);
                // The tall mass's south face is partly in the low mass's shadow; the low mass's south face is open.
                Assert.True(FaceMean(100, 2) < FaceMean(101, 2), FaceMean(100, 2) + " vs " + FaceMean(101, 2));
                // The low mass's north face looks at the tall mass, which hides much of its sky.
                Assert.True(FaceMean(101, 3) < FaceMean(100, 3));
                Assert.True(FaceMean(100, 0) > FaceMean(100, 2));
                Assert.True(Control<Label>(ThePanel, "label_Results1_Main").Visible);
                Assert.NotEqual("0", Control<Label>(ThePanel, "label_Results1_Main").Text);
            }
            finally { CloseAll(); }
        }

        [Fact]
        public void AnalyzePressedAgainDuringTheRunStopsIt()
        {
            OpenPanel();
            var answer = TaskDialog.Answer;
            TaskDialog.Answer = d => d.CommandLinks.Contains(Res("QueryAnalysisStoppingLink1")) ? TaskDialogResult.CommandLink1 : TaskDialogResult.Ok;
            try
            {
                StartAnalysisOfAllMassFaces();
                Assert.True(Pump(() => Model.AnalysisPackage?.CalculationStatus == EnumAnalysisStatus.InProgress, 20));
                Click("button_Analyze");
                Assert.True(Pump(() => Model.AnalysisPackage.CalculationStatus == EnumAnalysisStatus.Stopped, 20));
                Pump(() => false, 2);
                Assert.False(Model.AnalysisPackage.IsCompleted());
            }
            finally { TaskDialog.Answer = answer; CloseAll(); }
        }

        [Fact]
        public void SwitchingToPVEnergyShowsItsDataAndSummary()
        {
            OpenPanel("TwoViews.rvt");
            try
            {
                PickAllMassFacesAndAnalyse();
                Control<ComboBox>(ThePanel, "comboBox_AnalysisType").SelectedIndex = 1;
                Pump(() => false, 2);
                var data = Control<ComboBox>(ThePanel, "comboBox_Data");
                Assert.Contains(Res("PVEnergyAVFType"), data.Items.Cast<object>().Select(o => o.ToString()));
                Assert.Equal(Res("PVEnergyProductionLabel"), Control<Label>(ThePanel, "label_Title_1").Text);
            }
            finally { CloseAll(); }
        }

        [Fact]
        public void StudySettingsGridChangesTheNextAnalysis()
        {
            OpenPanel("TwoViews.rvt");
            EventHandler answer = null;
            try
            {
                PickAllMassFacesAndAnalyse();
                int before = Sfm.Fields.Values.Sum(f => f.Points.Count);
                answer = (s, e) =>
                {
                    var form = Application.OpenForms.OfType<FormStudySettings>().FirstOrDefault();
                    if (form == null) return;
                    Application.Idle -= answer;
                    Control<InsolationAnalysis.Controls.CustomTrackBar>(form, "customTrackBar_AnalysisGrid").Value = 10;
                    Control<Button>(form, "button_Apply").PerformClick();
                };
                Application.Idle += answer;
                Click("button_StudySettings");
                Pump(() => false, 1);
                PickAllMassFacesAndAnalyse();
                Assert.True(10 == Model.AnalysisPackage.CalcSetting.Complexity, string.Join("\n", Session.Messages));
                Assert.True(Sfm.Fields.Values.Sum(f => f.Points.Count) < before);
            }
            finally { Application.Idle -= answer; CloseAll(); }
        }

        [Fact]
        public void SunSettingsButtonPostsTheHostCommandAndItsDialogChangesTheView()
        {
            OpenPanel();
            SunSettingsDialog.Answer = sun => { sun.SunAndShadowType = SunAndShadowType.OneDayStudy; return true; };
            try
            {
                Click("button_SpecifySunPosition");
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
                data.SelectedItem = Res("CumulativeInsolationLabel");
                Pump(() => false, 1);
                Assert.Equal((int)EnumResultAccumulator.Cumulative, Sfm.CurrentMeasurement);
                Control<ComboBox>(ThePanel, "comboBox_Units").SelectedItem = Res("EnumUnitsKWhperM2");
                Pump(() => false, 1);
                Assert.Equal((int)EnumResultUnits.KWHperM2, Sfm.GetResultSchema(Model.VisualizationMgr.GetSchemaIndex(Session.ActiveView)).CurrentUnits);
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
                Assert.Equal("Options", UIApplication.PostedCommands.Last());
            }
            finally { CloseAll(); }
        }

        [Fact]
        public void ExportWritesTheComputedValuesPerPointToCsv()
        {
            OpenPanel("TwoViews.rvt");
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            try
            {
                PickAllMassFacesAndAnalyse();
                Model.ExternalEventMgr.Raise(ExternalEventTaskType.ExportResultsToCSV, Session.ActiveView, path);
                Assert.True(Pump(() => File.Exists(path) && new FileInfo(path).Length > 0, 10));
                Pump(() => false, 1);
                // Per surface: id, type, category, object id, average, area, total; faces in pick order (top, bottom, south, ...).
                var surfaces = File.ReadAllLines(path).Select(l => l.Split(',')).Where(f => f.Length == 7 && f[2] == "Mass").ToList();
                Func<int, int, double> average = (id, face) => double.Parse(surfaces.Where(f => f[3] == id.ToString()).ElementAt(face)[4], CultureInfo.CurrentCulture);
                Assert.Equal(12, surfaces.Count);
                Assert.Equal(FaceMean(100, 2), average(100, 2), 6);
                Assert.True(average(100, 2) < average(101, 2));
                Assert.True(surfaces.Select(f => f[4]).Distinct().Count() > 5);
            }
            finally { CloseAll(); File.Delete(path); }
        }

        [Fact]
        public void RightDoubleClickShowsTheSkyOfAPointWithItsShadingMask()
        {
            OpenPanel("TwoViews.rvt");
            try
            {
                PickAllMassFacesAndAnalyse();
                typeof(System.Windows.Forms.Control).GetMethod("OnMouseDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(ThePanel, new object[] { new MouseEventArgs(MouseButtons.Right, 2, 10, 10, 0) });
                Pump(() => false, 1);
                var debug = Application.OpenForms.OfType<InsolationAnalysis.DebugUI.Form_Debug>().Single();
                Assert.True(debug.Visible);
                // A point on the tall mass's south face (after its top and bottom faces' points).
                Control<NumericUpDown>(debug, "numericUpDown_CPIndex").Value = 300;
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
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "003_InsolationAnalysis");
            File.WriteAllText(Path.Combine(folder, "Far.rvt"), File.ReadAllText(Path.Combine(folder, "TwoViews.rvt")).Replace("latitude=\"42.3601\"", "latitude=\"10\""));
            OpenPanel("Far.rvt");
            var answer = TaskDialog.Answer;
            TaskDialog.Answer = d => d.Title == Res("TaskWeaStnFarAwayTitle") ? TaskDialogResult.CommandLink1 : TaskDialogResult.Ok;
            try
            {
                TaskDialog.Shown.Clear();
                StartAnalysisOfAllMassFaces();
                Assert.True(Pump(() => TaskDialog.Shown.Any(d => d.Title == Res("TaskWeaStnFarAwayTitle")), 20));
                Pump(() => false, 2);
                Assert.Null(Sfm);
            }
            finally { TaskDialog.Answer = answer; CloseAll(); }
        }
    }
}
