using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    /// <summary>
    /// User Setting Changed
    /// </summary>
    public class ExternalEventUserSettingChanged : IExternalEventHandler
    {
        /// <summary>
        /// Name
        /// </summary>
        /// <returns>Name</returns>
        public string GetName()
        {
            return "SolarRadiation_UserSettingChanged";
        }

        /// <summary>
        /// Implementation function
        /// </summary>
        /// <param name="app">revit app</param>
        public void Execute(UIApplication app)
        {
            // Passes the event on to the dialog so its settings handling runs inside a Revit API
            // context.
            Form_Insolation.GetInstance().UserSettingChanged();
        }
    }
}
