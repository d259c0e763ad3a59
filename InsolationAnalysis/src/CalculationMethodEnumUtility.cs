/*
 * Pairs each of three sky calculation methods with its localized display label, in two static maps
 * filled once by the static constructor, one map for each lookup direction. UI code turns a chosen
 * label back into an enum through the string map and shows a stored enum through the reverse map.
 * The two list methods supply the labels offered in the UI.
 */
#region Namespaces
using System.Collections.Generic;

using Autodesk.Ecotect.EcotectServices;
#endregion

namespace InsolationAnalysis
{
    class CalculationMethodEnumUtility
    {

        public static readonly Dictionary<string, EnumCalculationMethod>
            CalculationMethodStringToEnumMap = new Dictionary<string, EnumCalculationMethod>(3);

        public static readonly Dictionary<EnumCalculationMethod, string>
            CalculationMethodEnumToStringMap = new Dictionary<EnumCalculationMethod, string>(3);


        /// <summary>
        /// static constructor for the utility
        /// </summary>
        static CalculationMethodEnumUtility()
        {
            // Labels are map keys, so if two of these resource strings were equal, Add would throw
            // and the type would fail to initialize.
            CalculationMethodStringToEnumMap.Add(Properties.Resources.EnumCalcPerezCumulativeSky, 
                                    EnumCalculationMethod.PerezCumulativeSky);
            CalculationMethodStringToEnumMap.Add(Properties.Resources.EnumCalcPerezInsolation, 
                                    EnumCalculationMethod.PerezInsolation);
            CalculationMethodStringToEnumMap.Add(Properties.Resources.EnumCalcCIECumulativeSky, 
                                    EnumCalculationMethod.CIECumulativeSky);


            CalculationMethodEnumToStringMap.Add(EnumCalculationMethod.PerezCumulativeSky,
                                    Properties.Resources.EnumCalcPerezCumulativeSky);
            CalculationMethodEnumToStringMap.Add(EnumCalculationMethod.PerezInsolation,
                                    Properties.Resources.EnumCalcPerezInsolation);
            CalculationMethodEnumToStringMap.Add(EnumCalculationMethod.CIECumulativeSky,
                                    Properties.Resources.EnumCalcCIECumulativeSky);
        }


        /// <summary>
        /// A utility method to get all Calculation Method enum string for UI
        /// </summary>
        /// <returns>A list of Calculation Method enum string</returns>
        public static List<string> GetCalculationMethodEnumStrings()
        {
            // Only two of the three mapped methods are offered here; CIECumulativeSky stays in
            // both maps but is not listed.
            List<string> retList = new List<string>(2){
                CalculationMethodEnumToStringMap[EnumCalculationMethod.PerezCumulativeSky],
                CalculationMethodEnumToStringMap[EnumCalculationMethod.PerezInsolation]
            };

            return retList;
        }


        public static List<string> GetStillCalculationMethodEnumStrings()
        {
            // This single label has no entry in either map, so it cannot be converted to an
            // EnumCalculationMethod through them.
            List<string> retList = new List<string>(1)
            {
                Properties.Resources.EnumCalcStillOption
            };

            return retList;
        }
    }
}
