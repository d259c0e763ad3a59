/*
 * Runs an insolation analysis for a Revit view across several thread-pool workers.
 * AnalysisMgr.DoAnalyze checks the form and view state, then PreAnalysis registers the view's
 * AnalysisPackage, gathers calculation points from the visible analysis faces and configures the
 * solar controller's location, north offset, weather data and time span; only then are workers
 * queued. The workers share the package's CurCPIndex cursor and FinishCPCount counter under
 * separate locks, claim points in small batches, and compute shading masks and insolation.
 * Progress and completion are marshalled back to the form's thread through BeginInvoke.
 * AnalysisPackage also holds a small status machine whose changes are raised to the view's memory
 * model, and CalculationPointMgr caches per-face calculation nodes keyed by face reference.
 */
using Autodesk.Ecotect.EcotectServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace InsolationAnalysis
{
    /// <summary>
    /// Event payload carrying the status that AnalysisPackage passes to its state-changed
    /// subscribers.
    /// </summary>
    public class AnalysisStateChangedEventArgs : EventArgs
    {
        public EnumAnalysisStatus status;
        public AnalysisStateChangedEventArgs(EnumAnalysisStatus status)
        {
            this.status = status;
        }
    }

    /// <summary>
    /// Keeps one AnalysisPackage per view UniqueId and drives each analysis in three places: setup
    /// on the calling thread, calculation on thread-pool workers, and progress and completion
    /// handlers on the form's UI thread.
    /// </summary>
    public class AnalysisMgr
    {
        /// <summary>
        /// Delegate types used with the form's BeginInvoke, so the completion and progress handlers
        /// run on the form's thread and not on the worker that posts them.
        /// </summary>
        private delegate void PostAnalysis(AnalysisPackage calcPackage);
        private delegate void UpdateAnalysisProgress(AnalysisPackage calcPackage);

        /// <summary>
        /// Keyed by View.UniqueId. PreAnalysis fills it through SetCalculationPackage, and any
        /// earlier package for the same view is replaced.
        /// </summary>
        private Dictionary<string, AnalysisPackage> m_viewCalculationPackageDict = new Dictionary<string, AnalysisPackage>();

        /// <summary>
        /// Three separate locks: one hands out worker indices, one guards claiming points through
        /// CurCPIndex, and one guards increments of FinishCPCount.
        /// </summary>
        private object m_ThreadIndexLockObj = new object();
        private object m_NextCPIndexLockObj = new object();
        private object m_FinishCountLockObj = new object();

        /// <summary>
        /// Last percentage pushed to the form; the progress callback uses it to skip updates that
        /// would not change the displayed value.
        /// </summary>
        private int m_nLastProgress;
        /// <summary>
        /// Next index handed to a worker. DoAnalyze resets it to 0 before queuing, so workers get
        /// 0, 1, 2 and so on in the order they start.
        /// </summary>
        private int m_nNextThreadIndex;
       
        private string m_WeatherFileName;

        /// <summary>
        /// Starts only when the form reports valid sun settings, the view is not in face-selection
        /// mode and the package has no points yet. A package whose CalculationPoints are already
        /// set is left untouched, so a repeated call does nothing.
        /// </summary>
        public void DoAnalyze(AnalysisPackage calcPackage)
        {
            if (!Singleton<Form_Insolation>.GetInstance().CheckSunSettingsValid())
            {
                return;
            }

            UIMemoryModel memoryModel = calcPackage.Model.UIMemoryModelMgr.GetMemoryModelForView(calcPackage.View);
            if ((null != memoryModel) && memoryModel.IsInSelectFacesMode)
            {
                return;
            }

            // A null point list marks a package that has not been prepared; PreAnalysis fills it
            // in and returns false when the view has no analysis faces.
            if (null == calcPackage.CalculationPoints)
            {
                if (!PreAnalysis(calcPackage))
                {
                    return;
                }

                if (calcPackage.CalculationPoints.Count > 0)
                {
                    m_nNextThreadIndex = 0;
                    // One worker per processor, minus one when more than one processor exists. For
                    // example, 8 processors give 7 workers, and a single processor still gets 1.
                    int nThreadCount = Environment.ProcessorCount;
                    if (nThreadCount > 1)
                    {
                        // reserve on core for main thread
                        nThreadCount--;
                    }

                    // Raising the pool's minimum thread count lets all the workers start at once
                    // instead of waiting on the pool's gradual thread injection.
                    ThreadPool.SetMinThreads(nThreadCount, 0);
                    for (int i = 0; i < nThreadCount; i++)
                    {
                        // Every worker gets the same package and pulls its points from the shared
                        // cursor, so the split between workers is decided at run time, not here.
                        ThreadPool.QueueUserWorkItem(new WaitCallback(AnalyzeThreadProc), calcPackage);
                        Thread.Sleep(1);
                    }
                }
                else
                {
                    // no cp, end analysis
                    calcPackage.InsolationForm.BeginInvoke(new PostAnalysis(PostAnalysisCallback), calcPackage);
                }
            }
        }

        /// <summary>
        /// Has no effect for a view id that has no registered package.
        /// </summary>
        public void ResetCalculationStatus(string viewId)
        {
            if (m_viewCalculationPackageDict.ContainsKey(viewId))
            {
                m_viewCalculationPackageDict[viewId].ResetAnalysis();
            }
        }

        /// <summary>
        /// Views with no registered package report Stopped.
        /// </summary>
        public EnumAnalysisStatus GetCalculationStatus(string viewId)
        {
            EnumAnalysisStatus status = EnumAnalysisStatus.Stopped;
            if (m_viewCalculationPackageDict.ContainsKey(viewId))
            {
                status = m_viewCalculationPackageDict[viewId].CalculationStatus;
            }

            return status;
        }

        /// <summary>
        /// Returns null when no package has been registered for the view.
        /// </summary>
        public AnalysisPackage GetCalculationPackage(string viewId)
        {
            AnalysisPackage calculationPackage = null;
            if (m_viewCalculationPackageDict.ContainsKey(viewId))
            {
                calculationPackage = m_viewCalculationPackageDict[viewId];
            }

            return calculationPackage;
        }

        /// <summary>
        /// Set by PreAnalysis as the sum of points over the visible faces, so it equals
        /// CalculationPoints.Count once setup finishes. StartTime is set at the same point.
        /// </summary>
        public int TotalCPs { get; set; }

        public DateTime StartTime { get; set; }

        public string WeatherFileName
        {
            get { return m_WeatherFileName; }
            set { m_WeatherFileName = value; }
        }


        /// <summary>
        /// Returns false without registering or starting the package when the view has no analysis
        /// faces. Otherwise it registers the package, marks it InProgress, rebuilds the
        /// visualization when needed, collects the points and configures the controller. It returns
        /// true even when no face is visible, which leaves DoAnalyze to handle an empty point list.
        /// </summary>
        private bool PreAnalysis(AnalysisPackage calcPackage)
        {
            // The 1000 is only an initial capacity; the list grows as faces add their points.
            List<CalculationPoint> analysisCPs = new List<CalculationPoint>(1000);

            IList<Reference> references = calcPackage.Model.AnalyzeFacesMgr.GetViewAnalyzeFaces(calcPackage.View.UniqueId);

            if ((null == references) || (0 == references.Count))
            {
                return false;
            }
            // setup local variables for later call back usage
            {
                // The form and controller are stored on the package because worker threads and the
                // UI callbacks read them later through the package.
                calcPackage.InsolationForm = Singleton<Form_Insolation>.GetInstance();
                calcPackage.SolarAnalysisController = new SolarAnalysisController();
                calcPackage.Model.AnalysisMgr.SetCalculationPackage(calcPackage.View.UniqueId, calcPackage);
            }

            // Must come before the workers are queued: they return as soon as IsStopped is true.
            // StartAnalysis only moves to InProgress from Stopped or Completed and when the memory
            // model has valid faces.
            calcPackage.StartAnalysis();

            View activeView = calcPackage.View;
            if (null != activeView)
            {
                UIMemoryModel memoryModel = calcPackage.Model.UIMemoryModelMgr.GetMemoryModelForView(activeView);

                // initializ revit spatial field manager
                SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(calcPackage.View);
                // The visualization is rebuilt when the face selection changed since the last
                // analysis, or when a spatial field manager exists for the view but the
                // visualization manager has not yet set up this view.
                if ((null != memoryModel && memoryModel.SelectionChanged)
                    || (null != sfm && !calcPackage.Model.VisualizationMgr.IsInitialized(calcPackage.View)))
                {
                    calcPackage.Model.VisualizationMgr.Initialize(calcPackage.View, references, calcPackage.CalcSetting);
                }
            }

            TotalCPs = 0;
            StartTime = DateTime.Now;
            foreach (Reference faceRef in references)
            {
                // only analysis visible face
                if (FaceUtility.IsReferenceVisibleInView(calcPackage.View, faceRef))
                {
                    // Faces that are not visible in the view add no points and are not counted in
                    // TotalCPs.
                    List<CalculationPoint> cps = calcPackage.Model.CalculationPointMgr.GetCalculationPoints(faceRef, calcPackage.CalcSetting.Complexity);
                    analysisCPs.AddRange(cps);
                    TotalCPs += cps.Count;
                }
            }

            // Set location and north
            calcPackage.CalculationPoints = analysisCPs;

            SunAndShadowSettings sunSettings = calcPackage.View.SunAndShadowSettings;
            // Factor from degrees to radians (pi/180).
            double angleToRadians = (2 * Math.PI) / 360.0;
            CumulativeSky cs = calcPackage.SolarAnalysisController.getCumulativeSky();
            // Time zone hours times 15 gives degrees of longitude, then radians. For example, a
            // zone of -5 gives -75 degrees, about -1.309 radians. Latitude and longitude are
            // passed as the sun settings hold them.
            cs.setLocation((float)sunSettings.Latitude, (float)sunSettings.Longitude, (float)(sunSettings.TimeZone * 15 * angleToRadians));
            // The project position at the internal origin; its Angle is passed to the controller
            // as the north offset.
            ProjectPosition pp = calcPackage.InsolationForm.UIApplication.ActiveUIDocument.Document.ActiveProjectLocation.get_ProjectPosition(XYZ.Zero);
            cs.setNorthOffset((float)pp.Angle);
            cs.setDaylightSavingTime(calcPackage.View.SunAndShadowSettings.UsesDST);
            // The order after this matters. The weather file is loaded first, and
            // SetWeatherDataFromGBSREST then overwrites radiation values inside that loaded data.
            // A failed file load throws FileNotFoundException out of PreAnalysis and DoAnalyze.
            calcPackage.SolarAnalysisController.setSolarCalculationMethod(calcPackage.CalcSetting.EnumCalculationMethod);
            // Set the weather data file
            SetAnalysisWeather(calcPackage);
            // Get and Set Weather Data From GBS - REST End Point
            SetWeatherDataFromGBSREST(calcPackage);

            // Set time and date
            SetAnalysisDateTime(calcPackage);
            
            // True is returned even if no points were collected; DoAnalyze then posts completion
            // directly.
            return true;
        }

        /// <summary>
        /// In Lighting mode (a static sun), or with no sun settings, the time range and dates come
        /// from CalcSetting. In the other sun modes they come from the view's sun settings after
        /// the form extracts valid values. Both paths pass CalculationSetting.TimeIncrement and
        /// days of the year, for example 1 January as 1 and 31 December of a non-leap year as 365.
        /// It always returns true.
        /// </summary>
        private bool SetAnalysisDateTime(AnalysisPackage calcPackage)
        {
            SunAndShadowSettings sunSettings = calcPackage.View.SunAndShadowSettings;

            if (null == sunSettings || SunAndShadowType.Lighting == sunSettings.SunAndShadowType)
            {
                // Static sun is done from settings the Analysis Mgr
                calcPackage.SolarAnalysisController.setTimeSpec(
                        calcPackage.CalcSetting.FloatStartTime,
                        calcPackage.CalcSetting.FloatEndTime,
                        CalculationSetting.TimeIncrement,
                        calcPackage.CalcSetting.StartDate.DayOfYear,
                        calcPackage.CalcSetting.EndDate.DayOfYear
                    );
            }
            else
            {
                // Sun and shadow: Need to check whether current sun settings are valid
                // if current sun settings are not valid we'll use the default values defined in CalculationSetting.cs
                // to do the calculation
                {
                    DateTime startDate;
                    DateTime endDate;
                    float fStartTime;
                    float fEndTime;

                    // The form fills all four out values, substituting defaults for any settings
                    // it does not accept, so both paths hand the controller a complete time
                    // specification.
                    Singleton<Form_Insolation>.GetInstance().ExtractValidSunSettingsValues(sunSettings, out startDate, out endDate, out fStartTime, out fEndTime);

                    calcPackage.SolarAnalysisController.setTimeSpec(
                            fStartTime,
                            fEndTime,
                            CalculationSetting.TimeIncrement,
                            startDate.DayOfYear,
                            endDate.DayOfYear
                        );
                }

            }

            return true;
        }

        /// <summary>
        /// On the first call for a model, builds the path from the add-in assembly's directory with
        /// its last folder removed. For example, "A\B\bin" becomes "A\B", then WeatherDataFilePath
        /// is appended by plain concatenation, so that setting must start with a separator. The
        /// result is cached on the model, and later analyses reuse it.
        /// </summary>
        private void SetAnalysisWeather(AnalysisPackage calcPackage)
        {
            // load weather file
            string WeatherDataFile = null;
            if (null == calcPackage.Model.WeatherDataFile)
            {
                string fullPathName =
                    System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

                WeatherDataFile = fullPathName.Substring(0, fullPathName.LastIndexOf(System.IO.Path.DirectorySeparatorChar)) + calcPackage.CalcSetting.WeatherDataFilePath;
                calcPackage.Model.WeatherDataFile = WeatherDataFile;
            }
            else
            {
                WeatherDataFile = calcPackage.Model.WeatherDataFile;
            }
            


            // The value is passed by ref to setWeatherFile. Only the boolean result decides
            // success here.
            EnumResultLoadWeatherData res = EnumResultLoadWeatherData.LoadAbortedBySaving;

            // A failed load is turned into FileNotFoundException with the resource message, which
            // stops PreAnalysis before the date and time are set.
            if (!calcPackage.SolarAnalysisController.setWeatherFile(WeatherDataFile, ref res))
            {
                throw new System.IO.FileNotFoundException(Properties.Resources.WeatherFileNotFound);
            }
        }


        /// <summary>
        /// When a weather station name is set, replaces the hourly direct and diffuse radiation in
        /// the controller's weather data with values from the climate server. The ClimateServerUtil
        /// is created once per model. Any exception is swallowed, so a failed request leaves the
        /// file's data in place and the analysis continues.
        /// </summary>
        private void SetWeatherDataFromGBSREST(AnalysisPackage calcPackage)
        {
            if (calcPackage.Model.ClimateServerData == null)
                calcPackage.Model.ClimateServerData = new ClimateData.ClimateServerUtil();

            if (calcPackage.Model.WeatherStationName != string.Empty)
            {
                // get the country + station number we need
                string code = "";
                // The station name is split on underscores, and only a name with exactly two parts
                // yields a code, its first part: "ABC_123" gives "ABC". Any other shape leaves the
                // code empty, and it is still passed to LoadWeatherData.
                var codes = calcPackage.Model.WeatherStationName.Split(new char[] {'_'});
                if (codes.Length == 2)
                {
                    code = codes[0];
                }

                try
                {
                    // this would be wrapped in a try catch --- incase there is a problem connecing to the REST service
                    // this can occur if the station weather data is too large, or if the station weather data source is
                    // a world data file that is not supported via the current REST service

                    // get the weather data from REST service
                    // if it succeeds, set that data into the analysis controller's weather data


                    if (calcPackage.Model.ClimateServerData.LoadWeatherData(code))
                    {

                        WeatherData weatherData = calcPackage.SolarAnalysisController.getWeatherData();

                        // Server data is indexed by day 1 through 365, while the controller's days
                        // are 0-based, so server day i is written to controller day i - 1. Hour j
                        // runs up to the number of entries for that day: dni goes to direct
                        // radiation and dhi to diffuse radiation.
                        var wd = ClimateData.ClimateServerUtil.WeatherDataByDays;

                        for (int i = 1; i <= 365; i++)
                        {
                            var day = wd[i];

                            for (int j = 0; j < day.Count; j++)
                            {
                                var dirRad = weatherData.getHourlyDirectRad(i - 1, j);

                                weatherData.setHourlyDirectRad(i - 1, j, (float)day[j].dni);

                                var dfRad = weatherData.getHourlyDiffuseRad(i - 1, j);

                                weatherData.setHourlyDiffuseRad(i - 1, j, (float)day[j].dhi);
                            }
                        }

                    }
                }
                catch
                {
                }

            }
        }

        /// <summary>
        /// Replaces any existing entry. PreAnalysis reaches it through
        /// calcPackage.Model.AnalysisMgr, so the package is registered in the model's manager
        /// instance.
        /// </summary>
        private void SetCalculationPackage(string viewId, AnalysisPackage analysisPackage)
        {
            m_viewCalculationPackageDict[viewId] = analysisPackage;
        }
        
        /// <summary>
        /// Worker loop. Under the cursor lock it first finishes, inline, points that already have a
        /// shading mask (unless the method is Custom), until it meets one that needs work. It then
        /// claims up to four more into a five-slot batch. Outside the lock it builds any missing
        /// masks, computes insolation, adds to FinishCPCount and posts progress. It exits when the
        /// cursor passes the end or the package is stopped or completed, and while paused it sleeps
        /// 100 ms between checks.
        /// </summary>
        private void AnalyzeThreadProc(Object stateInfo)
        {
            DateTime startTime = DateTime.Now;

            // first get thread index
            int nThreadIndex;
            lock (m_ThreadIndexLockObj)
            {
                // Each worker gets a distinct index, later passed to updateShadingMask together
                // with the point's list index.
                nThreadIndex = m_nNextThreadIndex++;
            }

            AnalysisPackage calcPackage = stateInfo as AnalysisPackage;
            while (calcPackage.CurCPIndex < calcPackage.CalculationPoints.Count)
            {
                if (calcPackage.IsStopped())
                {
                    // do nothing
                    return;
                }

                if (calcPackage.IsPaused())
                {
                    Thread.Sleep(100);
                }
                else
                {
                    // Slot 0 receives the first point the inline scan could not finish; slots 1 to
                    // 4 take the following points whether or not they have masks. Unused slots
                    // stay null.
                    CalculationPoint[] CPs = new CalculationPoint[5];
                    int[] indexes = new int[5];
                    lock (m_NextCPIndexLockObj)
                    {
                        while (calcPackage.CurCPIndex < calcPackage.CalculationPoints.Count)
                        {
                            indexes[0] = calcPackage.CurCPIndex;
                            CPs[0] = calcPackage.CalculationPoints[indexes[0]];
                            calcPackage.CurCPIndex++;
                            // Points that already have a mask are computed while the cursor lock
                            // is held, so other workers wait meanwhile. With the Custom method
                            // every point goes through the batch path instead.
                            if (calcPackage.CalcSetting.EnumCalculationMethod != EnumCalculationMethod.Custom && CPs[0].hasShadingMask())
                            {
                                CPs[0].calculateInsolation(calcPackage.SolarAnalysisController);
                                lock (m_FinishCountLockObj)
                                {
                                    calcPackage.FinishCPCount++;
                                }
                                // Clearing the slot keeps the batch loop below from computing this
                                // point again.
                                CPs[0] = null;

                                // Once the count reaches the total, completion is posted and the
                                // worker returns; leaving through return still releases both
                                // locks.
                                if (calcPackage.FinishCPCount >= calcPackage.CalculationPoints.Count)
                                {
                                    // calculation done
                                    calcPackage.InsolationForm.BeginInvoke(new PostAnalysis(PostAnalysisCallback), calcPackage);
                                    return;
                                }
                            }
                            else
                            {
                                // Leaves slot 0 holding this point so it is processed in the batch
                                // outside the lock.
                                break;
                            }
                        }

                        // Example: with 12 points and the cursor at 10, slot 0 took point 10, this
                        // loop takes 11 into slot 1, then stops because 12 is not less than 12,
                        // leaving slots 2 to 4 null.
                        int i = 1;
                        while (calcPackage.CurCPIndex < calcPackage.CalculationPoints.Count && i < CPs.Length)
                        {
                            indexes[i] = calcPackage.CurCPIndex;
                            CPs[i] = calcPackage.CalculationPoints[indexes[i]];
                            i++;
                            calcPackage.CurCPIndex++;
                        }
                    }

                    // some calculation points don't have shading mask yet, so call getShadingMask to 
                    // generate those shading masks
                    int nCompleteCPCount = 0;
                    // Null slots are skipped. The stop check before each point lets a stop take
                    // effect in the middle of a batch, and points already claimed are then left
                    // uncounted.
                    for (int i = 0; i < CPs.Length; i++)
                    {
                        CalculationPoint cp = CPs[i];
                        if (null != cp)
                        {
                            if (calcPackage.IsStopped())
                            {
                                // do nothing
                                return;
                            }

                            if (!cp.hasShadingMask())
                            {
                                // Only points without a mask get one built here, keyed by the
                                // worker index and the point's position in the list.
                                CPs[i].updateShadingMask(nThreadIndex, indexes[i]);
                            }

                            cp.calculateInsolation(calcPackage.SolarAnalysisController);
                            nCompleteCPCount++;
                        }
                    }

                    if (nCompleteCPCount > 0)
                    {
                        lock (m_FinishCountLockObj)
                        {
                            calcPackage.FinishCPCount += nCompleteCPCount;
                        }

                        // Progress is posted after every non-empty batch;
                        // UpdateAnalysisProgressCallBack does the rate limiting on the UI side.
                        calcPackage.InsolationForm.BeginInvoke(new UpdateAnalysisProgress(UpdateAnalysisProgressCallBack), calcPackage);
                        // Completion can be posted from here or from the inline path above, by
                        // whichever worker's addition brings the count to the total.
                        if (calcPackage.FinishCPCount >= calcPackage.CalculationPoints.Count)
                        {
                            // calculation done
                            calcPackage.InsolationForm.BeginInvoke(new PostAnalysis(PostAnalysisCallback), calcPackage);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Time of the last UI progress update, shared by all packages this manager handles.
        /// </summary>
        private DateTime m_lastUpdateProgressTime = DateTime.Now;
        /// <summary>
        /// Runs on the form's thread through BeginInvoke and ignores stopped or completed packages.
        /// It updates at most once per 100 ms unless progress reaches 100, and only touches the
        /// form when the package's view is the form's active view and the value changed. The
        /// timestamp advances even when the view is not active.
        /// </summary>
        private void UpdateAnalysisProgressCallBack(AnalysisPackage calcPackage)
        {
            if (calcPackage.IsStopped())
            {
                return;
            }

            int progressValue = calcPackage.GetAnalysisProgress();

            if ((DateTime.Now - m_lastUpdateProgressTime).TotalMilliseconds > 100 || 100 == progressValue)
            {
                //For some reason when callbacks sent rapid-fire, they are arriving late.  This is to 
                //rate limit the callbacks to once per 100ms.

                if (calcPackage.View.UniqueId == calcPackage.InsolationForm.ActiveView.UniqueId)
                {
                    if (m_nLastProgress != progressValue)
                    {
                        m_nLastProgress = progressValue;
                        calcPackage.InsolationForm.SetCalculationProgress(m_nLastProgress);
                        calcPackage.InsolationForm.UpdateEstimatedCalculationTime(false);
                    }
                }
                m_lastUpdateProgressTime = DateTime.Now;
            } 
        }

        /// <summary>
        /// Runs on the form's thread when all points are done or none exist. It raises a display
        /// update for the view, stops the model's analysis and raises an analysis-results update,
        /// then clears the document's shading-mask-changed flag. Clearing SelectionChanged means
        /// the next PreAnalysis rebuilds the visualization only if the selection changes again.
        /// Finally the points and controller are handed to the debug form.
        /// </summary>
        private void PostAnalysisCallback(AnalysisPackage calcPackage)
        {
            View activeView = calcPackage.View;
            if (null != activeView)
            {
                calcPackage.Model.ExternalEventMgr.Raise(ExternalEventTaskType.UpdateDisplay, activeView, calcPackage.CalcSetting);
            }
            {
                calcPackage.Model.StopAnalysis(true);
            }

            calcPackage.Model.ExternalEventMgr.Raise(ExternalEventTaskType.UpdateAnalysisResults);

            calcPackage.Model.SetShadingMaskChangedSinceAnalysis(DocumentUtility.GetDocumentIdentifier(activeView.Document), false);

            {
                UIMemoryModel memoryModel = calcPackage.Model.UIMemoryModelMgr.GetMemoryModelForView(activeView);
                if (null != memoryModel)
                {
                    memoryModel.SelectionChanged = false;
                }
            }


            DebugUI.Form_Debug debugUIForm = Singleton<DebugUI.Form_Debug>.GetInstance();
            debugUIForm.SetCalculationPoints(calcPackage.CalculationPoints);
            debugUIForm.SetSolarAnalysisController(calcPackage.SolarAnalysisController);
        }
    }

    /// <summary>
    /// Per-view analysis state shared by the manager, the workers and the UI callbacks. The
    /// constructor subscribes the view's memory model to state changes and Dispose removes that
    /// subscription. The removal works with a new delegate instance because delegates with the same
    /// target and method compare equal.
    /// </summary>
    public class AnalysisPackage : IDisposable
    {
        private InsolationAnalysisModel m_Model;

        private Autodesk.Revit.DB.View m_View;
        private ElementId m_ViewId;
        private CalculationSetting m_CalcSetting;
        private EnumAnalysisStatus m_CalculationStatus = EnumAnalysisStatus.Stopped;
        private List<CalculationPoint> m_CPs;
        private bool m_bMultiThread;
        private SiteLocation m_Location;

        private Form_Insolation m_Form;

        private SolarAnalysisController m_solarAnalysisController;
        /// <summary>
        /// Next unclaimed index into m_CPs. AnalyzeThreadProc advances it only while holding the
        /// manager's cursor lock.
        /// </summary>
        private int m_CurCPIndex;
        /// <summary>
        /// Number of points whose insolation is computed. It is incremented under the manager's
        /// finish-count lock and compared with m_CPs.Count to detect completion.
        /// </summary>
        private int m_FinishCPCount;

        public AnalysisPackage(InsolationAnalysisModel model, View view, CalculationSetting calcSetting)
        {
            m_Model = model;
            m_View = view;
            // The element id is captured once, at construction.
            m_ViewId = view.Id;
            m_CalcSetting = calcSetting;
            UIMemoryModel memoryModel = GetUIMemoryModel();
            if (null != memoryModel) 
            {
                AnalysisStateChanged += new AnalysisStateChangedEventHandler(memoryModel.AnalysisPackage_StateChanged);
            }
        }

        public void Dispose()
        {
            UIMemoryModel memoryModel = GetUIMemoryModel();

            if (null != memoryModel) 
            {
                AnalysisStateChanged -= new AnalysisStateChangedEventHandler(memoryModel.AnalysisPackage_StateChanged);
            }
        }

        public InsolationAnalysisModel Model
        {
            get { return m_Model; }
        }

        public View View
        {
            get { return m_View; }
        }

        public ElementId ViewId
        {
            get { return m_ViewId; }
        }

        public CalculationSetting CalcSetting
        {
            get { return m_CalcSetting; }
        }

        public EnumAnalysisStatus CalculationStatus
        {
            get { return m_CalculationStatus; }
        }

        public List<CalculationPoint> CalculationPoints
        {
            get { return m_CPs; }
            set { m_CPs = value; }
        }

        public bool MultiThread
        {
            get { return m_bMultiThread; }
            set { m_bMultiThread = value; }
        }

        public Form_Insolation InsolationForm
        {
            get { return m_Form; }
            set { m_Form = value; }
        }

        public SiteLocation Location
        {
            get { return m_Location; }
            set { m_Location = value; }
        }

        public SolarAnalysisController SolarAnalysisController
        {
            get { return m_solarAnalysisController; }
            set { m_solarAnalysisController = value; }
        }

        public int CurCPIndex
        {
            get { return m_CurCPIndex; }
            set { m_CurCPIndex = value; }
        }

        public int FinishCPCount
        {
            get { return m_FinishCPCount; }
            set { m_FinishCPCount = value; }
        }

        /// <summary>
        /// Integer percentage with one point added and clamped at 100. For example, 49 of 200
        /// finished gives 50*100/200 = 25, and 200 of 200 gives 20100/200 = 100. With 1 of 1 the
        /// raw value is 200, which the clamp turns into 100. It returns 0 while the point list is
        /// unset.
        /// </summary>
        public int GetAnalysisProgress()
        {
            int progressValue = 0;
            if (null != m_CPs)
            {
                // +1 to make progress a little earlier
                progressValue = (FinishCPCount + 1) * 100 / m_CPs.Count;
                if (progressValue > 100)
                {
                    progressValue = 100;
                }
            }

            return progressValue;
        }


        #region State
        /// <summary>
        /// Moves to InProgress only from Stopped or Completed, and only when the memory model has
        /// valid faces. It raises the event with the new status, and returns false with no event
        /// otherwise.
        /// </summary>
        public bool StartAnalysis()
        {
            switch (m_CalculationStatus)
            {
                case EnumAnalysisStatus.Stopped:
                case EnumAnalysisStatus.Completed:
                    if (IsReadyForAnalysis())
                    {
                        m_CalculationStatus = EnumAnalysisStatus.InProgress;
                        OnAnalysisStateChanged(new AnalysisStateChangedEventArgs(m_CalculationStatus));
                        return true;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Moves to Stopped only from InProgress or Paused and raises the event. Returns false with
        /// no event from any other state.
        /// </summary>
        public bool StopAnalysis()
        {
            switch(m_CalculationStatus)
            { 
                case EnumAnalysisStatus.InProgress:
                case EnumAnalysisStatus.Paused:
                    m_CalculationStatus = EnumAnalysisStatus.Stopped;
                    OnAnalysisStateChanged(new AnalysisStateChangedEventArgs(m_CalculationStatus));
                    return true;

                case EnumAnalysisStatus.Stopped:
                case EnumAnalysisStatus.Completed:
                default:
                    // do nothing
                    break;
            }

            return false;
        }

        /// <summary>
        /// Only InProgress moves to Completed.
        /// </summary>
        public bool FinishAnalysis()
        {
            switch(m_CalculationStatus)
            {
                case EnumAnalysisStatus.InProgress:
                    m_CalculationStatus = EnumAnalysisStatus.Completed;
                    OnAnalysisStateChanged(new AnalysisStateChangedEventArgs(m_CalculationStatus));
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Every listed state ends in Stopped. The event is raised only when the state was not
        /// already Stopped, and it carries the status held before the reset, since it is raised
        /// before the assignment.
        /// </summary>
        public bool ResetAnalysis()
        {
            switch (m_CalculationStatus)
            {
                case EnumAnalysisStatus.InProgress:
                case EnumAnalysisStatus.Paused:
                case EnumAnalysisStatus.Stopped:
                case EnumAnalysisStatus.Completed:
                    if (m_CalculationStatus != EnumAnalysisStatus.Stopped)
                        OnAnalysisStateChanged(new AnalysisStateChangedEventArgs(m_CalculationStatus));
                    m_CalculationStatus = EnumAnalysisStatus.Stopped;
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Only InProgress can be paused; workers then sleep instead of claiming points.
        /// </summary>
        public bool PauseAnalysis()
        {
            switch (m_CalculationStatus)
            {
                case EnumAnalysisStatus.InProgress:
                    m_CalculationStatus = EnumAnalysisStatus.Paused;
                    OnAnalysisStateChanged(new AnalysisStateChangedEventArgs(m_CalculationStatus));
                    return true;

                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Only Paused can resume to InProgress.
        /// </summary>
        public bool ContinueAnalysis()
        {
            switch(m_CalculationStatus)
            {
                case EnumAnalysisStatus.Paused:
                    m_CalculationStatus = EnumAnalysisStatus.InProgress;
                    OnAnalysisStateChanged(new AnalysisStateChangedEventArgs(m_CalculationStatus));
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Completed counts as stopped here, so workers exit and progress callbacks return once an
        /// analysis has completed.
        /// </summary>
        public bool IsStopped()
        {
            return EnumAnalysisStatus.Stopped == m_CalculationStatus ||
                EnumAnalysisStatus.Completed == m_CalculationStatus;
        }

        public bool IsPaused()
        {
            return EnumAnalysisStatus.Paused == m_CalculationStatus;
        }

        public bool IsCompleted()
        {
            return EnumAnalysisStatus.Completed == m_CalculationStatus;
        }

        /// <summary>
        /// Delegates to the view's memory model and needs it to exist.
        /// </summary>
        public bool IsReadyForAnalysis()
        {
            UIMemoryModel memoryModel = GetUIMemoryModel();

            return memoryModel.HasValidFaces();
        }
        #endregion

        #region Event
        /// <summary>
        /// Private, so subscribers are added only by the constructor.
        /// </summary>
        private event AnalysisStateChangedEventHandler AnalysisStateChanged;

        protected virtual void OnAnalysisStateChanged(AnalysisStateChangedEventArgs args)
        {
            if (null != AnalysisStateChanged)
            {
                AnalysisStateChanged(this, args);
            }
        }
        #endregion

        #region Helper


        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException when no memory model is registered
        /// for the view's UniqueId, so the constructor, Dispose and IsReadyForAnalysis all require
        /// that entry.
        /// </summary>
        private UIMemoryModel GetUIMemoryModel()
        {
            return m_Model.UIMemoryModelMgr.View_UIMemoryModel_Dict[m_View.UniqueId];
        }
        #endregion
    }

    /// <summary>
    /// Caches a FaceCalculationNodes object per face Reference; the analysis pulls its points from
    /// here with a complexity level taken from the settings.
    /// </summary>
    public class CalculationPointMgr
    {
        private Dictionary<Reference, FaceCalculationNodes> m_faceCalculationNodesDict;

        public CalculationPointMgr()
        {
            m_faceCalculationNodesDict = new Dictionary<Reference, FaceCalculationNodes>();
        }

        /// <summary>
        /// References already present are ignored. A node is added only when the reference resolves
        /// to a Face in the element's geometry, and it is initialized with a reference back to this
        /// manager.
        /// </summary>
        public void AddFacesCalculationNode(Reference faceRef, Document doc)
        {
            if (!m_faceCalculationNodesDict.ContainsKey(faceRef))
            {
                ElementId originalElementId = faceRef.ElementId;
                Element originalElement = doc.GetElement(originalElementId);
                Face AnalysisFace = originalElement.GetGeometryObjectFromReference(faceRef) as Face;

                if (null != AnalysisFace)
                {
                    FaceCalculationNodes facePtsCollectionList = new FaceCalculationNodes();
                    Debug.WriteLine(faceRef.GetHashCode());
                    facePtsCollectionList.Initialize(this, faceRef);
                    m_faceCalculationNodesDict[faceRef] = facePtsCollectionList;
                }
            }
        }

        /// <summary>
        /// Returns -1.0 for a face that is not registered.
        /// </summary>
        public double GetMaxCalculationPtDist(Reference faceRef)
        {
            if (m_faceCalculationNodesDict.ContainsKey(faceRef))
            {
                return m_faceCalculationNodesDict[faceRef].GetMaxCalculationPtDist();
            }
            return -1.0;
        }

        /// <summary>
        /// Ignored when the face is not registered.
        /// </summary>
        public void SetCalculationPtDistTable(Reference faceRef, Dictionary<int, double> calculationPtDistTable)
        {
            if (m_faceCalculationNodesDict.ContainsKey(faceRef))
            {
                m_faceCalculationNodesDict[faceRef].SetCalculationPtDistTable(calculationPtDistTable);
            }
        }

        /// <summary>
        /// The nodes are reset before the entry is removed, so no reset is skipped for a removed
        /// face.
        /// </summary>
        public void RemoveFacesCalculationNode(Reference faceRef)
        {
            if (m_faceCalculationNodesDict.ContainsKey(faceRef))
            {
                m_faceCalculationNodesDict[faceRef].Reset();
                m_faceCalculationNodesDict.Remove(faceRef);
            }
        }

        /// <summary>
        /// Keeps the entry but resets its points, so the next GetCalculationPoints call works from
        /// the reset state.
        /// </summary>
        public void ResetFaceCalculationNode(Reference faceRef)
        {
            if (m_faceCalculationNodesDict.ContainsKey(faceRef))
            {
                m_faceCalculationNodesDict[faceRef].ResetCalculationPoints();
            }
        }

        /// <summary>
        /// Unregistered faces give an empty list, so PreAnalysis adds no points for them.
        /// </summary>
        public List<CalculationPoint> GetCalculationPoints(Reference faceRef, int nComplexity)
        {
            Debug.WriteLine(faceRef.GetHashCode());
            if (m_faceCalculationNodesDict.ContainsKey(faceRef))
            {
                return m_faceCalculationNodesDict[faceRef].GetCalculationPoints(nComplexity);
            }
            else
            {
                return new List<CalculationPoint>();
            }
        }

        /// <summary>
        /// Builds a new list each call, wrapping every point of the face in a PVCalculationPoint
        /// built with the given settings; unregistered faces give an empty list.
        /// </summary>
        public List<PVCalculationPoint> GetPVCalculationPoints(Reference faceRef, int nComplexity, CalculationSetting calcSetting)
        {
            Debug.WriteLine(faceRef.GetHashCode());
            if (m_faceCalculationNodesDict.ContainsKey(faceRef))
            {

                List<CalculationPoint> cps = m_faceCalculationNodesDict[faceRef].GetCalculationPoints(nComplexity);
                List<PVCalculationPoint> pvCps = new List<PVCalculationPoint>();
                foreach (var cp in cps)
                {
                    var pvCp = new PVCalculationPoint(cp, calcSetting);
                    pvCps.Add(pvCp);
                }
                return pvCps;

            }
            else
            {
                return new List<PVCalculationPoint>();
            }
        }
        /// <summary>
        /// Returns the face's UV positions at the given complexity, or an empty list for an
        /// unregistered face.
        /// </summary>
        public List<UV> GetCalculationPointUVs(Reference faceRef, int nComplexity)
        {
            Debug.WriteLine(faceRef.GetHashCode());
            if (m_faceCalculationNodesDict.ContainsKey(faceRef))
            {
                return m_faceCalculationNodesDict[faceRef].GetCalculationPointUVs(nComplexity);
            }
            else
            {
                return new List<UV>();
            }
        }

        /// <summary>
        /// Every node is reset before the dictionary is cleared.
        /// </summary>
        public void Reset()
        {
            foreach (KeyValuePair<Reference, FaceCalculationNodes> p in m_faceCalculationNodesDict)
            {
                p.Value.Reset();
            }
            m_faceCalculationNodesDict.Clear();
        }

        /// <summary>
        /// True while at least one face has registered nodes.
        /// </summary>
        public bool HasAnalysisData()
        {
            return m_faceCalculationNodesDict.Count > 0;
        }
    }
}
