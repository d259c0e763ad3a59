/*
 * Revit external-event handler that forwards a queued view and an active-view-changed flag to the
 * model's UpdateAnalysisResultsIfRequired.
 */
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace InsolationAnalysis
{
    /// <summary>
    /// Update Analysis Results if required
    /// </summary>
    public class ExternalEventUpdateAnalysisResultsIfRequired : IExternalEventHandler
    {
        /// <summary>
        /// ExternalEventHandler interface function
        /// </summary>
        /// <returns>Name</returns>
        public string GetName()
        {
            return "SolarRadiation_UpdateAnalysisResultsIfRequired";
        }

        /// <summary>
        /// ExternalEventHandler interface function
        /// </summary>
        public void Execute(UIApplication app)
        {
            InsolationAnalysisModel model = InsolationAnalysisModel.GetInstance();
            object[] parameters = model.ExternalEventMgr.GetParameters(ExternalEventTaskType.UpdateAnalysisResultsIfRequired);

            // Two items are expected: the View first and a boxed bool second.
            if (null == parameters || parameters.Length != 2)
                return;

            View view = parameters[0] as View;
            if (!ViewUtility.IsViewValid(view))
                return;

            // The direct cast unboxes the flag and throws if the second item is not a bool. The
            // flag is passed through unchanged.
            bool bActiveViewChanged = (bool)parameters[1];
            model.UpdateAnalysisResultsIfRequired(view, bActiveViewChanged);
        }
    }
}
