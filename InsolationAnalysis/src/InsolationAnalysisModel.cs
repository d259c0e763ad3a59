using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Reflection;
using System.IO;
using Autodesk.Ecotect.EcotectServices;

namespace InsolationAnalysis
{
    /// <summary>
    /// The model of this application, containing the application data.
    /// </summary>
    public partial class InsolationAnalysisModel
    {
        private AnalyzeFacesMgr m_AnalyzeFacesMgr;
        private ShadingMaskMgr m_ShadingMaskMgr;
        private CalculationPointMgr m_calculationPointMgr;
        private AnalysisMgr m_AnalysisMgr;
        private VisualizationMgr m_VisualizationMgr;
        private SaveImageToProjectMgr m_SaveImageToProjectMgr;
        private ClimateData.ClimateServerUtil m_climateData = null;
        private AnalysisPackage m_AnalysisPackage;
        private String m_lastAnalysisDocumentGuid;
        /// <summary>
        /// Keyed by document identifier. A missing key reads as "changed" in
        /// GetShadingMaskChangedSinceAnalysis, and any key, whatever its value, makes
        /// IsDocumentAnalyzed return true.
        /// </summary>
        private Dictionary<String, bool> m_ShadingMaskChangedSinceAnalysisDict = new Dictionary<string, bool>();

        /// <summary>
        /// Name of the station whose file is in m_weatherDataFile. UpdateWeatherFile returns early
        /// while the site's station name equals this, so the file is only re-resolved when the name
        /// changes.
        /// </summary>
        private String m_weatherStationName;
        private String m_weatherDataFile;
        private double m_lastLocationLongitude;
        private double m_lastLocationLatitude;

        private CalculationPresets m_CalculationPresets;
        private UIMemoryModelMgr m_UIMemoryModelMgr;
        private ExternalEventMgr m_externalEventMgr;
        private UIControlledApplication m_ControlledApp;
        /// <summary>
        /// While set, ValidWeatherStation skips the distance warning once and clears the flag on
        /// that successful load.
        /// </summary>
        private bool m_bNestedCall = false;

        public InsolationAnalysisModel()
        {
            m_AnalyzeFacesMgr = new AnalyzeFacesMgr();
            m_ShadingMaskMgr = new ShadingMaskMgr();
            m_calculationPointMgr = new CalculationPointMgr();
            m_AnalysisMgr = new AnalysisMgr();
            m_VisualizationMgr = new VisualizationMgr();
            m_SaveImageToProjectMgr = new SaveImageToProjectMgr();
            m_externalEventMgr = new ExternalEventMgr();
            m_CalculationPresets = new CalculationPresets();
            m_UIMemoryModelMgr = new UIMemoryModelMgr();
        }

        /// <summary>
        /// Gets the CalculationPresets object.
        /// </summary>
        public CalculationPresets CalculationPresets
        {
            get { return m_CalculationPresets; }
        }

        /// <summary>
        /// Analyze the specified view with the provided calculation settings.
        /// </summary>
        /// <param name="view"></param>
        /// <param name="calcSetting"></param>
        public void Analyze(View view, CalculationSetting calcSetting)
        {
            // Only one package is held at a time. A request for a view that is already Busy is
            // dropped, not queued.
            EnumAnalysisStatus status = this.AnalysisMgr.GetCalculationStatus(view.UniqueId);
            if (EnumAnalysisStatus.Busy != status)
            {
                //Create a new package
                m_AnalysisPackage = new AnalysisPackage(this, view, calcSetting);
                // The package runs later through the external event, in Revit API context, so
                // Analyze returns before any analysis has run.
                this.m_externalEventMgr.Raise(ExternalEventTaskType.Analyze, new object[] { this.m_AnalysisPackage });
            }
        }

        /// <summary>
        /// Sets the UIControlledApplication object.
        /// </summary>
        public UIControlledApplication UIControlledApplication
        {
            set
            {
                m_ControlledApp = value;
            }
        }

        /// <summary>
        /// Gets the ExternalEventMgr object.
        /// </summary>
        public ExternalEventMgr ExternalEventMgr
        {
            get { return m_externalEventMgr; }
        }

