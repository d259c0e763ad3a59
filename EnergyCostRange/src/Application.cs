/*
 * Adds a Revit ribbon panel on the Analyze tab with three buttons and serves as the shared back
 * end their commands call into. Its static fields (config path, REST client, journal logger,
 * modeless forms) live for the whole session and are filled lazily by whichever entry method runs
 * first, so none of them depends on OnStartup having run. GenerateAndShowAnalyzeForm shows a
 * progress dialog and runs insight generation synchronously. On success it starts a background
 * worker that polls the run's status every three seconds and logs it to the journal.
 * ShowInsight360Form and GetEpSimResults read a dashboard token stored in the model, map it to a
 * run over REST, and branch on whether that run has finished.
 */
using Autodesk.Revit.UI;
using Autodesk.RevitAddIns;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using EnergyCostRange.GbsApi.DataContracts;
using EnergyCostRange.Helpers;
using EnergyCostRange.Models;
using EnergyCostRange.GbsApi;
using EO.WebBrowser;
using AssemblyCompanyAttribute = System.Reflection.AssemblyCompanyAttribute;
using AssemblyConfigurationAttribute = System.Reflection.AssemblyConfigurationAttribute;
using AssemblyCopyrightAttribute = System.Reflection.AssemblyCopyrightAttribute;
using AssemblyDescriptionAttribute = System.Reflection.AssemblyDescriptionAttribute;
using AssemblyFileVersionAttribute = System.Reflection.AssemblyFileVersionAttribute;
using AssemblyProductAttribute = System.Reflection.AssemblyProductAttribute;
using AssemblyTitleAttribute = System.Reflection.AssemblyTitleAttribute;
using AssemblyVersionAttribute = System.Reflection.AssemblyVersionAttribute;
using Button = System.Windows.Forms.Button;
using ContextualHelp = Autodesk.Revit.UI.ContextualHelp;


namespace EnergyCostRange
{
    public class Application : IExternalApplication
    {
        #region [Declarations]

        /// <summary>
        /// Set in OnStartup so commands reuse the instance Revit created; Command builds a new
        /// instance when this is still null.
        /// </summary>
        internal static Application ThisApp = null;
        private static AnalyzeDialog _mAnalyzeForm = null;
        private static ViewResult _mViewResultForm = null;
        static readonly BackgroundWorker Bw = new BackgroundWorker();
        /// <summary>
        /// Reset at startup, but GenerateAndShowAnalyzeForm fills its own local model instead of
        /// this one.
        /// </summary>
        static ECRModel _ecrModel = new ECRModel();
        /// <summary>
        /// Full path of this DLL, passed to every PushButtonData so Revit loads the named command
        /// classes from this assembly.
        /// </summary>
        static readonly string AssemblyName = System.Reflection.Assembly.GetExecutingAssembly().Location;
        /// <summary>
        /// Null until OnStartup; each entry method rebuilds it as the assembly path plus ".config"
        /// when it is still null.
        /// </summary>
        private static string _configFileName = null;
        /// <summary>
        /// These three are replaced on each entry call, so the background worker logs through
        /// whichever logger was set most recently.
        /// </summary>
        private static UIApplication _uiApp;
        private static LogCommentToJournal _log;
        private static RestApi _api;

        #endregion

        #region [IExternalApplication Members]

        /// <summary>
        /// The IsDisposed checks skip forms the user already closed, since closing a modeless
        /// WinForms form disposes it.
        /// </summary>
        public Result OnShutdown(UIControlledApplication application)
        {
            //Clean up any modeless.
            if (_mAnalyzeForm != null && !_mAnalyzeForm.IsDisposed)
            {
                _mAnalyzeForm.Dispose();
                _mAnalyzeForm = null;
            }
            if (_mViewResultForm != null && !_mViewResultForm.IsDisposed)
            {
                _mViewResultForm.Dispose();
                _mViewResultForm = null;
            }
            return Result.Succeeded;
        }

