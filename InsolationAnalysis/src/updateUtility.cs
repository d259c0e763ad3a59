/*
 * Filters the element ids from a model change and hands them to the analysis model's external
 * event manager as a MassDynamicUpdate task. Added and modified elements are kept only if they
 * have geometry that is not marked Invisible. Deleted ids pass through unchanged.
 */
#region Namespaces
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
#endregion

namespace InsolationAnalysis
{
    public class UpdateUtility
    {
        public static void UpdateRevitModel(Document doc,
                            ICollection<ElementId> addedElementIds,
                            ICollection<ElementId> deletedElementIds,
                            ICollection<ElementId> modifiedElementIds)
        {
            IList<ElementId> addElementIds = new List<ElementId>();
            IList<ElementId> deleteElementIds = new List<ElementId>();
            IList<ElementId> modifyElementIds = new List<ElementId>();


            foreach (ElementId elemId in addedElementIds)
            {
                // Geometry is read with default Options, and the Invisible test drops elements
                // whose geometry Revit marks as not displayed.
                GeometryObject geoObj = doc.GetElement(elemId).get_Geometry(new Options());
                if (null != geoObj && (Visibility.Invisible != geoObj.Visibility))
                {
                    addElementIds.Add(elemId);
                }
            }

            foreach (ElementId elemId in deletedElementIds)
            {
                deleteElementIds.Add(elemId);
            }

            foreach (ElementId elemId in modifiedElementIds)
            {
                GeometryObject geoObj = doc.GetElement(elemId).get_Geometry(new Options());
                if (null != geoObj && (Visibility.Invisible != geoObj.Visibility))
                {
                    modifyElementIds.Add(elemId);
                }
            }

            // Raises the event only when at least one list is non-empty. A change made only of
            // added elements still raises it, with the delete and modify lists passed empty.
            if (addElementIds.Count > 0 || deleteElementIds.Count > 0 || modifyElementIds.Count > 0)
            {
                Singleton<InsolationAnalysisModel>.GetInstance().ExternalEventMgr.Raise(
                    ExternalEventTaskType.MassDynamicUpdate,
                    doc,
                    deleteElementIds,
                    modifyElementIds  // No Add yet
                );
            }

         }
    }
}
