/*
 * Checks how the add-in's command and panel respond to the host. Covered are the views the command
 * accepts, binding to the active view, hiding instead of closing, and clearing results when a mass
 * changes or is deleted. Further tests cover stopping a run when its model closes and restoring
 * settings saved with the view. Most tests open a model copy through the session helpers, act on
 * the host or the panel, and pump until the effect shows. The last two use CalculationSetting on
 * its own, with no model open.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.UI;
using Host;
using Xunit;
using static Tests.Insolation.InsolationSession;

namespace Tests.Insolation
{
    /// <summary>The panel opened from the host, its background work, closing it, help.</summary>
    [Collection("Host")]
    public class PanelTests
    {
        [Fact]
        public void CommandOnA3DViewOpensThePanelBoundToTheViewWithAStudyAndTheDisplayStyles()
        {
            var doc = OpenPanel();
            try
            {
                Assert.True(ThePanel.Visible);
                // The panel must be bound to the view that was active when the command ran.
                Assert.Equal(Session.ActiveView.Id, ThePanel.ActiveView.Id);
                Assert.Equal(SunAndShadowType.MultiDayStudy, Session.ActiveView.SunAndShadowSettings.SunAndShadowType);
                // The add-in's display styles must exist in the document, found by name among
                // analysis display style elements.
                Assert.Contains("Solar Analysis - Default", new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_AnalysisDisplayStyle).Select(e => e.Name));
            }
            finally { CloseAll(); }
        }

        [Fact]
        public void CommandOnAPlanViewIsRefusedWithItsMessage()
        {
            var doc = Open();
            try
            {
                // The test expects the command to refuse element 30 and show the 2D view message.
                Session.Activate(doc, doc.GetElement(new ElementId(30)) as View);
                TaskDialog.Shown.Clear();
                Assert.Equal(Result.Cancelled, RunCommand());
                Assert.Contains(TaskDialog.Shown, d => d.MainInstruction == Res("ViewNotValid2DView"));
            }
            finally { CloseAll(); }
        }

        [Fact]
        public void CommandOnAWireframeViewAsksForAnotherVisualStyle()
        {
            var doc = Open();
            try
            {
                // A view's display style can change only inside a transaction, which is committed
                // before the command runs.
                using (var t = new Transaction(doc, "style"))
                {
                    t.Start();
                    Session.ActiveView.DisplayStyle = DisplayStyle.Wireframe;
                    t.Commit();
                }
                TaskDialog.Shown.Clear();
                Assert.Equal(Result.Cancelled, RunCommand());
                // The expected text is the resource format filled with the wireframe style's name,
                // and the panel must stay hidden.
                Assert.Contains(TaskDialog.Shown, d => d.MainInstruction == string.Format(Res("QueryViewStyle"), Res("VisualStyleWireframe")));
                Assert.False(ThePanel.Visible);
            }
            finally { CloseAll(); }
        }

        [Fact]
        public void OpeningAModelBindsTheSharedParametersAndGivesTheModelItsId()
        {
            var doc = Open("TwoViews.rvt");
            try
            {
                // Opening alone, with no command run, must give a non-empty document GUID and a
                // calculation settings parameter on every view.
                Assert.False(string.IsNullOrEmpty(doc.ProjectInformation.LookupParameter("SR Document GUID").AsString()));
                Assert.All(new FilteredElementCollector(doc).OfClass(typeof(View)).Cast<View>(),
                    v => Assert.NotNull(v.LookupParameter("SR View Calculation Settings")));
            }
            finally { CloseAll(); }
        }

        [Fact]
        public void OpeningAModelWhoseIdIsEmptyGivesItANewId()
        {
            var doc = Open("TwoViews.rvt");
            try
            {
                var id = doc.ProjectInformation.LookupParameter("SR Document GUID").AsString();
                // The saved model is text, so after closing it the id is removed from the file.
                // Reopening must then yield a non-empty id again.
                doc.Save();
                Session.CloseDocument(doc, false);
                System.IO.File.WriteAllText(doc.PathName, System.IO.File.ReadAllText(doc.PathName).Replace(id, ""));
                doc = Session.Open(doc.PathName);
                Assert.False(string.IsNullOrEmpty(doc.ProjectInformation.LookupParameter("SR Document GUID").AsString()));
            }
            finally { CloseAll(); }
        }

        [Fact]
        public void SwitchingViewsRebindsThePanel()
        {
            var doc = OpenPanel("TwoViews.rvt");
            try
            {
                var solar = (View)doc.GetElement(new ElementId(22));
                Session.Activate(doc, solar);
                Pump(() => false, 1);
                Assert.Equal(solar.Id, ThePanel.ActiveView.Id);
                // Surface selection is enabled on view 22, and the test expects it to be disabled
                // on element 30.
                Assert.True(Control<System.Windows.Forms.Button>(ThePanel, "button_SurfaceSelection").Enabled);
                Session.Activate(doc, (View)doc.GetElement(new ElementId(30)));
                Pump(() => false, 1);
                Assert.False(Control<System.Windows.Forms.Button>(ThePanel, "button_SurfaceSelection").Enabled);
            }
            finally { CloseAll(); }
        }

        [Fact]
        public void CloseBoxHidesThePanel()
        {
            OpenPanel();
            try
            {
                // Closing the form must only hide it, leaving the instance undisposed.
                ThePanel.Close();
                Assert.True(Pump(() => !ThePanel.Visible));
                Assert.False(ThePanel.IsDisposed);
            }
            finally { CloseAll(); }
        }

        [Fact]
        public void ChangingAMassBeforeAnyAnalysisFailsNothingAndAfterItClearsTheStaleResults()
        {
            var doc = OpenPanel("TwoViews.rvt");
            try
            {
                Control<System.Windows.Forms.ComboBox>(ThePanel, "selectionSet_comboBox").SelectedIndex = 2;
                Pump(() => false, 1);
                // Earlier messages are skipped so that only those caused by the edit are checked
                // for failures.
                int seen = Session.Messages.Count;
                using (var t = new Transaction(doc, "Edit mass")) { t.Start(); doc.GetElement(new ElementId(101)).Name = "Low edited"; t.Commit(); }
                Pump(() => false, 1);
                Assert.DoesNotContain(Session.Messages.Skip(seen), m => m.Contains("failed"));
                PickAllMassFacesAndAnalyse();
                var model = InsolationAnalysis.InsolationAnalysisModel.GetInstance();
                // A schema index of zero or more shows that results are stored for the view.
                Assert.True(model.VisualizationMgr.GetSchemaIndex(Session.ActiveView) >= 0);
                using (var t = new Transaction(doc, "Move mass")) { t.Start(); doc.GetElement(new ElementId(101)).Name = "Low moved"; t.Commit(); }
                // After the change, the index must fall below zero within ten seconds and the
                // view's fields must be empty.
                Assert.True(Pump(() => model.VisualizationMgr.GetSchemaIndex(Session.ActiveView) < 0, 10));
                Assert.Empty(SpatialFieldManager.GetSpatialFieldManager(Session.ActiveView).Fields);
            }
            finally { CloseAll(); }
        }

        [Fact]
        public void DeletingAMassWhileThePanelIsHiddenClearsTheStaleResults()
        {
            var doc = OpenPanel("TwoViews.rvt");
            try
            {
                PickAllMassFacesAndAnalyse();
                // The panel is hidden first so the deletion happens while it is not visible, with
                // results still in the view.
                ThePanel.Close();
                Assert.True(Pump(() => !ThePanel.Visible));
                Assert.NotEmpty(SpatialFieldManager.GetSpatialFieldManager(Session.ActiveView).Fields);
                using (var t = new Transaction(doc, "Delete mass")) { t.Start(); doc.Delete(new ElementId(101)); t.Commit(); }
                Pump(() => false, 1);
                Assert.Empty(SpatialFieldManager.GetSpatialFieldManager(Session.ActiveView).Fields);
            }
            finally { CloseAll(); }
        }

        [Fact]
        public void ClosingTheModelStopsTheAnalysisAndHidesThePanel()
        {
            OpenPanel("TwoViews.rvt");
            var model = InsolationAnalysis.InsolationAnalysisModel.GetInstance();
            InsolationAnalysis.AnalysisPackage package = null;
            try
            {
                StartAnalysisOfAllMassFaces();
                // Waits until calculation points exist, so the model closes while the run is under
                // way.
                Assert.True(Pump(() => model.AnalysisPackage?.CalculationPoints != null, 20));
                package = model.AnalysisPackage;
            }
            finally { CloseAll(); }
            // The package was kept before closing, so the check reads the run that was in
            // progress.
            Assert.True(Pump(() => !ThePanel.Visible, 10));
            Assert.True(package.IsStopped());
        }
    
        [Fact]
        public void SettingsSavedToTheViewComeBackWhenThePanelOpensAgain()
        {
            OpenPanel("TwoViews.rvt");
            try
            {
                // Index 2 is chosen, then the panel is closed. Changing the hidden list to 1 must
                // be overridden by 2 when the command opens the panel again.
                Control<System.Windows.Forms.ComboBox>(ThePanel, "selectionSet_comboBox").SelectedIndex = 2;
                Pump(() => false, 1);
                Click("button_Close");
                Assert.True(Pump(() => !ThePanel.Visible));
                Control<System.Windows.Forms.ComboBox>(ThePanel, "selectionSet_comboBox").SelectedIndex = 1;
                Assert.Equal(Result.Succeeded, RunCommand());
                Pump(() => false, 1);
                Assert.Equal(2, Control<System.Windows.Forms.ComboBox>(ThePanel, "selectionSet_comboBox").SelectedIndex);
            }
            finally { CloseAll(); }
        }

        [Fact]
        public void AutoUpdateResultsIsReadBackFromTheSavedSetting()
        {
            var setting = new InsolationAnalysis.CalculationSetting { AutoUpdateResults = true };
            // Round trip through the XML text must keep AutoUpdateResults true.
            var text = InsolationAnalysis.CalculationSetting.PersistToXMLString(setting);
            Assert.True(InsolationAnalysis.CalculationSetting.ParseFromXMLString(text).AutoUpdateResults);
        }

        [Fact]
        public void ComplexityOutOfRangeIsRefusedAndACopyKeepsTheCalculationMethod()
        {
            var setting = new InsolationAnalysis.CalculationSetting { EnumCalculationMethod = Autodesk.Ecotect.EcotectServices.EnumCalculationMethod.Detailed };
            // Zero is outside Complexity's range and throws, while 10 is accepted. The copy
            // constructor must carry the Detailed method across.
            Assert.Throws<System.IndexOutOfRangeException>(() => setting.Complexity = 0);
            setting.Complexity = 10;
            Assert.Equal(10, setting.Complexity);
            Assert.Equal(Autodesk.Ecotect.EcotectServices.EnumCalculationMethod.Detailed, new InsolationAnalysis.CalculationSetting(setting).EnumCalculationMethod);
        }
    }
}
