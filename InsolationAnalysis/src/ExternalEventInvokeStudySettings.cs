using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    /// <summary>
    /// Invoke Study Settings
    /// </summary>
    public class ExternalEventInvokeStudySettings : IExternalEventHandler
    {
        /// <summary>
        /// Name
        /// </summary>
        /// <returns>Name</returns>
        public string GetName()
        {
            return "SolarRadiation_InvokeStudySettings";
        }

        /// <summary>
        /// Implementation function
        /// </summary>
        /// <param name="app">revit app</param>
        public void Execute(UIApplication app)
        {
            // Opens the study settings from the dialog inside a Revit API context.
            Form_Insolation.GetInstance().InvokeStudySettings();
        }
    }
}
