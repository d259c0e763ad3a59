/*
 * Revit external-event handler that writes a view's analysis results to a CSV file. It takes the
 * parameters queued for the ExportResultsToCSV task, checks the view and path, and hands both to
 * ExportResultsToCSVMgr.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    /// <summary>
    /// Export results to CSV
    /// </summary>
    public class ExternalEventExportResultsToCSV : IExternalEventHandler
    {
        /// <summary>
        /// ExternalEventHandler interface function
        /// </summary>
        public string GetName()
        {
            return "SolarRadiation_ExportResultsToCSV";
        }

        /// <summary>
        /// ExternalEventHandler interface function
        /// </summary>
        public void Execute(UIApplication app)
        {
            object[] parameters = InsolationAnalysisModel.GetInstance().ExternalEventMgr.GetParameters(ExternalEventTaskType.ExportResultsToCSV);

            // The queue entry must hold exactly two items, the view first and the target file path
            // second. Any other count ends the handler without exporting.
            if (null == parameters || parameters.Length != 2)
                return;

            View view = parameters[0] as View;
            if (!ViewUtility.IsViewValid(view))
                return;

            String fileLocation = parameters[1] as String;
            if (String.IsNullOrWhiteSpace(fileLocation))
                return;

            // Only a valid view and a non-blank path get this far. The writing itself is done by
            // the manager's Export.
            ExportResultsToCSVMgr exportResultsToCSVMgr = new ExportResultsToCSVMgr(view, fileLocation);
            exportResultsToCSVMgr.Export();
        }
    }
}
