// The add-in's strings, read from Resources.resx (embedded as LightThresholds.Resources.resources).
using System.Globalization;
using System.Resources;

namespace LightThresholds
{
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager => resourceMan ?? (resourceMan = new ResourceManager("LightThresholds.Resources", typeof(Resources).Assembly));

        internal static CultureInfo Culture { get; set; }

        internal static string Title => ResourceManager.GetString("Title", Culture);
        internal static string LightAnalysis => ResourceManager.GetString("LightAnalysis", Culture);
        internal static string RunAnalysisButtonText => ResourceManager.GetString("RunAnalysisButtonText", Culture);
        internal static string RunAnalysisButtonTooltip => ResourceManager.GetString("RunAnalysisButtonTooltip", Culture);
        internal static string GenerateResultsButtonText => ResourceManager.GetString("GenerateResultsButtonText", Culture);
        internal static string GenerateResultsToolTip => ResourceManager.GetString("GenerateResultsToolTip", Culture);
        internal static string All => ResourceManager.GetString("All", Culture);
        internal static string LARViewName => ResourceManager.GetString("LARViewName", Culture);
        internal static string DaylightingViewName => ResourceManager.GetString("DaylightingViewName", Culture);
        internal static string SkyModelPerez => ResourceManager.GetString("SkyModelPerez", Culture);
        internal static string SkyModelCIEOvercast => ResourceManager.GetString("SkyModelCIEOvercast", Culture);
        internal static string SkyModelCIEIntermediate => ResourceManager.GetString("SkyModelCIEIntermediate", Culture);
        internal static string SkyModelCIEClear => ResourceManager.GetString("SkyModelCIEClear", Culture);
        internal static string SkyModelCIEUniform => ResourceManager.GetString("SkyModelCIEUniform", Culture);
        internal static string SkyModelDaylightFactor => ResourceManager.GetString("SkyModelDaylightFactor", Culture);
        internal static string SkyModelPerezDisplay => ResourceManager.GetString("SkyModelPerezDisplay", Culture);
        internal static string SkyModelCIEOvercastDisplay => ResourceManager.GetString("SkyModelCIEOvercastDisplay", Culture);
        internal static string SkyModelCIEIntermediateDisplay => ResourceManager.GetString("SkyModelCIEIntermediateDisplay", Culture);
        internal static string SkyModelCIEClearDisplay => ResourceManager.GetString("SkyModelCIEClearDisplay", Culture);
        internal static string SkyModelCIEUniformDisplay => ResourceManager.GetString("SkyModelCIEUniformDisplay", Culture);
        internal static string SkyModelDaylightFactorDisplay => ResourceManager.GetString("SkyModelDaylightFactorDisplay", Culture);
        internal static string AnalysisTypeForDisplayCustom => ResourceManager.GetString("AnalysisTypeForDisplayCustom", Culture);
        internal static string AnalysisTypeForDisplayLEED2009 => ResourceManager.GetString("AnalysisTypeForDisplayLEED2009", Culture);
        internal static string AnalysisTypeForDisplayLEEDv40 => ResourceManager.GetString("AnalysisTypeForDisplayLEEDv40", Culture);
        internal static string AnalysisTypeForDisplaySolarAccess => ResourceManager.GetString("AnalysisTypeForDisplaySolarAccess", Culture);
        internal static string Create3DRDAView => ResourceManager.GetString("Create3DRDAView", Culture);
        internal static string Reset3DView => ResourceManager.GetString("Reset3DView", Culture);
        internal static string Update3DView => ResourceManager.GetString("Update3DView", Culture);
        internal static string PerformDaylightingAnalysis => ResourceManager.GetString("PerformDaylightingAnalysis", Culture);
        internal static string ResetRDAStatus => ResourceManager.GetString("ResetRDAStatus", Culture);
        internal static string SaveAnalysisStatus => ResourceManager.GetString("SaveAnalysisStatus", Culture);
        internal static string SaveJobId => ResourceManager.GetString("SaveJobId", Culture);
        internal static string StoreAnalysisDate => ResourceManager.GetString("StoreAnalysisDate", Culture);
        internal static string StoreDaylightingResultRefs => ResourceManager.GetString("StoreDaylightingResultRefs", Culture);
        internal static string WarnOnClosing => ResourceManager.GetString("WarnOnClosing", Culture);
        internal static string WarnOnClosingButton1 => ResourceManager.GetString("WarnOnClosingButton1", Culture);
        internal static string WarnOnClosingButton2 => ResourceManager.GetString("WarnOnClosingButton2", Culture);
        internal static string MessageOnClosing => ResourceManager.GetString("MessageOnClosing", Culture);
        internal static string MessageOnClosing2 => ResourceManager.GetString("MessageOnClosing2", Culture);
        internal static string AnalysisRunningMessage => ResourceManager.GetString("AnalysisRunningMessage", Culture);
        internal static string ProcessingJobs => ResourceManager.GetString("ProcessingJobs", Culture);
        internal static string CompletedJobs => ResourceManager.GetString("CompletedJobs", Culture);
        internal static string FailedJobs => ResourceManager.GetString("FailedJobs", Culture);
        internal static string ResultsPendingButton1 => ResourceManager.GetString("ResultsPendingButton1", Culture);
        internal static string ResultsPendingButton2 => ResourceManager.GetString("ResultsPendingButton2", Culture);
        internal static string CancelComplete => ResourceManager.GetString("CancelComplete", Culture);
        internal static string WarnChargeForJob => ResourceManager.GetString("WarnChargeForJob", Culture);
        internal static string WarnChargeForJobs => ResourceManager.GetString("WarnChargeForJobs", Culture);
        internal static string YesCancel => ResourceManager.GetString("YesCancel", Culture);
        internal static string NoCancel => ResourceManager.GetString("NoCancel", Culture);
        internal static string SaveDocument => ResourceManager.GetString("SaveDocument", Culture);
        internal static string WarnNoFloors => ResourceManager.GetString("WarnNoFloors", Culture);
        internal static string WarnNoRooms => ResourceManager.GetString("WarnNoRooms", Culture);
        internal static string LoginFailed => ResourceManager.GetString("LoginFailed", Culture);
        internal static string WarnUnableToSetStatus => ResourceManager.GetString("WarnUnableToSetStatus", Culture);
        internal static string WarnUnableToGetDialogSelections => ResourceManager.GetString("WarnUnableToGetDialogSelections", Culture);
        internal static string WarnSetupSharedParamsFailed => ResourceManager.GetString("WarnSetupSharedParamsFailed", Culture);
        internal static string WarnNoSchedule => ResourceManager.GetString("WarnNoSchedule", Culture);
        internal static string UploadingMsg => ResourceManager.GetString("UploadingMsg", Culture);
        internal static string WarnNoAnalysisJob => ResourceManager.GetString("WarnNoAnalysisJob", Culture);
        internal static string WarnUnexpected => ResourceManager.GetString("WarnUnexpected", Culture);
        internal static string WarnNoTransaction => ResourceManager.GetString("WarnNoTransaction", Culture);
        internal static string UnableToGetRenderCost => ResourceManager.GetString("UnableToGetRenderCost", Culture);
        internal static string NoClimateData => ResourceManager.GetString("NoClimateData", Culture);
        internal static string WarnWeatherStationUnavailable => ResourceManager.GetString("WarnWeatherStationUnavailable", Culture);
        internal static string WarnNoWeatherStation => ResourceManager.GetString("WarnNoWeatherStation", Culture);
        internal static string UnexpectedError => ResourceManager.GetString("UnexpectedError", Culture);
        internal static string NoClearDate => ResourceManager.GetString("NoClearDate", Culture);
        internal static string ClimateServerBad => ResourceManager.GetString("ClimateServerBad", Culture);
        internal static string WarnNoHoursDirectSun => ResourceManager.GetString("WarnNoHoursDirectSun", Culture);
        internal static string WarnFailedToSubscribeIdling => ResourceManager.GetString("WarnFailedToSubscribeIdling", Culture);
        internal static string UploadFailedMessage => ResourceManager.GetString("UploadFailedMessage", Culture);
        internal static string WarnFailedSPD => ResourceManager.GetString("WarnFailedSPD", Culture);
        internal static string RunningInCloud => ResourceManager.GetString("RunningInCloud", Culture);
        internal static string UnableToReconnect => ResourceManager.GetString("UnableToReconnect", Culture);
        internal static string AnalysisFailedMessage => ResourceManager.GetString("AnalysisFailedMessage", Culture);
        internal static string PreviousResultsMayBeAvailable => ResourceManager.GetString("PreviousResultsMayBeAvailable", Culture);
        internal static string WarnJobsFailed => ResourceManager.GetString("WarnJobsFailed", Culture);
        internal static string WarnTooManyJobs => ResourceManager.GetString("WarnTooManyJobs", Culture);
        internal static string AnalysisCompleteMessage => ResourceManager.GetString("AnalysisCompleteMessage", Culture);
        internal static string AnalysisGridsSuccessful => ResourceManager.GetString("AnalysisGridsSuccessful", Culture);
        internal static string OnlySuccessfulJobs => ResourceManager.GetString("OnlySuccessfulJobs", Culture);
        internal static string RequiredCredits => ResourceManager.GetString("RequiredCredits", Culture);
        internal static string AvailableCredits => ResourceManager.GetString("AvailableCredits", Culture);
        internal static string Unlimited => ResourceManager.GetString("Unlimited", Culture);
        internal static string CompleteNoCharge => ResourceManager.GetString("CompleteNoCharge", Culture);
        internal static string CompleteAndCharge => ResourceManager.GetString("CompleteAndCharge", Culture);
        internal static string TooFewCredits => ResourceManager.GetString("TooFewCredits", Culture);
        internal static string Accept => ResourceManager.GetString("Accept", Culture);
        internal static string Decline => ResourceManager.GetString("Decline", Culture);
        internal static string ChargeMe => ResourceManager.GetString("ChargeMe", Culture);
        internal static string DoNotCharge => ResourceManager.GetString("DoNotCharge", Culture);
        internal static string Close => ResourceManager.GetString("Close", Culture);
        internal static string PayLater => ResourceManager.GetString("PayLater", Culture);
        internal static string CompleteAndPaid => ResourceManager.GetString("CompleteAndPaid", Culture);
        internal static string UnableToPay => ResourceManager.GetString("UnableToPay", Culture);
        internal static string TimeInHour => ResourceManager.GetString("TimeInHour", Culture);
        internal static string TimeInHours => ResourceManager.GetString("TimeInHours", Culture);
        internal static string TimeInMinute => ResourceManager.GetString("TimeInMinute", Culture);
        internal static string TimeInMinutes => ResourceManager.GetString("TimeInMinutes", Culture);
        internal static string TimeInSecond => ResourceManager.GetString("TimeInSecond", Culture);
        internal static string TimeInSeconds => ResourceManager.GetString("TimeInSeconds", Culture);
        internal static string NotEnoughCredits => ResourceManager.GetString("NotEnoughCredits", Culture);
        internal static string NoLevelsSelected => ResourceManager.GetString("NoLevelsSelected", Culture);
        internal static string RoomsNeeded => ResourceManager.GetString("RoomsNeeded", Culture);
        internal static string NoFinishedAnalysis => ResourceManager.GetString("NoFinishedAnalysis", Culture);
        internal static string ResultsGenerated => ResourceManager.GetString("ResultsGenerated", Culture);
        internal static string GenerateResults => ResourceManager.GetString("GenerateResults", Culture);
        internal static string BestPractices => ResourceManager.GetString("BestPractices", Culture);
        internal static string ShowNextTime => ResourceManager.GetString("ShowNextTime", Culture);
    }
}
