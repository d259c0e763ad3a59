/*
 * Copies a model property, read by reflection, into a unit-value-variants parameter view model. It
 * accepts an (int, string, double) triple paired with a string sequence, or that pair plus two
 * doubles for a range; any other value raises ArgumentException.
 */
using AutoDataGrid.Models.Tuple.SpecializedOverrides;
using AutoDataGrid.ViewModels;
using System;
using System.Collections.Generic;
using System.Reflection;
using AutoDataGrid.Models.Tuple;

namespace AutoDataGrid.ViewModel
{
   internal static partial class UpdateRowMethods
    {



        #region Methods for certain parameter types


        internal static void UpdateRowTypeUnitValueVariants(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            // Dynamic so the Item members below bind at run time, whichever accepted type the
            // value has.
            dynamic variables = property.GetValue(model);
            // The parameter must be this view model type; otherwise the cast yields null and the
            // first assignment throws.
            ParameterUnitValueVariantsViewModel parameterConcrete = parameter as ParameterUnitValueVariantsViewModel;
            // A null property value matches none of the type tests and falls through to the else
            // branch.
            if (variables is TypeUnitValueVariants || variables is SerializableTuple<SerializableTuple<int, string, double>, IEnumerable<string>> || variables is Tuple<Tuple<int, string, double>, IEnumerable<string>>)
            {
                parameterConcrete.UnitType = (int)variables.Item1.Item1;
                parameterConcrete.Unit = (string)variables.Item1.Item2;
                parameterConcrete.Value = (double)variables.Item1.Item3;
                parameterConcrete.Values = (IEnumerable<string>)variables.Item2;
            }
            else if (variables is TypeUnitValueVariantsRange || variables is SerializableTuple<SerializableTuple<int, string, double>, IEnumerable<string>, double, double> || variables is Tuple<Tuple<int, string, double>, IEnumerable<string>, double, double>)
            {
                // Also copies Item3 and Item4 as the range bounds.
                parameterConcrete.UnitType = (int)variables.Item1.Item1;
                parameterConcrete.Unit = (string)variables.Item1.Item2;
                parameterConcrete.Value = (double)variables.Item1.Item3;
                parameterConcrete.Values = (IEnumerable<string>)variables.Item2;
                parameterConcrete.MinValue = (double)variables.Item3;
                parameterConcrete.MaxValue = (double)variables.Item4;
            }
            else
            {
                throw new ArgumentException();
            }
        }
        #endregion


    }
}
