/*
 * Runs a queued solar analysis from Revit's API context. It reads the parameters stored for the
 * Analyze task and hands the single AnalysisPackage to the analysis manager.
 */
using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    public class ExternalEventAnalyze : IExternalEventHandler
    {
        public string GetName()
        {
            return "SolarRadiation_Analyze";
        }

        public void Execute(UIApplication app)
        {
            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();

            object[] parameters = model.ExternalEventMgr.GetParameters(ExternalEventTaskType.Analyze);

            // Exactly one parameter, an AnalysisPackage, is expected; anything else is ignored
            // without a message.
            if ((null == parameters) || (1 != parameters.Length))
            {
                return;
            }

            AnalysisPackage package = parameters[0] as AnalysisPackage;
            if (null == package)
            {
                return;
            }

            model.AnalysisMgr.DoAnalyze(package);
        }
    }
}
