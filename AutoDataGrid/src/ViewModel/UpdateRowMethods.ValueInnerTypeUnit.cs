/*
 * Copies a unit-tagged value, read by reflection from a model property, into a unit parameter view
 * model. Two layouts are accepted: a value with unit type and unit, or a value with minimum,
 * maximum, unit type and unit. Any other value, null included, raises an ArgumentException.
 */
using AutoDataGrid.Models.Tuple.SpecializedOverrides;
using AutoDataGrid.ViewModels;
using System;
using System.Reflection;

namespace AutoDataGrid.ViewModel
{
    internal static partial class UpdateRowMethods
    {
        internal static void UpdateRowValueInnerTypeUnit(
            ParameterViewModel parameter,
            PropertyInfo property,
            object model)
        {
            var unitValue =
                property.GetValue(model);
            // The parameter must be a ParameterUnitValueViewModel for the assignments below to
            // have a target.
            var parameterViewModel =
                parameter as ParameterUnitValueViewModel;

            // A null property value matches none of these type tests and falls through to the
            // throw.
            if (unitValue is BaseValueTypeUnit ||
                unitValue is Models.Tuple.SerializableTuple<double, int, string> ||
                unitValue is Tuple<double, int, string>)
            {
                // The dynamic casts let the same Item member names work on whichever accepted type
                // matched; they are resolved at runtime.
                parameterViewModel.UnitType =
                    ((dynamic)unitValue).Item2;
                parameterViewModel.Unit =
                    ((dynamic)unitValue).Item3;
                parameterViewModel.ValueInner =
                    ((dynamic)unitValue).Item1;

            } else if (unitValue is BaseValueRangeTypeUnit ||
                unitValue is Models.Tuple.SerializableTuple<double, double, double, int, string> ||
                unitValue is Tuple<double, double, double, int, string>)
            {

                // In the five-item layout, the unit type and unit sit last, at Item4 and Item5.
                parameterViewModel.UnitType =
                    ((dynamic)unitValue).Item4;
                parameterViewModel.Unit =
                    ((dynamic)unitValue).Item5;
                // The first three items map in order to the value, the minimum and the maximum.
                parameterViewModel.ValueInner =
                    ((dynamic)unitValue).Item1;
                parameterViewModel.MinValueInner =
                    ((dynamic)unitValue).Item2;
                parameterViewModel.MaxValueInner =
                    ((dynamic)unitValue).Item3;
            } else
            {
                throw new ArgumentException();
            }
        }
    }
}
