/*
 * Revit external-event handler that posts Revit's built-in Sun Settings command. Revit runs the
 * command after the handler has returned.
 */
using System;
using System.Windows.Forms;

using Autodesk.Ecotect.EcotectServices;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    /// <summary>
    /// Show Sun Setting dialog
    /// </summary>
    public class ExternalEventShowSunSettingDialog : IExternalEventHandler
    {
        /// <summary>
        /// Name
        /// </summary>
        /// <returns>Name</returns>
        public string GetName()
        {
            return "SolarRadiation_ShowSunSettingDialog";
        }

        /// <summary>
        /// Implementation function
        /// </summary>
        /// <param name="app">revit app</param>
        public void Execute(UIApplication app)
        {
            // Any exception from the lookup or the post is swallowed, so a failure leaves no
            // message and no trace.
            try
            {
                RevitCommandId commandId = RevitCommandId.LookupPostableCommandId(PostableCommand.SunSettings);
                app.PostCommand(commandId);
            }
            catch (Exception)
            {
            }
        }

    }

}
