/*
 * Sets up the analysis display for one view from three queued parameters: the view, the surface
 * references to show, and the calculation settings. Each is type-checked before the visualization
 * manager is initialized inside a transaction.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    public class ExternalEventInitializeDisplay : IExternalEventHandler
    {
        public string GetName()
        {
            return "SolarRadiation_InitializeDisplay";
        }
        
        public void Execute(UIApplication app)
        {
            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();

            object[] parameters =
                model.ExternalEventMgr.GetParameters(ExternalEventTaskType.InitializeDisplay);

            // Order matters: index 0 is the View, 1 the surface list and 2 the CalculationSetting;
            // any other length or type ends the handler without changes.
            if ((null == parameters) || (3 != parameters.Length))
            {
                return;
            }

            View view = parameters[0] as View;

            if (!ViewUtility.IsViewValid(view))
            {
                return;
            }

            IList<Reference> surfaces = parameters[1] as IList<Reference>;

            if (null == surfaces)
            {
                return;
            }

            CalculationSetting calcSetting = parameters[2] as CalculationSetting;

            if (null == calcSetting)
            {
                return;
            }

            using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(view.Document))
            {
                trans.Start(Properties.Resources.TransactionInitializeDisplay);

                // A failed initialization rolls back, so no partial display changes stay in the
                // document.
                if (!model.VisualizationMgr.Initialize(view, surfaces, calcSetting))
                {
                    trans.RollBack();
                    return;
                }
                trans.Commit();
            }
        }
    }
}
