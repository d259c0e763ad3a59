/*
 * Registers the add-in with the host application. On startup it adds a panel with two command
 * buttons to the Analyze tab and subscribes to the document-closing event, which it unsubscribes
 * on shutdown. Startup fails only if reading the add-in id or subscribing throws; a ribbon failure
 * shows up only in InitRibbonPanel's return value, which startup ignores. When a document closes,
 * its stored analysis status and id are read. A pending analysis that this session tracks then
 * either gets a warning, with the choice to keep the document open, or has its jobs cancelled
 * through LightAnalysis.
 */
using System;
using System.Reflection;
using System.Windows.Media.Imaging;
using System.IO;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace LightThresholds
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    [Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData)]

    class AppInterface: Autodesk.Revit.UI.IExternalApplication
    {
        private AddInId thisAppId;

        public Result OnStartup(UIControlledApplication application)
        {
            try
            {
                thisAppId = application.ActiveAddInId;
                InitRibbonPanel(application);
                // The handler runs for every document that closes, not just those with an
                // analysis; CheckAnalysisRunning filters them.
                application.ControlledApplication.DocumentClosing += new EventHandler<DocumentClosingEventArgs>(CheckAnalysisRunning);
            }
            catch (Exception)
            {
                return Result.Failed;
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Shutdown revit application.  We need to remove event handlers here.
        /// </summary>
        public Result OnShutdown(UIControlledApplication application)
        {
            // A new delegate for the same instance method compares equal to the one added at
            // startup, so this removes that subscription.
            application.ControlledApplication.DocumentClosing -= new EventHandler<DocumentClosingEventArgs>(CheckAnalysisRunning);
            return Result.Succeeded;
        }

        /// <summary>
        /// Returns false if any step throws; a button added before the failure stays on the panel.
        /// </summary>
        public bool InitRibbonPanel(UIControlledApplication application)
        {
            bool Result = true;
            try
            {
                //Create ribbon panel
                RibbonPanel LightAnalysisPanel =
                    application.CreateRibbonPanel(Tab.Analyze, Resources.LightAnalysis);
                // Location of this add-in's assembly. Each button points its command class at it
                // and loads its icon from the assembly's directory.
                string ExecutingAssemblyPath = this.GetType().Assembly.Location;

                //Create button and add to panel.
                PushButtonData dataRunLightAnalysis =
                    CreateButtonData(Resources.RunAnalysisButtonText, Resources.RunAnalysisButtonTooltip, ExecutingAssemblyPath,
                    "LightThresholds.LightAnalysisCommand", "\\RunAnalysis.ico");
                // Attaches contextual help so the user can open a help page from the button.
                var runLightHelpData = new ContextualHelp(ContextualHelpType.Url, @"http://help.autodesk.com/view/BUILDING_PERFORMANCE_ANALYSIS/ENU/?guid=GUID-5AE6A81D-B170-47A5-8BF8-190235F25287");
                dataRunLightAnalysis.SetContextualHelp(runLightHelpData);
                LightAnalysisPanel.AddItem(dataRunLightAnalysis);

                //Create button and add to panel.
                PushButtonData dataGenLightResults =
                    CreateButtonData(Resources.GenerateResultsButtonText, Resources.GenerateResultsToolTip, ExecutingAssemblyPath,
                    "LightThresholds.LightResults", "\\GenerateResults.ico");
                var genLightResultHelpData = new ContextualHelp(ContextualHelpType.Url, @"http://help.autodesk.com/view/BUILDING_PERFORMANCE_ANALYSIS/ENU/?guid=GUID-CBBA161F-7473-42CF-874D-3A2647C40833");
                dataGenLightResults.SetContextualHelp(genLightResultHelpData);
                LightAnalysisPanel.AddItem(dataGenLightResults);
            }
            catch (Exception)
            {
                Result = false;
            }

            return Result;
        }

        /// <summary>
        /// The button text is used as both the internal name and the display text, so two buttons
        /// with the same text would share a name. iconName is appended directly to the directory
        /// path, so it must begin with a separator. For example, a directory C:\Addins and
        /// \RunAnalysis.ico give C:\Addins\RunAnalysis.ico.
        /// </summary>
        private PushButtonData CreateButtonData(string buttonText, string toolTip, string appPath,
            string className, string iconName)
        {
            string FullAssemblyPath = Path.GetDirectoryName(appPath);

            PushButtonData Result = new PushButtonData(buttonText, buttonText, appPath, className);
            BitmapImage img;
            img = new BitmapImage(new Uri(FullAssemblyPath + iconName));

            // The same bitmap serves as both the small and the large image.
            Result.Image = img;
            Result.LargeImage = img;
            Result.ToolTip = toolTip;

            return Result;
        } //End CreateButtonData

        /// <summary>
        /// Only warns when the stored status is pending and this session holds job info for the
        /// stored id. A document reopened in another session has no entry, so it closes without a
        /// warning.
        /// </summary>
        private void CheckAnalysisRunning(object sender, DocumentClosingEventArgs args)
        {
            // The status is read from the document being closed; only a pending status is acted
            // on.
            if (((ThresholdResults.AnalysisResultsStatus)ThresholdResults.ExtensibleStorageUtil.GetDaylightingAnalysisStatus(args.Document) == ThresholdResults.AnalysisResultsStatus.pending))
            {
                string JobId = ThresholdResults.ExtensibleStorageUtil.GetAnalysisId(args.Document);
                // The stored analysis id is the key looked up in the session's AnalysisManager;
                // this lookup never creates an entry.
                AnalysisJobInfo jobInfo = LightAnalysis.AnalysisMgr.GetAnalysisJobInfo(JobId);
                if (jobInfo != null)
                {
                    // While some jobs are not yet uploaded, closing ends the analysis unless the
                    // user keeps the document open.
                    if (!jobInfo.AllJobsUploaded)
                    {
                        //warn user that analysis is going to be canceled
                        if (args.Cancellable)
                        {

                            TaskDialog msg = new TaskDialog(Resources.Title) { TitleAutoPrefix = false };
                            msg.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Resources.WarnOnClosingButton1);
                            msg.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Resources.WarnOnClosingButton2);
                            msg.MainInstruction = string.Format(Resources.WarnOnClosing, args.Document.Title);
                            // The first command link cancels the close. Choosing the second link
                            // or dismissing the dialog lets the document close and cancels its
                            // jobs.
                            TaskDialogResult res = msg.Show();
                            if (res == TaskDialogResult.CommandLink1)
                            {
                                args.Cancel();
                            }
                            else
                            {
                                LightAnalysis.DoCancelJobs(jobInfo);
                            }
                        }
                        else
                        {
                            // When the close cannot be cancelled, the user is only informed and
                            // the jobs are cancelled.
                            TaskDialog msgNotCancel = new TaskDialog(Resources.Title) { TitleAutoPrefix = false, MainInstruction = Resources.MessageOnClosing, CommonButtons = TaskDialogCommonButtons.Ok };
                            msgNotCancel.Show();
                            LightAnalysis.DoCancelJobs(jobInfo);
                        }
                    }
                    else
                    {
                        // Once all jobs are uploaded, the document closes without cancelling them,
                        // and this dialog only informs the user.
                        TaskDialog msgNotCancel = new TaskDialog(Resources.Title) { TitleAutoPrefix = false, MainInstruction = Resources.MessageOnClosing2 };
                        msgNotCancel.Show();
                    }
                }
            }
        }
    }
}
