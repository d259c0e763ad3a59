/*
 * Drives one energy-insight submission from the active Revit document to the web service. Execute
 * checks that the user is signed in and that a probe address is reachable. RequestAnalyze then
 * reads the document title, gets a dashboard token, rejects a "User Defined" site location and
 * exports gbXML. It ends with _SubmitRun, which creates a service project from the gbXML location
 * data and submits a base run. Every step writes its results into the single ECRModel passed by
 * reference, and failures are shown in dialogs and reported as a false return.
 */
using System;
using System.Globalization;
using System.Net;
using System.Xml;
using Autodesk.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using EnergyCostRange.DialogBox;
using EnergyCostRange.GbsApi;
using EnergyCostRange.Helpers;
using EnergyCostRange.Models;

namespace EnergyCostRange
{
    /// <summary>
    ///     Generate On Demand class
    ///     Handles the interactions between UI and API
    /// </summary>
    public class GenerateInsight360
    {
        /// <summary>
        /// Shared singleton instances: the first signed-in check uses adService, and the check
        /// after a login prompt uses adServiceUI.
        /// </summary>
        private static AdWebServicesBaseUI adServiceUI = AdWebServicesBaseUI.GetInstance();
        private static AdWebServicesBase adService = AdWebServicesBase.GetInstance();
        private static readonly string AssemblyName = System.Reflection.Assembly.GetExecutingAssembly().Location;
        /// <summary>
        /// Settings file beside the add-in assembly: for an assembly at path P this is P.config. It
        /// feeds both RestApi and the connectivity probe.
        /// </summary>
        private static string configFileName = AssemblyName + ".config";
        /// <summary>
        /// Replaced on every Execute call. The static helpers below read these fields, so they hold
        /// whatever the latest Execute created and are unset before the first one.
        /// </summary>
        private static RestApi _api;
        private static LogCommentToJournal _log;

        /// <summary>
        /// Returns true only when sign-in, the connectivity probe, the export and the run
        /// submission all succeed. The caller's model is replaced by a new ECRModel, so any values
        /// it held are discarded, and the filled-in model is handed back through the ref parameter.
        /// </summary>
        public bool Execute(UIApplication uiapp, ref ECRModel ecrModel)
        {
            _log = new LogCommentToJournal(uiapp);
            _api = new RestApi(configFileName, uiapp);
            var connected = adService.IsLoggedIn();
            if (connected.Equals(false))
            {
                // When not signed in, a login prompt is shown and the state is read again. If the
                // user is still signed out, the method ends with false.
                adServiceUI.Login();
                connected = adServiceUI.IsLoggedIn();
                if (connected.Equals(false))
                {
                    ErrorDialog error = new ErrorDialog("Sign In to A360", "You need to sign in to A360 to use this service!");
                    error.Show();
                    return false;
                }
            }

            _log.LogInfo("Checking internet conection");
            try
            {
                using (WebClient client = new WebClient())
                {
                    // The response stream is only opened and disposed. Any WebException, such as
                    // DNS failure or an HTTP error status, is treated as having no connection.
                    // The probe's address is the add-in's setting "connectivityProbeUrl".
                    var probeConfig = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = configFileName }, System.Configuration.ConfigurationUserLevel.None);
                    using (client.OpenRead(probeConfig.AppSettings.Settings["connectivityProbeUrl"].Value))
                    {
                    }
                }


            }
            catch (WebException e)
            {
                // Only WebException is caught here; other exceptions, such as one from reading the
                // config file, leave Execute to its caller.
                _log.LogException("Internet Connection Error!" + e.Message);
                ErrorDialog error = new ErrorDialog("Internet Connection Error!",
                    "You need to be connected to internet to generate insight!");
                error.Show();
                connected = false;
                return connected;
            }
         

            _log.LogInfo("Internet connection verified");

