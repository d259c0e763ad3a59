/*
 * Selects every face of every mass visible in a given view as the set of analysis surfaces. It
 * walks each mass element's geometry, collects references from each solid's faces, and marks the
 * view's memory model as using mass selection. When at least one face was found, it stores the
 * faces, updates the model and results, and refreshes the dialog summary.
 */
using System.Collections;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    public class ExternalEventSelectAllMassFaces : IExternalEventHandler
    {
        public string GetName()
        {
            return "SolarRadiation_SelectAllMassFaces";
        }

        public void Execute(UIApplication app)
        {
            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();

            object[] parameters = model.ExternalEventMgr.GetParameters(ExternalEventTaskType.SelectAllMassFaces);

            if ((null == parameters) || (1 != parameters.Length))
            {
                return;
            }

            View view = parameters[0] as View;
            if (null == view)
            {
                return;
            }


            Form_Insolation dlg = Singleton<Form_Insolation>.GetInstance();

            // Nothing is collected unless the dialog confirms that mass surfaces are visible.
            if (!dlg.CheckMassSurfacesVisible())
            {
                return;
            }
            
            IList<Reference> references = new List<Reference>();
            IList<Autodesk.Revit.DB.Element> mass = new FilteredElementCollector(view.Document, view.Id).OfCategory(BuiltInCategory.OST_Mass).ToElements();
            // ComputeReferences must be on, otherwise face.Reference is not filled in and the
            // faces could not be stored as a selection.
            Options opt = new Options {ComputeReferences = true};
            foreach (Autodesk.Revit.DB.Element e in mass)
            {
                IEnumerator ie = e.get_Geometry(opt).GetEnumerator();
                ie.Reset();
                while (ie.MoveNext())
                {
                    
                    GeometryObject obj = ie.Current as GeometryObject;

                    if (null != obj)
                    {
                        // Only Solid geometry contributes; other geometry objects, such as curves
                        // or geometry instances, are skipped.
                        Solid solid = obj as Solid;
                        if (null != solid)
                        {
                            foreach (Face face in solid.Faces)
                            {
                                references.Add(face.Reference);
                            }
                        }
                    }
                }
            }

            UIMemoryModel UIModel = model.UIMemoryModelMgr.GetMemoryModelForView(view);
            // Mass selection mode is recorded even when no faces were found; the steps below run
            // only with at least one face.
            UIModel.CalcSetting.SurfaceSelection = ESurfaceSelection.Mass;
            if (references.Count > 0)
            {
                UIModel.SetSelectedFacesMap(references);

                model.UpdateSelectedFaces(view, references);

                model.UpdateAnalysisResultsIfRequired(view, true);

                dlg.SetResultsSummaryText();
            }
        }
    }
}
