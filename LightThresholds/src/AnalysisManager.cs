using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace LightThresholds
{
    /// <summary>
    /// Manages separate instances of the LAR per Revit Document in the session.
    /// </summary>
    public class AnalysisManager
    {
        private Dictionary<string, AnalysisJobInfo> analysisJobs;

        /// <summary>
        /// Holds one AnalysisJobInfo for each document guid, so several open documents can each run
        /// their own analysis in one session.
        /// </summary>
        public AnalysisManager()
        {
            //use string instead of GUID when matching
            //maintain list of RevitDocument and rda job
            analysisJobs = new Dictionary<string, AnalysisJobInfo>();
        }

        /// <summary>
        /// Get existing analysis job info based on RevitDocumentGuid.  If one does not exist create and add it.
        /// </summary>
        public AnalysisJobInfo GetOrAddAnalysisJobInfo(string docGuid)
        {
            AnalysisJobInfo analysisJobInfo = null;
            //if we do not find it, create one
            if (!analysisJobs.TryGetValue(docGuid, out analysisJobInfo))
            {
                analysisJobInfo = AddNewJob(docGuid);
            }

            return analysisJobInfo;
        }
        /// <summary>
        /// Get existing analysis job info based on RevitDocumentGuid.  If one does not exist null is returned
        /// </summary>
        public AnalysisJobInfo GetAnalysisJobInfo(string docGuid)
        {
            AnalysisJobInfo analysisJobInfo = null;
            analysisJobs.TryGetValue(docGuid, out analysisJobInfo);
            return analysisJobInfo;
        }

        /// <summary>
        /// Create job info for guid and add it to collection
        /// </summary>
        private AnalysisJobInfo AddNewJob(string docGuid)
        {
            AnalysisJobInfo info = new AnalysisJobInfo(docGuid);
            // Add throws on a duplicate key. Callers only reach it after TryGetValue has missed.
            analysisJobs.Add(docGuid, info);
            return info;
        }

      
    } //End class
}
