/*
 * Applies a new result unit to the active view's visualization when Revit runs the ChangeUnit
 * task. The unit arrives as a display string and is mapped to an enum. It is applied to the view
 * inside a transaction, then copied into the view's in-memory calculation settings, and the
 * dialog's metrics summary is refreshed.
 */
using Autodesk.Ecotect.EcotectServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    public class ExternalEventChangeUnit : IExternalEventHandler
    {
        public string GetName()
        {
            return "SolarRadiation_ChangeUnit";
        }

        public void Execute(UIApplication app)
        {
            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();

            object[] parameters = model.ExternalEventMgr.GetParameters(ExternalEventTaskType.ChangeUnit);

            if (null == app)
            {
                return;
            }

            // The view comes from the active document, not from the parameters, so the unit change
            // targets whatever view is active when Revit runs the handler.
            Document doc = app.ActiveUIDocument.Document;
            View view = doc.ActiveView;

            if (!ViewUtility.IsViewValid(view))
            {
                return;
            }

            if ((null == parameters) || (1 != parameters.Length))
            {
                return;
            }

            string unitText = parameters[0] as string;
            if (string.IsNullOrWhiteSpace(unitText))
            {
                return;
            }

            EnumResultUnits resultUnits = DisplayEnumUtility.UnitStringToEnumMap[unitText];

            using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(view.Document))
            {
                trans.Start(Properties.Resources.TransactionChangeUnit);
                model.VisualizationMgr.ChangeVizUnit(view, resultUnits);
                trans.Commit();
            }

            // The unit is stored after the commit so the remembered setting matches what was
            // drawn; a view without a memory model skips this step.
            UIMemoryModel uiModel = model.UIMemoryModelMgr.GetMemoryModelForView(view);
            if (null != uiModel)
            {
                uiModel.CalcSetting.ResultUnits = resultUnits;
            }
            Form_Insolation dlg = Singleton<Form_Insolation>.GetInstance();
            if (null != dlg)
            {
                dlg.UpdateResultsMetricsSummary();
            }
        }
    }
}
