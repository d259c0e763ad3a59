/*
 * Forwards a checkbox change from the dialog to Form_Insolation inside Revit's API context, using
 * two stored parameters: a checkbox identifier and its new checked state.
 */
using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    public class ExternalEventCheckBoxValueChanged : IExternalEventHandler
    {
        public string GetName()
        {
            return "SolarRadiation_CheckBoxValueChanged";
        }

        public void Execute(UIApplication app)
        {
            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();

            object[] parameters = model.ExternalEventMgr.GetParameters(ExternalEventTaskType.CheckBoxValueChanged);

            if ((null == parameters) || (2 != parameters.Length))
            {
                return;
            }

            // The casts expect an int and then a bool, in that order; identifiers of zero or below
            // are treated as invalid and dropped.
            int checkBoxID = (int)parameters[0];
            if (checkBoxID <= 0)
            {
                return;
            }

            bool bIsChecked = (bool)parameters[1];

            Form_Insolation dlg = Singleton<Form_Insolation>.GetInstance();
            if (null == dlg)
            {
                return;
            }

            dlg.CheckBoxValueChanged(checkBoxID, bIsChecked);
        }
    }
}
