/*
 * Lets Revit run the dialog's check for saving an image to the project in API context; no
 * parameters are read, and nothing happens without a Form_Insolation instance.
 */
using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    public class ExternalEventCheckToSaveImageToProject : IExternalEventHandler
    {
        public string GetName()
        {
            return "SolarRadiation_CheckToSaveImageToProject";
        }

        public void Execute(UIApplication app)
        {
            Form_Insolation dlg = Singleton<Form_Insolation>.GetInstance();
            if (null == dlg)
            {
                return;
            }

            dlg.CheckToSaveImageToProject();
        }
    }
}
