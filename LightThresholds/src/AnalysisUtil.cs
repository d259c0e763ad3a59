/*
 * Translates between AnalysisType values and the strings shown in the UI, using one static map for
 * both directions. GetAnalysisTypeStringsForDisplay lists the map's values in its enumeration
 * order. GetAnalysisTypeForString reverses a chosen string back to its key. A listed string maps
 * back to its own key as long as the display strings stay distinct.
 */
using System;
using System.Collections.Generic;
using ThresholdResults;

namespace LightThresholds
{
    public class AnalysisUtil
    {
        // for mapping the enum analysis type value to a string that is shown in the UI
        public static readonly Dictionary<AnalysisType, string> AnalysisTypeDisplayNameMap = new Dictionary<AnalysisType, string>()
        {
            {AnalysisType.none, Resources.AnalysisTypeForDisplayCustom},
            {AnalysisType.Daylighting, Resources.AnalysisTypeForDisplayLEED2009},
            {AnalysisType.LEED, Resources.AnalysisTypeForDisplayLEEDv40},
            {AnalysisType.SolarAccess, Resources.AnalysisTypeForDisplaySolarAccess}
        };
        

        // get all analysis type strings for display 
        public static List<string> GetAnalysisTypeStringsForDisplay()
        {
            List<string> names = new List<string>();
            foreach (KeyValuePair<AnalysisType, string> kvp in AnalysisTypeDisplayNameMap)
            {
                names.Add(kvp.Value);
            }
            return names;
        }

        // get Analysis type based on its display string
        public static AnalysisType GetAnalysisTypeForString(string analysisTypeDisplayString)
        {
            // Unknown or null input falls back to none, the entry shown as the custom analysis
            // type.
            AnalysisType type = AnalysisType.none;

            // ContainsValue scans the values once, and the loop below finds the matching key; with
            // four entries both scans are cheap.
            if (AnalysisTypeDisplayNameMap.ContainsValue(analysisTypeDisplayString))
            {
                foreach (KeyValuePair<AnalysisType, string> kvp in AnalysisTypeDisplayNameMap)
                {
                    // CompareTo compares using the current culture rather than ordinally, and
                    // break keeps the first matching entry.
                    if (kvp.Value.CompareTo(analysisTypeDisplayString) == 0)
                    {
                        type = kvp.Key;
                        break;
                    }
                }
            }

            return type;
        }
    }
}
