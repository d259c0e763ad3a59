// The add-in's strings, read from Resources.resx (embedded as LightThresholds.Resources.resources).
using System.Globalization;
using System.Resources;

namespace LightThresholds
{
    internal class Resources
    {
        /// <summary>
        /// Holds the one manager for the class. It stays null until the ResourceManager getter
        /// first runs, and is then reused for every string, so the resource set is located once
        /// rather than on each read.
        /// </summary>
        private static ResourceManager resourceMan;

        /// <summary>
        /// The manager takes the embedded name without its .resources suffix and adds the suffix
        /// itself. A base name that matches nothing does not fail here. It fails on the first
        /// GetString call, which throws MissingManifestResourceException when not even the neutral
        /// resources can be found.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                // The null test delays all loading until the first string is read; after that, the
                // same manager is returned on every call.
                if (resourceMan == null)
                {
                    // Passing the assembly of this class makes the lookup search that assembly for
                    // the neutral resources and its satellite assemblies for other cultures. The
                    // .resx therefore has to be embedded in the same assembly as this class.
                    resourceMan = new ResourceManager("LightThresholds.Resources", typeof(Resources).Assembly);
                }
                // ResourceManager lookups are thread-safe, so every property below may be read
                // from any thread once the manager exists.
                return resourceMan;
            }
        }

        /// <summary>
        /// Null until a caller sets it. GetString given a null culture uses the calling thread's
        /// CurrentUICulture. Because this is static, a value set here applies to every property on
        /// every thread until it is set back to null. An entry missing for a culture is looked up
        /// in its parent culture and last in the neutral resources.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Every property reads its entry anew on each call and caches nothing, so a change to
        /// Culture shows on the next read. The key text must match the .resx name exactly, case
        /// included, because the manager does not ignore case unless told to. A key found in no
        /// resource set gives null rather than an exception.
        /// </summary>
        internal static string Title
        {
            // GetString throws InvalidOperationException when the entry under the key is not a
            // string, so each key read in this class must name a string entry in the .resx.
            get { return ResourceManager.GetString("Title", Culture); }
        }

        internal static string LightAnalysis
        {
            get { return ResourceManager.GetString("LightAnalysis", Culture); }
        }

        /// <summary>
        /// The button text and its tooltip are two separate keys. A caller that sets one gets
        /// nothing of the other from this property.
        /// </summary>
        internal static string RunAnalysisButtonText
        {
            get { return ResourceManager.GetString("RunAnalysisButtonText", Culture); }
        }

        /// <summary>
        /// The key casing differs between RunAnalysisButtonTooltip and GenerateResultsToolTip. Each
        /// key string must keep the exact casing used in the .resx, so making the spellings agree
        /// means renaming the .resx entry as well as the string here.
        /// </summary>
        internal static string RunAnalysisButtonTooltip
        {
            get { return ResourceManager.GetString("RunAnalysisButtonTooltip", Culture); }
        }

        internal static string GenerateResultsButtonText
        {
            get { return ResourceManager.GetString("GenerateResultsButtonText", Culture); }
        }

        internal static string GenerateResultsToolTip
        {
            get { return ResourceManager.GetString("GenerateResultsToolTip", Culture); }
        }

        internal static string All
        {
            get { return ResourceManager.GetString("All", Culture); }
        }

        internal static string LARViewName
        {
            get { return ResourceManager.GetString("LARViewName", Culture); }
        }

        internal static string DaylightingViewName
        {
            get { return ResourceManager.GetString("DaylightingViewName", Culture); }
        }

        /// <summary>
        /// The six sky model keys here and the six ending in Display are twelve separate entries.
        /// Nothing in this class maps one set to the other, so an entry added to one set needs its
        /// partner added to the other set and to the .resx by hand.
        /// </summary>
        internal static string SkyModelPerez
        {
            get { return ResourceManager.GetString("SkyModelPerez", Culture); }
        }

        internal static string SkyModelCIEOvercast
        {
            get { return ResourceManager.GetString("SkyModelCIEOvercast", Culture); }
        }

        internal static string SkyModelCIEIntermediate
        {
            get { return ResourceManager.GetString("SkyModelCIEIntermediate", Culture); }
        }

        internal static string SkyModelCIEClear
        {
            get { return ResourceManager.GetString("SkyModelCIEClear", Culture); }
        }

        internal static string SkyModelCIEUniform
        {
            get { return ResourceManager.GetString("SkyModelCIEUniform", Culture); }
        }

        internal static string SkyModelDaylightFactor
        {
            get { return ResourceManager.GetString("SkyModelDaylightFactor", Culture); }
        }

        /// <summary>
        /// A Display entry missing for some culture falls back to the neutral text for that same
        /// key. It never falls back to the matching key without Display.
        /// </summary>
        internal static string SkyModelPerezDisplay
        {
            get { return ResourceManager.GetString("SkyModelPerezDisplay", Culture); }
        }

        internal static string SkyModelCIEOvercastDisplay
        {
            get { return ResourceManager.GetString("SkyModelCIEOvercastDisplay", Culture); }
        }

        internal static string SkyModelCIEIntermediateDisplay
        {
            get { return ResourceManager.GetString("SkyModelCIEIntermediateDisplay", Culture); }
        }

        internal static string SkyModelCIEClearDisplay
        {
            get { return ResourceManager.GetString("SkyModelCIEClearDisplay", Culture); }
        }

        internal static string SkyModelCIEUniformDisplay
        {
            get { return ResourceManager.GetString("SkyModelCIEUniformDisplay", Culture); }
        }

        internal static string SkyModelDaylightFactorDisplay
        {
            get { return ResourceManager.GetString("SkyModelDaylightFactorDisplay", Culture); }
        }

        /// <summary>
        /// The four AnalysisTypeForDisplay keys are independent entries. This class keeps no list
        /// of them, so code that needs all four has to read each property by name.
        /// </summary>
        internal static string AnalysisTypeForDisplayCustom
        {
            get { return ResourceManager.GetString("AnalysisTypeForDisplayCustom", Culture); }
        }

        internal static string AnalysisTypeForDisplayLEED2009
        {
            get { return ResourceManager.GetString("AnalysisTypeForDisplayLEED2009", Culture); }
        }

        internal static string AnalysisTypeForDisplayLEEDv40
        {
            get { return ResourceManager.GetString("AnalysisTypeForDisplayLEEDv40", Culture); }
        }

        internal static string AnalysisTypeForDisplaySolarAccess
        {
            get { return ResourceManager.GetString("AnalysisTypeForDisplaySolarAccess", Culture); }
        }

        /// <summary>
        /// The strings from here to StoreDaylightingResultRefs follow the same rules. The key names
        /// are used as they stand and must be spelled identically, case included, in every
        /// culture's resources.
        /// </summary>
        internal static string Create3DRDAView
        {
            get { return ResourceManager.GetString("Create3DRDAView", Culture); }
        }

        internal static string Reset3DView
        {
            get { return ResourceManager.GetString("Reset3DView", Culture); }
        }

        internal static string Update3DView
        {
            get { return ResourceManager.GetString("Update3DView", Culture); }
        }

        internal static string PerformDaylightingAnalysis
        {
            get { return ResourceManager.GetString("PerformDaylightingAnalysis", Culture); }
        }

        internal static string ResetRDAStatus
        {
            get { return ResourceManager.GetString("ResetRDAStatus", Culture); }
        }

        internal static string SaveAnalysisStatus
        {
            get { return ResourceManager.GetString("SaveAnalysisStatus", Culture); }
        }

        internal static string SaveJobId
        {
            get { return ResourceManager.GetString("SaveJobId", Culture); }
        }

        internal static string StoreAnalysisDate
        {
            get { return ResourceManager.GetString("StoreAnalysisDate", Culture); }
        }

        internal static string StoreDaylightingResultRefs
        {
            get { return ResourceManager.GetString("StoreDaylightingResultRefs", Culture); }
        }

        internal static string WarnOnClosing
        {
            get { return ResourceManager.GetString("WarnOnClosing", Culture); }
        }

        /// <summary>
        /// WarnOnClosingButton1 and WarnOnClosingButton2 are read by their own keys. Which text
        /// goes on which button is decided by the caller, not here.
        /// </summary>
        internal static string WarnOnClosingButton1
        {
            get { return ResourceManager.GetString("WarnOnClosingButton1", Culture); }
        }

        internal static string WarnOnClosingButton2
        {
            get { return ResourceManager.GetString("WarnOnClosingButton2", Culture); }
        }

        internal static string MessageOnClosing
        {
            get { return ResourceManager.GetString("MessageOnClosing", Culture); }
        }

        /// <summary>
        /// MessageOnClosing2 is its own key, separate from MessageOnClosing. It is not a fallback
        /// for it, and a missing MessageOnClosing2 does not return the text of MessageOnClosing.
        /// </summary>
        internal static string MessageOnClosing2
        {
            get { return ResourceManager.GetString("MessageOnClosing2", Culture); }
        }

        internal static string AnalysisRunningMessage
        {
            get { return ResourceManager.GetString("AnalysisRunningMessage", Culture); }
        }

        internal static string ProcessingJobs
        {
            get { return ResourceManager.GetString("ProcessingJobs", Culture); }
        }

        internal static string CompletedJobs
        {
            get { return ResourceManager.GetString("CompletedJobs", Culture); }
        }

        internal static string FailedJobs
        {
            get { return ResourceManager.GetString("FailedJobs", Culture); }
        }

        internal static string ResultsPendingButton1
        {
            get { return ResourceManager.GetString("ResultsPendingButton1", Culture); }
        }

        internal static string ResultsPendingButton2
        {
            get { return ResourceManager.GetString("ResultsPendingButton2", Culture); }
        }

        internal static string CancelComplete
        {
            get { return ResourceManager.GetString("CancelComplete", Culture); }
        }

        /// <summary>
        /// WarnChargeForJob and WarnChargeForJobs are separate singular and plural entries. Nothing
        /// here looks at a count, so the caller chooses which one to read.
        /// </summary>
        internal static string WarnChargeForJob
        {
            get { return ResourceManager.GetString("WarnChargeForJob", Culture); }
        }

        internal static string WarnChargeForJobs
        {
            get { return ResourceManager.GetString("WarnChargeForJobs", Culture); }
        }

        /// <summary>
        /// YesCancel and NoCancel are plain texts. This class attaches no result or meaning to
        /// either; any behaviour tied to them is decided where they are shown.
        /// </summary>
        internal static string YesCancel
        {
            get { return ResourceManager.GetString("YesCancel", Culture); }
        }

        internal static string NoCancel
        {
            get { return ResourceManager.GetString("NoCancel", Culture); }
        }

        internal static string SaveDocument
        {
            get { return ResourceManager.GetString("SaveDocument", Culture); }
        }

        internal static string WarnNoFloors
        {
            get { return ResourceManager.GetString("WarnNoFloors", Culture); }
        }

        internal static string WarnNoRooms
        {
            get { return ResourceManager.GetString("WarnNoRooms", Culture); }
        }

        internal static string LoginFailed
        {
            get { return ResourceManager.GetString("LoginFailed", Culture); }
        }

        internal static string WarnUnableToSetStatus
        {
            get { return ResourceManager.GetString("WarnUnableToSetStatus", Culture); }
        }

        internal static string WarnUnableToGetDialogSelections
        {
            get { return ResourceManager.GetString("WarnUnableToGetDialogSelections", Culture); }
        }

        internal static string WarnSetupSharedParamsFailed
        {
            get { return ResourceManager.GetString("WarnSetupSharedParamsFailed", Culture); }
        }

        internal static string WarnNoSchedule
        {
            get { return ResourceManager.GetString("WarnNoSchedule", Culture); }
        }

        internal static string UploadingMsg
        {
            get { return ResourceManager.GetString("UploadingMsg", Culture); }
        }

        internal static string WarnNoAnalysisJob
        {
            get { return ResourceManager.GetString("WarnNoAnalysisJob", Culture); }
        }

        internal static string WarnUnexpected
        {
            get { return ResourceManager.GetString("WarnUnexpected", Culture); }
        }

        internal static string WarnNoTransaction
        {
            get { return ResourceManager.GetString("WarnNoTransaction", Culture); }
        }

        internal static string UnableToGetRenderCost
        {
            get { return ResourceManager.GetString("UnableToGetRenderCost", Culture); }
        }

        internal static string NoClimateData
        {
            get { return ResourceManager.GetString("NoClimateData", Culture); }
        }

        internal static string WarnWeatherStationUnavailable
        {
            get { return ResourceManager.GetString("WarnWeatherStationUnavailable", Culture); }
        }

        internal static string WarnNoWeatherStation
        {
            get { return ResourceManager.GetString("WarnNoWeatherStation", Culture); }
        }

        internal static string UnexpectedError
        {
            get { return ResourceManager.GetString("UnexpectedError", Culture); }
        }

        internal static string NoClearDate
        {
            get { return ResourceManager.GetString("NoClearDate", Culture); }
        }

        internal static string ClimateServerBad
        {
            get { return ResourceManager.GetString("ClimateServerBad", Culture); }
        }

        internal static string WarnNoHoursDirectSun
        {
            get { return ResourceManager.GetString("WarnNoHoursDirectSun", Culture); }
        }

        internal static string WarnFailedToSubscribeIdling
        {
            get { return ResourceManager.GetString("WarnFailedToSubscribeIdling", Culture); }
        }

        internal static string UploadFailedMessage
        {
            get { return ResourceManager.GetString("UploadFailedMessage", Culture); }
        }

        internal static string WarnFailedSPD
        {
            get { return ResourceManager.GetString("WarnFailedSPD", Culture); }
        }

        internal static string RunningInCloud
        {
            get { return ResourceManager.GetString("RunningInCloud", Culture); }
        }

        internal static string UnableToReconnect
        {
            get { return ResourceManager.GetString("UnableToReconnect", Culture); }
        }

        internal static string AnalysisFailedMessage
        {
            get { return ResourceManager.GetString("AnalysisFailedMessage", Culture); }
        }

        internal static string PreviousResultsMayBeAvailable
        {
            get { return ResourceManager.GetString("PreviousResultsMayBeAvailable", Culture); }
        }

        internal static string WarnJobsFailed
        {
            get { return ResourceManager.GetString("WarnJobsFailed", Culture); }
        }

        internal static string WarnTooManyJobs
        {
            get { return ResourceManager.GetString("WarnTooManyJobs", Culture); }
        }

        internal static string AnalysisCompleteMessage
        {
            get { return ResourceManager.GetString("AnalysisCompleteMessage", Culture); }
        }

        internal static string AnalysisGridsSuccessful
        {
            get { return ResourceManager.GetString("AnalysisGridsSuccessful", Culture); }
        }

        internal static string OnlySuccessfulJobs
        {
            get { return ResourceManager.GetString("OnlySuccessfulJobs", Culture); }
        }

        /// <summary>
        /// RequiredCredits and AvailableCredits return only the stored text. Any numbers shown with
        /// them are supplied and formatted by the caller.
        /// </summary>
        internal static string RequiredCredits
        {
            get { return ResourceManager.GetString("RequiredCredits", Culture); }
        }

        internal static string AvailableCredits
        {
            get { return ResourceManager.GetString("AvailableCredits", Culture); }
        }

        internal static string Unlimited
        {
            get { return ResourceManager.GetString("Unlimited", Culture); }
        }

        internal static string CompleteNoCharge
        {
            get { return ResourceManager.GetString("CompleteNoCharge", Culture); }
        }

        internal static string CompleteAndCharge
        {
            get { return ResourceManager.GetString("CompleteAndCharge", Culture); }
        }

        internal static string TooFewCredits
        {
            get { return ResourceManager.GetString("TooFewCredits", Culture); }
        }

        internal static string Accept
        {
            get { return ResourceManager.GetString("Accept", Culture); }
        }

        internal static string Decline
        {
            get { return ResourceManager.GetString("Decline", Culture); }
        }

        internal static string ChargeMe
        {
            get { return ResourceManager.GetString("ChargeMe", Culture); }
        }

        internal static string DoNotCharge
        {
            get { return ResourceManager.GetString("DoNotCharge", Culture); }
        }

        internal static string Close
        {
            get { return ResourceManager.GetString("Close", Culture); }
        }

        internal static string PayLater
        {
            get { return ResourceManager.GetString("PayLater", Culture); }
        }

        internal static string CompleteAndPaid
        {
            get { return ResourceManager.GetString("CompleteAndPaid", Culture); }
        }

        internal static string UnableToPay
        {
            get { return ResourceManager.GetString("UnableToPay", Culture); }
        }

        /// <summary>
        /// TimeInHour, TimeInMinute and TimeInSecond each have a plural partner. This class returns
        /// either text unchanged and does no counting or formatting, so choosing the entry and
        /// inserting any number is left to the caller.
        /// </summary>
        internal static string TimeInHour
        {
            get { return ResourceManager.GetString("TimeInHour", Culture); }
        }

        internal static string TimeInHours
        {
            get { return ResourceManager.GetString("TimeInHours", Culture); }
        }

        internal static string TimeInMinute
        {
            get { return ResourceManager.GetString("TimeInMinute", Culture); }
        }

        internal static string TimeInMinutes
        {
            get { return ResourceManager.GetString("TimeInMinutes", Culture); }
        }

        internal static string TimeInSecond
        {
            get { return ResourceManager.GetString("TimeInSecond", Culture); }
        }

        internal static string TimeInSeconds
        {
            get { return ResourceManager.GetString("TimeInSeconds", Culture); }
        }

        internal static string NoLevelsSelected
        {
            get { return ResourceManager.GetString("NoLevelsSelected", Culture); }
        }

        internal static string RoomsNeeded
        {
            get { return ResourceManager.GetString("RoomsNeeded", Culture); }
        }

        internal static string NoFinishedAnalysis
        {
            get { return ResourceManager.GetString("NoFinishedAnalysis", Culture); }
        }

        internal static string ResultsGenerated
        {
            get { return ResourceManager.GetString("ResultsGenerated", Culture); }
        }

        internal static string GenerateResults
        {
            get { return ResourceManager.GetString("GenerateResults", Culture); }
        }

        internal static string BestPractices
        {
            get { return ResourceManager.GetString("BestPractices", Culture); }
        }

        /// <summary>
        /// A new string needs both an entry in the .resx and a property here whose key text matches
        /// it. A property added without the entry returns null in every culture.
        /// </summary>
        internal static string ShowNextTime
        {
            get { return ResourceManager.GetString("ShowNextTime", Culture); }
        }
    }
}
