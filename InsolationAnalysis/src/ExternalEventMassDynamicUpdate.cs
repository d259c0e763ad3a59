/*
 * Revit external-event handler that reacts to added and removed model elements. It reads three
 * queued items: the document, the added element ids and the removed element ids. It then updates
 * the set of analysed faces, flags the document's shading mask as changed, and resets the active
 * view's spatial field manager. Finally it marks the view's selection as changed and asks for a
 * results update, in that order.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Exceptions;

namespace InsolationAnalysis
{
    /// <summary>
    /// Mass Dynamic Update
    /// </summary>
    public class ExternalEventMassDynamicUpdate : IExternalEventHandler
    {
        /// <summary>
        /// Name
        /// </summary>
        /// <returns>Name</returns>
        public string GetName()
        {
            return "SolarRadiation_MassDynamicUpdate";
        }


        /// <summary>
        /// Implementation function
        /// </summary>
        /// <param name="app">revit app</param>
        public void Execute(UIApplication app)
        {
            InsolationAnalysisModel model = InsolationAnalysisModel.GetInstance();
            object[] parameters = model.ExternalEventMgr.GetParameters(ExternalEventTaskType.MassDynamicUpdate);

            // The parameters must be exactly three items: the Document, then the added ids, then
            // the removed ids, both ids given as IList<ElementId>.
            if (null == parameters || parameters.Length != 3)
                return;

            Document doc = parameters[0] as Document;
            if (null == doc)
                return;

            IList<ElementId> addedIds = parameters[1] as IList<ElementId>;
            IList<ElementId> removedIds = parameters[2] as IList<ElementId>;
            if (null == addedIds || null == removedIds)
                return;

            System.Diagnostics.Debug.WriteLine("Begin update faces");

            model.AnalyzeFacesMgr.UpdateAnalyzeFaces(addedIds, removedIds);

            System.Diagnostics.Debug.WriteLine("End update faces");

            // The document is identified through DocumentUtility.GetDocumentIdentifier. The true
            // flag records that shading changed after the last analysis.
            model.SetShadingMaskChangedSinceAnalysis(DocumentUtility.GetDocumentIdentifier(doc), true);

            model.VisualizationMgr.ResetSpatialFieldManager(doc.ActiveView);

            // Mark selection as changed
            UIMemoryModel memoryModel = model.UIMemoryModelMgr.GetMemoryModelForView(doc.ActiveView);
            if (null != memoryModel)
            {
                // A view without a memory model skips this flag, but the update request below
                // still runs.
                memoryModel.SelectionChanged = true;
            }

            // This request comes last, so it sees the updated faces, the reset field manager and
            // the flags set above.
            model.UpdateAnalysisResultsIfRequired(doc.ActiveView, false);
        }
    }
}
