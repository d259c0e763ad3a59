/*
 * Copies a unit type, inner value and list of string variants from a model property onto a
 * ParameterUnitValueVariantsViewModel. The value is read as dynamic, so the Item accesses are
 * resolved at runtime against whichever accepted shape matched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using AutoDataGrid.Models.Tuple;
using AutoDataGrid.Models.Tuple.SpecializedOverrides;
using AutoDataGrid.ViewModels;

namespace AutoDataGrid.ViewModel
{
    internal static partial class UpdateRowMethods
    {
        internal static void UpdateRowTypeValueVariants(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            dynamic objectValue = property.GetValue(model);
            // The cast gives null for any other parameter type, so callers must pass this view
            // model.
            var parameterViewModel = parameter as ParameterUnitValueVariantsViewModel;

            // Shape without bounds: Item1 pairs the int unit type with the double value, and Item2
            // holds the variants.
            if (objectValue is TypeValueVariants || objectValue is SerializableTuple<SerializableTuple<int, double>, IEnumerable<string>> || objectValue is Tuple<Tuple<int, double>, IEnumerable<string>>)
            {
                parameterViewModel.UnitType = objectValue.Item1.Item1;
                parameterViewModel.ValueInner = objectValue.Item1.Item2;
                parameterViewModel.Values = objectValue.Item2;
            }
            else if (objectValue is TypeValueVariantsRange || objectValue is SerializableTuple<SerializableTuple<int, double>, IEnumerable<string>, double, double> || objectValue is Tuple<Tuple<int, double>, IEnumerable<string>, double, double>)
            {
                parameterViewModel.UnitType = objectValue.Item1.Item1;
                parameterViewModel.ValueInner = objectValue.Item1.Item2;
                parameterViewModel.Values = objectValue.Item2;
                // The range shape adds the lower and upper bounds as Item3 and Item4.
                parameterViewModel.MinValueInner = objectValue.Item3;
                parameterViewModel.MaxValueInner = objectValue.Item4;
            }
            else
            {
                // Any other type, including a null property value, ends here.
                throw new ArgumentException();
            }
        }
    }
}
