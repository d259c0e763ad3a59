using System;
using System.Collections.Generic;
using System.Linq;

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

        /// <summary>These remove the entries of the given unit types only.</summary>
        public static void ClearDenominator(ICollection<int> types) { Clear(Denominators, types); }
        public static void ClearUnitDecimalPrecision(ICollection<int> types) { Clear(UnitDecimalPrecisions, types); }
        public static void ClearUnitsToSplit(ICollection<int> types) { Clear(UnitsToSplit, types); }

        private static void Clear<TValue>(Dictionary<Tuple<int, string>, TValue> table, ICollection<int> types)
        {
            foreach (var key in table.Keys.Where(key => types.Contains(key.Item1)).ToList()) table.Remove(key);
        }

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
