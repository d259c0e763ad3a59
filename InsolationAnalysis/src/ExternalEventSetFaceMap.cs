/*
 * Replaces the set of faces analyzed for one view, keyed by the view's unique id. It drops
 * calculation nodes for faces that are no longer selected or whose document's shading mask changed
 * since the last analysis. It then stores a new AnalyzeFacesPackage, resets the view's calculation
 * status, adds calculation nodes for the new faces, and derives one distance table that is pushed
 * to every face and to the dialog.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    public class ExternalEventSetFaceMap : IExternalEventHandler
    {
        public string GetName()
        {
            return "SolarRadiation_SetFaceMap";
        }

        public void Execute(UIApplication app)
        {
            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();

            object[] parameters = model.ExternalEventMgr.GetParameters(ExternalEventTaskType.SetFaceMap);

            if ((null == parameters) || (2 != parameters.Length))
            {
                return;
            }

            string uniqueId = parameters[0] as string;
            IList<Reference> analyzeFaces = parameters[1] as IList<Reference>;
            if ((null == uniqueId) || (null == analyzeFaces))
            {
                return;
            }

            Document document = app.ActiveUIDocument.Document;

            IList<Reference> refList = model.AnalyzeFacesMgr.GetViewAnalyzeFaces(uniqueId);

            Element element = null;
            // A previous face loses its node when it is not in the new list, or when its element
            // still exists and its document's shading mask changed; kept faces get nodes again in
            // the loop below.
            foreach (Reference reference in refList)
            {
                ElementId eId = reference.ElementId;
                element = document.GetElement(eId);
                if (((null != element) && model.GetShadingMaskChangedSinceAnalysis(DocumentUtility.GetDocumentIdentifier(element.Document))) || (false == analyzeFaces.Contains(reference)))
                {
                    model.CalculationPointMgr.RemoveFacesCalculationNode(reference);
                }
            }

            AnalyzeFacesPackage newPackage = new AnalyzeFacesPackage();
            Element faceElement = null;
            foreach (Reference face in analyzeFaces)
            {
                ElementId eId = face.ElementId;
                faceElement = document.GetElement(eId);
                newPackage.AnalyzeFace_List.Add(face);
                newPackage.AnalyzeFace_ElementId_List.Add(faceElement.Id.IntegerValue);
            }
            model.AnalyzeFacesMgr.ViewAnalyzeFacesPackageDict[uniqueId] = newPackage;
            model.AnalysisMgr.ResetCalculationStatus(uniqueId);
            
            // Nodes are added for every face, including those kept from before;
            // MaxCalculationPtDist grows to the largest distance found across all faces.
            foreach (Reference face in analyzeFaces)
            {
                model.CalculationPointMgr.AddFacesCalculationNode(face, document);
                double dist = model.CalculationPointMgr.GetMaxCalculationPtDist(face);
                if (dist > newPackage.MaxCalculationPtDist)
                {
                    newPackage.MaxCalculationPtDist = dist;
                }
            }
            // Clamped so the maximum is never below the minimum: if the maximum after the loop is
            // 1 and the minimum is 2, the maximum becomes 2.
            if (newPackage.MaxCalculationPtDist < newPackage.MinCalculationPtDist)
            {
                newPackage.MaxCalculationPtDist = newPackage.MinCalculationPtDist;
            }

            // The same table from the package is applied to every face and to the dialog, so all
            // faces use the same distances.
            Dictionary<int, double> distTable = newPackage.GetCalculationPtDistTable();

            foreach (Reference face in analyzeFaces)
            {
                model.CalculationPointMgr.SetCalculationPtDistTable(face, distTable);
            }

            Form_Insolation dlg = Singleton<Form_Insolation>.GetInstance();
            dlg.SetCalculationPtDistTable(distTable);
        }
    }
}
