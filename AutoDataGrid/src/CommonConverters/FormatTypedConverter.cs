using System;
using System.Collections.Generic;

namespace CommonConverters
{
    /// <summary>
    /// Display format of values per (unit type, unit): fraction denominator, digits after the
    /// decimal point and the sub-unit a value is split into (e.g. feet and inches).
    /// </summary>
    public static class FormatTypedConverter
    {
        public static Dictionary<Tuple<int, string>, uint> Denominators { get; } = new Dictionary<Tuple<int, string>, uint>();
        public static Dictionary<Tuple<int, string>, int> UnitDecimalPrecisions { get; } = new Dictionary<Tuple<int, string>, int>();
        public static Dictionary<Tuple<int, string>, string> UnitsToSplit { get; } = new Dictionary<Tuple<int, string>, string>();

        public static void ClearDenominator() { Denominators.Clear(); }
        public static void ClearUnitDecimalPrecision() { UnitDecimalPrecisions.Clear(); }
        public static void ClearUnitsToSplit() { UnitsToSplit.Clear(); }

        public static void RemoveDenominator(Tuple<int, string> key) { Denominators.Remove(key); }
        public static void RemoveUnitDecimalPrecision(Tuple<int, string> key) { UnitDecimalPrecisions.Remove(key); }
        public static void RemoveUnitToSplit(Tuple<int, string> key) { UnitsToSplit.Remove(key); }

        public static void SetDenominator(Tuple<int, string> key, uint denominator) { Denominators[key] = denominator; }
        public static void SetUnitDecimalPrecision(Tuple<int, string> key, int precision) { UnitDecimalPrecisions[key] = precision; }

        /// <summary>A sub-unit equal to the unit itself means no split.</summary>
        public static void SetUnitToSplit(Tuple<int, string> key, string subUnit)
        {
            if (subUnit == null || subUnit == key.Item2) UnitsToSplit.Remove(key);
            else UnitsToSplit[key] = subUnit;
        }
    }
}
