/*
 * Lets Revit run the dialog's check-and-invoke-analysis step in API context. It reads no
 * parameters and does nothing while no Form_Insolation instance exists.
 */
using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    public class ExternalEventCheckAndInvokeAnalysis : IExternalEventHandler
    {
        public string GetName()
        {
            return "SolarRadiation_CheckAndInvokeAnalysis";
        }

        public void Execute(UIApplication app)
        {
            Form_Insolation dlg = Singleton<Form_Insolation>.GetInstance();

            if (null == dlg)
            {
                return;
            }

            dlg.CheckAndInvokeAnalysis();
        }
    }
}
