/*
 * Turns the static unit tables of UnitConverter and FormatTypedConverter into editable settings
 * models, one entry per unit type in ascending type order. The constructor walks the unit types,
 * and NewUnitSettings fills one row per unit. When a table lacks an entry for a type or unit, a
 * default is used in its place: the base unit is null, the type name is the type number, the delta
 * is 0, the sub-unit is the unit itself, the denominator is 1 and there are 2 digits after the
 * dot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoDataGrid.Models;
using AutoDataGrid.Models.Tuple.SpecializedOverrides;

namespace CommonConverters
{
    /// <summary>
    /// The current unit tables of UnitConverter and FormatTypedConverter as settings models,
    /// one per unit type, each with the settings of its units.
    /// </summary>
    public class FormatConverterSettings<T> : List<T> where T : UnitTypeSettings, new()
    {
        public FormatConverterSettings()
        {
            foreach (var pair in UnitConverter.ScaleValues.OrderBy(item => item.Key))
            {
                int type = pair.Key;
                var units = UnitConverter.AvailableUnits(type).ToList();
                string baseUnit;
                // When no base unit is listed, baseUnit stays null, so the type's Unit variant
                // starts with no selection.
                UnitConverter.BaseUnits.TryGetValue(type, out baseUnit);
                string typeName;
                // When a type has no name, its number is used as text; type 3 becomes "3".
                UnitConverter.TypeNames.TryGetValue(type, out typeName);
                // The same units list is used as the choices of the type's Unit and of every unit
                // row. UpdateCurrentUnitSettingsInner runs only for
                // UnitTypeSettingsWithDisplayUnit entries, and only after all properties here have
                // been set.
                var setting = new T
                {
                    UnitType = type,
                    Type = typeName ?? type.ToString(),
                    Unit = new ValueVariantsString(baseUnit, units),
                    Items = units.Select(unit => NewUnitSettings(type, unit, units)).ToList()
                };
                (setting as UnitTypeSettingsWithDisplayUnit)?.UpdateCurrentUnitSettingsInner();
                Add(setting);
            }
        }

        protected static UnitSettings NewUnitSettings(int type, string unit, List<string> units)
        {
            // One (type, unit) key serves the split-unit, denominator, precision and
            // dynamic-factor tables.
            var key = new Tuple<int, string>(type, unit);
            double delta;
            UnitConverter.DeltaValues.TryGetValue(type, out var deltas);
            // A missing delta table for the type and a missing unit inside that table both give a
            // delta of 0.
            if (deltas == null || !deltas.TryGetValue(unit, out delta)) delta = 0;
            uint denominator;
            int digits;
            string subUnit;
            // Scale has no fallback: if a unit from AvailableUnits is missing from
            // ScaleValues[type], the indexer throws KeyNotFoundException.
            return new UnitSettings
            {
                Unit = new ValueVariantsString(unit, units),
                SubUnit = new ValueVariantsString(FormatTypedConverter.UnitsToSplit.TryGetValue(key, out subUnit) ? subUnit : unit, units),
                Scale = UnitConverter.ScaleValues[type][unit],
                Delta = delta,
                DynamicFactors = UnitConverter.DynamicFactors.Contains(key),
                Denominator = FormatTypedConverter.Denominators.TryGetValue(key, out denominator) ? denominator : 1,
                DigitsAfterDot = FormatTypedConverter.UnitDecimalPrecisions.TryGetValue(key, out digits) ? digits : 2
            };
        }
    }
}