        /// <summary>
        /// Notify the Canceled EventHandler delegate that this calculation had been stopped.
        /// </summary>
        /// <param name="bFinishAnalysis"></param>
        public void StopAnalysis(bool bFinishAnalysis)
        {
            if (null != m_AnalysisPackage)
            {
                if (!bFinishAnalysis)
                {
                    m_AnalysisPackage.StopAnalysis();
                }
                else
                {
                    m_AnalysisPackage.FinishAnalysis();
                }
                m_lastAnalysisDocumentGuid = DocumentUtility.GetDocumentIdentifier(m_AnalysisPackage.View.Document);
            }
        }

        /// <summary>
        /// Terminates the analysis on a given document.
        /// </summary>
        /// <param name="documentGuid">GUID of the document.</param>
        public void StopAnalysisOnDocument(String documentGuid)
        {
            if (null != m_AnalysisPackage && DocumentUtility.GetDocumentIdentifier(m_AnalysisPackage.View.Document) == documentGuid)
            {
                m_AnalysisPackage.StopAnalysis();
                System.Threading.Thread.Sleep(50); // we need to give us enough time to process the message that the calculation is complete & user canceled.
            }
        }

        /// <summary>
        /// Terminates the analysis on a given document.
        /// </summary>
        /// <param name="ids"></param>
        public void StopAnalysisIfViewDeleted(ICollection<ElementId> ids)
        {
            // ids are deleted element ids. Only the view of the current package is checked.
            if (null != m_AnalysisPackage && ids.Contains(m_AnalysisPackage.ViewId))
            {
                m_AnalysisPackage.StopAnalysis();
                System.Threading.Thread.Sleep(50); // we need to give us enough time to process the message that the calculation is complete & user canceled.
            }
        }

        public AnalyzeFacesMgr AnalyzeFacesMgr
        {
            get { return m_AnalyzeFacesMgr; }
        }

        public ShadingMaskMgr ShadingMaskMgr
        {
            get { return m_ShadingMaskMgr; }
        }

        public CalculationPointMgr CalculationPointMgr
        {
            get { return m_calculationPointMgr; }
        }

        public AnalysisMgr AnalysisMgr
        {
            get { return m_AnalysisMgr; }
        }

        public VisualizationMgr VisualizationMgr
        {
            get { return m_VisualizationMgr; }
        }

        public SaveImageToProjectMgr SaveImageToProjectMgr
        {
            get { return m_SaveImageToProjectMgr; }
        }

        public UIMemoryModelMgr UIMemoryModelMgr
        {
            get { return m_UIMemoryModelMgr; }
        }

        public void UpdateSelectedFaces(View view, IList<Reference> selectedFaces)
        {
            String documentGuid = DocumentUtility.GetDocumentIdentifier(view.Document);
            // Selecting faces in a document other than the last analysed one marks its mask as
            // changed, so the update below always runs for it.
            if (m_lastAnalysisDocumentGuid != documentGuid)
            {
                this.SetShadingMaskChangedSinceAnalysis(documentGuid, true);
            }

            // Replaces any previous face selection stored for this view.
            m_AnalyzeFacesMgr.SetFaceMap(view.UniqueId, selectedFaces);

            // Update shading mask almost immediately after faces are selected.
            if (GetShadingMaskChangedSinceAnalysis(DocumentUtility.GetDocumentIdentifier(view.Document)))
            {
                m_ShadingMaskMgr.Update(view.Document, view);
            }
        }

