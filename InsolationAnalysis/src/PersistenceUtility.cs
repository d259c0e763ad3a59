#region Namespaces
using System.Linq;

using Autodesk.Ecotect.EcotectServices;
using Autodesk.Revit.DB;
#endregion

namespace InsolationAnalysis
{
    /// <summary>
    /// This is a 3rd level utility class that manages the loading and persistenceof 
    /// the calculation settings that are stored in both loaded Revit file (data in 
    /// XML format) and managed addin assembly (the extensible storage)
    /// </summary>
    class PersistenceUtility
    {
        /// <summary>
        /// These must match the parameter names in the Revit file exactly; lookups compare
        /// Definition.Name with ==.
        /// </summary>
        public const string InsolationParamGroupName     = "Insolation";
        public const string CalculationSettingParamName  = "SR View Calculation Settings";
        public const string DocumentGuidParamName        = "SR Document GUID";


        /// <summary>
        /// This function actually persists the calculation settings to Revit file
        /// </summary>
        /// <param name="calcSetting">The settings that are persisted to the parameter 
        /// on the 3D view</param>
        /// <param name="view">The 3D Revit view that the parameter is attached to</param>
        public static void PersistCalculationSettingToView(CalculationSetting calcSetting,
                                                            View view)
        {
            // A null setting is ignored and no event is raised.
            if (null == calcSetting)
                return;


            // The write is deferred to the external event handler, so the setting is not yet
            // stored when this returns.
            Singleton<InsolationAnalysisModel>.GetInstance().ExternalEventMgr.Raise(
                ExternalEventTaskType.PersistCalculationSettingToView,
                calcSetting,
                view);
        }


        /// <summary>
        /// Get the Calculation Setting from view's Shared Parameter xml setting
        /// </summary>
        public static CalculationSetting GetCalculationSettingFromView(View view)
        {
            CalculationSetting resultSetting = null;

            if (null == view)
                return resultSetting;

            ParameterSet paramSet = view.Parameters;
            foreach (Parameter param in paramSet)
            {
                // The first parameter with this name is used. Returns null for a null view or when
                // no such parameter exists.
                if (param.Definition.Name == CalculationSettingParamName)
                {
                    resultSetting = CalculationSetting.ParseFromXMLString(param.AsString());
                    break;
                }
            }

            return resultSetting;
        }
    }
}
