using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows.Forms;
using System.Collections.ObjectModel;

namespace LightThresholds
{
    /// <summary>
    /// Revit Raas Job
    /// </summary>
    public class AnalysisJobInfo
    {
        /// <summary>
        /// Document Guid associated with job.  Used to reconnect endpoint to document.
        /// </summary>
        private string documentGuid;

        /// <summary>
        /// Manages rda job, floor, scene etc
        /// </summary>
        private JobMonitor.JobMonitor jobMonitor;

        /// <summary>
        /// Per-document state for one analysis run: the floor list, the job monitor polling the
        /// remote service, the job ids saved for reconnecting, and the view settings captured
        /// before the analysis changed them.
        /// </summary>
        public AnalysisJobInfo(string guid)
        {
            documentGuid = guid;
            // The argument is the polling interval in milliseconds, so 15000.0 means the monitor
            // checks job status every 15 seconds.
            jobMonitor = new JobMonitor.JobMonitor(15000.0); //15 second polling call
            // Starts false, so a reset finds nothing to restore until the view manager has
            // recorded settings.
            resetViewSettings = false;
            showUploadCompleteMsg = true;
        }

        /// <summary>
        /// Used to determine if we display TaskDialog on a job completion
        /// </summary>
        private bool showUploadCompleteMsg = true;
        /// <summary>
        /// Used to determine if we display TaskDialog on a job completion.  Only displays if set to Repeat Analysis
        /// If you choose Alert Settings ans a show result when done that you dont want to display the dialog
        /// </summary>
        public bool ShowUploadCompleteMsg
        {
            get
            {
                return showUploadCompleteMsg;
            }
            set
            {
                showUploadCompleteMsg = value;
            }
        }

        /// <summary>
        /// Manages the Job, Floor and SceneId.
        /// </summary>
        public JobMonitor.JobMonitor RDAJobMonitor
        {
            get { return jobMonitor; }
            set { jobMonitor = value; }
        }

        /// <summary>
        /// Collection of floor that is passed through the job monitor
        /// </summary>
        private IList<ElementId> allFloors;
        /// <summary>
        /// Collection of floor that is passed through the job monitor
        /// </summary>
        public IList<ElementId> AllFloors
        {
            get { return allFloors; }
            set { allFloors = value; }
        }
        /// <summary>
        /// This will be stored in RDAProject and will contain multiple jobinfo for each
        /// floor in the document
        /// </summary>
        private IList<ThresholdResults.RDAJobInfo> floorJobsData;
        /// <summary>
        /// This will be stored in RDAProject and will contain multiple jobinfo for each
        /// floor in the document
        /// </summary>
        public IList<ThresholdResults.RDAJobInfo> FloorJobsData
        {
            get { return floorJobsData; }
            set { floorJobsData = value; }
        }
        /// <summary>
        /// Stores the job id that are saved in schema for reconnecting
        /// </summary>
        private IList<string> savedJobIds;
        /// <summary>
        /// Indicates that we could have reconnected to a job
        /// </summary>
        private bool reconnectedJob;

        /// <summary>
        /// Indicates that we could have reconnected to a job
        /// </summary>
        public bool ReconnectedJob
        {
            get { return reconnectedJob; }
            set { reconnectedJob = value; }
        }

        /// <summary>
        /// Quality of the job
        /// </summary>
        private CCManager.AnalysisQuality jobQuality;

        /// <summary>
        /// Quality of the job
        /// </summary>
        public CCManager.AnalysisQuality JobQuality
        {
            get { return jobQuality; }
            set { jobQuality = value; }
        }

        /// <summary>
        /// Initialize Analysis
        /// </summary>
        public void InitAnalysis()
        {
            // Replaces every collection and the monitor, so calling this drops all jobs and saved
            // ids from a previous run on this document.
            AllFloors = new List<ElementId>();
            floorJobsData = new List<ThresholdResults.RDAJobInfo>();
            savedJobIds = new List<string>();
            // Uses the same 15 second polling interval as the constructor.
            jobMonitor = new JobMonitor.JobMonitor(15000.0);
        }
        /// <summary>
        /// Indicates that we have submitted and uploaded all the jobs to rda server
        /// </summary>
        private bool allJobsUploaded;
        /// <summary>
        /// Indicates that we have submitted and uploaded all the jobs to rda server
        /// </summary>
        public bool AllJobsUploaded
        {
            get { return allJobsUploaded; }
            set { allJobsUploaded = value; }
        }
        /// <summary>
        /// Stores the previous status enumeration
        /// </summary>
        private ThresholdResults.AnalysisResultsStatus previousStatus;
        /// <summary>
        /// Stores the previous status enumeration
        /// </summary>
        public ThresholdResults.AnalysisResultsStatus PreviousStatus
        {
            get { return previousStatus; }
            set { previousStatus = value; }
        }
        /// <summary>
        /// indicates that we should reset lighting because RDAJob was closed without completing job
        /// </summary>
        private bool resetViewSettings;