        /// <summary>
        /// Check if a weather station is available. If not, warning prompt will present.
        /// </summary>
        /// <param name="document">The Revit Document object.</param>
        /// <returns>True if a weather station is available.</returns>
        public bool ValidWeatherStation(Document document)
        {
            // Precondition: Settings for Insolation Analysis module should be in effect.
            UpdateWeatherFile(document);

            // Site coordinates are compared with the station coordinates taken from the loaded
            // file.
            double latitude = document.SiteLocation.Latitude;
            double longitude = document.SiteLocation.Longitude;
            EnumResultLoadWeatherData loadResultCode = EnumResultLoadWeatherData.SUCCEEDED;

            WeatherData wd = new WeatherData();
            // The outcome comes back only through loadResultCode. Any code other than SUCCEEDED
            // returns false without a dialog.
            wd.loadFile_WEA(m_weatherDataFile, 0, ref loadResultCode);
            if (EnumResultLoadWeatherData.SUCCEEDED == loadResultCode)
            {
                SolarPositionNew sp = new SolarPositionNew();
                sp.setLocation(wd.getLatitudeInRadians(), wd.getLongitudeInRadians());
                // 80000 is compared with whatever unit calculateDistanceFrom returns. Beyond it,
                // the user decides whether the far station is accepted.
                if (sp.calculateDistanceFrom(latitude, longitude) > 80000d 
                    && !m_bNestedCall)
                {
                    return displayStationDistanceWarning(document);
                }
                else
                {
                    if (m_bNestedCall)
                    {
                        // The flag covers a single call and is cleared here so the next check
                        // warns again.
                        m_bNestedCall = false;
                    }
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Update the weather file for the specified document.
        /// </summary>
        /// <param name="document">The Revit Document object.</param>
        /// <returns>True if weather file update is made.</returns>
        public bool UpdateWeatherFile(Document document)
        {
            String sWSName = document.SiteLocation.WeatherStationName;
            // An unchanged name returns true without checking that the cached file still exists.
            if (sWSName == m_weatherStationName)
            {
                return true;
            }

            // If WeatherStationName is set by the user, we need to check to see if it is a valid one.
            try
            {
                // A null name throws here and falls to the default-file fallback, like a malformed
                // one.
                String[] terms = sWSName.Split('_');
                if (terms.Length != 2)
                {
                    // If it is the default one, we don't need to worry about it.
                    if (m_weatherStationName == "53148_XXXX")
                    {
                        return true;
                    }

                    // Caught by the outer catch below, which switches to default.wea when it
                    // exists.
                    throw new Exception("Bad WeatherStationName: " + sWSName);
                }

                string sPath = Path.GetTempPath();
                // create this temproary folder to place the downloaded mra file.
                sPath = sPath + "\\" + "MRA" + "\\";
                try
                {
                    // Determine whether the directory exists.
                    if (!Directory.Exists(sPath))
                    {
                        // Create the directory it does not exist.
                        Directory.CreateDirectory(sPath);
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    // Both handlers rethrow, so a folder that cannot be created also ends in the
                    // default-file fallback.
                    throw;
                }
                catch (Exception)
                {
                    throw;
                }


                String sFileWea = sWSName + ".mra";
                sFileWea = sPath + sFileWea;
                // The file's presence is the whole cache test. An existing file is reused as is.
                if (!File.Exists(sFileWea))
                {
                    // Int32.Parse throws on non-numeric parts, which leads to the fallback as
                    // well.
                    int iUSAF = Int32.Parse(terms[0]);
                    int iWBAN = Int32.Parse(terms[1]);

                    string sKey = GetThorKey();
                    string sSecret = GetThorSecret();
                    string sSerial = GetThorSerialNumber();
                    ThorClient.Thor thorClient = new ThorClient.Thor(sKey, sSecret, sSerial);
                    byte[] bytes = thorClient.GetWeatherFileData(iUSAF, iWBAN, ThorClient.EnumWeatherFileFormat.MRA);

                    try
                    {
                        // FileMode.Create truncates any existing file. If the write fails, the
                        // partial file is deleted so later calls do not reuse it.
                        using (FileStream sw = new FileStream(sFileWea, FileMode.Create))
                        {
                            sw.Write(bytes, 0, bytes.Length);
                        }
                    }
                    catch (Exception)
                    {
                        File.Delete(sFileWea);
                        throw;
                    }
                }

                // Cached only after the file step, so an exception above keeps the previous
                // station and lets the next call retry.
                m_weatherStationName = sWSName;
                m_weatherDataFile = sFileWea;

                // With forceAnalyze false, this clears the view's displayed results when
                // auto-update is off.
                UpdateAnalysisResultsIfRequired(document.ActiveView, false);

                return true;
            }
            catch
            {
                // As for a malformed name above: while the default file is in use, a station that
                // still cannot be had keeps it without telling the user again.
                if (m_weatherStationName == "53148_XXXX")
                {
                    return true;
                }

                if (UseDefaultWeatherFile())
                {
                    TaskDialog.Show(Properties.Resources.Information, Properties.Resources.UsingDefaultWeatherDataFile, TaskDialogCommonButtons.Ok, TaskDialogResult.Ok);
                    return true;
                }

                TaskDialog.Show(Properties.Resources.Information, Properties.Resources.GetWeatherDataError, TaskDialogCommonButtons.Ok, TaskDialogResult.Ok);
                return false;
            }
        }

        /// <summary>
        /// Set weather data file to default.
        /// </summary>
        /// <returns>True if default weather file found.</returns>
        private bool UseDefaultWeatherFile()
        {
            // default.wea is looked up beside the add-in assembly, not in the temp cache.
            string resourcePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\default.wea";
            if (File.Exists(resourcePath))
            {
                // Storing this marker lets UpdateWeatherFile accept malformed station names while
                // the default file is active.
                m_weatherStationName = "53148_XXXX";
                m_weatherDataFile = resourcePath;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Try to find and use the default weather file, update analysis results.
        /// </summary>
        /// <param name="doc">Revit document.</param>
        /// <returns>True if default weather file found.</returns>
        public bool UseDefaultWeatherFileAndUpdateResults(Document doc)
        {
            this.UseDefaultWeatherFile();
            m_lastLocationLongitude = doc.SiteLocation.Longitude;
            m_lastLocationLatitude = doc.SiteLocation.Latitude;
            UpdateAnalysisResultsIfRequired(doc.ActiveView, false);
            return true;
        }

        /// <summary>
        /// Updating the analysis results only if necessary.
        /// </summary>
        public void UpdateAnalysisResultsIfRequired(View view, bool forceAnalyze)
        {
            // Views without a memory model were never set up for this analysis and are ignored.
            if (null == view)
            {
                return;
            }

            UIMemoryModel umModel = UIMemoryModelMgr.GetMemoryModelForView(view);
            if (umModel == null)
            {
                return;
            }

            // When auto-update is off and not forced, stale results are removed from the view.
            if (!forceAnalyze && !umModel.CalcSetting.AutoUpdateResults)
            {
                VisualizationMgr.ResetSpatialFieldManager(view);
                return;
            }
        }

        /// <summary>
        /// Analyze the new view.
        /// </summary>
        /// <param name="view">The new view.</param>
        public void AnalyzeView(View view)
        {
            // The form decides from the view style. true aborts here.
            if (Singleton<Form_Insolation>.GetInstance().CheckViewStyle())
            {
                return;
            }

            try
            {
                UIMemoryModel umModel = UIMemoryModelMgr.GetMemoryModelForView(view);
                if (umModel != null)
                {
                    // Also prunes the stored selection down to faces that still exist and are
                    // visible in this view.
                    IList<Reference> faceRefs = umModel.GetValidSelectedFaces();
                    if (0 == faceRefs.Count)
                    {
                        return;
                    }

                    // Only a changed selection of more than 1000 faces is confirmed. The dialog
                    // cannot be dismissed, so one of the two links must be chosen, and "No"
                    // abandons this run.
                    if (umModel.SelectionChanged && faceRefs.Count > 1000)
                    {
                        // Cannot call StopAnalysis here since it will cause "Operation restricted on non existing object".
                        // Intercept the queue here so that we can deal with the update of double display.

                        TaskDialog alertDlg = new TaskDialog(Properties.Resources.Title);

                        alertDlg.TitleAutoPrefix = false;
                        alertDlg.AllowCancellation = false;
                        alertDlg.MainInstruction = Properties.Resources.QueryLargeNumberOfFaces;
                        alertDlg.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Properties.Resources.QueryYes);
                        alertDlg.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Properties.Resources.QueryNo);

                        TaskDialogResult commandResult = alertDlg.Show();
                        if (TaskDialogResult.CommandLink2 == commandResult)
                        {
                            return;
                        }
                    }

                    // Weather data must resolve before settings are saved or an analysis is
                    // queued. UpdateWeatherFile has already shown its own dialog on failure.
                    if (!this.UpdateWeatherFile(view.Document))
                    {
                        return;
                    }

                    // Save current calcSetting to the last view, providing the opportunity for users to change settings from different views.
                    CalculationSetting calcSetting = this.SaveCalculationSettingToLastInsolationSupportedView(false);
                    if (null != calcSetting)
                    {
                        Analyze(view, calcSetting);
                    }
                }
            }
            catch (Exception eInternal)
            {
                // Stops the current package before rethrowing so a failed start does not leave it
                // running.
                if (null != m_AnalysisPackage)
                {
                    m_AnalysisPackage.StopAnalysis();
                }

                throw (eInternal);
            }
        }

        /// <summary>
        /// Save current calcSetting to the last view, providing the opportunity for users to change settings from different views.
        /// </summary>
        public CalculationSetting SaveCalculationSettingToLastInsolationSupportedView(bool isClosing)
        {
            // null when no supported view has been recorded.
            View viewToSave = this.UIMemoryModelMgr.LastInsolationSupportedView;
            if (null == viewToSave)
            {
                return null;
            }

            // Reads the form's settings for that view. They are returned even when the view has no
            // memory model, but then they are not stored or persisted.
            CalculationSetting calcSettingToSave = Singleton<Form_Insolation>.GetInstance().GetCalculationSetting(viewToSave);
            UIMemoryModel umModelLastView = this.UIMemoryModelMgr.GetMemoryModelForView(viewToSave);

            if (umModelLastView != null)
            {
                umModelLastView.CalcSetting = calcSettingToSave;
                // When closing, faces are not re-registered, which also avoids a shading mask
                // update. Persisting still happens.
                if (!isClosing)
                {
                    this.UpdateSelectedFaces(viewToSave, umModelLastView.LastSelectedFaces);
                }

                PersistenceUtility.PersistCalculationSettingToView(calcSettingToSave, this.UIMemoryModelMgr.LastInsolationSupportedView);
            }

            return calcSettingToSave;
        }

        /// <summary>
        /// Clear all related cached data for a given view id.
        /// </summary>
        /// <param name="viewId">View Identifier.</param>
        public void ClearViewRelatedCache(String viewId)
        {
            // Calculation nodes are removed per face while the face list is still reachable,
            // before the view's entry is dropped.
            if (m_AnalyzeFacesMgr.ViewAnalyzeFacesPackageDict.ContainsKey(viewId))
            {
                foreach (Reference analyzeRef in m_AnalyzeFacesMgr.ViewAnalyzeFacesPackageDict[viewId].AnalyzeFace_List)
                {
                    m_calculationPointMgr.RemoveFacesCalculationNode(analyzeRef);
                }

                m_AnalyzeFacesMgr.ViewAnalyzeFacesPackageDict.Remove(viewId);
            }

            if (m_UIMemoryModelMgr.View_UIMemoryModel_Dict.ContainsKey(viewId))
            {
                // Dispose unsubscribes the model's event handlers, so the removed entry stops
                // reacting to view events.
                m_UIMemoryModelMgr.View_UIMemoryModel_Dict[viewId].Dispose();

                // remove it from the dictionary
                m_UIMemoryModelMgr.View_UIMemoryModel_Dict.Remove(viewId);
            }

            // Clears the remembered view so settings are no longer saved to a removed view.
            if ((null != this.m_UIMemoryModelMgr.LastInsolationSupportedView) && (this.m_UIMemoryModelMgr.LastInsolationSupportedView.UniqueId == viewId))
            {
                this.m_UIMemoryModelMgr.LastInsolationSupportedView = null;
            }

            try
            {
                if ((null != m_AnalysisPackage) && (m_AnalysisPackage.View.UniqueId == viewId))
                {
                    m_AnalysisPackage = null;
                }
            }
            catch   // If View is deleted, we will get exception when attempting to check its UniqueId. Just clear anyway.
            {
                m_AnalysisPackage = null;
            }

            // Runs even when none of the entries above existed.
            m_VisualizationMgr.ClearFaceRef(viewId);
        }

        /// <summary>
        /// Clear all related cached data for a given document guid.
        /// </summary>
        /// <param name="documentGuid">Document Identifier.</param>
        public void ClearDocumentRelatedCache(String documentGuid)
        {
            // Without the key, the document reads as not analysed and as mask changed.
            if (m_ShadingMaskChangedSinceAnalysisDict.ContainsKey(documentGuid))
            {
                m_ShadingMaskChangedSinceAnalysisDict.Remove(documentGuid);
            }
        }

        /// <summary>
        /// Check whether a document has been analyzed.
        /// </summary>
        /// <param name="documentGuid">The GUID of the document.</param>
        /// <returns>True if the document has pervious analysis.</returns>
        public bool IsDocumentAnalyzed(String documentGuid)
        {
            return m_ShadingMaskChangedSinceAnalysisDict.ContainsKey(documentGuid);
        }

        /// <summary>
        /// Check whether shading mask had been changed since last analysis.
        /// </summary>
        /// <param name="documentGuid">Document Identifier.</param>
        /// <returns>True if the shading mask changed since last analysis.</returns>
        public bool GetShadingMaskChangedSinceAnalysis(String documentGuid)
        {
            // Unknown documents count as changed, so the mask is recomputed for them.
            if (!m_ShadingMaskChangedSinceAnalysisDict.ContainsKey(documentGuid))
            {
                return true;
            }

            return m_ShadingMaskChangedSinceAnalysisDict[documentGuid];
        }

        /// <summary>
        /// Set whether shading mask has been changed since last analysis.
        /// </summary>
        /// <param name="documentGuid">Document Identifier.</param>
        /// <param name="bValue">True if shading mask had been changed since last analysis.</param>
        public void SetShadingMaskChangedSinceAnalysis(String documentGuid, bool bValue)
        {
            m_ShadingMaskChangedSinceAnalysisDict[documentGuid] = bValue;
        }

        public AnalysisPackage AnalysisPackage
        {
            get { return m_AnalysisPackage; }
            set { m_AnalysisPackage = value; }
        }

        public string WeatherDataFile
        {
            get { return m_weatherDataFile; }
            set { m_weatherDataFile = value; }
        }

        public string WeatherStationName
        {
            get { return m_weatherStationName; }
            set { m_weatherStationName = value; }
        }

        public ClimateData.ClimateServerUtil ClimateServerData
        {
            get { return m_climateData; }
            set { m_climateData = value; }
        }

        public event ActiveViewChangedEventHandler ActiveViewChanged;
        /// <summary>
        /// Every UIMemoryModel subscribes to this, and each handler ignores views other than its
        /// own.
        /// </summary>
        public void OnActiveViewChanged(View view)
        {
            if (ActiveViewChanged != null)
            {
                ActiveViewChanged(this, new ActiveViewChangedEventArgs(view));
            }
        }

        public event SunSettingsChangedEventHandler SunSettingsChanged;
        public void OnSunSettingsChanged(View view, ElementId sunSettingsId)
        {
            if (SunSettingsChanged != null)
            {
                SunSettingsChanged(this, new SunSettingsChangedEventArgs(view, sunSettingsId));
            }
        }

        public event DisplayStyleChangedEventHandler DisplayStyleChanged;
        public void OnDisplayStyleChanged(View view, ElementId displayStyleId)
        {
            if (DisplayStyleChanged != null)
            {
                DisplayStyleChanged(this, new DisplayStyleChangedEventArgs(view, displayStyleId));
            }
        }

        /// <summary>
        /// for Thor
        /// </summary>
        /// <returns></returns>
        private static string GetThorKey()
        {
            return "YOUR_THOR_KEY";
        }
        /// <summary>
        /// for Thor
        /// </summary>
        /// <returns></returns>
        private static string GetThorSecret()
        {
            return "YOUR_THOR_SECRET";
        }
        /// <summary>
        /// for Thor
        /// </summary>
        /// <returns></returns>
        private static string GetThorSerialNumber()
        {
            return "YOUR_THOR_SERIAL_NUMBER";
        }

        /// <summary>
        /// Only the second command link accepts the distant station. The first link and cancelling
        /// both return false.
        /// </summary>
        private bool displayStationDistanceWarning(Document document)
        {
            TaskDialog taskDialog = new TaskDialog(Properties.Resources.TaskWeaStnFarAwayTitle);
            taskDialog.TitleAutoPrefix = false;
            taskDialog.MainInstruction = Properties.Resources.TaskWeaStnFarAwayMainInstruction;
            taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Properties.Resources.TaskWeaStnFarAwayOption1);
            taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Properties.Resources.TaskWeaStnFarAwayOption2);
            taskDialog.AllowCancellation = true;
            TaskDialogResult tdResult = taskDialog.Show();
            if (TaskDialogResult.CommandLink1 == tdResult)
            {
                return false;
            }
            else if (TaskDialogResult.Cancel == tdResult)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// Contain the information needed when the event args.
    /// </summary>
    public class ActiveViewChangedEventArgs : System.EventArgs
    {
        public View view;
        public ActiveViewChangedEventArgs(View view)
        {
            this.view = view;
        }
    }

    /// <summary>
    /// Contain the information needed when the event args.
    /// </summary>
    public class SunSettingsChangedEventArgs : System.EventArgs
    {
        public View view;
        public ElementId sunSettingsId;
        public SunSettingsChangedEventArgs(View view, ElementId sunSettingsId)
        {
            this.view = view;
            this.sunSettingsId = sunSettingsId;
        }
    }

    /// <summary>
    /// Contain the information needed when the event args.
    /// </summary>
    public class DisplayStyleChangedEventArgs : System.EventArgs
    {
        public View view;
        public ElementId displayStyleId;
        public DisplayStyleChangedEventArgs(View view, ElementId displayStyleId)
        {
            this.view = view;
            this.displayStyleId = displayStyleId;
        }
    }
}
