/*
 * Converts between the localized labels shown in detail parameter options and the legend and three
 * kinds of analysis result enums: result accumulators, PV result accumulators and result units.
 * The static constructor fills each pair of maps once, label-to-enum for reading a UI choice and
 * enum-to-label for showing a stored one. The three list methods return the label keys for UI
 * lists. Two further maps give a numeric factor per unit, one for displayed values and one for
 * cost, and Ft2ToM2 converts square feet to square metres.
 */
#region Namespaces
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Ecotect.EcotectServices;
#endregion

namespace InsolationAnalysis
{
    /// <summary>
    /// This is an utility to manage the EnumResultAccumulator enums
    /// format them to the proper output in both detail parameter options
    /// and the legend
    /// </summary>
    class DisplayEnumUtility
    {
        /// <summary>
        /// DataStringToEnumMap and DataEnumToStringMap hold the same three pairs in opposite
        /// directions, so a label added to one map without the other breaks round trips.
        /// </summary>
        public static readonly Dictionary<string, EnumResultAccumulator>
            DataStringToEnumMap = new Dictionary<string, EnumResultAccumulator>(3);
        public static readonly Dictionary<EnumResultAccumulator, string>
            DataEnumToStringMap = new Dictionary<EnumResultAccumulator, string>(3);

        public static readonly Dictionary<string, EnumResultUnits>
            UnitStringToEnumMap = new Dictionary<string, EnumResultUnits>(3);
        public static readonly Dictionary<EnumResultUnits, string>
            UnitEnumToStringMap = new Dictionary<EnumResultUnits, string>(3);

        /// <summary>
        /// Unit/ft2
        /// </summary>
        public static readonly Dictionary<EnumResultUnits, double>
            UnitEnumToMultiplierMap = new Dictionary<EnumResultUnits, double>(3);

        /// <summary>
        /// Parallel to UnitEnumToMultiplierMap but with different factors per unit: WHperM2 gets
        /// 0.001 and KWHperM2 gets 1, the reverse of the display map.
        /// </summary>
        public static readonly Dictionary<EnumResultUnits, double>
            UnitCostEnumToMultiplierMap = new Dictionary<EnumResultUnits, double>(3);

        public static readonly Dictionary<string, EnumPVResultAccumulator>
            PVDataStringToEnumMap = new Dictionary<string, EnumPVResultAccumulator>(3);
        public static readonly Dictionary<EnumPVResultAccumulator, string>
            PVDataEnumToStringMap = new Dictionary<EnumPVResultAccumulator, string>(3);

        /// <summary>
        /// One square foot is 0.092903 square metres, so an area in square feet multiplied by this
        /// gives square metres.
        /// </summary>
        public static readonly double Ft2ToM2 = 0.092903;

