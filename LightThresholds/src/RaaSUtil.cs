/*
 * Converts sky model identifiers used for RaaS (the map's keys) to and from their UI display names
 * (the values). GetSkyModelStringsForDisplay fills the UI list from the values. GetSkyModelForRaaS
 * turns the user's choice back into a key. GetSkyModelForDisplay turns a stored key into its
 * label. Both lookups fall back to the Perez model when nothing matches, so callers get a Perez
 * string instead of null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

using ThresholdResults;


using LightThresholds;


namespace LightThresholds
{
    public class RaaSUtil
    {
        /// <summary>
        /// Capacity 6 matches the six entries. Keys must be unique, because a duplicate would make
        /// the initializer throw while the type is being initialized.
        /// </summary>
        public static readonly Dictionary<string, string> SkyModelMap = new Dictionary<string, string>(6)
        {
            {Resources.SkyModelPerez, Resources.SkyModelPerezDisplay},
            {Resources.SkyModelCIEOvercast, Resources.SkyModelCIEOvercastDisplay},
            {Resources.SkyModelCIEIntermediate, Resources.SkyModelCIEIntermediateDisplay},
            {Resources.SkyModelCIEClear, Resources.SkyModelCIEClearDisplay},
            {Resources.SkyModelCIEUniform, Resources.SkyModelCIEUniformDisplay},
            {Resources.SkyModelDaylightFactor, Resources.SkyModelDaylightFactorDisplay}
        };


        // get all the sky model strings for display in UI 
        public static List<string> GetSkyModelStringsForDisplay()
        {
            List<string> skyModelsForDisplay = new List<string>();

            // Values are added in the dictionary's enumeration order, which fixes the order of
            // entries in the UI list.
            foreach (KeyValuePair<string, string> kvp in SkyModelMap)
            {
                skyModelsForDisplay.Add(kvp.Value);
            }


            return skyModelsForDisplay;
        }

        // look up RaaS sky model for a given sky model display string
        public static string GetSkyModelForRaaS(string skyModelDisplayString)
        {
            // Perez is the default, so an unmatched or null display string still yields a valid
            // RaaS sky model.
            string skyModel = Resources.SkyModelPerez;

            if (SkyModelMap.ContainsValue(skyModelDisplayString))
            {
                foreach (KeyValuePair<string, string> kvp in SkyModelMap)
                {
                    if (kvp.Value.CompareTo(skyModelDisplayString) == 0)
                    {
                        // Takes the first key whose display value matches; this direction needs a
                        // scan because the dictionary indexes only keys.
                        skyModel = kvp.Key;
                        break;
                    }
                }  
            }

            return skyModel;
        }

        /// <summary>
        /// Key-to-display lookup needs no scan. A null key makes ContainsKey throw
        /// ArgumentNullException instead of falling back to the Perez display name.
        /// </summary>
        public static string GetSkyModelForDisplay(string skyModelRaaSString)
        {
            string displayModel = Resources.SkyModelPerezDisplay;

            if (SkyModelMap.ContainsKey(skyModelRaaSString))
            {
                displayModel = SkyModelMap[skyModelRaaSString];
            }

            return displayModel;
        }

    }
}
