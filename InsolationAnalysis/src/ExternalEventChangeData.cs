/*
 * Runs on the host's API thread when the ChangeData task is raised, and applies the data and unit
 * labels the dialog chose to the active view's analysis display. It reads the parameters the
 * manager stored at raise time and gives up quietly on any missing or blank input. It then turns
 * the labels into enum values, changes the visualization inside one transaction, records the
 * chosen accumulator on the view's memory model and refreshes the insolation dialog.
 */
using Autodesk.Ecotect.EcotectServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    public class ExternalEventChangeData : IExternalEventHandler
    {
        public string GetName()
        {
            // The host uses this name to identify the handler.
            return "SolarRadiation_ChangeData";
        }

        /// <summary>
        /// Expects [data text, unit text] for the active view.
        /// </summary>
        public void Execute(UIApplication app)
        {
            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();

            // GetParameters returns null when this task was never raised, which the length check
            // below turns into an early return.
            object[] parameters = model.ExternalEventMgr.GetParameters(ExternalEventTaskType.ChangeData);

            if (null == app)
            {
                return;
            }

            Document doc = app.ActiveUIDocument.Document;
            View view = doc.ActiveView;

            if (!ViewUtility.IsViewValid(view))
            {
                return;
            }

            if ((null == parameters) || (2 != parameters.Length))
            {
                return;
            }

            // A non-string entry becomes null through the as cast and is rejected like a blank
            // one.
            string dataText = parameters[0] as string;
            if (string.IsNullOrWhiteSpace(dataText))
            {
                return;
            }

            string unitText = parameters[1] as string;
            if (string.IsNullOrWhiteSpace(unitText))
            {
                return;
            }

            // Type 0 uses the insolation data labels; any other type uses the PV labels, so the
            // same text may map differently.
            int analysisType = 0;
            // With no memory model for the view, analysisType stays 0 and the insolation labels
            // are used.
            UIMemoryModel model2 = model.UIMemoryModelMgr.GetMemoryModelForView(view);
            if (null != model2)
            {
                analysisType = model2.CalcSetting.AnalysisType;
            }

            EnumResultAccumulator resAccumulator;
            if (analysisType == 0)
            {
                // An unknown data label throws here, before any transaction is opened.
                resAccumulator = DisplayEnumUtility.DataStringToEnumMap[dataText];
            }
            else
            {
                resAccumulator = (EnumResultAccumulator)DisplayEnumUtility.PVDataStringToEnumMap[dataText];
            }

            using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(doc))
            {
                trans.Start(Properties.Resources.TransactionChangeData);
                // Unit text goes through the same map and throws on an unknown label.
                model.VisualizationMgr.ChangeVizData(view, resAccumulator, analysisType, DisplayEnumUtility.UnitStringToEnumMap[unitText]);
                trans.Commit();
            }

            // This runs only if the transaction committed, so the stored accumulator matches what
            // the view shows.
            if (null != model2)
            {
                model2.CalcSetting.ResultAccumulator = resAccumulator;
            }

            Form_Insolation dlg = Singleton<Form_Insolation>.GetInstance();
            if (null != dlg)
            {
                dlg.EnableUnitsSelection();

                dlg.AutoChangeAnalysisDisplayStyle();

                // The metrics summary is refreshed only for analysis type 0.
                if (analysisType == 0)
                {
                    dlg.UpdateResultsMetricsSummary();
                }
            }
        }
    }
}
