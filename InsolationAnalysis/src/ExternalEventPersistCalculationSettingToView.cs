/*
 * Writes a calculation setting into a view by serializing it to XML and storing the text in the
 * view parameter named "SR View Calculation Settings". The view's memory model is flagged as
 * saving before the transaction runs, and the handler stops after the first matching parameter.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    public class ExternalEventPersistCalculationSettingToView : IExternalEventHandler
    {
        public string GetName()
        {
            return "SolarRadiation_PersistCalculationSettingToView";
        }

        public void Execute(UIApplication app)
        {
            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();

            object[] parameters = model.ExternalEventMgr.GetParameters(ExternalEventTaskType.PersistCalculationSettingToView);

            if ((null == parameters) || (2 != parameters.Length))
            {
                return;
            }

            CalculationSetting calculationSetting = parameters[0] as CalculationSetting;
            View view = parameters[1] as View;
            if ((null == calculationSetting) || (null == view))
            {
                return;
            }

            // Parameters are matched by definition name; a view without such a parameter is left
            // untouched and no transaction is opened.
            foreach (Parameter param in view.Parameters)
            {
                if (param.Definition.Name=="SR View Calculation Settings")
                {
                    UIMemoryModel uiModel = model.UIMemoryModelMgr.GetMemoryModelForView(view);
                    if (null != uiModel)
                    {
                        // The flag is raised before the write and is not cleared here.
                        uiModel.IsSavingSettingsToView = true;
                    }

                    using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(view.Document))
                    {
                        trans.Start(Properties.Resources.TransactionGeneric);
                        param.Set(CalculationSetting.PersistToXMLString(calculationSetting));
                        trans.Commit();
                        
                        return;
                    }
                }
            }
        }
    }
}
