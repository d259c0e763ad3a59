using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    /// <summary>
    /// Hide Dialog
    /// </summary>
    public class ExternalEventHideDialog : IExternalEventHandler
    {
        /// <summary>
        /// Name
        /// </summary>
        /// <returns>Name</returns>
        public string GetName()
        {
            return "SolarRadiation_HideDialog";
        }

        /// <summary>
        /// Implementation function
        /// </summary>
        /// <param name="app">revit app</param>
        public void Execute(UIApplication app)
        {
            // Runs inside a Revit API context so the dialog can be hidden while Revit is handling
            // it.
            Form_Insolation.GetInstance().HideDialog();
        }
    }
}
