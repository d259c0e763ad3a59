/*
 * Reads named entries from the appSettings section of the executing assembly's own configuration
 * file and exposes each one as a typed static property. Every property read goes through
 * getAppSettingValue, which opens the file again through CurrentConfig, so a saved edit shows up
 * on the next read without any cached copy. Most flags are on by default and are turned off only
 * by the exact string "0". A few are off by default and are turned on only by "1". Numeric entries
 * go through getAppSettingValueAsDouble, which gives 0.0 when the entry is missing or cannot be
 * parsed.
 */
using System;
using System.Configuration;
using System.Reflection;

namespace LightThresholds
{
    internal static class Config
    {
        /// <summary>
        /// Each string is the appSettings key read by the property of the same name, so renaming
        /// one changes which entry in the file is read.
        /// </summary>
        private const string CSTR_DebugLogging = "DebugLogging";
        private const string CSTR_Override3DViewLightingScheme = "Override3DViewLightingScheme";
        private const string CSTR_Override3DViewBackgroundStyle = "Override3DViewBackgroundStyle";
        private const string CSTR_Override3DViewSectionBox = "Override3DViewSectionBox";
        private const string CSTR_OverrideVisibilityNonPermanentCategories = "OverrideVisibilityNonPermanentCategories";
        private const string CSTR_OverridePhaseFilter = "OverridePhaseFilter";
        private const string CSTR_OverrideViewTemplate = "OverrideViewTemplate";
        private const string CSTR_TrackModelChanges = "TrackModelChanges";
        private const string CSTR_UseSpecifiedWeatherDataValues = "UseSpecifiedWeatherDataValues";
        private const string CSTR_AnalysisTime1 = "AnalysisTime1";
        private const string CSTR_dni1 = "dni1";
        private const string CSTR_dhi1 = "dhi1";
        private const string CSTR_ghi1 = "ghi1";
        private const string CSTR_AnalysisTime2 = "AnalysisTime2";
        private const string CSTR_dni2 = "dni2";
        private const string CSTR_dhi2 = "dhi2";
        private const string CSTR_ghi2 = "ghi2";
        private const string CSTR_ExportRawData = "ExportRawData";
        private const string CSTR_EnableInWorksharedDoc = "EnableInWorksharedDoc";

        /// <summary>
        /// Allow the JT to re-load the saved configuration.
        /// </summary>
        internal static void Reload()
        {
            // Drops the cached appSettings section, so the next ConfigurationManager access to it
            // reads the file again.
            ConfigurationManager.RefreshSection("appSettings"); 
        }
        
