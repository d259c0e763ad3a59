/*
 * Revit external-event handler that redraws a view's analysis results from the calculation points
 * and a given calculation setting. It runs the visualisation update in a transaction and rolls it
 * back when the update reports false. Otherwise it may export the results to CSV, refreshes the
 * active view, and commits.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    /// <summary>
    /// Update Display
    /// </summary>
    public class ExternalEventUpdateDisplay : IExternalEventHandler
    {
        /// <summary>
        /// ExternalEventHandler interface function
        /// </summary>
        public string GetName()
        {
            return "SolarRadiation_UpdateDisplay";
        }

        /// <summary>
        /// ExternalEventHandler interface function
        /// </summary>
        public void Execute(UIApplication app)
        {
            InsolationAnalysisModel model = InsolationAnalysisModel.GetInstance();
            object[] parameters = model.ExternalEventMgr.GetParameters(ExternalEventTaskType.UpdateDisplay);

            // The queued items must be the View and then the CalculationSetting to display with.
            if (null == parameters || parameters.Length != 2)
                return;

            View view = parameters[0] as View;
            if (!ViewUtility.IsViewValid(view))
                return;

            CalculationSetting calcSetting = parameters[1] as CalculationSetting;
            if (null == calcSetting)
                return;

            using (Transaction transaction = new Transaction(view.Document))
            {
                transaction.Start(Properties.Resources.TransactionUpdateDisplay);

                // The visualisation manager reads the model's calculation point manager together
                // with the setting taken from the queue, not the one stored for the view.
                bool updated = model.VisualizationMgr.Update(view, model.CalculationPointMgr, calcSetting);
                if (!updated) // Check whether user cancels the operation
                {
                    // The rollback discards every change made so far in this transaction, and the
                    // method returns before any export or refresh.
                    transaction.RollBack();
                    return;
                }

                // The optional automatic export runs inside the same transaction, after the
                // display update, so the CSV holds the measurement and units now shown.
                if (calcSetting.AutoExportResults)
                {
                    // The export path is read from a static member of CalculationSetting, not from
                    // the calcSetting instance. A null path skips the export.
                    string autoExportLocation = CalculationSetting.m_bAutoExportLocationString;
                    if (autoExportLocation != null) {
                        ExportResultsToCSVMgr exportResultsToCSVMgr = new ExportResultsToCSVMgr(view, autoExportLocation);
                        exportResultsToCSVMgr.Export();
                    }
                }

                // The active view is refreshed before the commit, still inside the open
                // transaction.
                app.ActiveUIDocument.RefreshActiveView();
                transaction.Commit();
            }
        }
    }
}
