using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    /// <summary>
    /// Update Analysis Results
    /// </summary>
    public class ExternalEventUpdateAnalysisResults : IExternalEventHandler
    {
        /// <summary>
        /// Name
        /// </summary>
        /// <returns>Name</returns>
        public string GetName()
        {
            return "SolarRadiation_UpdateAnalysisResults";
        }

        /// <summary>
        /// Implementation function
        /// </summary>
        /// <param name="app">revit app</param>
        public void Execute(UIApplication app)
        {
            // Recalculation is started from this event so that it runs inside a Revit API context.
            Form_Insolation.GetInstance().UpdateAnalysisResults();
        }
    }
}