            _log.LogInfo("In Request.Analyze");
            ecrModel = new ECRModel();
            var isSuccess = RequestAnalyze(uiapp, ref ecrModel);
            _log.LogInfo("Leaving Request.Analyze");
            return isSuccess;
        }


        /// <summary>
        /// Order matters: the project name must be set before GetDashboardToken, which passes it
        /// along. The gbXML must exist before _SubmitRun reads its Campus Location elements. The
        /// name is read again after the export, just before submission.
        /// </summary>
        public bool RequestAnalyze(UIApplication uiapp, ref ECRModel ecrModel)
        {
            _log.LogInfo("Get Project Name: ");
            GetProjectName(uiapp, ref ecrModel);
            _log.LogInfo("Project name: " + ecrModel.ProjectName);

            GetDashboardToken(uiapp, ref ecrModel);

            // A site whose place name is exactly "User Defined" is refused before the export is
            // attempted; any other name passes.
            if (uiapp.ActiveUIDocument.Document.SiteLocation.PlaceName.Equals("User Defined"))
            {
                ErrorDialog error = new ErrorDialog("Location Invalid", "Please set a valid location and try again.");
                error.Show();
                return false;
            }

            _log.LogInfo("Exporting gbxml");
            var isSuccess = ExportGbxml(uiapp, "Exporting GBXML", ref ecrModel);
            if (isSuccess)
            {
                _log.LogInfo("Get Project Name: ");
                GetProjectName(uiapp, ref ecrModel);
                _log.LogInfo("Project name: " + ecrModel.ProjectName);
                _log.LogInfo("Creating Run...");
                isSuccess = _SubmitRun(ref ecrModel);
                _log.LogInfo("New RunId: " + ecrModel.RunId);
            }

            return isSuccess;
        }

        /// <summary>
        /// Strips the ".rvt" extension from the title, so "Office.rvt" gives "Office". Replace
        /// removes every occurrence of the text, not only a trailing one.
        /// </summary>
        private static void GetProjectName(UIApplication uiapp, ref ECRModel ecrModel)
        {
            ecrModel.ProjectName = uiapp.ActiveUIDocument.Document.Title;
            ecrModel.ProjectName = ecrModel.ProjectName.Replace(".rvt", "");
        }

        /// <summary>
        /// Returns false and shows the exception message if the helper throws; the model then keeps
        /// the empty XmlDocument created first.
        /// </summary>
        private static bool ExportGbxml(UIApplication uiapp, string transactionTextCaption, ref ECRModel ecrModel)
        {
            bool isSuccess = true;
            UIDocument uiDoc = uiapp.ActiveUIDocument;
            ecrModel.GbxmlDocument = new XmlDocument();

            try
            {
                RevitApiHelper helper = new RevitApiHelper(uiapp);
                ecrModel.GbxmlDocument = helper.ExportGbxml(uiapp, "Exporting GBXML");
            }
            catch (Exception e)
            {
                isSuccess = false;
                _log.LogException(e.Message);
                GbxmlExportDialog export = new GbxmlExportDialog("gbXML Export Failed", e.Message);
                export.Show();
            }

            return isSuccess;
        }

        /// <summary>
        /// Asks the helper for a token tied to the signed-in user's id and the project name, and
        /// stores it on the model. Exceptions are rethrown unchanged, so they leave both
        /// RequestAnalyze and Execute.
        /// </summary>
        private static void GetDashboardToken(UIApplication uiapp, ref ECRModel ecrModel)
        {
            try
            {
                UIDocument arg = uiapp.ActiveUIDocument;
                AdWebServicesBase adservice = Autodesk.Revit.AdWebServicesBase.GetInstance();
                RevitApiHelper helper = new RevitApiHelper(uiapp);
                string accountId = adservice.GetUserId();
                Guid DashboardToken = helper.GetAndSaveDashboardToken(uiapp, accountId, ecrModel.ProjectName);
                ecrModel.DashboardToken = DashboardToken;
            }
            catch (Exception e)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the new project id, or 0 if the service call throws WebException, which
        /// _SubmitRun treats as failure.
        /// </summary>
        private static int _CreateGbsProject(ref ECRModel ecrModel)
        {
            int projectId = 0;
            try
            {
                // The station id's text up to the first '_' must be an integer: for "123_A" the
                // station passed is 123. Missing elements or non-numeric text throw exceptions
                // that are not caught here.
                var stationName =
                    ecrModel.GbxmlDocument["gbXML"]["Campus"]["Location"]["StationId"].InnerText.Split('_')[0];
                var lat = ecrModel.GbxmlDocument["gbXML"]["Campus"]["Location"]["Latitude"].InnerText;
                var lon = ecrModel.GbxmlDocument["gbXML"]["Campus"]["Location"]["Longitude"].InnerText;
                // Coordinates are written with a '.' decimal point, so they are parsed with the
                // invariant culture.
                projectId = _api.CreateProject("Project " + ecrModel.ProjectName, Double.Parse(lat, CultureInfo.InvariantCulture),Double.Parse(lon, CultureInfo.InvariantCulture), int.Parse(stationName));
                ecrModel.ProjectId = projectId;
            }
            catch (WebException e)
            {
                _log.LogException(e.Message);
                ErrorDialog error = new ErrorDialog("Service Unavailable", "Please try again later.");
                error.Show();
            }

            return projectId;
        }


        /// <summary>
        /// Creates the project first and stops with false if no positive id came back. A fresh
        /// SimulationClientToken is generated for every submission. The run call returns 0 on
        /// failure and otherwise the run id, which is stored on the model.
        /// </summary>
        private static bool _SubmitRun(ref ECRModel ecrModel)
        {
            _log.LogInfo("Creating Project");
            int projectId = _CreateGbsProject(ref ecrModel);
            _log.LogInfo("New ProjectId: " + ecrModel.ProjectId);

            if (projectId <= 0)
            {
                return false;
            }

            try
            {

                // A new Application instance supplies the ECR user file path that is handed to the
                // run request along with the fixed file name.
                Application theApp = new Application();
                string ecrUserFilePath = theApp.GetECRuserFilePath();
                string unitsFilename = "exported_model";
                ecrModel.SimulationClientToken = Guid.NewGuid();

                int result = RestApi.CreateBaseRunDashboardOpenApi(ecrModel.ProjectId, ecrModel.ProjectName,
                    ecrModel.SimulationClientToken, ecrModel.DashboardToken, ecrModel.GbxmlDocument, ecrUserFilePath,
                    unitsFilename);
                
                if (result.Equals(0))
                {
                    _log.LogException("_SubmitRun --- ");
                    ErrorDialog error = new ErrorDialog("Failed to submit simulation", "Please try again later.");
                    error.Show();
                    return false;
                }

                ecrModel.RunId = result;
                _log.LogInfo("New run submitted. New runId: " + ecrModel.RunId);
            }
            catch (WebException e)
            {
                // Only WebException is caught here; other exceptions propagate to Execute's
                // caller.
                _log.LogException("_SubmitRun --- " + e.Message);
                ErrorDialog error = new ErrorDialog("Request Failed", e.Message);
                error.Show();
                return false;
            }

            return true;
        }
    }
}
