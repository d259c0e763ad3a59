using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ThresholdResults;

namespace LightThresholds
{
    /// <summary>
    /// The Generate Results button. For a document whose analysis is complete and ready, it reads
    /// each floor's stored result into the room parameters and the schedule that the analysis set
    /// up, and marks those results processed. An analysis still pending is followed again from the
    /// idle event (as after a restart); anything else has no finished analysis to show.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class LightResults : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Document doc = commandData.Application.ActiveUIDocument.Document;
            var status = (AnalysisResultsStatus)ExtensibleStorageUtil.GetDaylightingAnalysisStatus(doc);
            if (status == AnalysisResultsStatus.pending)
            {
                LightAnalysis.SubscribeToIdling(commandData.Application);
            }
            if (status != AnalysisResultsStatus.completeAndReady)
            {
                new TaskDialog(Resources.Title) { TitleAutoPrefix = false, MainInstruction = Resources.NoFinishedAnalysis }.Show();
                return Result.Cancelled;
            }

            AnalysisType type = ExtensibleStorageUtil.GetPendingAnalysisType(doc);
            var jobs = type == AnalysisType.SolarAccess ? LARDataAccess.GetFloorJobInfo(doc, true) : ExtensibleStorageUtil.GetFloorJobInfo(doc);
            int floors;
            using (var t = new Transaction(doc, Resources.GenerateResults))
            {
                t.Start();
                floors = new DaylightingResults(doc).FillRoomResults(jobs, type);
                if (type == AnalysisType.SolarAccess)
                {
                    LARDataAccess.SetFloorJobInfo(doc, jobs, true);
                    new SolarAccessScheduleUtil(doc, User.Default.MinimumSolarAccessHours).GetOrCreateSchedule();
                }
                else
                {
                    ExtensibleStorageUtil.SetFloorJobInfo(doc, jobs);
                    new DaylightingScheduleUtil(doc).GetOrCreateDaylightingRoomSchedule();
                }
                ExtensibleStorageUtil.SetDaylightingAnalysisStatus(doc, (int)AnalysisResultsStatus.complete);
                ExtensibleStorageUtil.SetResultsInvalid(doc, 0);
                t.Commit();
            }
            new TaskDialog(Resources.Title) { TitleAutoPrefix = false, MainInstruction = string.Format(Resources.ResultsGenerated, floors) }.Show();
            return Result.Succeeded;
        }
    }
}
