using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Exceptions;
using Autodesk.Ecotect.EcotectServices;

namespace InsolationAnalysis
{
    /// <summary>
    /// Legend Remove
    /// </summary>
    public class ExternalEventLegendRemove : IExternalEventHandler
    {
        /// <summary>
        /// Name
        /// </summary>
        /// <returns>Name</returns>
        public string GetName()
        {
            return "SolarRadiation_LegendRemove";
        }

        /// <summary>
        /// Implementation function
        /// </summary>
        /// <param name="app">revit app</param>
        public void Execute(UIApplication app)
        {
            // Acts on the active view at the time the event runs, not on a queued view.
            LegendUtility.RemoveLegend(app.ActiveUIDocument.Document.ActiveView);
        }
    }
}