        public Result OnStartup(UIControlledApplication application)
        {

            _configFileName = GetType().Assembly.Location + ".config";
            _mAnalyzeForm = null;
            _mViewResultForm = null;
            ThisApp = this;
            _ecrModel = new ECRModel();
            //Create the tool panel
            var ribbonPanel = application.GetRibbonPanels(Tab.Analyze).FirstOrDefault(panel => panel.Name == "Insight 360") ?? application.CreateRibbonPanel(Tab.Analyze, "Insight 360");

            //Create open button and options
            var pushbuttonData = new PushButtonData("ECRButton", "Generate\nInsight", AssemblyName, "EnergyCostRange.Command");
            const string fIcon = "generate_insights.ico";
            var lAssemblyPath = Path.GetDirectoryName(GetType().Assembly.Location);
            var largebitmap = new BitmapImage(new Uri(string.Format(@"{0}\Resources\{1}", lAssemblyPath, fIcon)));
            pushbuttonData.Image = largebitmap;
            pushbuttonData.LargeImage = largebitmap;
            pushbuttonData.ToolTip = string.Format("View the {0} dashboard for the current model and building program.", "Insight 360");
            pushbuttonData.LongDescription = string.Format("The {0} shows the high and low possible annual energy cost values computed by Green Building Studio for a given selection of sensitivity factors.", "Insight 360");
            var ch = new ContextualHelp(ContextualHelpType.Url, "http://www.autodesk.com");
            pushbuttonData.SetContextualHelp(ch);
            ribbonPanel.AddItem(pushbuttonData);

            //Create open button and options
            var pushbuttonData1 = new PushButtonData("Insignt360Button", "Insight 360", AssemblyName, "EnergyCostRange.ShowInsight360");
            const string fIcon1 = "Insight360_logo.ico";
            var lAssemblyPath1 = Path.GetDirectoryName(GetType().Assembly.Location);
            var largebitmap1 = new BitmapImage(new Uri(string.Format(@"{0}\Resources\{1}", lAssemblyPath1, fIcon1)));
            pushbuttonData1.Image = largebitmap1;
            pushbuttonData1.LargeImage = largebitmap1;
            pushbuttonData1.ToolTip = string.Format("View the {0} dashboard for the current model and building program.", "Insight360");

            pushbuttonData1.LongDescription = string.Format("The {0} shows the high and low possible annual energy cost values computed by Green Building Studio for a given selection of sensitivity factors.", "Insight360");
            var ch1 = new ContextualHelp(ContextualHelpType.Url, "http://www.autodesk.com");
            pushbuttonData1.SetContextualHelp(ch1);
            ribbonPanel.AddItem(pushbuttonData1);
            // Separates the two dashboard buttons from the loads button.
            ribbonPanel.AddSeparator();

            //Create open button and options
            var pushbuttonData2 = new PushButtonData("Heating and Cooling Loads Button", "Heating and\nCooling Loads", AssemblyName, "EnergyCostRange.ShowEpLoads");
            const string fIcon2 = "heating_and_cooling.ico";
            var largebitmap2 = new BitmapImage(new Uri(string.Format(@"{0}\Resources\{1}", lAssemblyPath1, fIcon2)));
            pushbuttonData2.Image = largebitmap2;
            pushbuttonData2.LargeImage = largebitmap2;
            pushbuttonData2.ToolTip = string.Format("View the heating and cooling load information in the energy analytical model.", "Insight360");

            pushbuttonData2.LongDescription = string.Format("Heating and cooling loads are calculated using EnergyPlus simulation for winter and summer design conditions.");
            var ch2 = new ContextualHelp(ContextualHelpType.Url, "http://www.autodesk.com");
            pushbuttonData2.SetContextualHelp(ch2);
            ribbonPanel.AddItem(pushbuttonData2);

            return Result.Succeeded;
        }

