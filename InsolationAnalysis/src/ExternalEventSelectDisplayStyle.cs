/*
 * Revit external-event handler that applies the analysis display style picked in a combo box to
 * the active view. It reads two queued items, the combo index and the selected name. Index 0
 * clears the view's display style. Any other index looks the style up by name among the document's
 * AnalysisDisplayStyle elements. Each change sets the view parameter and informs the visualisation
 * manager inside one transaction.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Exceptions;


namespace InsolationAnalysis
{
    /// <summary>
    /// Select Display Style
    /// </summary>
    public class ExternalEventSelectDisplayStyle : IExternalEventHandler
    {
        /// <summary>
        /// Name
        /// </summary>
        /// <returns>Name</returns>
        public string GetName()
        {
            return "SolarRadiation_SelectDisplayStyle";
        }


        /// <summary>
        /// Implementation function
        /// </summary>
        /// <param name="app">revit app</param>
        public void Execute(UIApplication app)
        {
            InsolationAnalysisModel model = InsolationAnalysisModel.GetInstance();
            // The queued parameters are taken before the app and view checks, so they are fetched
            // even when the handler returns early.
            object[] parameters = model.ExternalEventMgr.GetParameters(ExternalEventTaskType.SelectDisplayStyle);

            if (app == null)
                return;

            View view = app.ActiveUIDocument.Document.ActiveView;
            if (!ViewUtility.IsViewValid(view))
                return;

            if (null == parameters || parameters.Length != 2)
                return;

            // The direct cast unboxes the first item and throws if it is not a boxed int.
            int comboBoxIndex = (int)parameters[0];
            String selectedString = parameters[1] as String;
            if (String.IsNullOrWhiteSpace(selectedString))
                return;

            // The view parameter is found by the name held in the AnalysisDisplayStyle resource
            // string. A view without it leaves the handler without any change.
            Parameter parameter = view.LookupParameter(Properties.Resources.AnalysisDisplayStyle);
            if (null == parameter)
                return;

            // Index 0 stands for the None entry, so InvalidElementId is written both to the
            // parameter and to the visualisation manager.
            if (0 == comboBoxIndex)  // Case: None
            {
                using (Transaction transact = new Transaction(view.Document))
                {
                    transact.Start(Properties.Resources.TransactionGeneric);
                    parameter.Set(ElementId.InvalidElementId);
                    model.VisualizationMgr.ChangeDisplayStyle(view, ElementId.InvalidElementId);

                    transact.Commit();
                }
            }
            else
            {
                // The first style whose Name equals the selected string wins. When no name
                // matches, nothing is changed and no transaction is opened.
                foreach (Autodesk.Revit.DB.Element element in new FilteredElementCollector(view.Document).OfCategory(BuiltInCategory.OST_AnalysisDisplayStyle))
                {
                    if (element.Name == selectedString)
                    {
                        using (Transaction transact = new Transaction(view.Document))
                        {
                            transact.Start(Properties.Resources.TransactionGeneric);
                            // The parameter and the visualisation manager receive the same element
                            // id within one transaction, and the method then returns.
                            parameter.Set(element.Id);
                            model.VisualizationMgr.ChangeDisplayStyle(view, element.Id);
                            transact.Commit();
                        }
                        return;
                    }
                }
            }
        }
    }
}
