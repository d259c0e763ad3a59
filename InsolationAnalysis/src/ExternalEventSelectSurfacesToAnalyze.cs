/*
 * Lets the user pick faces to analyze in the active view and feeds the result into the analysis
 * model. It clears existing results, stops a running analysis on the same view, and, unless detail
 * surfaces are included, grays out non-mass elements. It then switches the dialog into selection
 * mode and runs Revit's face picker with the previous selection preloaded. The finally block
 * always leaves selection mode, refreshes the dialog and removes any gray overrides it added.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace InsolationAnalysis
{
    public class ExternalEventSelectSurfacesToAnalyze : IExternalEventHandler
    {
        public string GetName()
        {
            return "SolarRadiation_SelectSurfacesToAnalyze";
        }

        public void Execute(UIApplication app)
        {
            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();

            object[] parameters = model.ExternalEventMgr.GetParameters(ExternalEventTaskType.SelectSurfacesToAnalyze);

            if ((null == parameters) || (2 != parameters.Length))
            {
                return;
            }

            // The UIApplication comes from the parameters rather than from Execute's argument; the
            // second parameter is the bool passed on to UpdateAnalysisResultsIfRequired.
            UIApplication uiApp = parameters[0] as UIApplication;
            if (null == uiApp)
            {
                return;
            }

            UIDocument uiDoc = uiApp.ActiveUIDocument;
            if (null == uiDoc)
            {
                return;
            }

            bool updateCalcSetting=(bool) parameters[1];

            View view = uiDoc.Document.ActiveView;
            Form_Insolation dlg = Singleton<Form_Insolation>.GetInstance();

            UIMemoryModel uiModel = model.UIMemoryModelMgr.GetMemoryModelForView(view);
            if (null == uiModel)
            {
                return;
            }

            // Results are cleared first, so the view shows no stale analysis while the user picks.
            ExternalEventHelpers.ResetAnalysisResults(new object[] { view });

            // Read before picking so the picker can open with the current valid selection already
            // chosen.
            IList<Reference> prevSelectedFaces = uiModel.GetValidSelectedFaces();

            //Stop analysis here if an analysis is being performed on this view
            AnalysisPackage package = model.AnalysisPackage;
            // Only an unfinished analysis on this same view, matched by UniqueId, is stopped;
            // analyses of other views keep running.
            if ((null != package) && (!package.IsStopped()) && (package.View.UniqueId == view.UniqueId))
            {
                model.StopAnalysis(false);
            }

            //If user don't include detail, make those out of mass grayed out
            List<ElementId> TransparentElementList = new List<ElementId>();
            // When detail surfaces are excluded, every non-type element in the view with visible
            // geometry that is not a mass gets a gray projection line colour, so the masses stand
            // out during picking.
            if (!Properties.User.Default.IncludeDetailSurfaces)
            {
                FilteredElementCollector collector = new FilteredElementCollector(uiDoc.Document, view.Id);
                foreach (Element curElem in collector.WhereElementIsNotElementType())
                {
                    GeometryObject obj = curElem.get_Geometry(new Autodesk.Revit.DB.Options());
                    if (null != obj && (obj.Visibility == Visibility.Visible))
                    {
                        if (curElem.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Mass)
                        {
                            TransparentElementList.Add(curElem.Id);
                        }
                    }
                }

                if (TransparentElementList.Count > 0)
                {
                    using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(uiDoc.Document))
                    {
                        trans.Start(Properties.Resources.TransactionGeneric);
                        Autodesk.Revit.DB.Color newColor = new Autodesk.Revit.DB.Color(100, 100, 100);
                        foreach (ElementId id in TransparentElementList)
                        {
                            // The element's existing overrides are read and only the projection
                            // line colour is changed, so its other overrides stay.
                            OverrideGraphicSettings settings = view.GetElementOverrides(id);
                            settings.SetProjectionLineColor(newColor);
                            view.SetElementOverrides(id, settings);
                        }
                        trans.Commit();
                    }
                }

            }

            string statusStr = Properties.Resources.StatusPrompt;

            try
            {
                // Selection mode and the dialog refresh happen before the picker opens; the
                // finally block undoes them in the same order.
                dlg.SelectionMode = true;

                dlg.UpdateUIMemoryModel();
                dlg.UpdateInsolationDialog(true);

                dlg.InvokeSurfaceSelectionDialog();

                IList<Reference> selectedFaces=new List<Reference>();
                try
                {
                    if (Properties.User.Default.IncludeDetailSurfaces)
                    {
                        // The filter follows the IncludeDetailSurfaces user setting, so the picker
                        // accepts detail surfaces or mass faces only.
                        selectedFaces = uiDoc.Selection.PickObjects(ObjectType.Face, new DetailedSurfaceFilter(), statusStr, prevSelectedFaces);
                    }
                    else
                    {
                        selectedFaces = uiDoc.Selection.PickObjects(ObjectType.Face, new MassFilter(), statusStr, prevSelectedFaces);
                    }
                }
                catch (System.Exception ex)
                {
                    // A user cancel leaves selectedFaces empty, so nothing is stored. Any other
                    // failure retries the pick without the previous faces preloaded, and an error
                    // from that retry reaches the outer catch.
                    if (ex.GetType() != typeof(Autodesk.Revit.Exceptions.OperationCanceledException))
                    {
                        if (Properties.User.Default.IncludeDetailSurfaces)
                        {
                            selectedFaces = uiDoc.Selection.PickObjects(ObjectType.Face, new DetailedSurfaceFilter(), statusStr);
                        }
                        else
                        {
                            selectedFaces = uiDoc.Selection.PickObjects(ObjectType.Face, new MassFilter(), statusStr);
                        }
                    }
                }

                FormSurfaceSelection selectionForm = Singleton<FormSurfaceSelection>.GetInstance();
                // The selection helper dialog is closed after picking, whether or not any faces
                // were chosen.
                selectionForm.Close();

                // An empty pick changes nothing; otherwise the faces are stored, the selection is
                // marked user-defined, and results are refreshed for this view.
                if (selectedFaces.Count > 0)
                {
                    uiModel.SetSelectedFacesMap(selectedFaces);
                    uiModel.CalcSetting.SurfaceSelection = ESurfaceSelection.User;
                    dlg.SetSelectionUserDefined();

                    model.UpdateSelectedFaces(view, selectedFaces);

                    model.UpdateAnalysisResultsIfRequired(view, updateCalcSetting);
                }

                // Returning here still runs the finally block below.
                return;
            }
            catch (System.Exception ex) //catch all errors so we have chance to set back the model state in the "finally" phase
            {
                // Errors are only written to debug output and are not shown to the user.
                Debug.WriteLine(Properties.Resources.ExceptionMsgPrefix + " " + ex.Message);
            }
            finally
            {
                dlg.SelectionMode = false;

                dlg.UpdateUIMemoryModel();
                dlg.UpdateInsolationDialog(true);

                // Removes the gray overrides by setting the projection line colour to
                // InvalidColorValue, which clears that override; the list is empty unless the
                // earlier block filled it.
                if (!Properties.User.Default.IncludeDetailSurfaces)
                {
                    if (TransparentElementList.Count > 0)
                    {
                        using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(uiDoc.Document))
                        {
                            trans.Start(Properties.Resources.TransactionGeneric);
                            foreach (ElementId id in TransparentElementList)
                            {
                                OverrideGraphicSettings settings = view.GetElementOverrides(id);
                                settings.SetProjectionLineColor(Autodesk.Revit.DB.Color.InvalidColorValue);
                                view.SetElementOverrides(id, settings);
                            }
                            trans.Commit();
                        }
                    }
                }
            }
        }
    }
}
