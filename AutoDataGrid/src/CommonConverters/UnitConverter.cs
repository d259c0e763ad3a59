using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonConverters
{
    /// <summary>
    /// Converts values between the base unit of a unit type and its other units.
    /// A shown value is the base value * scale + delta of its unit. Types: 0 unitless,
    /// 1 length (base m), 2 angle (base rad); more can be added through the tables.
    /// </summary>
    public static class UnitConverter
    {
        public static Dictionary<int, string> BaseUnits { get; } = new Dictionary<int, string>
        {
            { 0, "" }, { 1, "m" }, { 2, "rad" }
        };

        public static Dictionary<int, string> TypeNames { get; } = new Dictionary<int, string>
        {
            { 0, "Unitless" }, { 1, "Length" }, { 2, "Angle" }
        };

        public static Dictionary<int, Dictionary<string, double>> ScaleValues { get; } = new Dictionary<int, Dictionary<string, double>>
        {
            { 0, new Dictionary<string, double> { { "", 1 } } },
            { 1, new Dictionary<string, double> { { "m", 1 }, { "mm", 1000 }, { "cm", 100 }, { "km", 0.001 }, { "in", 1 / 0.0254 }, { "ft", 1 / 0.3048 } } },
            { 2, new Dictionary<string, double> { { "rad", 1 }, { "°", 180 / Math.PI }, { "grad", 200 / Math.PI } } }
        };

        public static Dictionary<int, Dictionary<string, double>> DeltaValues { get; } = new Dictionary<int, Dictionary<string, double>>
        {
            { 0, new Dictionary<string, double>() },
            { 1, new Dictionary<string, double>() },
            { 2, new Dictionary<string, double>() }
        };

        /// <summary>(type, unit) pairs whose factors may be changed in the unit settings.</summary>
        public static List<Tuple<int, string>> DynamicFactors { get; } = new List<Tuple<int, string>>();

        /// <summary>Units of a type, the base unit first; empty for an unknown type.</summary>
        public static IEnumerable<string> AvailableUnits(int type)
        {
            Dictionary<string, double> scales;
            if (!ScaleValues.TryGetValue(type, out scales)) return new string[0];
            string baseUnit;
            BaseUnits.TryGetValue(type, out baseUnit);
            return scales.Keys.OrderBy(unit => unit == baseUnit ? 0 : 1).ToList();
        }

        /// <summary>
        /// Sets type to the type that owns unit, if the unit is not one of the current type.
        /// An unknown, null or empty unit leaves the type as it is.
        /// </summary>
        public static void CheckType(string unit, ref int type)
        {
            if (string.IsNullOrEmpty(unit)) return;
            Dictionary<string, double> scales;
            if (ScaleValues.TryGetValue(type, out scales) && scales.ContainsKey(unit)) return;
            foreach (var pair in ScaleValues)
            {
                if (pair.Value.ContainsKey(unit))
                {
                    type = pair.Key;
                    return;
                }
            }
        }

        /// <summary>Base value to the value shown in unit. A null/empty or unknown unit shows the base value.</summary>
        public static double Convert(double value, string unit, ref int type)
        {
            double scale, delta;
            if (!GetFactors(unit, ref type, out scale, out delta)) return value;
            return value * scale + delta;
        }

        /// <summary>Value shown in unit back to the base value.</summary>
        public static double ConvertBack(double value, string unit, ref int type)
        {
            double scale, delta;
            if (!GetFactors(unit, ref type, out scale, out delta)) return value;
            return (value - delta) / scale;
        }

        private static bool GetFactors(string unit, ref int type, out double scale, out double delta)
        {
            scale = 1;
            delta = 0;
            if (string.IsNullOrEmpty(unit)) return false;
            CheckType(unit, ref type);
            Dictionary<string, double> table;
            if (!ScaleValues.TryGetValue(type, out table) || !table.TryGetValue(unit, out scale)) return false;
            if (DeltaValues.TryGetValue(type, out table)) table.TryGetValue(unit, out delta);
            return true;
        }
    }
}
