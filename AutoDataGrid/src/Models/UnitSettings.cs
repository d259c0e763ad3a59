using System;
using AutoDataGrid.Models.Tuple.SpecializedOverrides;

namespace AutoDataGrid.Models
{
    /// <summary>
    /// Settings of one unit of a unit type: its name, the sub-unit it splits into, its factors
    /// against the base unit and its display format. A row of the unit-settings grid.
    /// </summary>
    [Serializable]
    public class UnitSettings
    {
        public ValueVariantsString Unit { get; set; }
        public ValueVariantsString SubUnit { get; set; }
        /// <summary>Shown value = base value * Scale + Delta.</summary>
        public double Scale { get; set; } = 1;
        public double Delta { get; set; }
        /// <summary>Whether Scale and Delta may be changed for a registered unit.</summary>
        public bool DynamicFactors { get; set; }
        /// <summary>Fraction denominator of the display format (1: decimal, with DigitsAfterDot).</summary>
        public uint Denominator { get; set; } = 1;
        public int DigitsAfterDot { get; set; } = 2;
        /// <summary>Remove the unit when the settings are applied.</summary>
        public bool Delete { get; set; }
    }
}
