/*
 * Revit external-event handler that posts Revit's built-in Options command.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Exceptions;
using Autodesk.Ecotect.EcotectServices;

namespace InsolationAnalysis
{
    /// <summary>
    /// Legend Show/Hide
    /// </summary>
    public class ExternalEventLegendShowHide : IExternalEventHandler
    {
        /// <summary>
        /// Name
        /// </summary>
        /// <returns>Name</returns>
        public string GetName()
        {
            return "SolarRadiation_LegendShowHide";
        }

        /// <summary>
        /// Implementation function
        /// </summary>
        /// <param name="app">revit app</param>
        public void Execute(UIApplication app)
        {
            // The postable command id is looked up and then queued with PostCommand. Revit runs it
            // after this handler has returned, not during Execute.
            Autodesk.Revit.UI.RevitCommandId commandId = Autodesk.Revit.UI.RevitCommandId.LookupPostableCommandId(Autodesk.Revit.UI.PostableCommand.Options);
            app.PostCommand(commandId);
        }

    }

 }
