/*
 * Saves an exported image into a project document from Revit's API context. It expects the target
 * Document and the ImageExportOptions, in that order, and runs SaveToProjectAsImage inside a
 * transaction because that call changes the document.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    public class ExternalEventSaveImageToProject : IExternalEventHandler
    {
        public string GetName()
        {
            return "SolarRadiation_SaveToProject";
        }

        public void Execute(UIApplication app)
        {
            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();

            object[] parameters = model.ExternalEventMgr.GetParameters(ExternalEventTaskType.SaveImageToProject);

            if ((null == parameters) || (2 != parameters.Length))
            {
                return;
            }

            Document document = parameters[0] as Document;
            ImageExportOptions exportOptions = parameters[1] as ImageExportOptions;
            if ((null == document) || (null == exportOptions))
            {
                return;
            }

            // The transaction is tied to the document from the parameters, not to the active
            // document, so the image goes into whichever document the caller passed.
            using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(document))
            {
                trans.Start(Properties.Resources.TransactionGeneric);
                document.SaveToProjectAsImage(exportOptions);
                trans.Commit();
            }
        }
    }
}
