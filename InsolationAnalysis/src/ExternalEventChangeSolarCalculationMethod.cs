/*
 * Revit external-event handler that sets the active view's solar calculation method from the
 * SmartFastCalc user preference and refreshes results when the method actually changes. Execute
 * walks from the model singleton to the active view, then to that view's UI memory model, then to
 * its calculation setting. It returns quietly at the first link that is missing or invalid. When
 * the stored method changes, it asks the model to update results with the active-view-changed flag
 * set to false.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Exceptions;

using Autodesk.Ecotect.EcotectServices;

namespace InsolationAnalysis
{
    /// <summary>
    /// Change Solar Calculation Method
    /// </summary>
    public class ExternalEventChangeSolarCalculationMethod : IExternalEventHandler
    {
        /// <summary>
        /// Name
        /// </summary>
        /// <returns>Name</returns>
        public string GetName()
        {
            return "SolarRadiation_ChangeSolarCalculationMethod";
        }


        /// <summary>
        /// Implementation function
        /// </summary>
        /// <param name="app">Revit app</param>
        public void Execute(UIApplication app)
        {
            InsolationAnalysisModel model = InsolationAnalysisModel.GetInstance();
            if (app == null)
                return;

            View view = app.ActiveUIDocument.Document.ActiveView;
            if (!ViewUtility.IsViewValid(view))
                return;

            UIMemoryModel memoryModel = model.UIMemoryModelMgr.GetMemoryModelForView(view);
            if (memoryModel == null)
                return;

            CalculationSetting calcSetting = memoryModel.CalcSetting;
            if (calcSetting == null)
                return;

            bool changed = false;
            EnumCalculationMethod method;
            // SmartFastCalc true selects Bucket and false selects Exact. For example, turning the
            // preference on while the view holds Exact sets Bucket and triggers an update.
            if (Properties.User.Default.SmartFastCalc)
                method = EnumCalculationMethod.EnumCalculationMethod_Bucket;
            else
                method = EnumCalculationMethod.EnumCalculationMethod_Exact;

            // The comparison must come before the assignment on the next statement, because
            // afterwards the two values are always equal and no update would ever run.
            if (calcSetting.EnumCalculationMethod != method)
                changed = true;
            calcSetting.EnumCalculationMethod = method;

            // Update analysis results since calculation setting has been changed
            if (changed)
                model.UpdateAnalysisResultsIfRequired(view, false);
        }

    }

}
