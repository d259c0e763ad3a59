/*
 * Maps the two Revit image resolutions, DPI_72 and DPI_150, to localized labels in both
 * directions, in maps filled once by the static constructor. GetDPIEnumStrings lists the labels
 * for a UI choice, and a chosen label converts back to an ImageResolution through the string map.
 */
#region Namespaces
using System.Collections.Generic;

using Autodesk.Revit.DB;
#endregion

namespace InsolationAnalysis
{
    class DPIEnumUtility
    {

        public static readonly Dictionary<string, ImageResolution>
            ImageResolutionStringToEnumMap = new Dictionary<string, ImageResolution>(3);

        public static readonly Dictionary<ImageResolution, string>
            ImageResolutionEnumToStringMap = new Dictionary<ImageResolution, string>(3);


        static DPIEnumUtility()
        {
            // Labels are keys, so two equal resource strings would make Add throw during type
            // initialization.
            ImageResolutionStringToEnumMap.Add(Properties.Resources.EnumResolutionDPI_72,
                                    ImageResolution.DPI_72);
            ImageResolutionStringToEnumMap.Add(Properties.Resources.EnumResolutionDPI_150,
                                    ImageResolution.DPI_150);


            ImageResolutionEnumToStringMap.Add(ImageResolution.DPI_72,
                                    Properties.Resources.EnumResolutionDPI_72);
            ImageResolutionEnumToStringMap.Add(ImageResolution.DPI_150,
                                    Properties.Resources.EnumResolutionDPI_150);
        }


        /// <summary>
        /// A utility method to get all image resolution enum string for UI
        /// </summary>
        /// <returns>A list of image resolution enum string</returns>
        public static List<string> GetDPIEnumStrings()
        {
            List<string> retList = new List<string>(4);

            // Builds the list from the string map's keys, so it holds one entry per label added in
            // the static constructor, which is two here.
            foreach (KeyValuePair<string, ImageResolution> pair in ImageResolutionStringToEnumMap)
            {
                retList.Add(pair.Key);
            }

            return retList;
        }
    }
}
