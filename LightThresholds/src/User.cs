// The add-in's user settings (user.config), with the defaults that Config.cs and the code imply:
// view overrides on, raw data export off, analysis plane 30 in, thresholds 10-500 fc, Perez sky.
using System.Configuration;

namespace LightThresholds
{
    /// <summary>
    /// Every setting is user scoped. ApplicationSettingsBase loads each one from the user's store
    /// on its first read and, when nothing is stored, converts the DefaultSettingValue text to the
    /// property type.
    /// </summary>
    internal sealed class User : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized marks the instance as synchronized and returns that same instance, which is
        /// why the cast back to User holds. Every caller shares this one object, and its indexer
        /// reads and writes are serialized.
        /// </summary>
        public static User Default { get; } = (User)Synchronized(new User());

        /// <summary>
        /// Stores every setting as its present value. Mono's settings store writes each setting that
        /// was not assigned (never read, or still at its default) as an empty value, which reads back
        /// as an empty text or as 0001-01-01; assigning each one first makes it store its value.
        /// </summary>
        public override void Save()
        {
            // Properties holds one entry for each setting property declared on this class, so a
            // setting added later is covered by Save without any change here.
            foreach (SettingsProperty property in Properties)
            {
                // The read comes first and yields the stored value or the converted default, so no
                // property's value changes. Each assignment also raises SettingChanging and
                // PropertyChanged, so handlers on those events run once per setting during every
                // Save.
                this[property.Name] = this[property.Name];
            }
            // This must run after the loop; otherwise, values never assigned in this session would
            // be written before being marked as assigned.
            base.Save();
        }

        /// <summary>
        /// Each getter casts the indexer value to the property type. The key text must equal the
        /// property name, because settings are registered under that name; a different text throws
        /// SettingsPropertyNotFoundException.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool LogDebugFile { get { return (bool)this["LogDebugFile"]; } set { this["LogDebugFile"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool DisableInWorkshared { get { return (bool)this["DisableInWorkshared"]; } set { this["DisableInWorkshared"] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool OverrideLightingScheme { get { return (bool)this["OverrideLightingScheme"]; } set { this["OverrideLightingScheme"] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool OverrideBackgroundStyle { get { return (bool)this["OverrideBackgroundStyle"]; } set { this["OverrideBackgroundStyle"] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool DisableSectionBox { get { return (bool)this["DisableSectionBox"]; } set { this["DisableSectionBox"] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool TurnOffVisibility { get { return (bool)this["TurnOffVisibility"]; } set { this["TurnOffVisibility"] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool SetPhaseFilterComplete { get { return (bool)this["SetPhaseFilterComplete"]; } set { this["SetPhaseFilterComplete"] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool OverrideViewTemplate { get { return (bool)this["OverrideViewTemplate"]; } set { this["OverrideViewTemplate"] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool TrackModelChanges { get { return (bool)this["TrackModelChanges"]; } set { this["TrackModelChanges"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ExportRawData { get { return (bool)this["ExportRawData"]; } set { this["ExportRawData"] = value; } }

        [UserScopedSetting, DefaultSettingValue("30")]
        public double AnalysisPlaneHeight { get { return (double)this["AnalysisPlaneHeight"]; } set { this["AnalysisPlaneHeight"] = value; } }

        [UserScopedSetting, DefaultSettingValue("30")]
        public double SolarAccessPlaneHeight { get { return (double)this["SolarAccessPlaneHeight"]; } set { this["SolarAccessPlaneHeight"] = value; } }

        /// <summary>
        /// The setters accept any double. Nothing in this class keeps LowerThreshold below
        /// UpperThreshold or either of them within a range.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("10")]
        public double LowerThreshold { get { return (double)this["LowerThreshold"]; } set { this["LowerThreshold"] = value; } }

        [UserScopedSetting, DefaultSettingValue("500")]
        public double UpperThreshold { get { return (double)this["UpperThreshold"]; } set { this["UpperThreshold"] = value; } }

        [UserScopedSetting, DefaultSettingValue("500")]
        public double DNI1 { get { return (double)this["DNI1"]; } set { this["DNI1"] = value; } }

        [UserScopedSetting, DefaultSettingValue("100")]
        public double DHI1 { get { return (double)this["DHI1"]; } set { this["DHI1"] = value; } }

        [UserScopedSetting, DefaultSettingValue("400")]
        public double GHI1 { get { return (double)this["GHI1"]; } set { this["GHI1"] = value; } }

        [UserScopedSetting, DefaultSettingValue("500")]
        public double DNI2 { get { return (double)this["DNI2"]; } set { this["DNI2"] = value; } }

        [UserScopedSetting, DefaultSettingValue("100")]
        public double DHI2 { get { return (double)this["DHI2"]; } set { this["DHI2"] = value; } }

        [UserScopedSetting, DefaultSettingValue("400")]
        public double GHI2 { get { return (double)this["GHI2"]; } set { this["GHI2"] = value; } }

        /// <summary>
        /// The default text has no offset, so it converts to a DateTime that carries no time zone.
        /// The four dates below are converted the same way.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("2010-09-21T09:00:00")]
        public System.DateTime AnalysisTime1 { get { return (System.DateTime)this["AnalysisTime1"]; } set { this["AnalysisTime1"] = value; } }

        [UserScopedSetting, DefaultSettingValue("2010-09-21T15:00:00")]
        public System.DateTime AnalysisTime2 { get { return (System.DateTime)this["AnalysisTime2"]; } set { this["AnalysisTime2"] = value; } }

        [UserScopedSetting, DefaultSettingValue("2010-12-21T00:00:00")]
        public System.DateTime SolarAccessDate { get { return (System.DateTime)this["SolarAccessDate"]; } set { this["SolarAccessDate"] = value; } }

        [UserScopedSetting, DefaultSettingValue("2010-12-21T09:00:00")]
        public System.DateTime SolarAccessStartTime { get { return (System.DateTime)this["SolarAccessStartTime"]; } set { this["SolarAccessStartTime"] = value; } }

        [UserScopedSetting, DefaultSettingValue("2010-12-21T15:00:00")]
        public System.DateTime SolarAccessEndTime { get { return (System.DateTime)this["SolarAccessEndTime"]; } set { this["SolarAccessEndTime"] = value; } }

        /// <summary>
        /// SkyModel and ThresholdUnit are stored as free text. Nothing here limits them to a fixed
        /// set of values.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("perez")]
        public string SkyModel { get { return (string)this["SkyModel"]; } set { this["SkyModel"] = value; } }

        [UserScopedSetting, DefaultSettingValue("fc")]
        public string ThresholdUnit { get { return (string)this["ThresholdUnit"]; } set { this["ThresholdUnit"] = value; } }

        [UserScopedSetting, DefaultSettingValue("2")]
        public int MinimumSolarAccessHours { get { return (int)this["MinimumSolarAccessHours"]; } set { this["MinimumSolarAccessHours"] = value; } }
    }
}
