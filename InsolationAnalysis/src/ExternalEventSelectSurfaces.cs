using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    /// <summary>
    /// Select Surfaces
    /// </summary>
    public class ExternalEventSelectSurfaces : IExternalEventHandler
    {
        /// <summary>
        /// Name
        /// </summary>
        /// <returns>Name</returns>
        public string GetName()
        {
            return "SolarRadiation_SelectSurfaces";
        }

        /// <summary>
        /// Implementation function
        /// </summary>
        /// <param name="app">revit app</param>
        public void Execute(UIApplication app)
        {
            // Surface selection has to run inside a Revit API context, so the dialog triggers it
            // through this event.
            Form_Insolation.GetInstance().SelectSurfaces();
        }
    }
}