        internal static bool DebugLogging
        {
            get
            {
                string setting = getAppSettingValue(CSTR_DebugLogging);

                // Default-on rule: a missing key, "false", "no" or " 0" all give true, and only
                // the exact text "0" turns logging off.
                if (null != setting && setting == "0")
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// Uses the same default-on rule as DebugLogging, so only "0" disables it.
        /// </summary>
        internal static bool Override3DViewLightingScheme
        {
            get
            {
                string setting = getAppSettingValue(CSTR_Override3DViewLightingScheme);

                if (null != setting && setting == "0")
                    return false;
                else
                    return true;
            }
        }

        internal static bool Override3DViewBackgroundStyle
        {
            get
            {
                string setting = getAppSettingValue(CSTR_Override3DViewBackgroundStyle);

                if (null != setting && setting == "0")
                    return false;
                else
                    return true;
            }
        }

        internal static bool Override3DViewSectionBox
        {
            get
            {
                string setting = getAppSettingValue(CSTR_Override3DViewSectionBox);

                if (null != setting && setting == "0")
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// Uses the default-on rule as well, so an absent key leaves this override active.
        /// </summary>
        internal static bool OverrideVisibilityNonPermanentCategories
        {
            get
            {
                string setting = getAppSettingValue(CSTR_OverrideVisibilityNonPermanentCategories);

                if (null != setting && setting == "0")
                    return false;
                else
                    return true;
            }
        }

        internal static bool OverridePhaseFilter
        {
            get
            {
                string setting = getAppSettingValue(CSTR_OverridePhaseFilter);

                if (null != setting && setting == "0")
                    return false;
                else
                    return true;
            }
        }

        internal static bool OverrideViewTemplate
        {
            get
            {
                string setting = getAppSettingValue(CSTR_OverrideViewTemplate);

                if (null != setting && setting == "0")
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// Uses the default-on rule, so tracking stays enabled unless the file holds exactly "0".
        /// </summary>
        internal static bool TrackModelChanges
        {
            get
            {
                string setting = getAppSettingValue(CSTR_TrackModelChanges);

                if (null != setting && setting == "0")
                    return false;
                else
                    return true;
            }
        }

        internal static bool UseSpecifiedWeatherDataValues
        {
            get
            {
                string setting = getAppSettingValue(CSTR_UseSpecifiedWeatherDataValues);

                // Default-off rule, the reverse of the flags above: only the exact text "1"
                // enables it, and a missing key, "true" or "yes" all give false.
                if (null != setting && setting == "1")
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Returned unparsed, and null when the key is absent, so callers must handle null
        /// themselves.
        /// </summary>
        internal static String AnalysisTime1
        {
            get { return getAppSettingValue(CSTR_AnalysisTime1); }
        }

        /// <summary>
        /// Gives 0.0 when the key is missing or its text is not a number, so a stored "0" cannot be
        /// told apart from a missing entry.
        /// </summary>
        internal static double dni1
        {
            get { return getAppSettingValueAsDouble(CSTR_dni1); }
        }

        internal static double dhi1
        {
            get { return getAppSettingValueAsDouble(CSTR_dhi1); }
        }

        internal static double ghi1
        {
            get { return getAppSettingValueAsDouble(CSTR_ghi1); }
        }

        /// <summary>
        /// Like AnalysisTime1, this is raw text or null.
        /// </summary>
        internal static String AnalysisTime2
        {
            get { return getAppSettingValue(CSTR_AnalysisTime2); }
        }

        internal static double dni2
        {
            get { return getAppSettingValueAsDouble(CSTR_dni2); }
        }

        internal static double dhi2
        {
            get { return getAppSettingValueAsDouble(CSTR_dhi2); }
        }

        internal static double ghi2
        {
            get { return getAppSettingValueAsDouble(CSTR_ghi2); }
        }

        internal static bool ExportRawData
        {
            get
            {
                string setting = getAppSettingValue(CSTR_ExportRawData);

                // Uses the default-off rule, so raw data is exported only when the value is "1".
                if (null != setting && setting == "1")
                    return true;
                else
                    return false;
            }
        } 

        internal static bool EnableInWorksharedDoc
        {
            get
            {
                string setting = getAppSettingValue(CSTR_EnableInWorksharedDoc);

                // Applies the same "1"-only rule as ExportRawData, written as a single expression.
                return (null != setting && setting == "1");
            }
        }
                           
        private static System.Configuration.Configuration CurrentConfig
        {
            get
            {
                //While this can be cached, the retrieval time is miniscule, and since the config rarely
                //changes, this will give better responsiveness for changes to the config.
                //Alternately, hooking on file watchers and updating a local copy could also be 
                //where we can get more responsive updates without going back to disk too often.
                return ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
            }
        }

        private static string getAppSettingValue(String key)
        {
            // The indexer yields null for a key that is not present instead of throwing, which is
            // why the null check follows.
            KeyValueConfigurationElement setting = CurrentConfig.AppSettings.Settings[key];
            if (null != setting)
            {
                return setting.Value;
            }
            else
            {
                // Null means absent: the bool getters turn it into their default, and
                // getAppSettingValueAsDouble turns it into 0.0.
                return null;
            }
        }

        private static double getAppSettingValueAsDouble(String key)
        {
            double retVal = 0.0;
            string setting = getAppSettingValue(key);
            if (null != setting)
            {
                try
                {
                    // Double.Parse uses the current culture, so whether "1.5" or "1,5" reads as
                    // one and a half depends on the decimal separator in effect.
                    retVal = Double.Parse(setting);
                }
                catch
                {
                    // Empty or non-numeric text such as "abc" throws here and falls back to 0.0,
                    // the same result as a missing key.
                    retVal = 0.0;
                }
            }
            return retVal;
        }
    }
}
