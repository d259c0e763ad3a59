/*
 * Lets Revit clear analysis results for what was passed when the ResetSpatialFieldManager task was
 * raised. The stored parameters go straight to ExternalEventHelpers.ResetAnalysisResults without
 * checks here.
 */
using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    public class ExternalEventResetSpatialFieldManager : IExternalEventHandler
    {
        public string GetName()
        {
            return "SolarRadiation_ResetSpatialFieldManager";
        }

        public void Execute(UIApplication app)
        {
            ExternalEventHelpers.ResetAnalysisResults
                (
                Singleton<InsolationAnalysisModel>.GetInstance().ExternalEventMgr.GetParameters(ExternalEventTaskType.ResetSpatialFieldManager)
                );
        }
    }
}