        /// <summary>
        /// Returns the first installed Revit product's current-user add-in folder plus "ECR\",
        /// creating it when absent; any failure falls back to the parent of LocalApplicationData
        /// (the AppData folder).
        /// </summary>
        public string GetECRuserFilePath()
        {
            var fPath = RevitProductUtility.GetAllInstalledRevitProducts()[0].CurrentUserAddInFolder + @"\ECR\";
            try
            {
                if (!Directory.Exists(fPath))
                { Directory.CreateDirectory(fPath); }
                return fPath;
            }
            catch
            {
                return Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)).FullName;
            }
        }

        /// <summary>
        /// Execute blocks the UI thread and fills ecrMdl, including RunId; only on success is a
        /// worker started, and the dialog's close button is re-enabled after the worker has been
        /// started.
        /// </summary>
        public void GenerateAndShowAnalyzeForm(UIApplication uiapp)
        {

            _uiApp = uiapp;
            _log = new LogCommentToJournal(_uiApp);
            if (_configFileName == null)
            {
                _configFileName = GetType().Assembly.Location + ".config";
            }
            _api = new RestApi(_configFileName, _uiApp);
            var ecrMdl = new ECRModel();
            _mAnalyzeForm = new AnalyzeDialog();
            _mAnalyzeForm.btnClose.Enabled = false;
            _mAnalyzeForm.Show();
            // Refresh forces the dialog to paint before the synchronous Execute call holds the UI
            // thread.
            _mAnalyzeForm.Refresh();
            var gnInsight360 = new GenerateInsight360();

            if (gnInsight360.Execute(_uiApp, ref ecrMdl))
            {
                var runId = ecrMdl.RunId;
                // Each call gets its own worker, so separate runs poll their own run ids
                // independently.
                var bw = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
                bw.DoWork += _bw_CheckRunStatus;
                bw.ProgressChanged += _bw_ProgressChanged;
                bw.RunWorkerCompleted += _bw_RunWorkerCompleted;
                // The run id is passed as e.Argument and unboxed as an int in _bw_CheckRunStatus.
                bw.RunWorkerAsync(runId);

                _mAnalyzeForm.btnClose.Enabled = true;
                _mAnalyzeForm.btnClose.Show();
                _mAnalyzeForm.Refresh();
            }
            else
            {
                _mAnalyzeForm.Close();
            }
        }

        public void ShowInsight360Form(UIApplication uiapp)
        {
            // The logger and REST client are rebuilt only when no live results form exists;
            // otherwise the existing ones are kept.
            if (_mViewResultForm == null || _mViewResultForm.IsDisposed)
            {
                _uiApp = uiapp;
                _log = new LogCommentToJournal(_uiApp);
                if (_configFileName == null)
                {
                    _configFileName = GetType().Assembly.Location + ".config";
                }
                _api = new RestApi(_configFileName, _uiApp);
            }

            var revitApiHelp = new RevitApiHelper(uiapp);
            Guid? revitDashboardTokenGuid = null;

            // When this returns true, the helper has filled the nullable guid through ref, which
            // the .Value read below relies on.
            if (revitApiHelp.DoesDashboardTokenExist(uiapp, ref revitDashboardTokenGuid))
            {
                var dbTokenUid = revitDashboardTokenGuid.Value;
                var runDetail = RestApi.GetRunIdByDashboardToken(dbTokenUid);
                var runId = runDetail.runId;
                if (runId > 0)
                {
                    // Only a finished run opens the form with the token and run id; every other
                    // outcome opens it with just the UI application.
                    if (runDetail.runStatus.status.Equals("Finished"))
                    {
                        _mViewResultForm = new ViewResult(dbTokenUid, runId, uiapp);
                        _mViewResultForm.Show();
                    }
                    else
                    {
                        _mViewResultForm = new ViewResult(uiapp);
                        _mViewResultForm.Show();
                    }
                }
                else
                {
                    _mViewResultForm = new ViewResult(uiapp);
                    _mViewResultForm.Show();
                }
            }
            else
            {
                _mViewResultForm = new ViewResult(uiapp);
                _mViewResultForm.Show();
            }
        }

        /// <summary>
        /// Returns "" when there is no token or the run id is not positive, "inprocess" while the
        /// run is unfinished, or otherwise the path GetEpLoadsResultsZip gives for the zip saved
        /// under the user ECR folder.
        /// </summary>
        public string GetEpSimResults(UIApplication uiapp)
        {
            string filePath = "";
            if (_configFileName == null)
            {
                _configFileName = GetType().Assembly.Location + ".config";
            }
            _uiApp = uiapp;
            _api = new RestApi(_configFileName, _uiApp);
            var revitApiHelp = new RevitApiHelper(uiapp);
            Guid? revitDashboardTokenGuid = null;
            if (revitApiHelp.DoesDashboardTokenExist(uiapp, ref revitDashboardTokenGuid))
            {
                var runDetail = RestApi.GetRunIdByDashboardToken(revitDashboardTokenGuid.Value);
                var runId = runDetail.runId;
                if (runId > 0)
                {
                    // Status comes from a separate status call here, not from runDetail.runStatus
                    // as in ShowInsight360Form.
                    if (_GetRunStatus(runId).status.Equals("Finished"))
                    {


                        var pFilePath = GetECRuserFilePath();

                        filePath = _api.GetEpLoadsResultsZip(runId, pFilePath);
                        
                       
                    }
                    else
                    {
                        filePath = "inprocess";
                    }
                }
            }
            return filePath;
        }

        #endregion

        #region [Worker Threads]

        /// <summary>
        /// Runs on a worker thread and polls until the step count reaches the total or the status
        /// becomes Failed or Finished; a run that reaches its total steps under any other status
        /// leaves the loop with nothing logged.
        /// </summary>
        private static void _bw_CheckRunStatus(object sender, DoWorkEventArgs e)
        {
            if (Bw.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
            var runId = (int)e.Argument;
            _log.LogInfo("Checking Status for RunId: " + runId);
            var status = _GetRunStatus(runId);
            while (status.currentStep < status.totalSteps && (status.status != "Failed" && status.status != "Finished"))
            {
                // The 1.00 factor makes the division floating-point; for example, step 3 of 12
                // gives 3.0/12 × 100 = 25.
                var perCentComplete = ((status.currentStep)*1.00/status.totalSteps) * 100.00;
                _log.LogInfo("[" + runId + "] " + "RunStatusPercent: " + perCentComplete.ToString(CultureInfo.InvariantCulture) + " Detail:" + status.status);
                status = _GetRunStatus(runId);
                _log.LogInfo("[" + runId + "] " + "_bw sleeping for 3 secs");
                // Waits three seconds between polls; the status fetched just before the wait is
                // logged at the top of the next pass.
                System.Threading.Thread.Sleep(3000);
                _log.LogInfo("[" + runId + "] " + "Done_bw sleeping for 3 secs");
            }

            if (status.status == "Failed")
            {
                _log.LogInfo("[" + runId + "] " + "Status Detail:" + status.status);
                Bw.CancelAsync();
            }
            else if (status.status == "Finished")
            {
                _log.LogInfo("[" + runId + "] " + "Status Detail:" + status.status);
            }
        }

        /// <summary>
        /// Writes a percentage and its detail text to the journal.
        /// </summary>
        static void _bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            _log.LogInfo("RunStatusPercent: " + e.ProgressPercentage + " Detail:" + e.UserState);
        }

        static void _bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _log.LogInfo("_bw worker to check status done.");
        }

        #endregion

        #region [Helper Methods]

        /// <summary>
        /// All status polling in this class goes through this wrapper around the REST status call.
        /// </summary>
        static RunStatus _GetRunStatus(int runId)
        {
            return RestApi.GetSimulationStatus(runId);
        }
        #endregion
    }
}
