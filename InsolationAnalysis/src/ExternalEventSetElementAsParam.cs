/*
 * Assigns an element id to a view parameter and switches the view's display style to that element
 * in one transaction, so both changes form a single undo step.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    public class ExternalEventSetElementAsParam : IExternalEventHandler
    {
        public string GetName()
        {
            return "SolarRadiation_SetElementAsParam";
        }

        public void Execute(UIApplication app)
        {
            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();

            object[] parameters = model.ExternalEventMgr.GetParameters(ExternalEventTaskType.SetElementAsParam);

            if ((null == parameters) || (3 != parameters.Length))
            {
                return;
            }

            // Expects the view, the Parameter to set and the new ElementId, in that order.
            View view = parameters[0] as View;
            Parameter param = parameters[1] as Parameter;
            ElementId elemId = parameters[2] as ElementId;

            using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(view.Document))
            {
                trans.Start(Properties.Resources.TransactionGeneric);

                param.Set(elemId);

                model.VisualizationMgr.ChangeDisplayStyle(view, elemId);

                trans.Commit();
            }
        }
    }
}