        /// <summary>
        /// indicates that we should reset lighting because RDAJob was closed without completing job.
        /// </summary>
        public bool ResetViewSettings
        {
            get { return resetViewSettings; }
            set { resetViewSettings = value; }
        }

        /// <summary>
        /// View settings as they appear before the analysis started.
        /// </summary>
        private Autodesk.Revit.DB.LightingSource viewLightingSource;
        private Autodesk.Revit.DB.BackgroundStyle viewBackgroundStyle;
        private bool isSectionBoxActive;
        private bool isFurnitureVisible;
        private bool isFurnitureSystemVisible;
        private bool isEntourageVisible;
        private bool isPlantingVisible;

        /// <summary>
        /// the time when analysis started.
        /// </summary>
        private DateTime analysisStartTime;
        /// <summary>
        /// the time when analysis started.
        /// </summary>
        public DateTime AnalysisStartTime
        {
            get { return analysisStartTime; }
            set { analysisStartTime = value; }
        }

        /// <summary>
        /// Daylighting or electric type
        /// </summary>
        private ThresholdResults.AnalysisType analysisType = ThresholdResults.AnalysisType.Daylighting;
        /// <summary>
        /// Daylighting or electric type
        /// </summary>
        public ThresholdResults.AnalysisType AnalysisType
        { 
            get { return analysisType; }
            set { analysisType = value; }
        }

        /// <summary>
        /// Save View Settings
        /// </summary>
        public void SaveRenderingSettings(Autodesk.Revit.DB.LightingSource source, Autodesk.Revit.DB.BackgroundStyle style)
        {
            viewLightingSource = source;
            viewBackgroundStyle = style;
        }

        /// <summary>
        /// Save View Settings
        /// </summary>
        public void SaveViewSettings(bool sectionBox)
        {
            isSectionBoxActive = sectionBox;
        }

        /// <summary>
        /// Save View Visibility Settings
        /// </summary>
        public void SaveViewVisibilitySettings(bool furniture, bool furnitureSystems, bool entourage, bool planting)
        {
            isFurnitureVisible = furniture;
            isFurnitureSystemVisible = furnitureSystems;
            isEntourageVisible = entourage;
            isPlantingVisible =  planting;
        }

        /// <summary>
        /// Get Saved Lighting Source
        /// </summary>
        public Autodesk.Revit.DB.LightingSource GetSavedLightingSource()
        {
            return viewLightingSource;
        }

        /// <summary>
        /// Get Saved Background style
        /// </summary>
        public Autodesk.Revit.DB.BackgroundStyle GetSavedBackgroundStyle()
        {
            return viewBackgroundStyle;
        }

        /// <summary>
        /// Get Saved Is Section Box Active
        /// </summary>
        public bool GetSavedIsSectionBoxActive()
        {
            return isSectionBoxActive;
        }
        /// <summary>
        /// Get Saved Furniture Visibility
        /// </summary>
        public bool GetSavedFurnitureVisibility()
        {
            return isFurnitureVisible;
        }

        /// <summary>
        /// Get Saved Furniture System Visibility
        /// </summary>
        public bool GetSavedFurnitureSystemVisibility()
        {
            return isFurnitureSystemVisible;
        }

        /// <summary>
        /// Get Saved Entourage Visibility
        /// </summary>
        public bool GetSavedEntourageVisibility()
        {
            return isEntourageVisible;
        }

        /// <summary>
        /// Get Saved Planting Visibility
        /// </summary>
        public bool GetSavedPlantingVisibility()
        {
            return isPlantingVisible;
        }

