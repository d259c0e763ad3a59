/*
 * Copies a unit-value-with-variants property from a model into its parameter view model, reading
 * the property by reflection and accepting either of two value shapes: a plain one, or one that
 * also carries minimum and maximum bounds.
 */
using AutoDataGrid.ViewModels;
using System;
using System.Reflection;
using AutoDataGrid.Models;
using AutoDataGrid.Models.Tuple;
using AutoDataGrid.Models.Tuple.SpecializedOverrides;

namespace AutoDataGrid.ViewModel
{
    internal static partial class UpdateRowMethods
    {
        internal static void UpdateRowUnitValueVariants(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            // Declared dynamic so the same ItemN member access works on every accepted type
            // without a cast per branch.
            dynamic value = property.GetValue(model);
            ParameterUnitValueVariantsViewModel viewModel = parameter as ParameterUnitValueVariantsViewModel;
            // Item1 holds the unit and value pair; Item2 holds the variant strings.
            if (value is UnitValueVariants
                || value is SerializableTuple<SerializableTuple<string, double>, System.Collections.Generic.IEnumerable<string>>
                || value is Tuple<Tuple<string, double>, System.Collections.Generic.IEnumerable<string>>)
            {
                viewModel.Unit = value.Item1.Item1;
                viewModel.Value = value.Item1.Item2;
                viewModel.Values = value.Item2;
            }
            else if (value is UnitValueVariantsRange
                || value is SerializableTuple<SerializableTuple<string, double>, System.Collections.Generic.IEnumerable<string>, double, double>
                || value is Tuple<Tuple<string, double>, System.Collections.Generic.IEnumerable<string>, double, double>)
            {
                // The range shape adds Item3 and Item4 as the bounds.
                viewModel.Unit = value.Item1.Item1;
                viewModel.Value = value.Item1.Item2;
                viewModel.Values = value.Item2;
                viewModel.MinValue = value.Item3;
                viewModel.MaxValue = value.Item4;
            }
            else
            {
                // A null property value matches no is-check and also ends up here.
                throw new ArgumentException();
            }

        }
    }
}
