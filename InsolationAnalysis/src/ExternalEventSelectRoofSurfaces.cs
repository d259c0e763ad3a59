using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    /// <summary>
    /// Select Roof Surfaces
    /// </summary>
    public class ExternalEventSelectRoofSurfaces : IExternalEventHandler
    {
        /// <summary>
        /// Name
        /// </summary>
        /// <returns>Name</returns>
        public string GetName()
        {
            return "SolarRadiation_SelectRoofSurfaces";
        }

        /// <summary>
        /// Implementation function
        /// </summary>
        /// <param name="app">revit app</param>
        public void Execute(UIApplication app)
        {
            // Roof selection has to run inside a Revit API context, so the dialog triggers it
            // through this event.
            Form_Insolation.GetInstance().SelectRoofSurfaces();
        }
    }
}
