/*
 * Copies a unit value with string variants from a model property, read by reflection, into a
 * ParameterUnitValueVariantsViewModel. The value is read as dynamic so the same member reads work
 * on a specialised base type, a SerializableTuple or a Tuple. A two-item shape fills unit type,
 * unit, value and variants; a four-item shape also fills the min and max.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Collections;
using AutoDataGrid.Models.Tuple.SpecializedOverrides;
using AutoDataGrid.Models.Tuple;
using Interfaces;
using AutoDataGrid.Models;
using AutoDataGrid.ViewModels;

namespace AutoDataGrid.ViewModel
{
    internal static partial class UpdateRowMethods
    {
        internal static void UpdateRowValueInnerTypeUnitVariants(ParameterViewModel parameter, PropertyInfo property, Object model)
        {
            // Dynamic binding resolves the ItemN reads below at runtime against whichever matched
            // type the value has.
            dynamic propertyValue = property.GetValue(model);
            // The as-cast yields null for any other view model type, so the first assignment below
            // would fail unless the parameter is a ParameterUnitValueVariantsViewModel.
            var pUnitVariants = parameter as ParameterUnitValueVariantsViewModel;

            if (propertyValue is BaseValueTypeUnitVariants ||
                propertyValue is SerializableTuple<SerializableTuple<double, int, string>, IEnumerable<string>> ||
                propertyValue is Tuple<Tuple<double, int, string>, IEnumerable<string>>)
            {
                // Item1 is the inner triple (double value, int unit type, unit string) and Item2
                // is the variant strings.
                pUnitVariants.UnitType = propertyValue.Item1.Item2;
                pUnitVariants.Unit = propertyValue.Item1.Item3;
                pUnitVariants.ValueInner = propertyValue.Item1.Item1;
                pUnitVariants.Values = propertyValue.Item2;

                return;
            }
            else if (propertyValue is BaseValueTypeUnitVariantsRange ||
                propertyValue is SerializableTuple<SerializableTuple<double, int, string>, IEnumerable<string>, double, double> ||
                propertyValue is Tuple<Tuple<double, int, string>, IEnumerable<string>, double, double>)
            {
                pUnitVariants.UnitType = propertyValue.Item1.Item2;
                pUnitVariants.Unit = propertyValue.Item1.Item3;
                // As in the plain branch, the base value goes to ValueInner.
                pUnitVariants.ValueInner = propertyValue.Item1.Item1;
                pUnitVariants.Values = propertyValue.Item2;
                // Item3 and Item4 are the two extra doubles of the four-item shape, taken as lower
                // and upper bounds.
                pUnitVariants.MinValue = propertyValue.Item3;
                pUnitVariants.MaxValue = propertyValue.Item4;

                return;
            }

            // Null and every other type match neither branch and end here.
            throw new ArgumentException();
        }
    }
}
