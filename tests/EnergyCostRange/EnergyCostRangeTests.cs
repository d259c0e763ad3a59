/*
 * Runs the energy cost add-in's commands against a copy of a sample model and a local energy
 * service. Sign-in is answered through a login callback, commands are loaded from the add-in
 * manifest, and shown dialogs are found among the application's open forms. Generating submits the
 * model as a run, stores a dashboard token in the model's extensible storage and logs status lines
 * to the session journal. The dashboard and loads commands then work from that run. Each test
 * opens its own model copy and closes every form and the document afterwards, so what carries over
 * between tests is the service's run list and the sign-in.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Form = System.Windows.Forms.Form;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using EnergyCostRange;
using EnergyCostRange.DialogBox;
using EnergyCostRange.Helpers;
using Host;
using Xunit;

namespace Tests.EnergyCostRangeJobs
{
    /// <summary>The local energy service on the address the add-in's settings name, with a private sign-in and add-in folder.</summary>
    public class EnergyServiceFixture : IDisposable
    {
        /// <summary>
        /// One service is shared by every test of the class. Its StepTime paces the runs, which is
        /// why each test's constructor sets it back to 300 ms after one test raises it.
        /// </summary>
        public readonly EnergyService.Service Service = new EnergyService.Service(EnergyService.Service.DefaultPrefix, TimeSpan.FromMilliseconds(300));

        public EnergyServiceFixture()
        {
            // A new GUID folder per fixture keeps separate test runs from sharing add-in or
            // sign-in state.
            var root = Path.Combine(Path.GetTempPath(), "ecr-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("HOST_ADDIN_FOLDER", Path.Combine(root, "addins"));
            Environment.SetEnvironmentVariable("HOST_SIGNIN_DIR", Path.Combine(root, "signin"));
            Service.Start();
        }

        public void Dispose() => Service.Dispose();
    }

    [Collection("Host")]
    public class EnergyCostRangeTests : IClassFixture<EnergyServiceFixture>, IDisposable
    {
        /// <summary>
        /// The manifest is found two folders above the test output folder. Run looks up a command
        /// in it by its full class name.
        /// </summary>
        private static readonly string Manifest = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "EnergyCostRange", "EnergyCostRange.addin"));
        private readonly EnergyService.Service service;
        private readonly Document doc;

        public EnergyCostRangeTests(EnergyServiceFixture fixture)
        {
            service = fixture.Service;
            service.StepTime = TimeSpan.FromMilliseconds(300);
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rvt");
            // Each test works on its own copy of Sample.rvt. Dispose closes it without saving, so
            // a test's changes are dropped.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sample.rvt"), path);
            doc = Session.Open(path);
        }

        public void Dispose()
        {
            // The forms are copied to a list first, because closing a form removes it from
            // OpenForms while the loop is still going through it.
            foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList()) form.Close();
            Session.CloseDocument(doc, false);
            // Clears the login answer so the next test starts with none.
            AdWebServicesBaseUI.LoginAnswer = null;
        }

        private static void SignIn(string user)
        {
            // Logging out first makes Login ask the callback again, so the session signs in as the
            // given user.
            AdWebServicesBase.GetInstance().Logout();
            AdWebServicesBaseUI.LoginAnswer = () => user;
            AdWebServicesBaseUI.GetInstance().Login();
        }

        private static Result Run(string className) => AddIn.Read(Manifest).Single(a => a.FullClassName == className).Run();

        /// <summary>
        /// The last open form of the type is the one shown most recently.
        /// </summary>
        private static T Shown<T>() where T : Form => System.Windows.Forms.Application.OpenForms.OfType<T>().Last();

        /// <summary>
        /// A dialog's message is the text of its labels joined with spaces.
        /// </summary>
        private static string Message(Form form) => string.Join(" ", form.Controls.OfType<Label>().Select(l => l.Text));

        /// <summary>Submits the model behind the sign-in and entitlement checks; returns its run once the service has finished it.</summary>
        private EnergyService.Run Submit()
        {
            // Polls the newest run every 100 ms, up to 50 times (5 s), and returns it even if it
            // has not finished. Callers rely on the 300 ms step time to finish well within that.
            new EnergyCostRange.Application().GenerateAndShowAnalyzeForm(Session.UIApplication);
            var run = service.Runs.Last();
            for (int i = 0; i < 50 && service.Status(run) != "Finished"; i++) Thread.Sleep(100);
            return run;
        }

        [Fact]
        public void GenerateStopsAtTheEntitlementRefusal()
        {
            // Signed out, with a login answer ready, the command fails and shows the access
            // dialog. The unchanged run count shows that nothing reached the service.
            AdWebServicesBase.GetInstance().Logout();
            AdWebServicesBaseUI.LoginAnswer = () => "alice";
            var runs = service.Runs.Count;
            Assert.Equal(Result.Failed, Run("EnergyCostRange.Command"));
            var dialog = Shown<ErrorDialog>();
            Assert.Equal("Account Access Issue", dialog.Text);
            Assert.Equal("You do not currently have access to Insight360!", Message(dialog));
            Assert.Equal(runs, service.Runs.Count);
        }

        [Fact]
        public void GenerateBehindTheCheckSubmitsTheModelsExportAndFollowsTheRunToFinished()
        {
            SignIn("alice");
            new EnergyCostRange.Application().GenerateAndShowAnalyzeForm(Session.UIApplication);
            var run = service.Runs.Last();
            Assert.Equal("Sample", run.Title);
            Assert.Equal("alice", run.Owner);
            // The run carries the model's title, the signed-in owner, the project's weather id and
            // the model's two masses as spaces.
            Assert.Equal(725090, run.Project.WeatherId);
            Assert.Equal(new[] { "Mass 1", "Mass 2" }, run.Loads.Spaces.Select(s => s.Name));
            // The dashboard token sent with the run is also stored on the project information
            // under this schema.
            var schema = Schema.Lookup(new Guid("A69C42C7-0894-4D5D-92BD-253430477978"));
            Assert.Equal(run.DashboardToken, doc.ProjectInformation.GetEntity(schema).Get<Guid>(schema.GetField("DashboardToken")));
            Assert.True(Shown<AnalyzeDialog>().btnClose.Enabled);
            // The journal gets a status line for the run. The test waits up to 100 × 100 ms (10 s)
            // for the line that ends with its Finished status.
            var finished = "[ECRPlugin]: [" + run.Id + "] Status Detail:Finished";
            for (int i = 0; i < 100 && !Session.Journal.ToArray().Any(l => l.EndsWith(finished)); i++) Thread.Sleep(100);
            Assert.Contains(Session.Journal.ToArray(), l => l.EndsWith(finished));
        }

        [Fact]
        public void GenerateUnderACommaDecimalCultureSendsTheSitesCoordinates()
        {
            SignIn("alice");
            var culture = Thread.CurrentThread.CurrentCulture;
            // Under de-DE the comma is the decimal separator. The run must still carry the site's
            // latitude and longitude to four places. The culture is restored before the checks.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try { new EnergyCostRange.Application().GenerateAndShowAnalyzeForm(Session.UIApplication); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
            var project = service.Runs.Last().Project;
            Assert.Equal(42.3601, project.Latitude, 4);
            Assert.Equal(-71.0589, project.Longitude, 4);
        }

        [Fact]
        public void DashboardShowsTheModelsRunOnEveryClick()
        {
            SignIn("alice");
            var run = Submit();
            // Three clicks in a row must each show the same run's dashboard, with status 200 and
            // the token and run id at the end of the address.
            for (int click = 0; click < 3; click++)
            {
                Assert.Equal(Result.Succeeded, Run("EnergyCostRange.ShowInsight360"));
                var view = Shown<ViewResult>();
                Assert.Equal(200, view.webView1.StatusCode);
                Assert.Equal("Dashboard: Sample", view.webView1.Title);
                Assert.EndsWith("ecr/ecr?dashboardToken=" + run.DashboardToken + "&runId=" + run.Id, view.webView1.Url);
                view.Close();
            }
        }

        [Fact]
        public void ShutdownDisposesTheOpenDialogs()
        {
            SignIn("alice");
            Submit();
            Run("EnergyCostRange.ShowInsight360");
            var dialogs = new Form[] { Shown<AnalyzeDialog>(), Shown<ViewResult>() };
            // The dialogs were opened through other application instances, yet this new instance's
            // OnShutdown disposes them all.
            Assert.Equal(Result.Succeeded, new EnergyCostRange.Application().OnShutdown(Session.UIControlledApplication));
            Assert.All(dialogs, d => Assert.True(d.IsDisposed));
        }

        [Fact]
        public void LoadsShowsTheReportAndImportsItsLoadsIntoTheModel()
        {
            SignIn("alice");
            var run = Submit();
            Assert.Equal(Result.Succeeded, Run("EnergyCostRange.ShowEpLoads"));
            var page = Shown<ViewResult>().webView1;
            Assert.Equal("Heating and cooling loads: Sample", page.Title);
            Assert.EndsWith("loadsreport.html", page.Url);
            // Element 100 is a mass. Its design heating and cooling loads are taken from the first
            // space of the run's loads.
            var mass = doc.GetElement(new ElementId(100));
            Assert.Equal(run.Loads.Spaces[0].Heating, mass.LookupParameter("Design Heating Load").AsDouble());
            Assert.Equal(run.Loads.Spaces[0].Cooling, mass.LookupParameter("Design Cooling Load").AsDouble());
        }

        [Fact]
        public void LoadsSaysWhenTheModelHasNoRunOrItsRunIsUnfinished()
        {
            SignIn("alice");
            // With no run yet, the command still succeeds but shows the create-a-model message.
            Assert.Equal(Result.Succeeded, Run("EnergyCostRange.ShowEpLoads"));
            Assert.Equal("Create a model with Spaces and generate insight.", Message(Shown<ErrorDialog>()));
            // A ten-minute step keeps the next run unfinished, so the command shows the
            // in-progress message instead.
            service.StepTime = TimeSpan.FromMinutes(10);
            new EnergyCostRange.Application().GenerateAndShowAnalyzeForm(Session.UIApplication);
            Assert.Equal(Result.Succeeded, Run("EnergyCostRange.ShowEpLoads"));
            Assert.Equal("The Insight is being generated. Please try again later.", Message(Shown<ErrorDialog>()));
            // LookupParameter gives null, so no load was written to the mass while the run was
            // unfinished.
            Assert.Null(doc.GetElement(new ElementId(100)).LookupParameter("Design Heating Load"));
        }

        [Fact]
        public void DashboardTokenStaysWithItsOwnerAndModelName()
        {
            var uiapp = Session.UIApplication;
            var helper = new RevitApiHelper(uiapp);
            // The token is kept for the same owner and model name, and a new one is made when
            // either changes. The model then reports the last owner, and saving the token leaves
            // the document unmodified.
            var first = helper.GetAndSaveDashboardToken(uiapp, "alice", "Sample");
            Assert.Equal(first, helper.GetAndSaveDashboardToken(uiapp, "alice", "Sample"));
            var renamed = helper.GetAndSaveDashboardToken(uiapp, "alice", "Renamed");
            Assert.NotEqual(first, renamed);
            var other = helper.GetAndSaveDashboardToken(uiapp, "bob", "Renamed");
            Assert.NotEqual(renamed, other);
            Assert.Equal("bob", helper.GetUserIdFromRevitFile(uiapp));
            Assert.False(doc.IsModified);
        }

        [Fact]
        public void SignedOutDashboardGetsTheUnsignedAddress()
        {
            // Signed out, with a null login answer, the dashboard command still succeeds but opens
            // the address with no token in it.
            AdWebServicesBase.GetInstance().Logout();
            AdWebServicesBaseUI.LoginAnswer = () => null;
            Assert.Equal(Result.Succeeded, Run("EnergyCostRange.ShowInsight360"));
            var page = Shown<ViewResult>().webView1;
            Assert.Equal("http://127.0.0.1:8642/ecr/Insight", page.Url);
        }
    }
}
