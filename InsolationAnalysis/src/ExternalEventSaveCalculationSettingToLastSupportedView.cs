/*
 * Queued step that asks the model to save the calculation setting to the last view that supported
 * insolation analysis.
 */
using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    public class ExternalEventSaveCalculationSettingToLastSupportedView : IExternalEventHandler
    {
        public string GetName()
        {
            return "SolarRadiation_SaveCalculationSettingToLastSupportedView";
        }

        public void Execute(UIApplication app)
        {
            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();

            object[] parameters = model.ExternalEventMgr.GetParameters(ExternalEventTaskType.SaveCalculationSettingToLastSupportedView);
            if ((null == model) || (null == parameters) || (1 != parameters.Length))
            {
                return;
            }

            // One bool parameter is expected; it is passed on to tell the model whether analysis
            // results are being updated.
            bool isUpdatingAnalysisResults = (bool)parameters[0];
            model.SaveCalculationSettingToLastInsolationSupportedView(isUpdatingAnalysisResults);
        }
    }
}
