using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using AutoDataGrid.Resources;
using CommonConverters;

namespace AutoDataGrid.ViewModels
{
    /// <summary>
    /// Checks of cell values; each returns the error text, or null when the value is valid.
    /// </summary>
    public static class PropertyValidation
    {
        /// <summary>Error when value lies outside [min; max]; limits (if any) ends the text.</summary>
        private static string ValidateComparable<T>(T value, T min, T max, string name, string limits) where T : IComparable<T>
        {
            if (value.CompareTo(min) < 0 || value.CompareTo(max) > 0)
            {
                return string.Format(Texts.ValueOutOfRange, name, value, min, max, limits ?? string.Empty).TrimEnd();
            }
            return null;
        }

        public static string ValidateDouble(double value, double min, double max, string name, string limits)
        {
            return double.IsNaN(value) ? null : ValidateComparable(value, min, max, name, limits);
        }

        /// <summary>For any number type: compared as double.</summary>
        public static string ValidateDouble<T>(T value, T min, T max, string name, string limits) where T : IConvertible
        {
            return ValidateDouble(value.ToDouble(CultureInfo.InvariantCulture), min.ToDouble(CultureInfo.InvariantCulture),
                max.ToDouble(CultureInfo.InvariantCulture), name, limits);
        }

        public static string ValidateFloat(float value, float min, float max, string name, string limits)
        {
            return float.IsNaN(value) ? null : ValidateComparable(value, min, max, name, limits);
        }

        public static string ValidateInt(int value, int min, int max, string name, string limits)
        {
            return ValidateComparable(value, min, max, name, limits);
        }

        public static string ValidateUInt(uint value, uint min, uint max, string name, string limits)
        {
            return ValidateComparable(value, min, max, name, limits);
        }

        public static string ValidateDateTime(DateTime value, DateTime min, DateTime max, string name, string limits)
        {
            return ValidateComparable(value, min, max, name, limits);
        }

        /// <summary>Error when a path is given but no file or folder exists there.</summary>
        public static string ValidateFile(string fullName)
        {
            if (!string.IsNullOrEmpty(fullName) && !File.Exists(fullName) && !Directory.Exists(fullName))
            {
                return string.Format(Texts.FileNotFound, fullName);
            }
            return null;
        }

        /// <summary>
        /// Range of a unit value, in base units. args: unit type, min, max, shown unit,
        /// display name, limits, and an error already found (returned first).
        /// </summary>
        public static string ValidateRange(double value, object[] args)
        {
            int type = (int)args[0];
            double min = (double)args[1];
            double max = (double)args[2];
            string unit = args[3] as string;
            string error = args.Length > 6 ? args[6] as string : null;
            if (error != null) return error;
            if (double.IsNaN(value) || (value >= min && value <= max)) return null;
            return string.Format(Texts.ValueOutOfRange, args[4],
                UnitConverter.Convert(value, unit, ref type) + " " + unit,
                UnitConverter.Convert(min, unit, ref type),
                UnitConverter.Convert(max, unit, ref type),
                args[5] as string ?? string.Empty).TrimEnd();
        }

        /// <summary>Error when unit is not among the units of its type. args: available units, unit type.</summary>
        public static string ValidateUnit(string unit, object[] args)
        {
            var available = args[0] as IEnumerable<string>;
            if (string.IsNullOrEmpty(unit) || available == null || available.Contains(unit)) return null;
            return string.Format(Texts.UnitNotAvailable, unit, string.Join(", ", available));
        }
    }
}
