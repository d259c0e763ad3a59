/*
 * Revit external-event handler that creates the plugin's analysis display styles in the document
 * of a queued view. AVFUtil.CreateAnalysisDisplayStyles runs inside one transaction.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace InsolationAnalysis
{
    /// <summary>
    /// Set Default Display Style
    /// </summary>
    public class ExternalEventSetDefaultDisplayStyle : IExternalEventHandler
    {
        /// <summary>
        /// Name
        /// </summary>
        /// <returns>Name</returns>
        public string GetName()
        {
            return "SolarRadiation_SetDefaultDisplayStyle";
        }


        /// <summary>
        /// Implementation function
        /// </summary>
        /// <param name="app">revit app</param>
        public void Execute(UIApplication app)
        {
            object[] parameters = InsolationAnalysisModel.GetInstance().ExternalEventMgr.GetParameters(ExternalEventTaskType.SetDefaultDisplayStyle);

            // Exactly one queued item is expected, a View. Only its Document is used here.
            if (null == parameters || parameters.Length != 1)
                return;

            View view = parameters[0] as View;
            if (!ViewUtility.IsViewValid(view))
                return;

            // Despite the variable name this is a plain Transaction. Creating styles changes the
            // document, so it must be open before the call.
            using (Transaction transGroup = new Transaction(view.Document))
            {
                transGroup.Start(Properties.Resources.CreateAnalysisDisplayStyles);
                AVFUtil.CreateAnalysisDisplayStyles(view.Document);
                transGroup.Commit();
            }
        }
    }
}