        /// <summary>
        /// Records the job at the given index against the floor at the same index, so AllFloors and
        /// RDAJobMonitor.Jobs must be parallel lists. An index past either list throws.
        /// </summary>
        public bool SaveJobId(int index)
        {
            bool result = false;
            var floorId = AllFloors[index];
            // If the job is not a RaasJob, the cast gives null and reading its Id below throws.
            var raasJob = this.RDAJobMonitor.Jobs[index] as RevitRaaS.RaasJob;

            // Guards the case where InitAnalysis was never called, so the id list may still be
            // null.
            if (savedJobIds == null)
            {
                savedJobIds = new List<string>();
            }

            // A job id already saved is skipped, so calling this twice for one job adds one
            // FloorJobsData entry and returns false the second time.
            if (!savedJobIds.Contains(raasJob.Id))
            {
                savedJobIds.Add(raasJob.Id);
                // FloorJobsData grows in the same order as the jobs are saved. The floor checks
                // below index it in parallel with the monitor's job list.
                FloorJobsData.Add(new ThresholdResults.RDAJobInfo(raasJob.Id, floorId));
                result = true;
            }

            return result;
        } //End

        /// <summary>
        /// Store image and sdf path returned from rda 3.  This is called
        /// when a job with a job if completes
        /// </summary>
        public bool SaveRemoteImagePaths()
        {
            bool result = true;
            try
            {
                // Every item in Jobs must be a RaasJob. Any other type makes the foreach cast
                // throw, and that throw is caught below.
                foreach (RevitRaaS.RaasJob job in this.RDAJobMonitor.Jobs)
                {
                    //verify that the job state is completed
                    if (job.CurrentCompletionState == JobMonitor.JobBase.CompletionState.Succeeded_2)
                    {
                        //search for job in floor collection with same jobId as this one so we can save the paths
                        for (int i = 0; i < FloorJobsData.Count; i++)
                        {
                            //compare with job id
                            if (FloorJobsData[i].JobId.CompareTo(job.Id) == 0)
                            {
                                // The full image URL goes into SdfPath. PathProcessed is cleared
                                // so the new path is handled again, even if an earlier path was
                                // processed.
                                FloorJobsData[i].SdfPath = job.FullImageRemoteUrl;
                                FloorJobsData[i].PathProcessed = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        } //End SaveRemoteImagePaths

        /// <summary>
        /// Verify that all jobs for this floor completed sucessfully
        /// </summary>
        /// <param name="FloorId">Floorid to verify completion</param>
        public bool DidAllJobsForFloorComplete(ElementId FloorId)
        {
            bool result = true;
            //loop to check all jobs for a floor
            int count = this.RDAJobMonitor.Jobs.Count;
            // Uses the same index i for FloorJobsData and Jobs, so both lists must hold the same
            // jobs in the same order. If FloorJobsData is shorter than Jobs, indexing it throws.
            for (int i = 0; i < count; i++)
            {
                if (FloorJobsData[i].FloorId == FloorId)
                {
                    //check that job completed sucessfully
                    var job = this.RDAJobMonitor.Jobs[i] as RevitRaaS.RaasJob;
                    if (job.CurrentCompletionState != JobMonitor.JobBase.CompletionState.Succeeded_2)
                    {
                        result = false;
                        // One unfinished job is enough to fail the whole floor, so the loop stops
                        // at the first one.
                        break;
                    }
                }
            }
            return result;
        } //End

        /// <summary>
        /// Mark all jobs for this floor as error so we dont try to get image
        /// </summary>
        /// <param name="FloorId">floorId for all jobs we are marking as error</param>
        public int MarkAllJobsForFloorError(ElementId FloorId)
        {
            int result = 0;
            //loop to check all jobs for a floor
            int count = this.RDAJobMonitor.Jobs.Count;
            for (int i = 0; i < count; i++)
            {
                if (FloorJobsData[i].FloorId == FloorId)
                {
                    //check that job completed sucessfully
                    var job = this.RDAJobMonitor.Jobs[i] as RevitRaaS.RaasJob;
                    if (job.CurrentCompletionState == JobMonitor.JobBase.CompletionState.Succeeded_2)//completed but we want to mark as error
                    {
                        job.CurrentCompletionState = JobMonitor.JobBase.CompletionState.Failed;
                        result++;
                    }
                }
            }
            return result;
        } //End

      
    } //End class
}
