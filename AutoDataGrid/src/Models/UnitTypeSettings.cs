using System;
using System.Collections.Generic;
using System.Linq;
using AutoDataGrid.Models.Tuple.SpecializedOverrides;

namespace AutoDataGrid.Models
{
    /// <summary>
    /// Settings of one unit type: its number, its name, its base unit and the settings of its units.
    /// </summary>
    [Serializable]
    public class UnitTypeSettings
    {
        public int UnitType { get; set; }
        public string Type { get; set; }
        /// <summary>Base unit, chosen among the units of the type.</summary>
        public ValueVariantsString Unit { get; set; }
        public List<UnitSettings> Items { get; set; }
    }

    /// <summary>
    /// Unit type settings that also show the display format of the base unit; the format is
    /// kept in the settings of that unit (CurrentUnit).
    /// </summary>
    [Serializable]
    public class UnitTypeSettingsWithDisplayUnit : UnitTypeSettings
    {
        protected ValueVariantsString _subUnit;
        protected uint _denominator = 1;
        protected int _digitsAfterDot = 2;

        public UnitSettings CurrentUnit
        {
            get { return Items?.FirstOrDefault(item => item.Unit != null && Unit != null && item.Unit.Item1 == Unit.Item1); }
        }

        public ValueVariantsString SubUnit
        {
            get { return _subUnit; }
            set { _subUnit = value; if (CurrentUnit != null) CurrentUnit.SubUnit = value; }
        }

        public uint Denominator
        {
            get { return _denominator; }
            set { _denominator = value; if (CurrentUnit != null) CurrentUnit.Denominator = value; }
        }

        public int DigitsAfterDot
        {
            get { return _digitsAfterDot; }
            set { _digitsAfterDot = value; if (CurrentUnit != null) CurrentUnit.DigitsAfterDot = value; }
        }

        /// <summary>
        /// Takes the display format from the settings of the current (base) unit.
        /// </summary>
        public void UpdateCurrentUnitSettingsInner()
        {
            UnitSettings current = CurrentUnit;
            if (current != null)
            {
                _subUnit = current.SubUnit;
                _denominator = current.Denominator;
                _digitsAfterDot = current.DigitsAfterDot;
            }
        }
    }
}
