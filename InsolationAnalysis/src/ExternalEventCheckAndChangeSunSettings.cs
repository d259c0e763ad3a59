using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    /// <summary>
    /// Check And Change Sun Settings
    /// </summary>
    public class ExternalEventCheckAndChangeSunSettings : IExternalEventHandler
    {
        /// <summary>
        /// Name
        /// </summary>
        /// <returns>Name</returns>
        public string GetName()
        {
            return "SolarRadiation_CheckAndChangeSunSettings";
        }

        /// <summary>
        /// Implementation function
        /// </summary>
        /// <param name="app">revit app</param>
        public void Execute(UIApplication app)
        {
            object[] parameters = InsolationAnalysisModel.GetInstance().ExternalEventMgr.GetParameters(ExternalEventTaskType.CheckAndChangeSunSettings);

            // Only null is checked here. An empty array would throw at the index below.
            if (null == parameters)
                return;

            // A non-View argument becomes null and is passed on unchanged to the dialog.
            View view = parameters[0] as View;
            Form_Insolation.GetInstance().CheckAndChangeSunSettings(view);
        }
    }
}
