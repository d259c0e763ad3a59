#region NameSpaces
using System;
using System.Collections.Generic;
using System.Collections;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.Exceptions;

using Autodesk.Ecotect.EcotectServices;
#endregion

namespace InsolationAnalysis
{
    /// <summary>
    /// This is an utility class to manage the Ligend window while the analysis is 
    /// running
    /// </summary>
    class LegendUtility
    {
        /// <summary>
        /// Remove the legend when it does not needed any more since it will cause 
        /// the exception otherwise
        /// </summary>
        /// <param name="view">the Revit view</param>
        public static void RemoveLegend(View view)
        {
            // The legend is hidden only when it is showing and the view has no spatial field
            // manager or no registered results; otherwise it is left as it is.
            UI.LegendWindow legendWindow = Singleton<UI.LegendWindow>.GetInstance();
            if (legendWindow.IsVisible)
            {
                SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(view);
                if (null == sfm)
                {
                    legendWindow.Hide();
                }
                else
                {
                    try
                    {
                        IList<int> resultIndices = sfm.GetRegisteredResults();
                        if (resultIndices.Count == 0)
                            legendWindow.Hide();
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
            }
        }

        /// <summary>
        /// Determine whether the legend should be popup when user open the calculation form
        /// </summary>
        /// <param name="view"></param>
        public static void HideShowPerpectiveLegend(View view)
        {
            AnalysisDisplayStyle analysisStyle = null;
            UI.LegendWindow legendWindow = Singleton<UI.LegendWindow>.GetInstance();
            if( null != legendWindow)
            {
                // A view without an analysis display style leaves the legend unchanged.
                if (view.AnalysisDisplayStyleId.IntegerValue != ElementId.InvalidElementId.IntegerValue)
                {
                    analysisStyle = view.Document.GetElement(view.AnalysisDisplayStyleId) as AnalysisDisplayStyle;
                    if (null != analysisStyle)
                    {
                        View3D view3D = view as View3D;
                        // Shown only for a perspective view whose style has the legend turned on;
                        // every other case hides it. A view that is not a View3D counts as another case.
                        if (null != view3D && view3D.IsPerspective && analysisStyle.GetLegendSettings().ShowLegend)
                        {
                            legendWindow.Show();
                        }
                        else
                        {
                            legendWindow.Hide();
                        }
                    }
                }
            }



        }
    }
}