        /// <summary>
        /// static constructor for the utility
        /// </summary>
        static DisplayEnumUtility()
        {
            // Labels are keys, so two equal resource strings among these three would make Add
            // throw and the type would fail to initialize.
            DataStringToEnumMap.Add(Properties.Resources.CumulativeInsolationLabel,
                                    EnumResultAccumulator.Cumulative);
            DataStringToEnumMap.Add(Properties.Resources.PeakInsolationLabel,
                                    EnumResultAccumulator.Peak);
            DataStringToEnumMap.Add(Properties.Resources.AverageInsolationLabel,
                                    EnumResultAccumulator.Average);

            DataEnumToStringMap.Add(EnumResultAccumulator.Cumulative,
                                    Properties.Resources.CumulativeInsolationLabel);
            DataEnumToStringMap.Add(EnumResultAccumulator.Peak,
                                    Properties.Resources.PeakInsolationLabel);
            DataEnumToStringMap.Add(EnumResultAccumulator.Average,
                                    Properties.Resources.AverageInsolationLabel);

            // CumulativeInsolationLabel is also a key in DataStringToEnumMap, so the same label
            // converts to EnumResultAccumulator.Cumulative or to
            // EnumPVResultAccumulator.Cumulative depending on which map the caller uses.
            PVDataStringToEnumMap.Add(Properties.Resources.CumulativeInsolationLabel,
                                    EnumPVResultAccumulator.Cumulative);
            PVDataStringToEnumMap.Add(Properties.Resources.PVEnergyAVFType,
                                    EnumPVResultAccumulator.PVEnergy);
            PVDataStringToEnumMap.Add(Properties.Resources.PaybackAVFType,
                                    EnumPVResultAccumulator.Payback);

            PVDataEnumToStringMap.Add(EnumPVResultAccumulator.Cumulative,
                                    Properties.Resources.CumulativeInsolationLabel);
            PVDataEnumToStringMap.Add(EnumPVResultAccumulator.PVEnergy,
                                    Properties.Resources.PVEnergyAVFType);
            PVDataEnumToStringMap.Add(EnumPVResultAccumulator.Payback,
                                    Properties.Resources.PaybackAVFType);


            UnitStringToEnumMap.Add(Properties.Resources.EnumUnitsWhperM2,
                                    EnumResultUnits.WHperM2);
            UnitStringToEnumMap.Add(Properties.Resources.EnumUnitsKWhperM2,
                                    EnumResultUnits.KWHperM2);
            UnitStringToEnumMap.Add(Properties.Resources.EnumUnitsBTUperFt2,
                                    EnumResultUnits.BTUperft2);

            UnitEnumToStringMap.Add(EnumResultUnits.WHperM2,
                                    Properties.Resources.EnumUnitsWhperM2);
            UnitEnumToStringMap.Add(EnumResultUnits.KWHperM2,
                                    Properties.Resources.EnumUnitsKWhperM2);
            UnitEnumToStringMap.Add(EnumResultUnits.BTUperft2,
                                    Properties.Resources.EnumUnitsBTUperFt2);

            // WHperM2 has factor 1, so the other factors are relative to it: a value of 2500 times
            // these gives 2500 for WHperM2, 2.5 for KWHperM2 and 792.5 for BTUperft2.
            UnitEnumToMultiplierMap.Add(EnumResultUnits.WHperM2, 1);
            UnitEnumToMultiplierMap.Add(EnumResultUnits.KWHperM2, 0.001 );
            UnitEnumToMultiplierMap.Add(EnumResultUnits.BTUperft2, 0.317);

            // Here KWHperM2 has factor 1: a value of 2500 times these gives 2.5 for WHperM2, 2500
            // for KWHperM2 and about 0.733 for BTUperft2.
            UnitCostEnumToMultiplierMap.Add(EnumResultUnits.WHperM2, 0.001);
            UnitCostEnumToMultiplierMap.Add(EnumResultUnits.KWHperM2, 1);
            UnitCostEnumToMultiplierMap.Add(EnumResultUnits.BTUperft2, 0.000293071 );

        }

        /// <summary>
        /// A utility method to get all Data enum string for UI
        /// </summary>
        /// <returns>A list of Data enum string</returns>
        public static List<string> GetDataEnumStrings()
        {
            // Enumerates the label keys of DataStringToEnumMap, so the list holds one entry per
            // accumulator label added in the static constructor, which is three here.
            List<string> retList = new List<string>(3);

            foreach(KeyValuePair<string, EnumResultAccumulator> pair in DataStringToEnumMap)
            {
                retList.Add(pair.Key);
            }

            return retList;
        }

        /// <summary>
        /// A utility method to get all Data enum string for UI
        /// </summary>
        /// <returns>A list of Data enum string</returns>
        public static List<string> GetPVDataEnumStrings()
        {
            // Follows the same pattern over PVDataStringToEnumMap: three labels, the first of them
            // shared with the non-PV list.
            List<string> retList = new List<string>(3);

            foreach (KeyValuePair<string, EnumPVResultAccumulator> pair in PVDataStringToEnumMap)
            {
                retList.Add(pair.Key);
            }

            return retList;
        }

        /// <summary>
        /// A utility method to get all unit enum string for UI
        /// </summary>
        /// <returns>A list of unit enum string</returns>
        public static List<string> GetUnitEnumStrings()
        {
            // Lists the three unit labels; a chosen label must be converted back through
            // UnitStringToEnumMap before looking up a multiplier.
            List<string> retList = new List<string>(3);

            foreach (KeyValuePair<string, EnumResultUnits> pair in UnitStringToEnumMap)
            {
                retList.Add(pair.Key);
            }

            return retList;
        }
    }
}
