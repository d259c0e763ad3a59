/*
 * Revit external-event handler that asks the insolation dialog singleton to update itself.
 */
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    /// <summary>
    /// Update Insolation Dialog
    /// </summary>
    public class ExternalEventUpdateInsolationDialog : IExternalEventHandler
    {
        /// <summary>
        /// Name
        /// </summary>
        /// <returns>Name</returns>
        public string GetName()
        {
            return "SolarRadiation_UpdateInsolationDialog";
        }

        /// <summary>
        /// Implementation function
        /// </summary>
        /// <param name="app">Revit App</param>
        public void Execute(UIApplication app)
        {
            Form_Insolation dialog = Form_Insolation.GetInstance();
            if (null != dialog)
            {
                // The dialog is updated only when the singleton is non-null. The argument true is
                // passed through to UpdateInsolationDialog unchanged.
                dialog.UpdateInsolationDialog(true);
            }
        }
    }
}
