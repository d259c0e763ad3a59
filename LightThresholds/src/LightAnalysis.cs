/*
 * Drives a cloud lighting analysis of the active Revit model. RunAnalysis checks the model, logs
 * in, fills the settings dialog through the Init methods, and then, inside one transaction group,
 * marks the analysis pending, prepares shared parameters and a room schedule, and calls
 * RenderInCloud. RenderInCloud exports the SPD model, builds environments (time, location and sky
 * model) and per-floor sensor grids split into bounded boxes, and uploads a render header whose
 * jobs are tracked by an AnalysisJobInfo in the static AnalysisManager. An Idling handler then
 * polls CheckForResults for each open document, saves job ids for reconnection, and calls
 * DoJobsComplete to tally results, quote credits and store the final status. Static fields carry
 * state from the command run into later idle callbacks, so RunAnalysis must set currentAnalysisId
 * before pricing or scene building uses it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using CCManager;
using ClimateData;
using RevitRaaS;
using ThresholdResults;
using MessageBox = System.Windows.Forms.MessageBox;
using Environment = RevitRaaS.Environment;
using Result = Autodesk.Revit.UI.Result;

namespace LightThresholds
{
  /// <summary>
  /// One instance serves one command run and holds that run's document, UI application, dialog,
  /// levels and environments; the static members outlive it and are shared with the idle-time
  /// polling, which runs with no instance at all.
  /// </summary>
  public class LightAnalysis
  {
    // Member variables

    private static bool showBestPracticesForm = true;

    /// <summary>
    /// Created lazily by LoginToCloud and reused across runs; CreateEmptyRenderHeader, GetCost and
    /// DoJobsComplete dereference it directly, so LoginToCloud must have run earlier in the session
    /// before any of them is called.
    /// </summary>
    private static RaaSClient raas = null;

    /// <summary>
    /// Kept in a static field so idleCheck can remove the same handler that SubscribeToIdling
    /// added.
    /// </summary>
    private static EventHandler<IdlingEventArgs> idleHandler = null;

    /// <summary>
    /// Upper bound used by AdjustBoundingBox: divided by the grid density it gives the largest
    /// rounded-up side a single box may have before BreakBoundingUpIfNeeded cuts it into pieces.
    /// </summary>
    private static double maxGridSize = 2000;

    /// <summary>
    /// Used by RenderInCloud as the step of its scene loop and as the largest count passed to
    /// environments.GetRange for one scene.
    /// </summary>
    private static int maxEnvironmentsPerSensor = 180;

    /// <summary>
    /// Built by InitLeedAnalysisForm; after ShowDialog returns OK, RunAnalysis reads the selected
    /// levels, the e-mail flag, the quality and the analysis type back from it.
    /// </summary>
    private LeedAnalysisForm analysisForm;

    /// <summary>
    /// Static and created lazily in CreateEnvironments, so weather data loaded in one run stays
    /// available to later runs; InitClimateData hands it to the dialog.
    /// </summary>
    private static ClimateServerUtil climateData = null;

    /// <summary>
    /// Replaced by whichever environment builder runs last; RenderInCloud splits it into scenes,
    /// and the SolarAccess branch stores it through LARDataAccess.
    /// </summary>
    private List<RevitRaaS.Environment> environments;
    /// <summary>
    /// Only the custom and climate-data builders assign these two; the solar-access and
    /// spatial-daylight-autonomy builders leave them as they were, which is why InitClimateData
    /// checks both for null before handing them to the dialog.
    /// </summary>
    private RevitRaaS.Environment environmentPM;
    private RevitRaaS.Environment environmentAM;

    /// <summary>
    /// Levels offered in the dialog, keyed by the DisplayLevel itself so ordering and duplicate
    /// detection follow DisplayLevel's comparison; only this list holds the extra 'All' entry.
    /// </summary>
    private SortedList<DisplayLevel, DisplayLevel> listLevels;

    /// <summary>
    /// Starts as every level with floors (InitLevels) and is replaced by the dialog selection in
    /// RunAnalysis; InitCloudCredits runs before that replacement, so the first price shown covers
    /// all such levels.
    /// </summary>
    private List<DisplayLevel> exportLevels;

    /// <summary>
    /// Set at the start of RunAnalysis; every instance helper reads it, so none of them can run
    /// before RunAnalysis.
    /// </summary>
    private Document revitDocument;

    private UIApplication revitUIApp;

    /// <summary>
    /// Copied from the dialog and passed to CreateEmptyRenderHeader and to the upload call in
    /// RenderInCloud.
    /// </summary>
    private bool emailFlag = false;

    /// <summary>
    /// Service key handed to MakeEmptyRenderHeader for every header built here.
    /// </summary>
    private static string consumerServicesKey = "LightAnalysis";

    /// <summary>
    /// Static registry of AnalysisJobInfo objects keyed by analysis id; the idle-time checks look
    /// jobs up here long after the command instance is gone.
    /// </summary>
    private static AnalysisManager analysisManager =
      new AnalysisManager();

    /// <summary>
    /// Has no initializer: the constructor creates it, or FinalizeAnalysis does when an idle
    /// callback reaches it first.
    /// </summary>
    private static AnalysisViewManager viewManager = null;

    /// <summary>
    /// Set per run by CreateUniqueModelString; it is the job-info key, the prefix of every scene
    /// id, and the id stored in the document by SetCommonAnalysisData.
    /// </summary>
    private static string currentAnalysisId = string.Empty;

    /// <summary>
    /// Created in RunAnalysis just before the dialog is prepared; InitLevels, the scene builders,
    /// CreateSensorGrids and the pricing count all call GetFloorsAtLevel on it.
    /// </summary>
    private ResultsDataUtil dataUtil;

    // Constructor

    public LightAnalysis(ExternalCommandData commandData)
    {
      // Only the UI application is captured here; the document is taken later, in RunAnalysis.
      revitUIApp = commandData.Application;
      if (null == analysisManager)
      {
        analysisManager = new AnalysisManager();
      }
      // viewManager has no field initializer, so the first instance creates it and later instances
      // reuse the same static object.
      if (null == viewManager)
      {
        viewManager = new AnalysisViewManager();
      }
    }

    #region Properties

    /// <summary>
    /// Returns the same static registry for every LightAnalysis instance.
    /// </summary>
    public static AnalysisManager AnalysisMgr
    {
      get { return analysisManager; }
    }

    #endregion

    // Support methods

    /// <summary>
    /// Get the rooms.
    /// </summary>
    /// <param name="document"></param>
    /// <returns>Rooms in an ICollection.</returns>
    public static ICollection<Element> GetRooms(Document document)
    {
      // Only rooms with a positive Area are kept, so RunAnalysis treats a model whose rooms all
      // have zero area the same as one with no rooms.
      ICollection<Element> roomCollection = new List<Element>();
      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);
      var fec = new FilteredElementCollector(document);
      var filter = new RoomFilter();
      foreach (var element in fec.WherePasses(filter).ToElements())
      {
        // The as-cast plus null check drops anything the filter returns that is not a Room.
        var room = element as Room;

        if (null != room && room.Area > 0)
        {
          roomCollection.Add(element);
        }
      }
      return roomCollection;
    }

    /// <summary>
    /// Returns every Floor instance with no visibility or design-option filtering; RunAnalysis only
    /// uses the count, to refuse a model without floors.
    /// </summary>
    public static ICollection<Element> GetFloors(Document document)
    {
      var collector = new FilteredElementCollector(document);
      ICollection<Element> floorCollection = collector.OfClass(typeof (Floor)).
        ToElements();
      return floorCollection;
    }

    // Methods

    /// <summary>
    /// Runs the daylighting analysis for the active document
    /// </summary>
    /// <param name="uiDocument">The active document</param>
    /// <returns></returns>
    public Result RunAnalysis(UIDocument uiDocument)
    {
      // The document must be set before InitLogger, which names the log after the document's path.
      revitDocument = uiDocument.Document;
      InitLogger();

      //Reload the date on the user model..
      User.Default.Reload();
      // When the model check fails nothing else runs, not even the debug log save, and the method
      // still reports Succeeded.
      if (ModelDataUtil.DoModelCheck(this.revitUIApp))
      {
        // Current analysis must be complete
        bool analysisReady = CheckAnalysisStatus();

        // An unsaved document has an empty PathName; the user is told to save and offered Save As,
        // and a cancel or failure there surfaces as an exception that is only logged, so the path
        // check below stops the run.
        if (analysisReady && revitDocument.PathName.Length < 1)
        {
          RDALogger.LogMessage("File not saved.");

          var td = new TaskDialog(Resources.Title);
          td.TitleAutoPrefix = false;
          td.CommonButtons = TaskDialogCommonButtons.Ok;
          td.MainInstruction = Resources.SaveDocument;
          td.Show();

          try
          {
            uiDocument.SaveAs();
          }
          catch
          {
            RDALogger.LogMessage("User canceled Save As.");
          }
        }

        // Document must be saved, rooms defined and current analysis complete
        if (revitDocument.PathName.Length > 1 && analysisReady)
        {
          // Verify there are levels

          var floors = GetFloors(revitDocument);
          // Sensor grids are built from floor bounding boxes, so a model without floors only gets
          // a warning.
          if (floors.Count < 1)
          {
            RDALogger.LogMessage("No floors defined.");

            var td = new TaskDialog(Resources.Title);
            td.TitleAutoPrefix = false;
            td.MainInstruction = Resources.WarnNoFloors;
            td.CommonButtons = TaskDialogCommonButtons.Ok;
            td.Show();
          }
          else
          {
            // Passed on to the dialog; a roomless model may still run once the user presses OK on
            // the warning below.
            bool roomsDefined = true;
            // Room does not need to be defined for all analysis types - only for LEED
            var rooms = GetRooms(revitDocument);
            if (rooms.Count < 1)
            {
              RDALogger.LogMessage("No rooms defined.");
              // The decision to proceed with analysis gets made in InitLeedAnalysisForm, below
              roomsDefined = false;

              // Let the user off the hook with a gentle warning that this analysis
              // could be better done with LEED...
              var td = new TaskDialog(Resources.Title);
              td.TitleAutoPrefix = false;
              td.MainInstruction = Resources.WarnNoRooms;
              td.CommonButtons = TaskDialogCommonButtons.Ok |
                TaskDialogCommonButtons.Cancel;
              var result = td.Show();

              if (result == TaskDialogResult.Cancel)
              {
                // This early return skips the optional log save at the end of the method.
                return Result.Cancelled;
              }
            }

            if (analysisReady)
            {
              // Login must precede the dialog setup: InitEmail and InitCloudCredits both use the
              // static client.
              if (LoginToCloud(this.revitUIApp))
              {
                // The id must exist before InitLeedAnalysisForm, because GetCost registers a job
                // info under it while pricing.
                currentAnalysisId = CreateUniqueModelString(revitDocument);
                RDALogger.LogMessage("Analysis Id: " +
                  currentAnalysisId);
                // Must be created before InitLeedAnalysisForm, whose InitLevels calls
                // GetFloorsAtLevel on it.
                dataUtil = new ResultsDataUtil(this.revitDocument);
                // Initialize the Analysis Form
                if (InitLeedAnalysisForm( roomsDefined))
                {
                  // Modal dialog: OK starts the analysis, any other result goes to the reset
                  // branch further down.
                  if (analysisForm.ShowDialog() ==
                    DialogResult.OK)
                  {
                    RDALogger.LogMessage("Start Analysis");

                    // Every transaction opened below belongs to this group: Assimilate merges them
                    // into one undo step on success, and RollBack discards the pending status,
                    // parameters and schedule together on any failure.
                    var analysisTransactionGroup =
                      new TransactionGroup(revitDocument,
                      Resources.PerformDaylightingAnalysis);

                    if (analysisTransactionGroup.Start() == TransactionStatus.Started)
                    {

                      RDALogger.LogMessage("Transaction started");
                      try
                      {
                        // Returns the job info GetCost already registered under this id during
                        // dialog setup, so anything stored there carries over unless overwritten
                        // below.
                        AnalysisJobInfo analysisJobInfo =
                          analysisManager.GetOrAddAnalysisJobInfo(
                          currentAnalysisId);


                        // User clicked OK and has selected event(s) to export

                        if (analysisJobInfo != null)
                        {
                          // Marks this as a fresh job, so CheckForResults saves its job ids
                          // instead of treating it as reconnected.
                          analysisJobInfo.ReconnectedJob = false;

                          RDALogger.LogMessage("AnalysisJob Created");

                          // Change state to unavailable

                          // Saves the current state so analysis can be undone
                          if (!SetStatusBeforeAnalysis(analysisJobInfo))
                          {
                            // SetStatusBeforeAnalysis rolls back its own transaction on failure,
                            // so the stored status is unchanged here.
                            RDALogger.LogMessage("Unable to set status");

                            new TaskDialog(Resources.Title)
                            {
                              TitleAutoPrefix = false,
                              MainInstruction = Resources.WarnUnableToSetStatus
                            }.Show();
                            // From here analysisReady acts as a pass flag: each later step runs
                            // only if every earlier one succeeded, and the final else rolls the
                            // group back.
                            analysisReady = false;
                          }

                          if (analysisReady)
                          {
                            try
                            {
                              RDALogger.LogMessage(
                                "Get selections from Analysis dialog.");
                              // These overwrite what dialog setup stored: exportLevels from
                              // InitLevels and JobQuality from GetCost.
                              this.exportLevels =
                                this.analysisForm.GetSelectedLevels();
                              this.emailFlag =
                                this.analysisForm.GetEmailFlag();
                              analysisJobInfo.JobQuality =
                                this.analysisForm.GetQuality();
                              analysisJobInfo.AnalysisType =
                                this.analysisForm.GetAnalysisType();
                            }
                            catch
                            {
                              RDALogger.LogMessage(
                                "Unable to get dialog selections.");
                              new TaskDialog(Resources.Title)
                              {
                                TitleAutoPrefix = false,
                                MainInstruction = Resources.WarnUnableToGetDialogSelections
                              }.Show();
                              analysisReady = false;
                            }
                          }

                          // Depends on AnalysisType read from the dialog just above.
                          if (analysisReady &&
                            !SetupSharedParameters(analysisJobInfo.AnalysisType))
                          {
                            RDALogger.LogMessage(
                              "Setup shared parameters failed.");
                            new TaskDialog(Resources.Title)
                            {
                              TitleAutoPrefix = false,
                              MainInstruction = Resources.WarnSetupSharedParamsFailed
                            }.Show();
                            analysisReady = false;
                          }

                          // The schedule helper picks the schedule by type; a type it does not
                          // handle makes this step fail.
                          if (analysisReady &&
                            !SetupLEEDRoomSchedule(analysisJobInfo.AnalysisType))
                          {
                            RDALogger.LogMessage(
                              "Schedule creation failed.");
                            new TaskDialog(Resources.Title)
                            {
                              TitleAutoPrefix = false,
                              MainInstruction = Resources.WarnNoSchedule
                            }.Show();
                            analysisReady = false;
                          }

                          // Export SPD file and upload to cloud
                          if (analysisReady)
                          {
                            // Export 3D view to SPD model and upload to cloud
                            if (RenderInCloud(analysisJobInfo))
                            {
                              // The group is assimilated only after the upload has started, so the
                              // pending status stays in the model and the idle handler can pick
                              // the job up.
                              RDALogger.LogMessage(
                                "Upload complete.");

                              // Finish
                              analysisTransactionGroup.Assimilate();
                              new TaskDialog(Resources.Title)
                              {
                                TitleAutoPrefix = false,
                                MainInstruction = Resources.UploadingMsg,
                                CommonButtons = TaskDialogCommonButtons.Ok
                              }.Show();
                              // Tells CheckForResults to show the running-in-cloud message once,
                              // when every job has an id.
                              analysisJobInfo.ShowUploadCompleteMsg = true;
                            }
                            else
                            {
                              RDALogger.LogMessage(
                                "Render in cloud failed.");
                              // Rolling back the group discards every transaction committed inside
                              // it, including the pending status from SetStatusBeforeAnalysis.
                              analysisTransactionGroup.RollBack();
                            }
                          }
                          else
                          {
                            analysisTransactionGroup.RollBack();
                          }
                        }
                        else
                        {
                          RDALogger.LogMessage(
                            "Could not create analysis job.");
                          new TaskDialog(Resources.Title)
                          {
                            TitleAutoPrefix = false,
                            MainInstruction = Resources.WarnNoAnalysisJob
                          }.Show();
                          // Without a job info nothing can be tracked, so every change made so far
                          // is discarded.
                          analysisTransactionGroup.RollBack();
                        }
                      }
                      catch (Exception ex)
                      {
                        // Any exception from the steps above lands here, so the group is rolled
                        // back rather than left open.
                        RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name +
                                             ": " + ex.Message);
                        RDALogger.LogMessage(ex.StackTrace);

                        new TaskDialog(Resources.Title)
                        {
                          TitleAutoPrefix = false,
                          MainInstruction = Resources.WarnUnexpected
                        }.Show();
                        analysisTransactionGroup.RollBack();
                      }
                    }
                    else
                    {
                      // The group did not start, so nothing has been changed and only a warning is
                      // shown.
                      new TaskDialog(Resources.Title)
                      {
                        TitleAutoPrefix = false,
                        MainInstruction = Resources.WarnNoTransaction
                      }.Show();
                    }
                  }
                  else
                  {
                    RDALogger.LogMessage("User canceled analysis.");

                    // GetCost already called GetOrCreateViewForAnalysis while pricing, so the view
                    // properties are reset using the job info registered under this id.
                    AnalysisJobInfo analysisJobInfo =
                      analysisManager.GetOrAddAnalysisJobInfo(
                      currentAnalysisId);
                    if (analysisJobInfo != null)
                    {
                      viewManager.ResetDaylightingViewProperties(
                        revitDocument, analysisJobInfo);
                    }
                  }
                }
              }
              else
              {
                RDALogger.LogMessage("Login failed.");
                // Uses the Windows Forms MessageBox through the alias at the top.
                MessageBox.Show(Resources.LoginFailed);
              }
            }
          }
        }
        // Reached by every path past the model check except the cancel on the no-rooms warning,
        // which returns early.
        if (User.Default.LogDebugFile)
        {
          RDALogger.SaveLogFile();
        }
      }
      return Result.Succeeded;
    }

    /// <summary>
    /// Checks to see if an analysis is in progress.
    /// </summary>
    /// <returns></returns>
    private bool CheckAnalysisStatus()
    {
      // Returns false while the stored status is pending or when reading it throws; every other
      // status allows a new analysis.
      bool allowAnalysis = true;
      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);
      try
      {
        // See if analysis is pending
        AnalysisResultsStatus analysisStatus =
          (AnalysisResultsStatus)
          ExtensibleStorageUtil.GetDaylightingAnalysisStatus(
          this.revitDocument);
        RDALogger.LogMessage("Analysis status: " +
          analysisStatus.ToString());
        // The job info is looked up by the id stored in the document, since the job may come from
        // an earlier run.
        if (analysisStatus == AnalysisResultsStatus.pending)
        {
          allowAnalysis = false;
          // When not pending anymore, we don't want anything showing...
          AnalysisJobInfo jobInfo =
            analysisManager.GetAnalysisJobInfo(
            ExtensibleStorageUtil.GetAnalysisId(
            this.revitDocument));
          // The dialog appears only when this session still tracks jobs for that id. Whatever the
          // user picks, this run is not allowed; a cancel there restores the stored status so a
          // later run can proceed.
          if (jobInfo != null && jobInfo.RDAJobMonitor.Jobs.Count > 0)
          {
            DisplayAnalysisPendingTaskDialog(
              this.revitDocument, jobInfo);
          }
        }
      }
      catch (Exception ex)
      {
        allowAnalysis = false;
        RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name +
                             ": " + ex.Message);
        RDALogger.LogMessage(ex.StackTrace);
      }

      return allowAnalysis;
    }

    /// <summary>
    /// Shows job progress and lets the user keep waiting or cancel. Command link 1 or closing the
    /// dialog keeps waiting; any other result cancels the unfinished jobs and writes PreviousStatus
    /// back. waitForAnalysis is returned on every path.
    /// </summary>
    public static PendingAnalysisResponse DisplayAnalysisPendingTaskDialog(
      Document revitDoc, AnalysisJobInfo jobInfo)
    {
      PendingAnalysisResponse response =
        PendingAnalysisResponse.waitForAnalysis;
      int numJobsComplete;
      int numJobs;
      // Get the number of jobs complete
      StringBuilder msg = BuildAnalysisRunningMessage(
        revitDoc, jobInfo, out numJobsComplete, out numJobs);

      var TaskDialog = new TaskDialog(Resources.Title);

      TaskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1,
        Resources.ResultsPendingButton1);
      TaskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2,
        Resources.ResultsPendingButton2);
      TaskDialog.DefaultButton = TaskDialogResult.CommandLink1;
      TaskDialog.TitleAutoPrefix = false;
      TaskDialog.MainInstruction = msg.ToString();
      TaskDialogResult tResult = TaskDialog.Show();
      if (tResult == TaskDialogResult.CommandLink1 ||
        tResult == TaskDialogResult.Cancel)
      {
        response = PendingAnalysisResponse.waitForAnalysis;
      }
      else
      {
        // Cancels only jobs not yet Succeeded_2 or Failed; the count it produces is discarded by
        // DoCancelJobs.
        DoCancelJobs(jobInfo);

        TaskDialog canceled = new TaskDialog(Resources.Title);
        canceled.TitleAutoPrefix = false;
        canceled.MainInstruction = Resources.CancelComplete;
        canceled.Show();

        // Fix up analysis status
        if (revitDoc.IsModifiable)
        {
          // We either are in a transaction or one is pending
          ExtensibleStorageUtil.SetDaylightingAnalysisStatus(revitDoc,
            (int) jobInfo.PreviousStatus);
        }
        else
        {
          // If the document is already modifiable a transaction is open and the status is written
          // directly; otherwise a dedicated transaction is started here, and any error in it is
          // swallowed, leaving the status pending.
          using (
            var transaction = new Transaction(revitDoc,
              Resources.ResetRDAStatus))
          {
            try
            {
              transaction.Start();
              ExtensibleStorageUtil.SetDaylightingAnalysisStatus(revitDoc,
                (int) jobInfo.PreviousStatus);

              transaction.Commit();
            }
            catch (Exception)
            {
            }
          }
        }
      }

      return response;
    }

    /// <summary>
    /// Starts with a line naming the document, then, when any jobs exist, processing and completed
    /// counts out of the total, plus a failed line only when that count is nonzero. Example: 5 jobs
    /// with 2 Succeeded_2, 1 Failed and 2 Running give processing 2 of 5, completed 2 of 5 and
    /// failed 1 of 5.
    /// </summary>
    public static StringBuilder BuildAnalysisRunningMessage(Document revitDoc,
      AnalysisJobInfo jobInfo, out int numJobsComplete, out int numJobs)
    {
      int numJobsProcessing;
      int numJobsError;

      GetJobStatusAll(jobInfo, out numJobs, out numJobsProcessing,
        out numJobsComplete, out numJobsError);

      StringBuilder msg = new StringBuilder();
      msg.AppendLine(
        string.Format(Resources.AnalysisRunningMessage, revitDoc.Title));
      msg.AppendLine();
      if (numJobs > 0)
      {
        msg.AppendLine(string.Format(Resources.ProcessingJobs,
          numJobsProcessing, numJobs));
        msg.AppendLine(string.Format(Resources.CompletedJobs,
          numJobsComplete, numJobs));
        if (numJobsError > 0)
        {
          msg.AppendLine(
            string.Format(Resources.FailedJobs, numJobsError, numJobs));
        }
      }

      return msg;
    }

    // Ask the user if they are sure they want to cancel all the jobs
    private static bool ReallyCancelJobs(int numJobsComplete)
    {
      // Returns false only when the dialog result's integer value equals that of CommandLink2; any
      // other outcome, including closing the dialog, returns true.
      bool result = true;
      string warnString;
      // A count of exactly 1 picks the singular message; any other count, 0 included, is formatted
      // into the plural one.
      if (numJobsComplete == 1)
      {
        warnString = Resources.WarnChargeForJob;
      }
      else
      {
        warnString = string.Format(Resources.WarnChargeForJobs,
          numJobsComplete);
      }

      TaskDialog td = new TaskDialog(Resources.Title);
      td.AddCommandLink(TaskDialogCommandLinkId.CommandLink1,
        Resources.YesCancel);
      td.AddCommandLink(TaskDialogCommandLinkId.CommandLink2,
        Resources.NoCancel);

      td.MainInstruction = warnString;

      td.TitleAutoPrefix = false;

      if ((int) td.Show() == (int) TaskDialogCommandLinkId.CommandLink2)
      {
        result = false;
      }

      return result;
    }

    /// <summary>
    /// Public entry point that discards CancelJobs' count.
    /// </summary>
    public static void DoCancelJobs(AnalysisJobInfo jobInfo)
    {
      CancelJobs(jobInfo);
    }

    private static void GetJobStatusAll(AnalysisJobInfo jobInfo, out int numJobs,
      out int numProcessingJobs, out int numJobsComplete, 
      out int numJobsError)
    {
      // All outputs start at 0, so a null job info or monitor yields an empty tally.
      numJobs = 0;
      numProcessingJobs = 0;
      numJobsComplete = 0;
      numJobsError = 0;
      if (jobInfo != null && jobInfo.RDAJobMonitor != null)
      {
        numJobs = jobInfo.RDAJobMonitor.Jobs.Count;

        // Each job falls into exactly one bucket, so complete + error + processing equals numJobs;
        // a state not listed, such as Canceled, lands in the default case and counts as
        // processing.
        foreach (JobMonitor.JobBase monitorJob in jobInfo.RDAJobMonitor.Jobs)
        {
          switch (monitorJob.CurrentCompletionState)
          {
            case JobMonitor.JobBase.CompletionState.Succeeded_2:
              numJobsComplete++;
              break;
            case JobMonitor.JobBase.CompletionState.Failed:
              numJobsError++;
              break;
            case JobMonitor.JobBase.CompletionState.Downloading:
              numProcessingJobs++;
              break;
            case JobMonitor.JobBase.CompletionState.NotStarted:
              numProcessingJobs++;
              break;
            case JobMonitor.JobBase.CompletionState.Running:
              numProcessingJobs++;
              break;
            default:
              // Unknown status so assume it's processing
              numProcessingJobs++;
              break;
          }
        }
      }
    }


    /// <summary>
    /// Only jobs not already Succeeded_2 or Failed get TryCancel, and their state is read straight
    /// afterwards; a job whose state has not changed yet counts in neither total.
    /// </summary>
    private static int CancelJobs(AnalysisJobInfo jobInfo)
    {
      int numJobsCanceled = 0;
      int numJobsError = 0;
      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);
      try
      {
        if (jobInfo != null && jobInfo.RDAJobMonitor != null)
        {
          // The foreach casts each monitor job to RaasJob; an exception stops the loop, is logged,
          // and the count reached so far is returned.
          foreach (RaasJob job in jobInfo.RDAJobMonitor.Jobs)
          {
            if (job.CurrentCompletionState !=
              JobMonitor.JobBase.CompletionState.Succeeded_2 &&
              job.CurrentCompletionState !=
              JobMonitor.JobBase.CompletionState.Failed)
            {
              job.TryCancel();
              if (job.CurrentCompletionState ==
                JobMonitor.JobBase.CompletionState.Canceled)
              {
                numJobsCanceled++;
              }
              else if (job.CurrentCompletionState ==
                JobMonitor.JobBase.CompletionState.Failed)
              {
                numJobsError++;
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name +
                             ": " + ex.Message);
        RDALogger.LogMessage(ex.StackTrace);
      }

      return numJobsCanceled;
    }

    /// <summary>
    /// Clears the previous run's log and names the new one after the document file, then writes the
    /// add-in assembly name and version and the Revit version and build, so every log opens with
    /// its environment.
    /// </summary>
    private void InitLogger()
    {
      // Set up log file
      RDALogger.Clear();
      RDALogger.SetLogFileName(Path.GetFileNameWithoutExtension(
        revitDocument.PathName));

      Assembly currentAssembly = Assembly.GetExecutingAssembly();

      AssemblyName assemblyName = currentAssembly.GetName();

      RDALogger.LogMessage(assemblyName.Name + ": " + assemblyName.Version);
      Autodesk.Revit.ApplicationServices.Application application =
        revitDocument.Application;
      RDALogger.LogMessage(application.VersionName + ":  " +
        application.VersionBuild);
    }

    // Creates a 'LEED Lighting Report' view listing, and returns it..
    private bool SetupLEEDRoomSchedule(AnalysisType analysisType)
    {
      // none, Daylighting and LEED share the daylighting room schedule; SolarAccess gets its own
      // schedule built with the user's minimum solar-access hours.
      bool result = true;
      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);
      try
      {
        ViewSchedule schedule = null;
        switch (analysisType)
        {
          case AnalysisType.none:
          case AnalysisType.Daylighting:
          case AnalysisType.LEED:
            schedule =
              new DaylightingScheduleUtil(revitDocument).
              GetOrCreateDaylightingRoomSchedule();
            break;

          case AnalysisType.SolarAccess:
            schedule =
              new SolarAccessScheduleUtil(revitDocument,
                User.Default.MinimumSolarAccessHours).
                GetOrCreateSchedule();
            break;

          // Any type not listed leaves schedule null, so the method returns false.
          default:
            break;
        }
        // A helper that returns null counts as failure as well as one that throws.
        if (schedule == null)
        {
          result = false;
        }
      }
      catch
      {
        RDALogger.LogMessage(
          "Exception in " + MethodBase.GetCurrentMethod().Name);
        result = false;
      }

      return result;
    }

    /// <summary>
    /// Returns false when reading or writing the status throws, after rolling its transaction back.
    /// </summary>
    private bool SetStatusBeforeAnalysis(AnalysisJobInfo analysisJobInfo)
    {
      bool result = true;

      // Saves the current daylight analysis status so if user cancels, the 
      // previous analysis will become accessible again.
      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);

      using (
        var transaction = new Transaction(this.revitDocument,
          Resources.SaveAnalysisStatus))
      {
        // Start sits outside the try, so a failure to start propagates to RunAnalysis's catch
        // instead of returning false.
        transaction.Start();
        try
        {
          // The status is captured before being replaced by pending, so the cancel, upload-failure
          // and job-failure paths can restore it from PreviousStatus.
          AnalysisResultsStatus analysisStatus =
            (AnalysisResultsStatus)
            ExtensibleStorageUtil.GetDaylightingAnalysisStatus(
            this.revitDocument);

          analysisJobInfo.PreviousStatus = analysisStatus;

          // Mark analysis as pending in Extensible Storage
          ExtensibleStorageUtil.SetDaylightingAnalysisStatus(
            this.revitDocument, (int) AnalysisResultsStatus.pending);
          transaction.Commit();
        }
        catch
        {
          RDALogger.LogMessage(
            "Exception in " + MethodBase.GetCurrentMethod().Name);
          transaction.RollBack();
          result = false;
        }
      }

      return result;
    }


    /// <summary>
    /// Requires the static client from LoginToCloud; the header carries the service key, this
    /// assembly's version and the e-mail flag.
    /// </summary>
    public RenderHeader CreateEmptyRenderHeader(bool emailflag)
    {
      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);

      return raas.MakeEmptyRenderHeader(consumerServicesKey,
        Assembly.GetExecutingAssembly().GetName().Version.ToString(),
        emailflag);
    }

    /// <summary>
    /// Fills scene sceneIndex, creating it if missing, with one rendering per bounding box of each
    /// visible, primary-option floor on the given levels; every rendering shares the environment
    /// list passed in. AllFloors gets one entry per rendering, so a floor cut into three boxes
    /// appears three times.
    /// </summary>
    public bool AddSceneToHeader(AnalysisJobInfo analysisJobInfo, bool emailflag,
      IList<DisplayLevel> levelsToExport,
        ref List<RevitRaaS.Environment> environsForScene,
        ref RenderHeader header,
      int sceneIndex = 0)
    {
      bool result = false;
      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);

      try
      {
        AddNewSceneIfNeeded(header, sceneIndex);

        // Set identifier to be unique so that not all the scenes share the same SPD model
        // when rendered in the cloud.
        header.Scenes[sceneIndex].SceneInfo.SceneId =
          currentAnalysisId + "-" + sceneIndex;

        // The same analysis view is used for the camera name and for the visibility test in
        // CanRenderFloor.
        var view3d = viewManager.GetOrCreateViewForAnalysis(revitDocument,
          analysisJobInfo);
        string viewName = view3d.ViewName;

        // The starting 30 is always replaced: the solar-access plane height setting for
        // SolarAccess, the analysis plane height otherwise, each divided by 12. Example: a setting
        // of 30 gives 2.5.
        double floorOffset = 30;

        if (analysisJobInfo.AnalysisType == AnalysisType.SolarAccess)
        {
          floorOffset = User.Default.SolarAccessPlaneHeight / 12;
        }
        else
        {
          floorOffset = User.Default.AnalysisPlaneHeight / 12;
        }

        foreach (DisplayLevel levelInfo in levelsToExport)
        {
          ElementId levelId = new ElementId(levelInfo.ID);
          Level level = revitDocument.GetElement(levelId) as Level;
          var floors = dataUtil.GetFloorsAtLevel(level);

          {
            foreach (Floor floor in floors)
            {
              if (CanRenderFloor(floor, view3d))
              {
                // Add the rendering to the scene, then save it in the job
                // info so that EnergyAnalyzedModel object and the
                // Energy object can be created properly from result
                // header downloaded from cloud
                IList<Rendering> renderings = RenderFloor(floor, viewName,
                  analysisJobInfo.JobQuality, floorOffset);
                foreach (Rendering rendering in renderings)
                {
                  rendering.ImageInfo.Energy.Environments = environsForScene;
                  header.Scenes[sceneIndex].Renderings.Add(rendering);
                  analysisJobInfo.AllFloors.Add(floor.Id);
                }
              }
            }
          }
        }
        // Reached even when no floor qualifies; the scene then has no renderings but the method
        // still returns true.
        result = true;
      }
      catch (Exception ex)
      {
        RDALogger.LogMessage(
          "Exception in " + MethodBase.GetCurrentMethod().Name);
        RDALogger.LogMessage(ex.Message);
        result = false;
      }

      return result;
    }

    /// <summary>
    /// Adds at most one scene, so callers must pass consecutive indexes: with 2 scenes, index 2
    /// appends a third, while index 4 would add one scene and the indexing that follows would then
    /// fail.
    /// </summary>
    private static void AddNewSceneIfNeeded(RenderHeader header, int sceneIndex)
    {
      if (header.Scenes.Count < sceneIndex + 1)
      {
        // Add a new scene since we have more than the limit in ConsumerServices
        Scene scene = new Scene();
        scene.SceneInfo = new SceneInfo();
        scene.Renderings = new List<Rendering>();
        header.Scenes.Add(scene);
      }
    }

    /// <summary>
    /// Builds one rendering whose sensors cover every floor box on the given levels and whose
    /// environment list holds only environForScene. RenderInCloud calls it once per environment for
    /// SpatialDaylightAutonomy, so each environment becomes its own scene.
    /// </summary>
    public bool AddSceneToHeaderByEnvironment(
      AnalysisJobInfo analysisJobInfo, bool emailflag,
      IList<DisplayLevel> levelsToExport,
      ref Environment environForScene,
      ref RenderHeader header, int sceneIndex = 0)
    {
      bool result = false;
      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);

      try
      {
        AddNewSceneIfNeeded(header, sceneIndex);

        // Set identifier to be unique so that not all the scenes share the same SPD model
        // when rendered in the cloud.
        header.Scenes[sceneIndex].SceneInfo.SceneId =
          currentAnalysisId + "-" + sceneIndex;

        var view3D = viewManager.GetOrCreateViewForAnalysis(revitDocument,
          analysisJobInfo);
        string viewName = view3D.ViewName;

        // Create sensor grids for all the floors on all the levels
        List<RevitRaaS.Sensor> sensors = null;

        // Sensors are regenerated on every call, and CreateSensorGrids clears and refills
        // AllFloors, so after the last call AllFloors reflects a single pass over the floors.
        if (CreateSensorGrids(analysisJobInfo, levelsToExport, out sensors))
        {
          Rendering rendering = CreateRendering(viewName);
          rendering.ImageInfo.Energy.Environments =
            new List<Environment>() {environForScene};
          rendering.ImageInfo.Energy.Sensors = sensors;
          header.Scenes[sceneIndex].Renderings.Add(rendering);

          // The analysis form ensures that levelsToExport is all the levels,
          // hence, we save the job ids for all the floors
          IList<ElementId> floors = new List<ElementId>();
          foreach (ElementId floorId in analysisJobInfo.AllFloors)
          {
            floors.Add(floorId);
          }

          result = true;
        }
      }
      catch
      {
        RDALogger.LogMessage(
          "Exception in " + MethodBase.GetCurrentMethod().Name);
        result = false;
      }
      return result;
    }

    /// <summary>
    /// Floors hidden in the analysis view, or in a design option that is not primary, are excluded;
    /// floors in the main model (DesignOption null) or in the primary option are rendered.
    /// </summary>
    private bool CanRenderFloor(Floor floor, View3D view3d)
    {
      bool renderFloor = true;
      if (floor.IsHidden(view3d))
      {
        renderFloor = false;
      }
      else if (floor.DesignOption != null)
      {
        if (!floor.DesignOption.IsPrimary)
        {
          renderFloor = false;
        }
      }

      return renderFloor;
    }

    /// <summary>
    /// Registers or reuses the job info for currentAnalysisId, stores the quality on it, counts
    /// charge points over the given levels and asks the metering service for price and credits. The
    /// outputs stay 0 when no job info exists or the call throws.
    /// </summary>
    public bool GetCost(IList<DisplayLevel> levelsToExport, AnalysisQuality quality,
      out int cost, out int available, out int totalAvailable)
    {
      bool success = false;

      cost = 0;
      available = 0;
      totalAvailable = 0;
      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);

      AnalysisJobInfo analysisJobInfo =
        analysisManager.GetOrAddAnalysisJobInfo(
        currentAnalysisId);
      if (analysisJobInfo != null)
      {
        RDALogger.LogMessage("raas.GetUserId");
        // GetUserId is outside the try, so a failure there reaches InitCloudCredits' catch instead
        // of being logged here.
        string user = raas.GetUserId();

        try
        {
          // Set quality so it will use same quality if reconnects after restart
          analysisJobInfo.JobQuality = quality;

          RDALogger.LogMessage("GetJobPriceAndAvailableCredits");
          // levelsToExport is read before the pricing count's own try, so a null list surfaces as
          // an exception here.
          int numPoints =
            GetTotalRenderPointsForPricing(analysisJobInfo,
              levelsToExport);

          RDALogger.LogMessage("Call GetJobPriceAndAvailableCredits(user=" +
            user.ToString() + ", quality=" + quality.ToString() +
            ",numPoints= " + numPoints + ")");

          string saveAccountId;

          success = MeteringClient.GetJobPriceAndAvailableCredits(user,
            quality, numPoints, out available, out totalAvailable, out cost,
            out saveAccountId);

          RDALogger.LogMessage(
            "GetJobPriceAndAvailableCredits returned " + success.ToString() +
            ", available=" + available.ToString()
            + ", cost=" + cost.ToString() + ", accountId=" + saveAccountId);
        }
        catch (Exception ex)
        {
          RDALogger.LogMessage(
            "Exception in GetUserQuota: " + ex.Message);
        }
        success = true;
      }

      return success;
    }

    /// <summary>
    /// Returns true when already logged in, otherwise the login dialog's result; any exception,
    /// including one from creating the client, gives false.
    /// </summary>
    private static bool LoginToCloud(UIApplication app)
    {
      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);
      bool success = true;

      try
      {
        if (null == raas)
        {
         raas = new RaaSClient(app);
        }

        if (!raas.IsLoggedIn())
        {
          RDALogger.LogMessage("Show login dialog.");
          success = raas.ShowLoginDialog();
        }
      }
      catch
      {
        success = false;
      }

      return success;
    }

    private bool InitLeedAnalysisForm(bool roomsDefined = true)
    {
      bool result = false;
      bool startAnalysis = true;

      // While the static flag is true the best-practices form appears first; Cancel there aborts
      // without building the dialog, and OK updates the flag from GetShowNextTime for later runs
      // in the session.
      if (showBestPracticesForm)
      {
        BestPracticesForm bpForm = new BestPracticesForm();
        if (bpForm.ShowDialog() == DialogResult.OK)
        {
          showBestPracticesForm = bpForm.GetShowNextTime();
        }
        else
        {
          startAnalysis = false;
        }
      }
      if (startAnalysis)
      {
        RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);

        analysisForm = new LeedAnalysisForm();

        analysisForm.SetRoomsDefined(roomsDefined);
        analysisForm.SetLightAnalysis(this);

        // InitLocation's result is ignored. The other results are stored before being combined, so
        // every step runs even when an earlier one fails, and several warnings may appear.
        InitLocation();
        bool setLevelsResult = InitLevels();
        bool setEmailResult = InitEmail();
        bool setCloudCreditResult =
          InitCloudCredits();
        // Climate data is always prepared for LEED here; RenderInCloud rebuilds the environments
        // for the type finally chosen in the dialog.
        bool setClimateResult =
          InitClimateData(AnalysisType.LEED);

        result = setLevelsResult && setEmailResult &&
          setCloudCreditResult && setClimateResult;
      }

      return result;
    }

    /// <summary>
    /// Always returns true; it only passes the site's place name to the dialog.
    /// </summary>
    private bool InitLocation()
    {
      bool result = true;

      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);
      analysisForm.SetLocation(revitDocument.SiteLocation.PlaceName);

      return result;
    }

    /// <summary>
    /// Prices the current exportLevels (all levels with floors, from InitLevels) at Good quality so
    /// the dialog opens with cost and credit figures; a false result and an exception show the same
    /// warning.
    /// </summary>
    private bool InitCloudCredits()
    {
      bool success = false;

      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);

      try
      {
        int cost;
        int available;
        int totalAvailable;

        // With no quality requirement specified, just get the values...
        if (GetCost(this.exportLevels, AnalysisQuality.Good, out cost,
          out available, out totalAvailable))
        {
          analysisForm.SetCreditData(cost, available, totalAvailable);
          success = true;
        }
        else
        {
          TaskDialog td = new TaskDialog(Resources.Title);
          td.TitleAutoPrefix = false;
          td.MainInstruction = Resources.UnableToGetRenderCost;
          td.Show();

          success = false;
        }
      }
      catch
      {
        RDALogger.LogMessage(
          "Exception in " + MethodBase.GetCurrentMethod().Name);
        TaskDialog td = new TaskDialog(Resources.Title);
        td.TitleAutoPrefix = false;
        td.MainInstruction = Resources.UnableToGetRenderCost;
        td.Show();

        success = false;
      }

      return success;
    }

    /// <summary>
    /// A throwaway header is made only to read the logged-in user id, which is shown as the e-mail
    /// address; an empty id makes the whole dialog setup fail.
    /// </summary>
    private bool InitEmail()
    {
      bool success = false;


      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);

      var header = CreateEmptyRenderHeader(false);
      if (header.UserInfo.UserId.Length > 0)
      {
        RDALogger.LogMessage(
          "Set e-mail address from header for analysis dialog.");
        analysisForm.SetEmailAddress(header.UserInfo.UserId);
        success = true;
      }

      return success;
    }

    /// <summary>
    /// Only none, Daylighting and LEED build environments here; other types return true without
    /// touching climateData. The dialog gets climate data only when both the AM and PM environments
    /// exist.
    /// </summary>
    private bool InitClimateData(AnalysisType analysisType)
    {
      bool result = true;

      if (analysisType == AnalysisType.none ||
        analysisType == AnalysisType.Daylighting ||
        analysisType == AnalysisType.LEED)
      {
        if (CreateEnvironments(analysisType))
        {
          if (this.environmentAM != null && this.environmentPM != null)
          {
            analysisForm.SetClimateData(climateData, this.environmentAM,
              this.environmentPM);
          }
        }
        else
        {
          result = false;
        }
      }

      return result;
    }

    /// <summary>
    /// Puts level info into the supplied list levels.
    /// </summary>
    /// <returns>True if successful.</returns>
    private bool InitLevels()
    {
      // Collects each level with at least one floor into both exportLevels and the sorted dialog
      // list; a level that compares equal to one already added is skipped.
      bool result = true;

      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);
      try
      {
        var collector = new FilteredElementCollector(revitDocument);
        IList<Element> allLevels = collector.
          OfClass(typeof (Level)).ToElements();

        // Update to list levels that have floors
        exportLevels = new List<DisplayLevel>();
        listLevels = new SortedList<DisplayLevel, DisplayLevel>();

        foreach (var element in allLevels)
        {
          Level level = element as Level;
          if (dataUtil.GetFloorsAtLevel(level).Count > 0)
          {
            var levInfo = new DisplayLevel(level.Name, level.Elevation,
              level.Id.IntegerValue);
            if (!listLevels.ContainsKey(levInfo))
            {
              listLevels.Add(levInfo, levInfo);
              exportLevels.Add(levInfo);
            }
          }
        }

        // The 'All' entry uses elevation -10000000 and id 0 and goes only into the dialog list,
        // never into exportLevels.
        DisplayLevel allInfo = new DisplayLevel(Resources.All, -10000000, 0);
        listLevels.Add(allInfo, allInfo);

        analysisForm.SetLevels(listLevels);
      }
      catch
      {
        RDALogger.LogMessage(
          "Failed to set levels for analysis dialog.");
        result = false;
      }
      return result;
    }

    /// <summary>
    /// none uses the user's thresholds, dividing both by LuxConversion unless the unit setting
    /// equals "lux" ignoring case; LEED stores 300 and 3000 as they are; Daylighting and any other
    /// type store 10 and 500 divided by LuxConversion. Returns false only if something throws.
    /// </summary>
    private bool StorePendingThresholdValuesFromAnalysisType(AnalysisType analysisType)
    {
      bool result = true;

      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);

      try
      {
        // These starting values are overwritten by every branch of the switch.
        double LowerThreshold = 10.0 / ResultsDataUtil.
          LuxConversion;
        double UpperThreshold = 500.0 / ResultsDataUtil.
          LuxConversion;

        switch (analysisType)
        {
          case AnalysisType.none:
            LowerThreshold = User.Default.LowerThreshold;
            UpperThreshold = User.Default.UpperThreshold;
            if (User.Default.ThresholdUnit.ToLower().
              CompareTo("lux") != 0)
            {
              LowerThreshold /= ResultsDataUtil.LuxConversion;
              UpperThreshold /= ResultsDataUtil.LuxConversion;
            }
            break;
          case AnalysisType.LEED:
            LowerThreshold = 300;
            UpperThreshold = 3000;
            break;
          case AnalysisType.Daylighting:
          default:
            LowerThreshold = 10.0 / ResultsDataUtil.LuxConversion;
            UpperThreshold = 500.0 / ResultsDataUtil.LuxConversion;
            break;
        }
        ExtensibleStorageUtil.SetPendingThresholdValues(revitDocument, LowerThreshold,
          UpperThreshold);
      }
      catch
      {
        RDALogger.LogMessage(
          "Exception in " + MethodBase.GetCurrentMethod().Name);
        result = false;
      }

      return result;
    }

    /// <summary>
    /// Picks the parameter set by type. A type outside the switch leaves setupSharedParamsResult
    /// false, which skips the room defaults, yet the method still returns true, because only an
    /// exception makes it return false.
    /// </summary>
    private bool SetupSharedParameters(AnalysisType analysisType)
    {
      bool result = true;

      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);
      try
      {
        // Add shared parameters, if they're not already added.
        ParameterUtil parameterUtil = new ParameterUtil(this.revitUIApp,
          revitDocument);
        bool setupSharedParamsResult = false;
        switch (analysisType)
        {
          case AnalysisType.none:
          case AnalysisType.Daylighting:
          case AnalysisType.LEED:
            setupSharedParamsResult =
              parameterUtil.SetupSharedParametersForLeed();

            break;
          case AnalysisType.SolarAccess:
            setupSharedParamsResult =
              parameterUtil.SetupSharedParametersForAggregateResults();
            break;
          default:
            break;
        }

        // Room defaults and the updater trigger are added only when the parameters were set up.
        if (setupSharedParamsResult)
        {
          // Fill in empty parameters for the rooms
          parameterUtil.SetLARRoomDefaultValues(true, false);

          // Make sure Room area trigger is present in case no 3D view exists...
          ModelDataUtil.AddRoomTriggersToUpdater(revitDocument);
        }
      }
      catch
      {
        RDALogger.LogMessage(
          "Exception in " + MethodBase.GetCurrentMethod().Name);
        result = false;
      }

      return result;
    }

    // Assumes if the "AM Area Above" parameter is on the rooms,
    // the standard shared params have been added, and rooms populated.
    private bool DoLEEDRoomParametersExist()
    {
      // Checks only the first room, so a model where only that room has the parameter still
      // returns true; no rooms gives false.
      bool result = false;
      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);

      ICollection<Element> rooms = GetRooms(
        this.revitDocument);

      if (rooms.Count > 0)
      {
        // See if the "AM Area Above" parameter exists...
        Room room1 = rooms.First() as Room;
        if (room1.LookupParameter(
          ThresholdResults.Resources.AMAreaAbove) != null)
        {
          result = true;
        }
      }

      return result;
    }

    /// <summary>
    /// Exports the SPD model from the daylighting 3D view, rebuilds environments for the chosen
    /// type, fills a render header with scenes and uploads it. When the upload has not faulted or
    /// been canceled it subscribes to Idling, registers the status updater and stores the pending
    /// settings. Returns true only on that path.
    /// </summary>
    public bool RenderInCloud(AnalysisJobInfo analysisJobInfo)
    {
      bool success = false;
      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);

      try
      {
        // Call this to get the export options using values set by user
        RenderSetting renderSettings = new RenderSetting();

        string modelFilename = "";

        View3D daylight3dView =
          viewManager.GetDaylighting3DView(this.revitDocument);
        // When no daylighting 3D view exists, view id 0 is passed to the export.
        int viewId = 0;
        if (daylight3dView != null)
        {
          viewId = daylight3dView.Id.IntegerValue;
        }

        RDALogger.LogMessage("ExportCurrentDocumentToSpd(viewID = " +
                             viewId + ")");

        // Create the SPD file 
        var result = raas.ExportCurrentDocumentToSpd(
          ref modelFilename, ref renderSettings, viewId);
        RDALogger.LogMessage("raasResult.Message = " + result.Message);
        if (result.Error == false)
        {
          // SPD created, are energy settings valid?
          if (CreateEnvironments(analysisJobInfo.AnalysisType))
          {
            // Called only after the environments are valid and before any scene adds floors to
            // AllFloors.
            analysisJobInfo.InitAnalysis();

            var header = CreateEmptyRenderHeader(this.emailFlag);
            // For each environment we need to create a scene

            int totalEnvironments = environments.Count;
            int beginEnvironment = 0;
            int endEnvironment = 2;
            int sceneIndex = 0;

            // One scene per environment; when a scene fails, sceneIndex is not advanced, so the
            // next environment reuses that index.
            if (analysisJobInfo.AnalysisType == AnalysisType.SpatialDaylightAutonomy)
            {
              for (int i = 0; i < totalEnvironments; i++)
              {
                var e = environments[i];
                if (
                  AddSceneToHeaderByEnvironment(analysisJobInfo, this.emailFlag,
                    this.exportLevels, ref e, ref header,
                    sceneIndex))
                {
                  sceneIndex++;
                }
              }
            }
            else
            {
              // Use 180 environments per scene
              for (int i = 0; i < totalEnvironments; i += maxEnvironmentsPerSensor)
              {

                if (totalEnvironments < maxEnvironmentsPerSensor)
                {
                  endEnvironment = totalEnvironments;
                }
                else
                {
                  endEnvironment = maxEnvironmentsPerSensor;
                }

                List<RevitRaaS.Environment> scenePerSceneEnvironments =
                  environments.GetRange(beginEnvironment, endEnvironment);

                if (AddSceneToHeader(analysisJobInfo, this.emailFlag,
                  this.exportLevels, ref scenePerSceneEnvironments, ref header,
                  sceneIndex))
                {
                  sceneIndex++;

                  beginEnvironment = endEnvironment;

                  if ((totalEnvironments - beginEnvironment) < maxEnvironmentsPerSensor)
                  {
                    endEnvironment = totalEnvironments - beginEnvironment;
                  }
                  else
                  {
                    endEnvironment = maxEnvironmentsPerSensor;
                  }
                }
              }
            }
            RDALogger.LogMessage("raas.UploadAndSubmitRenderAsync");
            // The task status is read immediately after the call returns, so only an upload that
            // has already faulted or been canceled counts as failure; a task still running is
            // treated as started.
            Task raasResult = raas.UploadAndSubmitRenderAsync(
              modelFilename, header, this.emailFlag,
              analysisJobInfo.RDAJobMonitor);

            RDALogger.LogMessage("TaskStatus = " +
              raasResult.Status.ToString());
            if (raasResult.Status != TaskStatus.Faulted &&
              raasResult.Status != TaskStatus.Canceled)
            {
              // A failed subscription only warns; the upload continues and success is still
              // returned.
              if (!SubscribeToIdling(this.revitUIApp))
              {
                TaskDialog td = new TaskDialog(Resources.Title);
                td.TitleAutoPrefix = false;
                td.MainInstruction = Resources.WarnFailedToSubscribeIdling;
                td.Show();
              }

              RDALogger.LogMessage("Rendering started successfully.");

              ModelDataUtil.RegisterDaylightingAnalysisStatusUpdater(
                this.revitDocument, this.revitUIApp.ActiveAddInId);

              // Save AnalysisId in ExtensibleStorage  
              using (var transaction = new Transaction(this.revitDocument,
                Resources.SaveAnalysisStatus))
              {
                transaction.Start();
                try
                {
                  // none stores the user-entered irradiance and plane height with the flag true;
                  // Daylighting and LEED store the climate environments' values with height 30 and
                  // flag false; SolarAccess writes through LARDataAccess; SpatialDaylightAutonomy
                  // and other types write nothing here.
                  switch (analysisJobInfo.AnalysisType)
                  {
                    case AnalysisType.none:
                      ExtensibleStorageUtil.
                        SetPendingSolarValues(this.revitDocument,
                        User.Default.GHI1,
                        User.Default.DNI1,
                        User.Default.DHI1,
                        User.Default.GHI2,
                        User.Default.DNI2,
                        User.Default.DHI2);
                      ExtensibleStorageUtil.SetPendingAnalysisPlaneHeight(
                        this.revitDocument,
                        User.Default.AnalysisPlaneHeight);
                      ExtensibleStorageUtil.
                        SetPendingAnalysisTimes(this.revitDocument,
                        environmentAM.Time,
                        environmentPM.Time, true);

                      SetCommonAnalysisData(analysisJobInfo);
                      break;

                    case AnalysisType.Daylighting:
                    case AnalysisType.LEED:
                      ExtensibleStorageUtil.
                        SetPendingSolarValues(this.revitDocument,
                        environmentAM.SkyModel.GHI,
                        environmentAM.SkyModel.DNI,
                        environmentAM.SkyModel.DHI,
                        environmentPM.SkyModel.GHI,
                        environmentPM.SkyModel.DNI,
                        environmentPM.SkyModel.DHI);
                      ExtensibleStorageUtil.SetPendingAnalysisPlaneHeight(
                        this.revitDocument,
                        30);
                      ExtensibleStorageUtil.
                        SetPendingAnalysisTimes(this.revitDocument,
                        environmentAM.Time,
                        environmentPM.Time, false);

                      SetCommonAnalysisData(analysisJobInfo);
                      break;

                    case AnalysisType.SolarAccess:
                      // SolarAccess writes the common pending values and then its own copies
                      // through LARDataAccess.
                      SetCommonAnalysisData(analysisJobInfo);
                      LARDataAccess.SetAnalysisPlaneHeight(
                        this.revitDocument,
                        User.Default.SolarAccessPlaneHeight, true);
                      LARDataAccess.SetEnvironments(this.revitDocument,
                        this.environments, true);
                      LARDataAccess.SetAnalysisId(this.revitDocument,
                        currentAnalysisId, true);
                      LARDataAccess.SetQualityFlag(this.revitDocument,
                        analysisJobInfo.JobQuality.ToString(), true);
                      LARDataAccess.SetLARAnalysisType(this.revitDocument,
                        analysisJobInfo.AnalysisType.ToString(), true);
                      LARDataAccess.SetMinThreshold(
                        this.revitDocument,
                        User.Default.MinimumSolarAccessHours);
                      break;
                    case AnalysisType.SpatialDaylightAutonomy:
                      break;
                    default:
                      break;
                  }

                  transaction.Commit();
                }
                catch
                {
                  RDALogger.LogMessage(
                    "Exception trying to save AnalysisId");
                  // A storage failure is only logged; the upload has already started, so success
                  // is still returned.
                  transaction.RollBack();
                }
              }
              success = true;
            }
            else
            {
              // The status is written back from PreviousStatus; when RunAnalysis then rolls the
              // group back, this transaction is discarded along with the rest.
              RDALogger.LogMessage("Upload failed. " + raasResult.ToString());
              // User has canceled the upload!  Revert to previous analysis...
              using (
                var transaction =
                  new Transaction(this.revitDocument, Resources.ResetRDAStatus))
              {
                transaction.Start();
                ExtensibleStorageUtil.SetDaylightingAnalysisStatus(
                  this.revitDocument, (int) analysisJobInfo.PreviousStatus);
                transaction.Commit();
              }
              if (raasResult.Exception != null)
              {
                TaskDialog td = new TaskDialog(Resources.Title);
                td.TitleAutoPrefix = false;
                td.MainInstruction = Resources.UploadFailedMessage + " " +
                  raasResult.Exception.Message;
                td.Show();
              }
              else
              {
                TaskDialog td = new TaskDialog(Resources.Title);
                td.TitleAutoPrefix = false;
                td.MainInstruction = Resources.UploadFailedMessage;
                td.Show();
              }
            }
          }
        }
        else
        {
          RDALogger.LogMessage("SPD export failed.");
          new TaskDialog(Resources.Title)
          {
            TitleAutoPrefix = false,
            MainInstruction = Resources.WarnFailedSPD + " " + result.Message
          }.Show();
        }
      }
      catch
      {
        RDALogger.LogMessage(
          "Exception in " + MethodBase.GetCurrentMethod().Name);
        success = false;
      }

      return success;
    }

    /// <summary>
    /// Writes id, quality and type as pending values and then the thresholds for that type; it
    /// opens no transaction, so it must run inside one, as RenderInCloud does.
    /// </summary>
    private void SetCommonAnalysisData(AnalysisJobInfo analysisJobInfo)
    {
      ExtensibleStorageUtil.SetAnalysisId(this.revitDocument,
        currentAnalysisId);
      ExtensibleStorageUtil.SetPendingQualityFlag(this.revitDocument,
        analysisJobInfo.JobQuality.ToString());
      ExtensibleStorageUtil.SetPendingAnalysisType(this.revitDocument,
        analysisJobInfo.AnalysisType.ToString());

      StorePendingThresholdValuesFromAnalysisType(analysisJobInfo.AnalysisType);
    }

    /// <summary>
    /// Uses the bounding box of the floor's geometry, grown and split by AdjustBoundingBox for the
    /// quality, and makes one sensor grid per resulting box; exceptions are logged and the grids
    /// built so far are returned.
    /// </summary>
    private List<RevitRaaS.Sensor> CreateSensorGridsFromFloor(Floor floor,
      string viewName, AnalysisQuality quality)
    {
      List<RevitRaaS.Sensor> sensors =
        new List<RevitRaaS.Sensor>();
      RDALogger.LogMessage(
        MethodBase.GetCurrentMethod().Name + "(Floor: " + floor.Name + ")");

      try
      {
        // Get the bounding box for the floor
        var options = revitUIApp.Application.Create.NewGeometryOptions();
        options.ComputeReferences = true;
        var boundingBox = floor.get_Geometry(options).GetBoundingBox();
        // Create a sensor grid for each bounding box
        foreach (BoundingBoxXYZ bb in
          AdjustBoundingBox(ref boundingBox, quality))
        {
          var sensor = CreateSensorGridFromBoundingBox(viewName, bb, quality);
          if (sensor != null)
          {
            sensors.Add(sensor);
          }
        }
      }
      catch
      {
        RDALogger.LogMessage("Exception in " +
          MethodBase.GetCurrentMethod().Name);
      }
      return sensors;
    }

    /// <summary>
    /// The grid plane lies at the box's top plus the analysis plane height setting divided by 12.
    /// Cell counts are each extent rounded up, times 12 divided by the density value, truncated.
    /// Example: an X extent of 20.3 with density value 6 gives 21 times 2 = 42.
    /// </summary>
    private RevitRaaS.Sensor CreateSensorGridFromBoundingBox(string viewName,
      BoundingBoxXYZ boundingBox, AnalysisQuality quality)
    {
      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);

      // Get x, y, z of bounding box to define a grid
      var min = boundingBox.Min;
      var max = boundingBox.Max;
      double analysisPlaneHeight = User.Default.AnalysisPlaneHeight / 12;

      // Corners are bottom-left (min X, min Y), bottom-right (max X, min Y) and top-left (min X,
      // max Y), all at the same height.
      var bottomLeft =
        new XYZ(min.X, min.Y, max.Z + analysisPlaneHeight);
      var bottomRight =
        new XYZ(max.X, min.Y, max.Z + analysisPlaneHeight);
      var topLeft =
        new XYZ(min.X, max.Y, max.Z + analysisPlaneHeight);

      int width = (int)Math.Ceiling(max.X - min.X);
      int height = (int)Math.Ceiling(max.Y - min.Y);

      // A quality missing from the density map throws here.
      double divisions =
        AnalysisGridUtility.AnalysisGridDensityMap[quality];
      double inFeet = 12 / divisions;

      width = (int)(width * inFeet);
      height = (int)(height * inFeet);

      RevitRaaS.Sensor sensorGrid = new RevitRaaS.Sensor()
      {
        BottomLeft = XYZToString(bottomLeft),
        BottomRight = XYZToString(bottomRight),
        TopLeft = XYZToString(topLeft),
        GridHeight = height,
        GridWidth = width,
      };

      return sensorGrid;
    }

    /// <summary>
    /// Template shared by every scene: an energy render of the named camera with Render and ToneMap
    /// actions and empty environment and sensor lists for the callers to replace.
    /// </summary>
    private Rendering CreateRendering(string viewName)
    {
      return new Rendering()
      {
        ImageInfo = new ImageInfo()
        {
          Actions = new List<string>() {"Render", "ToneMap"},
          ImageParams = new ImageParams()
          {
            ResultFileName = ""
          },
          Render = new RevitRaaS.Render()
          {
            RenderingType = "energy",
            RenderCameraName = viewName,
            ExposureType = "Advanced",
            RenderQuality = "best"
          },
          Energy = new RevitRaaS.Energy()
          {
            Environments = new List<Environment>(),
            Sensors = new List<RevitRaaS.Sensor>()
          },
          ToneMap = new RevitRaaS.ToneMap(),
          Storage = new Storage()
          {
            StorageFolderUrl = "",
            Type = "Nitrogen"
          }
        }
      };
    }

    /// <summary>
    /// Same box handling as CreateSensorGridsFromFloor, but each box becomes a complete rendering
    /// placed at floorOffset above the box top.
    /// </summary>
    private List<Rendering> RenderFloor(Floor floor, string viewName,
      AnalysisQuality quality, double floorOffset)
    {
      var renderings = new List<Rendering>();

      RDALogger.LogMessage(
        MethodBase.GetCurrentMethod().Name + "(Floor: " + floor.Name + ")");

      try
      {
        // Get the bounding box for the floor
        // Create a rendering for each...
        var options = revitUIApp.Application.Create.NewGeometryOptions();
        options.ComputeReferences = true;
        var boundingBox = floor.get_Geometry(options).GetBoundingBox();

        foreach (BoundingBoxXYZ bb in
          AdjustBoundingBox(ref boundingBox, quality))
        {
          var rendering = RenderBoundingBox(viewName, bb, quality, floorOffset);

          if (rendering != null)
          {
            renderings.Add(rendering);
          }
        }
      }
      catch
      {
        RDALogger.LogMessage("Exception in " +
          MethodBase.GetCurrentMethod().Name);
      }

      return renderings;
    }

    /// <summary>
    /// Uses the same grid arithmetic as CreateSensorGridFromBoundingBox, with the offset supplied
    /// by the caller; the cell counts also become the rendering's X and Y resolution.
    /// </summary>
    private Rendering RenderBoundingBox(string viewName,
      BoundingBoxXYZ boundingBox, AnalysisQuality quality, double floorOffset)
    {
      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);

      // Get x, y, z of bounding box to define a grid
      var min = boundingBox.Min;
      var max = boundingBox.Max;

      var bottomLeft =
        new XYZ(min.X, min.Y, max.Z + floorOffset);
      var bottomRight =
        new XYZ(max.X, min.Y, max.Z + floorOffset);
      var topLeft =
        new XYZ(min.X, max.Y, max.Z + floorOffset);

      int width = (int)Math.Ceiling(max.X - min.X);
      int height = (int)Math.Ceiling(max.Y - min.Y);

      double divisions =
        AnalysisGridUtility.AnalysisGridDensityMap[quality];
      double inFeet = 12 / divisions;

      width = (int)(width * inFeet);
      height = (int)(height * inFeet);

      var sensor = new RevitRaaS.Sensor()
      {
        BottomLeft = XYZToString(bottomLeft),
        BottomRight = XYZToString(bottomRight),
        TopLeft = XYZToString(topLeft),
        GridHeight = height,
        GridWidth = width,
      };

      var rendering = CreateRendering(viewName);
      rendering.ImageInfo.ImageParams.RenderResolutionX = width;
      rendering.ImageInfo.ImageParams.RenderResolutionY = height;
      rendering.ImageInfo.Energy.Sensors = new List<RevitRaaS.Sensor>() {sensor};

      return rendering;
    }

    /// <summary>
    /// Grows Max.X and/or Max.Y until each rounded-up extent reaches minSize; Min and Z stay as
    /// they are. Returns true when anything changed. Example: an extent of 7.4 rounds to 8, so with
    /// minSize 10 Max.X grows by 2, giving a true extent of 9.4.
    /// </summary>
    private bool MakeBoundingBoxMinSize(ref BoundingBoxXYZ boundingBox, int minSize)
    {
      bool result = false;

      int width = (int) (Math.Ceiling(boundingBox.Max.X - boundingBox.Min.X));
      int height = (int) (Math.Ceiling(boundingBox.Max.Y - boundingBox.Min.Y));
      double newMaxX = boundingBox.Max.X;
      double newMaxY = boundingBox.Max.Y;

      if (width < minSize)
      {
        var diff = minSize - width;
        newMaxX = boundingBox.Max.X + diff;
        result = true;
      }
      if (height < minSize)
      {
        var diff = minSize - height;
        newMaxY = boundingBox.Max.Y + diff;
        result = true;
      }

      if (result)
      {
        XYZ newMax = new XYZ(newMaxX, newMaxY, boundingBox.Max.Z);
        boundingBox.Max = newMax;
      }

      return result;
    }

    /// <summary>
    /// Same as MakeBoundingBoxMinSize with minSize fixed at 120.
    /// </summary>
    private bool MakeBoundingBoxMinSize1FootDensity(ref BoundingBoxXYZ boundingBox)
    {
      bool result = false;

      int minSize1FootDensity = 120; // feet

      int width = (int) (Math.Ceiling(boundingBox.Max.X - boundingBox.Min.X));
      int height = (int) (Math.Ceiling(boundingBox.Max.Y - boundingBox.Min.Y));
      double newMaxX = boundingBox.Max.X;
      double newMaxY = boundingBox.Max.Y;

      if (width < minSize1FootDensity)
      {
        var diff = minSize1FootDensity - width;
        newMaxX = boundingBox.Max.X + diff;
        result = true;
      }
      if (height < minSize1FootDensity)
      {
        var diff = minSize1FootDensity - height;
        newMaxY = boundingBox.Max.Y + diff;
        result = true;
      }

      if (result)
      {
        XYZ newMax = new XYZ(newMaxX, newMaxY, boundingBox.Max.Z);
        boundingBox.Max = newMax;
      }

      return result;
    }

    /// <summary>
    /// density is 12 divided by the quality's map value, truncated to int; minSize is 120 / density
    /// and maxSize is floor(maxGridSize / density). Example: a value of 6 gives density 2, minSize
    /// 60 and maxSize 1000. The map value must keep density at least 1, since both sizes divide by
    /// it.
    /// </summary>
    private List<BoundingBoxXYZ> AdjustBoundingBox(ref BoundingBoxXYZ
      boundingBox,
      AnalysisQuality quality)
    {
      int density = (int) (12 / AnalysisGridUtility.AnalysisGridDensityMap [quality]);
      int minSize = 120 / density;
      int maxSize = (int) (Math.Floor(maxGridSize / density));

      MakeBoundingBoxMinSize(ref boundingBox, minSize);

      return BreakBoundingUpIfNeeded(boundingBox, minSize, maxSize);
    }

    /// <summary>
    /// Boxes within maxSize on both sides are returned unchanged. Otherwise strips maxSize wide are
    /// cut from the min-X side; each is kept, or queued when still too tall, and the remainder is
    /// grown to minSize and treated the same way. Queued boxes are then cut into maxSize strips
    /// from min Y.
    /// </summary>
    private List<BoundingBoxXYZ> BreakBoundingUpIfNeeded(BoundingBoxXYZ
        boundingBox, int minSize, int maxSize)
    {
      List<BoundingBoxXYZ> boundingBoxes = new List<BoundingBoxXYZ>();

      int width = (int) (Math.Ceiling(boundingBox.Max.X - boundingBox.Min.X));
      int height = (int) (Math.Ceiling(boundingBox.Max.Y - boundingBox.Min.Y));
      double z = boundingBox.Max.Z;

      if (width <= maxSize && height <= maxSize)
      {
        boundingBoxes.Add(boundingBox);
      }
      else
      {
        List<BoundingBoxXYZ> boundingBoxesForHeight =
          new List<BoundingBoxXYZ>();
        double upperMaxX;
        double newMinX;
        double upperMaxY = boundingBox.Max.Y;
        double upperMinY = boundingBox.Min.Y;

        // Example: width 2500, height 800 and maxSize 1000 give strips ending at Min.X + 1000 and
        // Min.X + 2000 and a remainder 500 wide, three boxes in all.
        while (width > maxSize)
        {
          upperMaxX = boundingBox.Min.X + maxSize;
          BoundingBoxXYZ bb = new BoundingBoxXYZ();
          bb.Min = boundingBox.Min;
          bb.Max = new XYZ(upperMaxX, upperMaxY, z);

          if (IsBoundingBoxSmallEnough(bb, maxSize))
          {
            // The bounding box is now small enough
            boundingBoxes.Add(bb);
          }
          else
          {
            // Add to the second list for breaking into small enough pieces in dimension 2.
            boundingBoxesForHeight.Add(bb);
          }

          // Steps in the X direction by maxSize.
          newMinX = boundingBox.Min.X + maxSize;
          // The passed box object changes in place: its Min moves along X as strips are cut. Min.Z
          // becomes Max.Z here, which does not matter since only Max.Z is read downstream.
          boundingBox.Min = new XYZ(newMinX, upperMinY, z);

          width = (int) (Math.Ceiling(boundingBox.Max.X - boundingBox.Min.X));
        }

        MakeBoundingBoxMinSize(ref boundingBox, minSize);

        if (IsBoundingBoxSmallEnough(boundingBox, maxSize))
        {
          // The bounding box is now small enough
          boundingBoxes.Add(boundingBox);
        }
        else
        {
          boundingBoxesForHeight.Add(boundingBox);
        }

        // Now handle the bounding boxes that are not small enough in all dimensions...
        int numBoundingBoxes = boundingBoxesForHeight.Count;

        for (int bbIndex = 0; bbIndex < numBoundingBoxes; ++bbIndex)
        {
          BoundingBoxXYZ bb = boundingBoxesForHeight[bbIndex];
          // Reset height
          height = (int) (Math.Ceiling(bb.Max.Y - bb.Min.Y));
          // Capture width
          double maxX = bb.Max.X;
          double minX = bb.Min.X;
          // Pieces cut along Y get no minimum-size check; only the final remainder of each queued
          // box is grown to minSize.
          while (height > maxSize)
          {
            XYZ bbMin = bb.Min;
            BoundingBoxXYZ newBB = new BoundingBoxXYZ();
            newBB.Min = bbMin;
            double newMaxY = bbMin.Y + maxSize;
            newBB.Max = new XYZ(maxX, newMaxY, z);
            boundingBoxes.Add(newBB);

            bb.Min = new XYZ(minX, newMaxY, z);
            height = (int) (Math.Ceiling(bb.Max.Y - bb.Min.Y));
          }
          // Adjust to minSize
          MakeBoundingBoxMinSize(ref bb, minSize);
          boundingBoxes.Add(bb);
        }
      }

      return boundingBoxes;
    }

    /// <summary>
    /// True when both rounded-up extents are within maxSize; a side exactly equal to maxSize
    /// passes.
    /// </summary>
    private bool IsBoundingBoxSmallEnough(BoundingBoxXYZ boundingBox, int maxSize)
    {
      bool result = true;

      int height = (int) (Math.Ceiling(boundingBox.Max.Y - boundingBox.Min.Y));
      int width = (int) (Math.Ceiling(boundingBox.Max.X - boundingBox.Min.X));

      if ((width > maxSize) || (height > maxSize))
      {
        result = false;
      }

      return result;
    }

    /// <summary>
    /// Sums charge points for the floors the scene builders would render on the given levels, using
    /// the same CanRenderFloor test; exceptions are logged and the partial sum is returned.
    /// </summary>
    private int GetTotalRenderPointsForPricing(
      AnalysisJobInfo analysisJobInfo,
      IList<DisplayLevel> levelsToExport)
    {
      int numPoints = 0;

      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);
      RDALogger.LogMessage("Number of Levels: " + levelsToExport.Count);
      try
      {
        var view3d =
          viewManager.GetOrCreateViewForAnalysis(revitDocument,
            analysisJobInfo);
        string viewName = view3d.ViewName;

        foreach (DisplayLevel levelInfo in levelsToExport)
        {
          ElementId levelId = new ElementId(levelInfo.ID);
          Level level = revitDocument.GetElement(levelId) as Level;

          IList<Floor> floors = dataUtil.GetFloorsAtLevel(level);

          {
            RDALogger.LogMessage("Number of Floors at Level(" +
              level.Name + "): " + floors.Count);
            foreach (Floor floor in floors)
            {
              if (CanRenderFloor(floor, view3d))
              {
                numPoints += GetChargePointsForFloor(floor,
                  analysisJobInfo.JobQuality);
              }
            }
          }
        }
      }
      catch
      {
        RDALogger.LogMessage(
          "Exception in " + MethodBase.GetCurrentMethod().Name);
      }

      return numPoints;
    }

    /// <summary>
    /// Points are the computed floor area divided by the square of the charge grid size, truncated.
    /// Example: an area of 1000 with size 2 gives 250. A floor without the area parameter counts 0.
    /// </summary>
    private static int GetChargePointsForFloor(Floor floor, AnalysisQuality quality)
    {
      int numPoints = 0;

      // Parameters are localized, so instead of searching for "Area",
      // use the builtin paramater.
      Parameter areaParam = floor.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED);
      if (areaParam != null)
      {
        double areaInSquareFeet = areaParam.AsDouble();
        double point_size_in_feet = AnalysisGridUtility.AnalysisChargeGridDensityMap[quality];
        numPoints = (int)(areaInSquareFeet / Math.Pow(point_size_in_feet, 2));
        RDALogger.LogMessage("Number of Points for Floor: " + numPoints);
      }

      return numPoints;
    }

    /// <summary>
    /// none builds its two environments from user settings and needs no weather data. Other types
    /// need the site's weather station: the station's data is loaded into the static climateData,
    /// then the type picks the builder. Each failure shows a dialog and returns false.
    /// </summary>
    private bool CreateEnvironments(AnalysisType analysisType)
    {
      bool result = true;
      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);

      try
      {
        if (analysisType == AnalysisType.none)
        {
          result = CreateEnvironmentsFromCustomAnalysisData();
        }
        else
        {
          //Climate data
          if (null == climateData)
          {
            climateData = new ClimateServerUtil();
          }

          string weatherStationId;
          if (GetWeatherStationId(out weatherStationId))
          {
            // An empty station id is reported with the site's place name instead of attempting a
            // load.
            if (weatherStationId != string.Empty)
            {
              RDALogger.LogMessage("LoadWeatherData");
              if (climateData.LoadWeatherData(weatherStationId))
              {
                switch (analysisType)
                {
                  case AnalysisType.SolarAccess:
                    result = CreateSolarAccessEnvironments();
                    // SolarAccess also fails when no hour in the chosen range has direct normal
                    // irradiance, since that leaves no environments.
                    if (environments.Count < 1)
                    {
                      RDALogger.LogMessage(
                        Resources.WarnNoHoursDirectSun);
                      TaskDialog td = new TaskDialog(Resources.Title);
                      td.MainInstruction = Resources.WarnNoHoursDirectSun;
                      td.TitleAutoPrefix = false;
                      td.Show();
                      result = false;
                    }
                    break;
                  case AnalysisType.SpatialDaylightAutonomy:
                    result = CreateSpatialDaylightAutonomyEnvironments();
                    break;
                  case AnalysisType.Daylighting:
                  case AnalysisType.LEED:
                  default:
                    result = CreateEnvironmentsFromClimateData();
                    break;
                }
              }
              else
              {
                // unable to load weather data...
                string msg = string.Format(Resources.NoClimateData,
                  weatherStationId);
                RDALogger.LogMessage(msg);
                TaskDialog td = new TaskDialog(Resources.Title);
                td.TitleAutoPrefix = false;
                td.MainInstruction = msg;
                td.Show();
                result = false;
              }
            }
            else
            {
              string msg = string.Format(
                Resources.WarnWeatherStationUnavailable,
                revitDocument.SiteLocation.PlaceName);
              RDALogger.LogMessage(msg);
              TaskDialog td = new TaskDialog(Resources.Title);
              td.TitleAutoPrefix = false;
              td.MainInstruction = msg;
              td.Show();
              result = false;
            }
          }
          else
          {
            // No weather station...
            string msg = Resources.WarnNoWeatherStation;
            RDALogger.LogMessage(msg);
            TaskDialog td = new TaskDialog(Resources.Title);
            td.TitleAutoPrefix = false;
            td.MainInstruction = msg;
            td.Show();
            result = false;
          }
        }
      }
      catch (Exception ex)
      {
        RDALogger.LogMessage(
          "Exception in " + MethodBase.GetCurrentMethod().Name);
        RDALogger.LogMessage(ex.Message);
        string msg = Resources.UnexpectedError + ex.Message;
        TaskDialog td = new TaskDialog(Resources.Title);
        td.TitleAutoPrefix = false;
        td.MainInstruction = msg;
        td.Show();

        result = false;
      }

      return result;
    }

    /// <summary>
    /// Builds a PM environment from the second time and irradiance set and an AM one from the
    /// first; any irradiance of 0 or less becomes 1. The PM time is also stored as the analysis
    /// date, and the list holds PM before AM.
    /// </summary>
    private bool CreateEnvironmentsFromCustomAnalysisData()
    {
      bool result = false;

      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);

      string time1 = User.Default.AnalysisTime1.ToString("yyyy-MM-dd H:mm:ss");
      string time2 = User.Default.AnalysisTime2.ToString("yyyy-MM-dd H:mm:ss");
      if (time1 != null && time2 != null)
      {
        if (time1.Length > 1 || time2.Length > 1)
        {
          double dhi1 = User.Default.DHI1;
          double dni1 = User.Default.DNI1;
          double ghi1 = User.Default.GHI1;
          double dhi2 = User.Default.DHI2;
          double dni2 = User.Default.DNI2;
          double ghi2 = User.Default.GHI2;

          // Extensible Storage saving the analysis data...
          using (var transaction = new Transaction(revitDocument,
            Resources.StoreAnalysisDate))
          {
            // The date is written in its own transaction, so this must run while no other
            // transaction is open.
            transaction.Start();
            ExtensibleStorageUtil.SetDaylightingAnalysisDate(revitDocument,
              time2);
            transaction.Commit();
          }

          environmentPM = new RevitRaaS.Environment();
          environmentAM = new RevitRaaS.Environment();

          environmentPM.Location = GetLocation();
          environmentAM.Location = GetLocation();

          RevitRaaS.SkyModel pmSkyModel = new RevitRaaS.SkyModel();
          RevitRaaS.SkyModel amSkyModel = new RevitRaaS.SkyModel();

          string skyModel = User.Default.SkyModel;

          pmSkyModel.Type = skyModel;
          pmSkyModel.DHI = dhi2 > 0 ? dhi2 : 1;
          pmSkyModel.DNI = dni2 > 0 ? dni2 : 1;
          pmSkyModel.GHI = ghi2 > 0 ? ghi2 : 1;

          environmentPM.SkyModel = pmSkyModel;

          amSkyModel.Type = skyModel;
          amSkyModel.DHI = dhi1 > 0 ? dhi1 : 1;
          amSkyModel.DNI = dni1 > 0 ? dni1 : 1;
          amSkyModel.GHI = ghi1 > 0 ? ghi1 : 1;
          environmentAM.SkyModel = amSkyModel;

          environmentPM.Time = time2;
          environmentPM.TimeZoneOffset = (int) revitDocument.SiteLocation.TimeZone;
          environmentAM.Time = time1;
          environmentAM.TimeZoneOffset = (int) revitDocument.SiteLocation.TimeZone;
          environmentPM.Type = "Explicit";
          environmentAM.Type = "Explicit";

          environments = new List<RevitRaaS.Environment>();
          environments.Add(environmentPM);
          environments.Add(environmentAM);

          result = true;
        }
      }

      return result;
    }

    /// <summary>
    /// Passes the fixed DateTime in sept21 to GetBestDay, which fills the AM and PM hours by ref.
    /// Their irradiance is used as delivered, with no clamping, and the PM hour's time is stored as
    /// the analysis date. When no day is found a warning is shown and false returned.
    /// </summary>
    private bool CreateEnvironmentsFromClimateData()
    {
      bool result = true;

      //Climate data
      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);

      WeatherDataHour amWeatherData = null;
      WeatherDataHour pmWeatherData = null;
      // Both analyses use September 21
      DateTime sept21 = new DateTime(2010, 9, 21);

      RDALogger.LogMessage("GetBestDay");
      if (climateData.GetBestDay(sept21,
        ref amWeatherData, ref pmWeatherData))
      {
        // Extensible Storage saving the analysis date...
        using (
          var transaction = new Transaction(this.revitDocument,
            Resources.StoreAnalysisDate))
        {
          transaction.Start();
          ExtensibleStorageUtil.SetDaylightingAnalysisDate(revitDocument,
            climateData.GetDateTimeString(pmWeatherData));
          transaction.Commit();
        }

        environmentPM = new RevitRaaS.Environment();
        environmentAM = new RevitRaaS.Environment();

        environmentPM.Location = GetLocation();
        environmentAM.Location = GetLocation();

        RevitRaaS.SkyModel pmSkyModel = new RevitRaaS.SkyModel();
        RevitRaaS.SkyModel amSkyModel = new RevitRaaS.SkyModel();

        string skyModel = Resources.SkyModelPerez;

        pmSkyModel.Type = skyModel;
        pmSkyModel.DHI = pmWeatherData.dhi;
        pmSkyModel.DNI = pmWeatherData.dni;
        pmSkyModel.GHI = pmWeatherData.ghi;

        environmentPM.SkyModel = pmSkyModel;

        amSkyModel.Type = skyModel;
        amSkyModel.DHI = amWeatherData.dhi;
        amSkyModel.DNI = amWeatherData.dni;
        amSkyModel.GHI = amWeatherData.ghi;
        environmentAM.SkyModel = amSkyModel;

        environmentPM.Time = climateData.GetDateTimeString(pmWeatherData);
        environmentPM.TimeZoneOffset = (int) revitDocument.SiteLocation.TimeZone;
        environmentAM.Time = climateData.GetDateTimeString(amWeatherData);
        environmentAM.TimeZoneOffset = (int) revitDocument.SiteLocation.TimeZone;
        environmentPM.Type = "Explicit";
        environmentAM.Type = "Explicit";

        environments = new List<RevitRaaS.Environment>();
        environments.Add(environmentPM);
        environments.Add(environmentAM);
      }
      else
      {
        RDALogger.LogMessage("NoClearDate");
        TaskDialog td = new TaskDialog(Resources.Title);
        td.TitleAutoPrefix = false;
        td.MainInstruction = Resources.NoClearDate;
        td.Show();

        result = false;
      }

      return result;
    }

    /// <summary>
    /// Makes one environment per hour returned by GetDaylightingAutomationHours; DHI and DNI of 0
    /// or less become 1, while GHI is kept as is. Null data shows a warning and returns false; an
    /// exception inside the loop is only logged, leaving a partial list with result true.
    /// </summary>
    private bool CreateSpatialDaylightAutonomyEnvironments()
    {
      bool result = true;
      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);
      IList<ClimateData.WeatherDataHour> data =
        climateData.GetDaylightingAutomationHours();

      try
      {
        //All of the hours of the year

        if (data != null)
        {
          this.environments = new List<RevitRaaS.Environment>();

          foreach (ClimateData.WeatherDataHour d in data)
          {
            RevitRaaS.Environment env = new Environment();
            env.Location = GetLocation();

            RevitRaaS.SkyModel pmSkyModel = new RevitRaaS.SkyModel();

            string skyModel = Resources.SkyModelPerez;

            pmSkyModel.Type = skyModel;
            pmSkyModel.DHI = d.dhi > 0 ? d.dhi : 1;
            pmSkyModel.DNI = d.dni > 0 ? d.dni : 1;
            pmSkyModel.GHI = d.ghi;

            env.SkyModel = pmSkyModel;

            env.Time = climateData.GetDateTimeString(d);
            env.TimeZoneOffset = (int) revitDocument.SiteLocation.TimeZone;
            env.Type = "Explicit";

            this.environments.Add (env);
          }
        }
        else
        {
          RDALogger.LogMessage("ClimateServerBad");
          TaskDialog td = new TaskDialog(Resources.Title);
          td.TitleAutoPrefix = false;
          td.MainInstruction = Resources.ClimateServerBad;
          td.Show();

          result = false;
        }
      }
      catch (Exception ex)
      {
        RDALogger.LogMessage(ex.Message);
      }

      return result;
    }

    /// <summary>
    /// Steps hour by hour from the start hour to the end hour on the chosen date and adds a
    /// clear-sky environment with DHI 1, DNI 1000 and GHI 1000 only for hours whose weather DNI is
    /// above 0. Example: start 9 and end 11 check hours 9, 10 and 11. Always returns true.
    /// </summary>
    private bool CreateSolarAccessEnvironments()
    {
      bool result = true;
      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);

      DateTime startTime = new DateTime(
        User.Default.SolarAccessDate.Year,
        User.Default.SolarAccessDate.Month,
        User.Default.SolarAccessDate.Day,
        User.Default.SolarAccessStartTime.Hour, 0, 0);
      DateTime endTime = new DateTime(User.Default.SolarAccessDate.Year,
        User.Default.SolarAccessDate.Month,
        User.Default.SolarAccessDate.Day,
        User.Default.SolarAccessEndTime.Hour, 0, 0);

      try
      {
        this.environments = new List<RevitRaaS.Environment>();
        while ((startTime.Hour <= endTime.Hour))
        {
          if (climateData.GetDirectNormalIrradiance(startTime) > 0)
          {
            Environment env = new Environment();
            env.Location = GetLocation();

            RevitRaaS.SkyModel pmSkyModel = new RevitRaaS.SkyModel();

            string skyModel = Resources.SkyModelCIEClear;

            pmSkyModel.Type = skyModel;
            pmSkyModel.DHI = 1;
            pmSkyModel.DNI = 1000;
            pmSkyModel.GHI = 1000;

            env.SkyModel = pmSkyModel;

            env.Time = startTime.ToString("yyyy-MM-dd H:mm:ss");
            env.TimeZoneOffset = (int) revitDocument.SiteLocation.TimeZone;
            env.Type = "Explicit";

            environments.Add (env);
          }
          startTime = startTime.AddHours(1);
          // Rolling past midnight ends the loop, so an end hour of 23 stops after that hour
          // instead of starting over at 0.
          if (startTime.Hour == 0)
          {
            break;
          }
        }
      }
      catch (Exception ex)
      {
        RDALogger.LogMessage(ex.Message);
      }
      return result;
    }

    /// <summary>
    /// Clears AllFloors, then for each visible primary-option floor on the levels adds its sensor
    /// grids and one AllFloors entry per grid. Any exception returns false together with the
    /// sensors built so far.
    /// </summary>
    private bool CreateSensorGrids(
      AnalysisJobInfo analysisJobInfo,
      IList<DisplayLevel> levelsToExport, out List<RevitRaaS.Sensor> sensors)
    {
      bool result = true;

      sensors = new List<RevitRaaS.Sensor>();
      try
      {
        var view3d =
          viewManager.GetOrCreateViewForAnalysis(revitDocument, analysisJobInfo);
        string viewName = view3d.ViewName;

        // Clear off the old job data 
        analysisJobInfo.AllFloors.Clear();

        foreach (DisplayLevel levelInfo in levelsToExport)
        {
          ElementId levelId = new ElementId(levelInfo.ID);
          Level level = revitDocument.GetElement(levelId) as Level;

          IList<Floor> floors = dataUtil.GetFloorsAtLevel(level);

          {
            foreach (Floor floor in floors)
            {
              if (CanRenderFloor(floor, view3d))
              {
                IList<RevitRaaS.Sensor> sensorList =
                  this.CreateSensorGridsFromFloor(floor, viewName,
                    analysisJobInfo.JobQuality);
                foreach (RevitRaaS.Sensor s in sensorList)
                {
                  sensors.Add(s);
                  analysisJobInfo.AllFloors.Add(floor.Id);
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        RDALogger.LogMessage(ex.Message);
        result = false;
      }
      return result;
    }


    /// <summary>
    /// Converts site latitude and longitude to decimal degrees and returns them joined by a single
    /// space, latitude first.
    /// </summary>
    private string GetLocation()
    {
      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);

      // revitDocument.SiteLocation.Latitude is in radians.  Convert to decimal degrees
      double lat =
        UnitUtils.ConvertFromInternalUnits(
          revitDocument.SiteLocation.Latitude,
          DisplayUnitType.DUT_DECIMAL_DEGREES);
      double lon =
        UnitUtils.ConvertFromInternalUnits(
          revitDocument.SiteLocation.Longitude,
          DisplayUnitType.DUT_DECIMAL_DEGREES);

      return StringUtil.GetDecimalString(lat) + " " +
        StringUtil.GetDecimalString(lon);
    }

    /// <summary>
    /// Keeps the station name up to its first underscore, or the whole name when it has none.
    /// Returns false only on an exception, such as a null name; an empty name still returns true
    /// and is reported by CreateEnvironments.
    /// </summary>
    private bool GetWeatherStationId(out string weatherStationId)
    {
      bool result = false;

      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);
      weatherStationId = "";
      try
      {
        weatherStationId = this.revitDocument.SiteLocation.WeatherStationName;

        int index = weatherStationId.IndexOf("_");
        if (index >= 0)
        {
          weatherStationId = weatherStationId.Substring(0, index);
        }
        result = true;
      }
      catch
      {
        result = false;
      }
      return result;
    }

    /// <summary>
    /// X, Y and Z, each formatted by GetDecimalString, joined by single spaces.
    /// </summary>
    private string XYZToString(XYZ xyz)
    {
      return StringUtil.GetDecimalString(xyz.X) + " " +
        StringUtil.GetDecimalString(xyz.Y) + " " +
        StringUtil.GetDecimalString(xyz.Z);
    }


    // Check for project each Idle
    private static void idleCheck(object sender, IdlingEventArgs e)
    {
      // Runs on every Idling event; once CheckForResults finds no pending document the handler
      // removes itself, and only another SubscribeToIdling call resumes polling.
      UIApplication uiApp = sender as UIApplication;
      // This is probably not the ideal way to subscribe / unsubscribe...
      if (!CheckForResults(uiApp))
      {
        // There are no changes - no need to spam
        uiApp.Idling -= idleHandler;
      }
    }

    /// <summary>
    /// For each open document with pending status it finds the job info by the stored analysis id,
    /// or the LAR id when none is stored, refreshes reconnected jobs, saves job ids while jobs run,
    /// announces when all jobs have ids and finalizes when none is still running. Returns true if
    /// any document is pending; errors per document are swallowed so the loop continues.
    /// </summary>
    public static bool CheckForResults(UIApplication uiApp)
    {
      bool hasChanges = false;

      DocumentSetIterator dsi = uiApp.Application.Documents.ForwardIterator();
      dsi.Reset();

      while (dsi.MoveNext())
      {
        Document revitDoc = dsi.Current as Document;
        try
        {
          // See if analysis is pending
          AnalysisResultsStatus analysisStatus =
            (AnalysisResultsStatus)
            ExtensibleStorageUtil.GetDaylightingAnalysisStatus(revitDoc);
          if (analysisStatus == AnalysisResultsStatus.pending)
          {
            hasChanges = true;
            string analysisId = ExtensibleStorageUtil.GetAnalysisId(revitDoc);
            if (analysisId == string.Empty)
            {
              analysisId = LARDataAccess.GetLARAnalysisId(revitDoc, true);
            }

            AnalysisJobInfo jobInfo = analysisManager.
              GetAnalysisJobInfo(analysisId);

            if (jobInfo != null)
            {
              if (jobInfo.RDAJobMonitor != null)
              {
                bool allComplete = true;
                bool allJobsUploaded = true;
                bool saved = false;

                int numJobs = jobInfo.RDAJobMonitor.Jobs.Count;
                for (int i = 0; i < numJobs; ++i)
                {
                  RaasJob monitorJob =
                    jobInfo.RDAJobMonitor.Jobs[i] as RaasJob;
                  // Reconnected jobs are polled explicitly on each pass unless canceled.
                  if ((jobInfo.ReconnectedJob) &&
                    (monitorJob.CurrentCompletionState !=
                    JobMonitor.JobBase.CompletionState.Canceled))
                  {
                    monitorJob.UpdateStatus(false, null);
                  }

                  // Any active job will flag that we're not done
                  if ((monitorJob.CurrentCompletionState ==
                    JobMonitor.JobBase.CompletionState.Running) ||
                    (monitorJob.CurrentCompletionState ==
                    JobMonitor.JobBase.CompletionState.NotStarted))
                  {
                    // Only Running and NotStarted keep the analysis open; Downloading, Failed,
                    // Canceled and other states count as finished.
                    allComplete = false;
                  }

                  // Save the job ID in case we lose the connection to
                  // the Revit application (or crash) we can reconnect when the
                  // Revit file is re-opened - saves previous analysis settings...

                  if (monitorJob.Id != string.Empty &&
                    !jobInfo.ReconnectedJob)
                  {
                    // For a fresh job, a job that has an id is saved into the job data at index i;
                    // any job still lacking an id means the upload is not finished.
                    if (jobInfo.SaveJobId(i))
                    {
                      saved = true;
                    }
                  }
                  else if (!jobInfo.ReconnectedJob)
                  {
                    allJobsUploaded = false;
                  }
                }

                // Ids are written to the document only while some job is still active, into the
                // store that matches the analysis type.
                if (saved && !allComplete && !jobInfo.ReconnectedJob)
                {
                  try
                  {
                    using (var transaction = new Transaction(revitDoc,
                      Resources.SaveJobId))
                    {
                      transaction.Start();
                      if (jobInfo.AnalysisType != AnalysisType.SolarAccess)
                      {
                        ExtensibleStorageUtil.SetFloorJobInfo(revitDoc,
                          jobInfo.FloorJobsData);
                      }
                      else
                      {
                        LARDataAccess.SetFloorJobInfo(revitDoc,
                          jobInfo.FloorJobsData, true);
                      }
                      transaction.Commit();
                    }
                  }
                  catch { }
                }

                // For reconnected jobs allJobsUploaded stays true, since the id checks above apply
                // only to fresh jobs.
                if (allJobsUploaded)
                {
                  jobInfo.AllJobsUploaded = true;
                  if (jobInfo.ShowUploadCompleteMsg)
                  {
                    TaskDialog td = new TaskDialog(Resources.Title);
                    td.TitleAutoPrefix = false;
                    td.MainInstruction = Resources.RunningInCloud;
                    td.CommonButtons = TaskDialogCommonButtons.Ok;
                    td.Show();
                    // Cleared so the running-in-cloud message appears only once.
                    jobInfo.ShowUploadCompleteMsg = false;
                  }
                }

                if (allComplete)
                {
                  // DoJobsComplete writes a status other than pending on most paths, so a later
                  // pass normally skips this document.
                  DoJobsComplete(revitDoc, jobInfo, false);
                }
              }
            }
            else if (revitDoc.Equals(uiApp.ActiveUIDocument.Document))
            {
              // jobInfo == null   Perhaps it was lost. 
              // Can we reconnect to orphaned jobs?
              if (!CheckJobStatusDisconnectedJobs(uiApp, out jobInfo))
              {
                TaskDialog td = new TaskDialog(Resources.Title);
                td.TitleAutoPrefix = false;
                td.MainInstruction = Resources.UnableToReconnect;
                td.CommonButtons = TaskDialogCommonButtons.Ok;
                td.Show();
                using (
                  var t = new Transaction(revitDoc,
                    Resources.ResetRDAStatus))
                {
                  t.Start();
                  if (jobInfo != null)
                  {
                    ExtensibleStorageUtil.SetDaylightingAnalysisStatus(revitDoc,
                      (int) jobInfo.PreviousStatus);
                  }
                  else
                  {
                    ExtensibleStorageUtil.SetDaylightingAnalysisStatus(revitDoc,
                      (int) AnalysisResultsStatus.preAnalysis);
                  }
                  t.Commit();
                }
              }
            }
          }

          else if (analysisStatus == AnalysisResultsStatus.completeAndCanceled)
          {
            // This branch never sets hasChanges, so on its own it does not keep the idle handler
            // attached.
            AnalysisJobInfo jobInfo = analysisManager.
              GetOrAddAnalysisJobInfo(
              ExtensibleStorageUtil.GetAnalysisId(
              uiApp.ActiveUIDocument.Document));
            if (jobInfo.FloorJobsData == null &&
              !CheckJobStatusDisconnectedJobs(uiApp, out jobInfo))
            {
              using (var transaction = new Transaction(revitDoc,
                Resources.ResetRDAStatus))
              {
                // The transaction starts only when a job info exists; otherwise the using block
                // disposes it unstarted.
                if (jobInfo != null)
                {
                  transaction.Start();
                  ExtensibleStorageUtil.SetDaylightingAnalysisStatus(revitDoc,
                    (int) jobInfo.PreviousStatus);
                  transaction.Commit();
                }
              }
            }
          }
        }
        catch (Exception)
        {
        }
      }
      return hasChanges;
    }



    /// <summary>
    /// Tallies finished jobs through FinalizeAnalysis, then, when at least one job did not error,
    /// prices the counted points and asks the user to accept. Returns true only when a paid debit
    /// succeeds; with unpaid set, an all-failed result is left untouched.
    /// </summary>
    public static bool DoJobsComplete(Autodesk.Revit.DB.Document doc,
      AnalysisJobInfo jobInfo, bool unpaid)
    {
      bool doneAnalysis = false;

      int numJobs = jobInfo.RDAJobMonitor.Jobs.Count;
      string error;
      int completeJobs;
      int canceledJobs;
      int errors;
      string saveAccountId;
      int balance;
      int availableCredits;
      int charge;
      int totalPoints;
      FinalizeAnalysis(doc, jobInfo, out completeJobs,out error, out errors, out canceledJobs, out totalPoints);

      // Did at least one job come back without error?
      if (errors < numJobs)
      {
        {
          string user = raas.GetUserId();
          MeteringClient.GetJobPriceAndAvailableCredits(user,
            jobInfo.JobQuality,totalPoints, out balance,
            out availableCredits, out charge, out saveAccountId);
          // A negative balance is passed on as the available credits, which
          // DisplayAnalysisCompleteMessage shows as unlimited and treats as chargeable.
          if (balance < 0)
          {
            availableCredits = balance;
          }
          AnalysisCompleteResponse response =
            DisplayAnalysisCompleteMessage(doc.Title, error, errors,
             completeJobs, numJobs, charge, availableCredits);

          switch (response)
          {
            // DebitAccount is still called with the quoted figures but its result is ignored, and
            // the results are promoted to ready.
            case AnalysisCompleteResponse.freeAnalsis:

              // Successful, but no charge..
              MeteringClient.DebitAccount(user,
                jobInfo.JobQuality, totalPoints, ref balance, ref charge);
              using (Transaction t = new Transaction(doc))
              {
                t.Start(Resources.SaveAnalysisStatus);
                SaveAndSetReady(jobInfo.AnalysisType, jobInfo.JobQuality, doc);
                t.Commit();
              }
              break;

            // Declining stores completeAndCanceled; a failure there is swallowed and the status
            // stays pending.
            case AnalysisCompleteResponse.cancelAnalysis:

              using (
                var t = new Transaction(doc,
                  Resources.ResetRDAStatus))
              {
                try
                {
                  t.Start();
                  ExtensibleStorageUtil.SetDaylightingAnalysisStatus(doc,
                    (int) AnalysisResultsStatus.completeAndCanceled);
                  t.Commit();
                }
                catch (Exception)
                {
                }
              }
              break;

            case AnalysisCompleteResponse.payForAnalysis:


              // Successful and charging for it..
              doneAnalysis = MeteringClient.DebitAccount(user,
                jobInfo.JobQuality, totalPoints, ref balance, ref charge);

              using (Transaction t = new Transaction(doc))
              {
                t.Start(Resources.SaveAnalysisStatus);
                if (doneAnalysis)
                {
                  SaveAndSetReady(jobInfo.AnalysisType, jobInfo.JobQuality, doc);
                  TaskDialog td = new TaskDialog(Resources.Title);
                  td.TitleAutoPrefix = false;
                  td.MainInstruction = Resources.CompleteAndPaid;
                  td.CommonButtons = TaskDialogCommonButtons.Ok;
                  td.Show();
                }
                else
                {
                  ExtensibleStorageUtil.SetDaylightingAnalysisStatus(doc,
                    (int) AnalysisResultsStatus.completeAndCanceled);
                  TaskDialog td = new TaskDialog(Resources.Title);
                  td.TitleAutoPrefix = false;
                  td.MainInstruction = Resources.UnableToPay;
                  td.CommonButtons = TaskDialogCommonButtons.Ok;
                  td.Show();
                }
                t.Commit();
              }

              break;

            case AnalysisCompleteResponse.unpaidAnalysis:
              // Successful but not charging for it
              using (Transaction t = new Transaction(doc))
              {
                t.Start(Resources.SaveAnalysisStatus);
                // Results are not promoted: the status becomes completeAndCanceled.
                ExtensibleStorageUtil.SetDaylightingAnalysisStatus(doc,
                  (int)AnalysisResultsStatus.completeAndCanceled);
                t.Commit();
              }
              break;
          }
        }
      }


      else if (!unpaid )
      {
        // Failed one or more jobs...
        DisplayAnalysisFailedMessage(doc.Title, error, errors, numJobs);
        // Reached when every job errored, or when there are no jobs at all, since errors is then
        // not below numJobs.
        using (var t = new Transaction(doc, Resources.ResetRDAStatus))
        {
          try
          {
            t.Start();
            ExtensibleStorageUtil.SetDaylightingAnalysisStatus(doc,
              (int) jobInfo.PreviousStatus);
            t.Commit();
          }
          catch (Exception)
          {
          }
        }
      }

      return doneAnalysis;
    }



    /// <summary>
    /// Marks the results ready, promotes the pending settings to final in the store matching the
    /// type, and calls SetResultsInvalid with 1; it opens no transaction, so callers wrap it in
    /// one. SpatialDaylightAutonomy promotes nothing.
    /// </summary>
    private static void SaveAndSetReady(AnalysisType analysisType,
      AnalysisQuality quality, Document doc)
    {
      ExtensibleStorageUtil.SetDaylightingAnalysisStatus(doc,
        (int)AnalysisResultsStatus.completeAndReady);
      switch (analysisType)
      {
        case AnalysisType.none:
        case AnalysisType.Daylighting:
        case AnalysisType.LEED:
          ExtensibleStorageUtil.StorePendingAnalysisSettingsInFinal(doc);
          break;
        case AnalysisType.SolarAccess:
          ExtensibleStorageUtil.SetAnalysisType(doc, analysisType.ToString());
          ExtensibleStorageUtil.SetQualityFlag(doc, quality.ToString());

          LARDataAccess.StorePendingAnalysisSettingsInFinal(doc);
          break;
        default:
          break;
      }

      ExtensibleStorageUtil.SetResultsInvalid(doc, 1);
    }

    /// <summary>
    /// error holds only the last failed job's message from FinalizeAnalysis; more than 200 jobs
    /// adds an extra warning line.
    /// </summary>
    private static void DisplayAnalysisFailedMessage(string docTitle,
      string error, int errors, int numJobs)
    {
      StringBuilder msg = new StringBuilder();
      msg.AppendLine(string.Format(Resources.AnalysisFailedMessage, docTitle));
      msg.AppendLine();
      msg.AppendLine(Resources.PreviousResultsMayBeAvailable);
      msg.AppendLine();
      var errString = string.Format(Resources.WarnJobsFailed, errors,
        numJobs);
      msg.AppendLine();
      msg.AppendLine(errString);
      msg.AppendLine();
      msg.AppendLine(error);
      if (numJobs > 200)
      {
        msg.AppendLine();
        msg.AppendLine(Resources.WarnTooManyJobs);
      }

      TaskDialog _td = new TaskDialog(Resources.Title)
      {
        MainInstruction = msg.ToString(),
        TitleAutoPrefix = false,
        CommonButtons = TaskDialogCommonButtons.Ok
      };
      _td.Show();
    }

    private static AnalysisCompleteResponse DisplayAnalysisCompleteMessage(
      string docTitle, string error,
      int errors, int completeJobs, int numJobs, int cost, int available)
    {
      AnalysisCompleteResponse response =
        AnalysisCompleteResponse.freeAnalsis;

      bool charge = false;
      // charge needs cost strictly below available, or available negative. Example: cost 40 with
      // 40 available is not chargeable and shows the too-few-credits text, so the first link then
      // means unpaidAnalysis.
      if (cost < available || available < 0)
      {
        charge = true;
      }

      StringBuilder msg = new StringBuilder();
      msg.AppendLine(string.Format(Resources.AnalysisCompleteMessage, docTitle));
      msg.AppendLine();
      msg.AppendLine(string.Format(Resources.AnalysisGridsSuccessful,
        completeJobs, numJobs));
      msg.AppendLine();
      if (errors > 0)
      {
        if (errors < numJobs)
        {
          msg.AppendLine(Resources.OnlySuccessfulJobs);
          msg.AppendLine();
        }
        msg.AppendLine(error);
        if (numJobs > 200)
        {
          msg.AppendLine();
          msg.AppendLine(Resources.WarnTooManyJobs);
        }
      }

      TaskDialog td = new TaskDialog(Resources.Title);
      td.TitleAutoPrefix = false;
      td.AllowCancellation = false;
      msg.AppendLine();
      msg.AppendLine(string.Format(Resources.RequiredCredits, cost));
      if (available >= 0)
      {
        msg.AppendLine(string.Format(Resources.AvailableCredits, available));
      }
      else
      {
        msg.AppendLine(string.Format(Resources.AvailableCredits, Resources.Unlimited));
      }
      msg.AppendLine();
      if (cost == 0)
      {
        msg.AppendLine(Resources.CompleteNoCharge);
        td.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Resources.Accept);
        td.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Resources.Decline);
      }
      else if (charge)
      {
        msg.AppendLine(Resources.CompleteAndCharge);
        td.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Resources.Accept, Resources.ChargeMe);
        td.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Resources.Decline, Resources.DoNotCharge);
      }
      else
      {
        msg.AppendLine(Resources.TooFewCredits);
        td.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Resources.Close, Resources.PayLater);
        td.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Resources.Decline, Resources.DoNotCharge);
      }

      td.MainInstruction = msg.ToString();

      var tResult = td.Show();

      // The second link always maps to cancelAnalysis; since cancellation is disabled, any other
      // result keeps the default freeAnalsis.
      if (tResult == TaskDialogResult.CommandLink1)
      {
        if (cost == 0)
        {
          response = AnalysisCompleteResponse.freeAnalsis;
        }
        else if (charge)
        {
          response = AnalysisCompleteResponse.payForAnalysis;
        }
        else
        {
          response = AnalysisCompleteResponse.unpaidAnalysis;
        }
      }
      else if (tResult == TaskDialogResult.CommandLink2) //No...
      {
        response = AnalysisCompleteResponse.cancelAnalysis;
      }

      return response;
    }

    /// <summary>
    /// Walks the jobs in order, with FloorJobsData aligned by index, then saves remote image paths
    /// and job data in one transaction. Any exception is swallowed, so the out counts keep whatever
    /// was reached.
    /// </summary>
    private static void FinalizeAnalysis(Document doc, AnalysisJobInfo
      jobInfo,
      out int completeJobs, out string error, out int errors, out int
        canceledJobs,
      out int totalPoints)
    {
      errors = 0;
      canceledJobs = completeJobs = 0;
      error = string.Empty;
      IList<ElementId> floorIdAlreadyAnalyzed = new List<ElementId>();
      totalPoints = 0;
      if (viewManager == null)
      {
        viewManager = new AnalysisViewManager();
      }

      // The return value is not used; the analysis view is fetched or created before results are
      // saved.
      viewManager.GetOrCreateViewForAnalysis(doc, jobInfo);

      try
      {
        int numJobs = jobInfo.RDAJobMonitor.Jobs.Count;
        for (int i = 0; i < numJobs; ++i)
        {
          RaasJob monitorJob =
            jobInfo.RDAJobMonitor.Jobs[i] as RaasJob;

          if (monitorJob.CurrentCompletionState ==
            JobMonitor.JobBase.CompletionState.Succeeded_2)
          {
            RDAJobInfo jobData = jobInfo.FloorJobsData[i];

            // The first succeeded job of a floor whose jobs all completed counts once and adds the
            // floor's points once; later succeeded jobs on that floor only add to completeJobs.
            // Example: a floor cut into 3 boxes, all succeeded, gives completeJobs 3 and its
            // points once.
            if (!floorIdAlreadyAnalyzed.Contains(jobData.FloorId))
            {
              if (jobInfo.DidAllJobsForFloorComplete(jobData.FloorId))
              {
                completeJobs++;
                // Remember the floor so its points are only counted once
                floorIdAlreadyAnalyzed.Add(jobData.FloorId);
                // Assume that all succeeded as the same number of points... 
                Floor floor = doc.GetElement(jobData.FloorId) as Floor;
                totalPoints += GetChargePointsForFloor(floor, jobInfo.JobQuality);
              }
              else
              {
                // Some jobs failed so don't show results
                errors++;
                // A floor with any unfinished job is not remembered, so each further succeeded job
                // on it is checked again.
                jobInfo.MarkAllJobsForFloorError(jobData.FloorId);
              }
            }
            else
            {
              completeJobs++;
            }
          }
          else if (monitorJob.CurrentCompletionState ==
            JobMonitor.JobBase.CompletionState.Failed)
          {
            // Each failure overwrites error, so only the last failed job's message survives.
            error = monitorJob.Message;
            errors++;
          }
          else if (monitorJob.CurrentCompletionState ==
            JobMonitor.JobBase.CompletionState.
            Canceled)
          {
            canceledJobs++;
          }
        }
        using (var t = new Transaction(doc, Resources.StoreDaylightingResultRefs))
        {
          t.Start();
          
          jobInfo.SaveRemoteImagePaths();
          if (jobInfo.AnalysisType != AnalysisType.SolarAccess)
          {
            ExtensibleStorageUtil.SetFloorJobInfo(doc, jobInfo.FloorJobsData);
          }
          else
          {
            LARDataAccess.SetFloorJobInfo(doc, jobInfo.FloorJobsData, true);
          }
          t.Commit();
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Adds the cached handler to Idling; returns false only if building or adding it throws.
    /// </summary>
    public static bool SubscribeToIdling(UIApplication uiApp)
    {
      bool result = true;

      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);
      try
      {
        if (idleHandler == null)
        {
          idleHandler = new EventHandler<IdlingEventArgs>(idleCheck);
        }
        uiApp.Idling += idleHandler;
      }
      catch
      {
        RDALogger.LogMessage(
          "Exception in " + MethodBase.GetCurrentMethod().Name);
        result = false;
      }

      return result;
    }
    /// <summary>
    /// Joins the file name without extension and the gbXML document id with an underscore, so the
    /// same model file yields the same id in a later session; CheckJobStatusDisconnectedJobs
    /// compares this against the stored id.
    /// </summary>
    private static string CreateUniqueModelString(Document document)
    {
      RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);
      // Document.GetHashCode does not change across sessions so we can't use the
      // Document.UID - use GBXML hash
      var guid = ExportUtils.GetGBXMLDocumentId(document);

      string filename = Path.GetFileNameWithoutExtension(document.PathName);

      return string.Format("{0}_{1}", filename, guid);
    }

    /// <summary>
    /// Builds hour, minute and second parts from singular or plural resources; minutes appear when
    /// minutes or hours are nonzero, seconds always. Example: 1 hour 0 minutes 5 seconds uses the
    /// singular hour and the plural forms for 0 minutes and 5 seconds. Days are not shown.
    /// </summary>
    private string FormatTimeSpan(TimeSpan span)
    {
      string result = string.Empty;
      string hours = string.Empty;
      string minutes = string.Empty;
      string seconds = string.Empty;

      if (span.Hours > 0)
      {
        if (span.Hours == 1)
        {
          hours = string.Format(Resources.TimeInHour, span.Hours);
        }
        else
        {
          hours = string.Format(Resources.TimeInHours, span.Hours);
        }

        result += hours + " ";
      }

      if (span.Minutes > 0 || span.Hours > 0)
      {
        if (span.Minutes == 1)
        {
          minutes = string.Format(Resources.TimeInMinute, span.Minutes);
        }
        else
        {
          minutes = string.Format(Resources.TimeInMinutes, span.Minutes);
        }
        result += minutes + " ";
      }

      if (span.Seconds == 1)
      {
        seconds = string.Format(Resources.TimeInSecond, span.Seconds);
      }
      else
      {
        seconds = string.Format(Resources.TimeInSeconds, span.Seconds);
      }
      result += seconds;

      return result;
    }

    /// <summary>
    /// Rebuilds a job info for the active document after the session lost it, but only when the
    /// recomputed id matches the stored one, that job info is not already reconnected and login
    /// succeeds. jobInfo may be set even when false is returned, and callers use it to restore the
    /// status.
    /// </summary>
    private static bool CheckJobStatusDisconnectedJobs(UIApplication uiApp,
      out AnalysisJobInfo jobInfo)
    {
      bool result = false;

      Document doc = uiApp.ActiveUIDocument.Document;
      jobInfo = null;
      try
      {
        string analysisId = CreateUniqueModelString(doc);
        if (analysisId.CompareTo(ExtensibleStorageUtil.GetAnalysisId(doc)) == 0)
        {
          jobInfo = analysisManager.
            GetOrAddAnalysisJobInfo(analysisId);
          if (!jobInfo.ReconnectedJob)
          {
            if (LoginToCloud(uiApp))
            {
              jobInfo.AnalysisType = ExtensibleStorageUtil.GetPendingAnalysisType(doc);

              // now get jobids
              IList<RDAJobInfo> floorJobData = null;
              if (jobInfo.AnalysisType != AnalysisType.SolarAccess)
              {
                floorJobData = ExtensibleStorageUtil.
                  GetFloorJobInfo(uiApp.ActiveUIDocument.Document);
              }
              else
              {
                floorJobData = LARDataAccess.
                  GetFloorJobInfo(uiApp.ActiveUIDocument.Document, true);
              }
              // PreviousStatus becomes complete when results of this type already exist, otherwise
              // preAnalysis, so a later failure falls back correctly.
              if (floorJobData.Count > 0)
              {
                var results = new ThresholdResults.DaylightingResults(doc);
                if (results.DoResultsExist(jobInfo.AnalysisType))
                {
                  jobInfo.PreviousStatus = AnalysisResultsStatus.complete;
                }
                else
                {
                  jobInfo.PreviousStatus = AnalysisResultsStatus.preAnalysis;
                }
                jobInfo.ReconnectedJob = true;
                jobInfo.FloorJobsData = floorJobData;
                jobInfo.JobQuality =
                  ExtensibleStorageUtil.GetPendingQualityFlag(doc);
                if (jobInfo.AllFloors == null)
                {
                  jobInfo.AllFloors =
                    new List<ElementId>();
                }
                else
                {
                  jobInfo.AllFloors.Clear();
                }
                foreach (RDAJobInfo item in jobInfo.FloorJobsData)
                {
                  jobInfo.AllFloors.Add(item.FloorId);
                }
              }
              // reconect to each job
              foreach (RDAJobInfo jobData in floorJobData)
              {
                if (jobData.JobId != string.Empty)
                {
                  // Only entries with a job id are reconnected; each status is taken from the
                  // reconnect call.
                  jobData.Status = (JobStatus)(raas.ReconnectToJob(jobData.JobId,
                  jobInfo.RDAJobMonitor));
                }

              }
              // True only when the monitor now holds one job per stored entry. Example: 4 entries
              // with 3 reconnected give false.
              if (floorJobData.Count == jobInfo.RDAJobMonitor.Jobs.Count)
              {
                // We got incomplete renderings - so get results later..
                result = true;
                jobInfo.ShowUploadCompleteMsg = false;
              }
            }
          }
        }
      }
      catch
      { }
      return result;
    }
  }
}
