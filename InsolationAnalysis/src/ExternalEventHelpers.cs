/*
 * Static helpers that external-event handlers call to reset a view's analysis visualisation and
 * its legend. ResetAnalysisResults works inside a single Revit transaction. When the view has no
 * spatial field manager it creates and names one; otherwise it clears the existing one and the
 * dialog's results. UpdateLegendWidget acts only on perspective 3D views. It renders a legend form
 * off screen and, when the view carries an analysis display style, shows the shared legend window
 * bound to the model.
 */
using System;
using System.Drawing;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.Exceptions;
using Autodesk.Ecotect.EcotectServices;

namespace InsolationAnalysis
{
    /// <summary>
    /// Collection of helper classes for external events
    /// </summary>
    public class ExternalEventHelpers
    {
        /// <summary>
        /// Clean SpatialFieldManager
        /// </summary>
        /// <param name="parameters">Parameters</param>
        public static void ClearSpatialFieldManager(params object[] parameters)
        {
            // The helpers take a params array so they can be called with the raw parameter list of
            // a queued task. Exactly one item, a valid View, is accepted.
            if (null == parameters || parameters.Length != 1)
                return;

            View view = parameters[0] as View;
            if (!ViewUtility.IsViewValid(view))
                return;

            Document doc = view.Document;
            SpatialFieldManager manager = SpatialFieldManager.GetSpatialFieldManager(view);
        }

        /// <summary>
        /// Reset analysis results
        /// </summary>
        /// <param name="parameters">Parameters</param>
        public static void ResetAnalysisResults(params object[] parameters)
        {
            if (null == parameters || parameters.Length != 1)
                return;

            View view = parameters[0] as View;
            if (!ViewUtility.IsViewValid(view))
                return;

            Form_Insolation dialog = Form_Insolation.GetInstance();
            // Creating or clearing a spatial field manager changes the document, so both branches
            // run inside this transaction, which is committed once at the end.
            using (Transaction transaction = new Transaction(view.Document))
            {
                transaction.Start(Properties.Resources.TransactionGeneric);

                SpatialFieldManager manager = SpatialFieldManager.GetSpatialFieldManager(view);

                if (null == manager)
                {
                    // The manager gets one measurement per value of EnumResultAccumulator, counted
                    // as the length of the Enum.GetValues array. For example, an enum with three
                    // values gives three measurements.
                    manager = SpatialFieldManager.CreateSpatialFieldManager(view, Enum.GetValues(typeof(EnumResultAccumulator)).GetLength(0));
                    try
                    {
                        manager.Name = "Solar Analysis Results";
                    }
                    catch (Exception exception)
                    {
                        throw exception;
                    }
                    // A newly created manager only refreshes the dialog's summary text when
                    // results already exist for the view.
                    if (ResultsUtil.AreResultsAvailable(view))
                        dialog.SetResultsSummaryText();
                }
                else
                {
                    // An existing manager is cleared together with the dialog's results, so the
                    // display and the dialog stay in step.
                    manager.Clear();
                    dialog.ClearResults(false);
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// Update legend widget
        /// </summary>
        /// <param name="view">Revit view</param>
        public static void UpdateLegendWidget(View view)
        {
            // Views that are not 3D, and 3D views that are not perspective, leave this method
            // without any effect.
            View3D view3D = view as View3D;
            if (null != view3D)
            {
                if (view3D.IsPerspective)
                {
                    Bitmap legendBitmap = null;
                    var dlgLegend = new UI.FormLegend(view);
                    if (null != dlgLegend)
                    {
                        // The form is shown and then hidden right away, before its LegendBitmap is
                        // read.
                        dlgLegend.Show();
                        dlgLegend.Hide();
                        legendBitmap = dlgLegend.LegendBitmap;
                    }

                    if (null != legendBitmap)
                    {
                        try
                        {
                            // An IntegerValue of -1 is Revit's invalid element id, so the legend
                            // window opens only when the view has an analysis display style
                            // assigned.
                            if (view.AnalysisDisplayStyleId.IntegerValue != -1)
                            {
                                InsolationAnalysisModel model = InsolationAnalysisModel.GetInstance();
                                UI.LegendWindow legendWindow = UI.LegendWindow.GetInstance();
                                legendWindow.AnalysisModel = model;
                                legendWindow.UpdateLegendControls();
                                legendWindow.Show();
                            }
                        }
                        catch (Exception exception)
                        {
                            // Exceptions from updating or showing the legend window only go to
                            // debug output and are not rethrown.
                            System.Diagnostics.Debug.WriteLine((Properties.Resources.ExceptionMsgPrefix + " " + exception.Message));
                        }
                    }
                }
            }
        }
    }
}
