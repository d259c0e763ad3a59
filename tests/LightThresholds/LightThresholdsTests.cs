/*
 * Runs the LightThresholds add-in end to end in the host. The add-in is loaded once from its
 * shipped manifest, commands are run by class name, and the render, metering and login services
 * are steered through their static settings. Each test gets a fresh instance, whose constructor
 * resets the dialog answers, credits and render time and hooks an idle handler that clicks through
 * the add-in's own forms. Dispose unhooks that handler and closes every document. Analysis state
 * is read back from extensible storage and from the add-in's analysis manager, while IdleUntil
 * turns the host's idle loop until the state changes or thirty seconds pass.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using CCManager;
using Host;
using LightThresholds;
using RevitRaaS;
using ThresholdResults;
using Xunit;
using Settings = LightThresholds.Settings;
using Form = System.Windows.Forms.Form;

namespace Tests.LightThresholds
{
    [Collection("Host")]
    public class LightThresholdsTests : IDisposable
    {
        /// <summary>
        /// Account returned by every login, so the credits set for it here are the ones the add-in
        /// checks and spends.
        /// </summary>
        private const string User = "tester@example.com";
        /// <summary>
        /// Test output folder; it holds the sample models, and the add-in project's manifest is
        /// reached from it by a relative path.
        /// </summary>
        private static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Static, so the manifest is loaded only on the first construction and later tests reuse
        /// the same add-in entry.
        /// </summary>
        private static AddIn app;
        /// <summary>
        /// Command link returned by any task dialog that offers links. Tests switch it to the
        /// second link to decline a charge, cancel pending jobs or let a model close.
        /// </summary>
        private TaskDialogResult link = TaskDialogResult.CommandLink1;
        /// <summary>
        /// Forms already answered, so each form's OK is clicked only once even though Idle fires
        /// many times.
        /// </summary>
        private readonly HashSet<Form> answered = new HashSet<Form>();
        /// <summary>The analysis type to choose in the analysis dialog; null keeps the dialog's own.</summary>
        private string analysisType;

        public LightThresholdsTests()
        {
            // The add-in's manifest as shipped, with its assembly taken from the tests' output.
            if (app == null)
            {
                // The manifest is copied to a unique temporary file with its relative assembly
                // path replaced by the built assembly's location, so the host loads the code under
                // test.
                var manifest = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".addin");
                File.WriteAllText(manifest, File.ReadAllText(Path.Combine(Dir, "../../LightThresholds/LightThresholds.addin"))
                    .Replace(@"bin\LightThresholds.dll", typeof(LightAnalysis).Assembly.Location));
                AddIn.LoadManifest(manifest);
                app = Session.AddIns.Single(a => a.FullClassName == "LightThresholds.AppInterface");
            }
            TaskDialog.Shown.Clear();
            // The lambda reads link on every dialog, so a test that changes the field mid-run
            // changes the answer; dialogs without command links get OK.
            TaskDialog.Answer = d => d.CommandLinks.Any() ? link : TaskDialogResult.Ok;
            RaaSClient.LoginAnswer = () => User;
            // The handler is hooked per instance and removed in Dispose, so one test's handler
            // never answers another test's forms.
            Application.Idle += AnswerTheAddInsDialogs;
            // Every test starts with zero credits; Submit raises them to 100.
            MeteringClient.SetCredits(User, 0);
            RenderService.RenderTime = TimeSpan.FromHours(1);
        }

        public void Dispose()
        {
            Application.Idle -= AnswerTheAddInsDialogs;
            // As the close test shows, the second link lets a model whose upload is still running
            // close instead of being kept open, so every document can be closed here.
            link = TaskDialogResult.CommandLink2;
            foreach (var doc in Session.Documents.ToList()) Session.CloseDocument(doc, false);
            Session.DoIdle();
        }

        private static Document Open(string model = "LightSample.rvt")
        {
            // Each open works on a copy in a fresh temporary folder, so saves never touch the
            // sample in the output folder and no two tests share a file.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, model);
            File.Copy(Path.Combine(Dir, model), path);
            return Session.Open(path);
        }

        /// <summary>
        /// Answers the add-in's own dialogs once they are shown, as a user would: OK on the best
        /// practices, then the analysis type (if one is given) and OK on the analysis dialog.
        /// </summary>
        private void AnswerTheAddInsDialogs(object sender, EventArgs e)
        {
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && (f is BestPracticesForm || f is LeedAnalysisForm)).ToList())
            {
                // HashSet.Add returns false for a form already seen, which skips it.
                if (!answered.Add(form)) continue;
                if (form is LeedAnalysisForm && analysisType != null)
                    AllControls(form).OfType<ComboBox>().Single(c => c.Items.Contains(analysisType)).SelectedItem = analysisType;
                AllControls(form).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            }
        }

        /// <summary>
        /// Walks the control tree depth first, yielding each child before its own descendants.
        /// </summary>
        private static IEnumerable<Control> AllControls(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));

        private static Result Run(string command) => AddIn.RunCommand(typeof(LightAnalysis).Assembly.Location, "LightThresholds." + command, app.Id);

        private static AnalysisResultsStatus Status(Document doc) => (AnalysisResultsStatus)ExtensibleStorageUtil.GetDaylightingAnalysisStatus(doc);

        private static AnalysisJobInfo Jobs(Document doc) => LightAnalysis.AnalysisMgr.GetAnalysisJobInfo(ExtensibleStorageUtil.GetAnalysisId(doc));

        /// <summary>
        /// A dialog with no main instruction is treated as empty text, so Contains never sees null.
        /// </summary>
        private static bool Shown(string text) => TaskDialog.Shown.Any(d => (d.MainInstruction ?? "").Contains(text));

        private static void IdleUntil(Func<bool> done)
        {
            // The wait is measured in wall time. Each pass runs one idle turn and sleeps 50 ms, so
            // a condition that never holds gives roughly 600 passes before the final assertion
            // reports the timeout.
            var end = DateTime.Now.AddSeconds(30);
            while (!done() && DateTime.Now < end)
            {
                Session.DoIdle();
                Thread.Sleep(50);
            }
            Assert.True(done(), "timed out");
        }

        /// <summary>Submits an analysis with credits to pay for it.</summary>
        private Document Submit(TimeSpan renderTime)
        {
            var doc = Open();
            // Credits are set before the run so the charge can be paid. renderTime sets how long
            // the jobs stay pending: zero lets them finish during IdleUntil, while an hour keeps
            // them pending for the rest of the test.
            MeteringClient.SetCredits(User, 100);
            RenderService.RenderTime = renderTime;
            Assert.Equal(Result.Succeeded, Run("LightAnalysisCommand"));
            Assert.Equal(AnalysisResultsStatus.pending, Status(doc));
            return doc;
        }

        private Document RunToReady()
        {
            // With zero render time and the default first link, the charge is accepted, so the
            // status must end complete and ready.
            var doc = Submit(TimeSpan.Zero);
            IdleUntil(() => Status(doc) != AnalysisResultsStatus.pending);
            Assert.Equal(AnalysisResultsStatus.completeAndReady, Status(doc));
            return doc;
        }

        [Fact]
        public void StartRunsTheApplicationAndTheManifestListsBothCommands()
        {
            Assert.Null(app.Failure);
            var commands = Session.AddIns.Where(a => a.Type == "Command").Select(a => a.FullClassName).ToList();
            Assert.Contains("LightThresholds.LightAnalysisCommand", commands);
            Assert.Contains("LightThresholds.LightResults", commands);
        }

        [Fact]
        public void WithoutCreditsTheJobsRunToTheCompletionQuestionAndPayLaterKeepsNoResultsReady()
        {
            // No credits are set, so the constructor's zero stands. The jobs still finish, but the
            // completion question offers only Close or Decline, and the status ends cancelled.
            var doc = Open();
            RenderService.RenderTime = TimeSpan.Zero;
            Assert.Equal(Result.Succeeded, Run("LightAnalysisCommand"));
            Assert.Equal(AnalysisResultsStatus.pending, Status(doc));
            IdleUntil(() => Status(doc) != AnalysisResultsStatus.pending);
            var question = TaskDialog.Shown.Single(d => d.CommandLinks.Any());
            Assert.Contains("do not have enough cloud credits", question.MainInstruction);
            Assert.Equal(new[] { "Close", "Decline" }, question.CommandLinks);
            Assert.Equal(AnalysisResultsStatus.completeAndCanceled, Status(doc));
        }

        [Fact]
        public void RunOnAModelWithoutFloorsSaysSo()
        {
            // This model has no floors, so the command stops with a message and the status stays
            // preAnalysis.
            var doc = Open("Sample.rvt");
            Run("LightAnalysisCommand");
            Assert.True(Shown("has no floors"));
            Assert.Equal(AnalysisResultsStatus.preAnalysis, Status(doc));
        }

        [Fact]
        public void RunPreparesTheViewAndSubmitsTheJobsPending()
        {
            var doc = Submit(TimeSpan.FromHours(1));
            var view = new FilteredElementCollector(doc).OfClass(typeof(View3D)).Cast<View3D>().Single(v => v.Name == "_Lighting Analysis Model View");
            Assert.Equal(LightingSource.SunOnly, view.GetRenderingSettings().LightingSource);
            var jobs = Jobs(doc);
            // One job is expected per floor: floors 100 and 101 give two jobs.
            Assert.Equal(2, jobs.RDAJobMonitor.Jobs.Count);
            Assert.Equal(new[] { 100, 101 }, jobs.AllFloors.Select(f => f.IntegerValue));
            // The analysis id starts with the model's file name followed by an underscore.
            Assert.StartsWith(Path.GetFileNameWithoutExtension(doc.PathName) + "_", ExtensibleStorageUtil.GetAnalysisId(doc));
            // Job ids stay empty until the jobs are sent. The test waits for all of them before
            // reading the first job's file, which is named after its id.
            IdleUntil(() => jobs.RDAJobMonitor.Jobs.All(j => ((RaasJob)j).Id != ""));
            var job = File.ReadAllLines(Path.Combine(RenderService.Folder, ((RaasJob)jobs.RDAJobMonitor.Jobs[0]).Id + ".job"));
            // The job file must contain that sensor line exactly once and two environment lines
            // that use the perez sky.
            Assert.Single(job, l => l.StartsWith("sensor|0 0 2.5|60 0 2.5|0 60 2.5|120|120"));
            Assert.Equal(2, job.Count(l => l.StartsWith("environment|2010-09-") && l.Contains("|perez|")));
            Assert.True(Shown("being uploaded"));
        }

        [Fact]
        public void JobsAreFollowedOnIdleToTheChargeQuestionAndTheResultsStored()
        {
            var doc = RunToReady();
            // The question states a cost of 2; accepting it from 100 credits leaves 98 available.
            Assert.True(Shown("Cloud credits required: 2"));
            var stored = ExtensibleStorageUtil.GetFloorJobInfo(doc);
            Assert.Equal(2, stored.Count);
            // Every stored result path must be a file URI once the jobs are complete.
            Assert.All(stored, j => Assert.StartsWith("file:", j.SdfPath));
            int available, total, cost; string account;
            MeteringClient.GetJobPriceAndAvailableCredits(User, AnalysisQuality.Good, 0, out available, out total, out cost, out account);
            Assert.Equal(98, available);
        }

        [Fact]
        public void DecliningTheChargeKeepsNoResultsAndCostsNothing()
        {
            // The second link declines the charge, so the status ends cancelled and all 100
            // credits remain.
            link = TaskDialogResult.CommandLink2;
            var doc = Submit(TimeSpan.Zero);
            IdleUntil(() => Status(doc) != AnalysisResultsStatus.pending);
            Assert.Equal(AnalysisResultsStatus.completeAndCanceled, Status(doc));
            int available, total, cost; string account;
            MeteringClient.GetJobPriceAndAvailableCredits(User, AnalysisQuality.Good, 0, out available, out total, out cost, out account);
            Assert.Equal(100, available);
        }

        [Fact]
        public void RunDuringAPendingAnalysisCanCancelItsJobs()
        {
            var doc = Submit(TimeSpan.FromHours(1));
            var jobs = Jobs(doc);
            IdleUntil(() => jobs.RDAJobMonitor.Jobs.All(j => ((RaasJob)j).Id != ""));
            // Running the command again while jobs are pending asks about them. The second link
            // cancels every job and returns the status to preAnalysis.
            link = TaskDialogResult.CommandLink2;
            Run("LightAnalysisCommand");
            Assert.True(Shown("has been cancelled"));
            Assert.All(jobs.RDAJobMonitor.Jobs, j => Assert.Equal(JobMonitor.JobBase.CompletionState.Canceled, j.CurrentCompletionState));
            Assert.Equal(AnalysisResultsStatus.preAnalysis, Status(doc));
        }

        [Fact]
        public void ClosingDuringTheUploadAsksAndCanKeepTheModelOpen()
        {
            var doc = Submit(TimeSpan.FromHours(1));
            // With the default first link, the close question keeps the model open, so
            // CloseDocument returns false. Switching to the second link lets the close go ahead
            // and cancels the jobs.
            Assert.False(Session.CloseDocument(doc, false));
            Assert.True(Shown("is still being uploaded"));
            link = TaskDialogResult.CommandLink2;
            Assert.True(Session.CloseDocument(doc, false));
            Assert.All(Jobs(doc).RDAJobMonitor.Jobs, j => Assert.Equal(JobMonitor.JobBase.CompletionState.Canceled, j.CurrentCompletionState));
        }

        [Fact]
        public void AfterARestartTheStoredJobsAreReconnectedAndFinished()
        {
            // Three seconds of render time keeps the jobs pending through the save, close and
            // reopen.
            var doc = Submit(TimeSpan.FromSeconds(3));
            var jobs = Jobs(doc);
            // The test waits until both floors' job info is in storage, because after the restart
            // only stored jobs can be found.
            IdleUntil(() => ExtensibleStorageUtil.GetFloorJobInfo(doc).Count == 2);
            doc.Save();
            var path = doc.PathName;
            Assert.True(Session.CloseDocument(doc, false));
            // A new session: no job is known any more.
            typeof(LightAnalysis).GetField("analysisManager", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new AnalysisManager());
            doc = Session.Open(path);
            // LightResults returns Cancelled while results are not ready, yet the stored jobs must
            // be reconnected and then finish on idle.
            Assert.Equal(Result.Cancelled, Run("LightResults"));
            IdleUntil(() => Status(doc) != AnalysisResultsStatus.pending);
            Assert.Equal(AnalysisResultsStatus.completeAndReady, Status(doc));
            Assert.True(Jobs(doc).ReconnectedJob);
        }

        [Fact]
        public void GenerateResultsFillsTheRoomsAndTheSchedule()
        {
            var doc = RunToReady();
            Assert.Equal(Result.Succeeded, Run("LightResults"));
            Assert.Equal(AnalysisResultsStatus.complete, Status(doc));
            foreach (Room room in new FilteredElementCollector(doc).OfClass(typeof(Room)))
            {
                // For each room, the three threshold areas must add up to the room's area within
                // six decimal places, and some of the area must lie within the threshold.
                var parts = new[] { "AM Area Below Threshold", "AM Area Within Threshold", "AM Area Above Threshold" }.Select(n => room.LookupParameter(n).AsDouble());
                Assert.Equal(room.Area, parts.Sum(), 6);
                Assert.True(room.LookupParameter("AM Area Within Threshold").AsDouble() > 0);
            }
            var schedule = new FilteredElementCollector(doc).OfClass(typeof(ViewSchedule)).Cast<ViewSchedule>().Single();
            Assert.Equal("Lighting Analysis Schedule", schedule.Name);
            // Generating results marks every stored job path as processed.
            Assert.All(ExtensibleStorageUtil.GetFloorJobInfo(doc), j => Assert.True(j.PathProcessed));
        }

        [Fact]
        public void GenerateResultsWithoutAFinishedAnalysisSaysSo()
        {
            Open();
            Assert.Equal(Result.Cancelled, Run("LightResults"));
            Assert.True(Shown("no finished lighting analysis"));
        }

        [Fact]
        public void SettingsDialogSavesItsChoices()
        {
            // The checkbox is found among the form's nested controls.
            Func<Settings, CheckBox> box = f => (CheckBox)f.Controls.Find("ckboxLogDebugFile", true).Single();
            bool before;
            using (var form = new Settings())
            {
                form.Show();
                // The checkbox is flipped and saved, then read back by a new form, then restored
                // and saved again, so the user's setting ends as it began.
                before = box(form).Checked;
                box(form).Checked = !before;
                ((Button)form.Controls.Find("saveButton", true).Single()).PerformClick();
            }
            using (var form = new Settings())
            {
                form.Show();
                Assert.Equal(!before, box(form).Checked);
                box(form).Checked = before;
                ((Button)form.Controls.Find("saveButton", true).Single()).PerformClick();
            }
        }

        [Fact]
        public void AfterASaveInSettingsACustomAnalysisStillSendsTheSettingsSkies()
        {
            // The save starts from the defaults, whatever settings file earlier runs left: once the
            // settings are read, the runtime's store knows its file, which is removed before the
            // settings are read again.
            var settings = (ApplicationSettingsBase)typeof(LightAnalysis).Assembly.GetType("LightThresholds.User").GetProperty("Default").GetValue(null);
            // Reading a setting first makes the runtime's store resolve its file, which the
            // internal static UserLocalFullPath property then returns.
            Assert.NotNull(settings["SolarAccessStartTime"]);
            var store = typeof(LocalFileSettingsProvider).Assembly.GetType("System.Configuration.CustomizableFileSettingsProvider");
            File.Delete((string)store.GetProperty("UserLocalFullPath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
            settings.Reload();
            using (var form = new Settings())
            {
                form.Show();
                ((Button)form.Controls.Find("saveButton", true).Single()).PerformClick();
            }
            // The none type is chosen in the analysis dialog. The environment lines must still
            // come from the saved settings' skies, compared on their first three fields only.
            analysisType = AnalysisUtil.AnalysisTypeDisplayNameMap[AnalysisType.none];
            var jobs = Jobs(Submit(TimeSpan.FromHours(1)));
            IdleUntil(() => jobs.RDAJobMonitor.Jobs.All(j => ((RaasJob)j).Id != ""));
            var job = File.ReadAllLines(Path.Combine(RenderService.Folder, ((RaasJob)jobs.RDAJobMonitor.Jobs[0]).Id + ".job"));
            Assert.Equal(new[] { "environment|2010-09-21 15:00:00|perez", "environment|2010-09-21 9:00:00|perez" },
                job.Where(l => l.StartsWith("environment|")).Select(l => string.Join("|", l.Split('|').Take(3))));
        }

        [Fact]
        public void DialogAnalysisTypesAreTheTypesTheAnalysisKnows()
        {
            // The display name map must map Daylighting back to itself and list exactly these four
            // types in this order.
            Assert.Equal(AnalysisType.Daylighting, AnalysisUtil.GetAnalysisTypeForString(AnalysisUtil.AnalysisTypeDisplayNameMap[AnalysisType.Daylighting]));
            Assert.Equal(new[] { AnalysisType.none, AnalysisType.Daylighting, AnalysisType.LEED, AnalysisType.SolarAccess }, AnalysisUtil.AnalysisTypeDisplayNameMap.Keys.ToArray());
        }
    }
}
