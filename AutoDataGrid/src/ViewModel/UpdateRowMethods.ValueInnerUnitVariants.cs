/*
 * Copies a model property holding a number, its unit and a list of string variants into a
 * ParameterUnitValueVariantsViewModel. The value is matched against a plain shape and a ranged
 * shape that adds minimum and maximum bounds, and any other value is rejected.
 */
using System;

using AutoDataGrid.ViewModels;

namespace AutoDataGrid.ViewModel
{
    internal static partial class UpdateRowMethods
    {
        internal static void UpdateRowValueInnerUnitVariants(ParameterViewModel parameter, 
                                                            System.Reflection.PropertyInfo property, 
                                                            object model)
        {
            // Reading as dynamic lets the Item members below resolve at run time across the three
            // unrelated matched types.
            dynamic value = property.GetValue(model);

            if (value is Models.Tuple.SpecializedOverrides.BaseValueUnitVariants || 
                value is Models.Tuple.SerializableTuple<Models.Tuple.SerializableTuple<double, string>, System.Collections.Generic.IEnumerable<string>> ||
                value is Tuple<Tuple<double, string>, System.Collections.Generic.IEnumerable<string>> )
            {
                // The caller must pass a ParameterUnitValueVariantsViewModel, because the cast
                // gives null for any other type.
                ParameterUnitValueVariantsViewModel en = parameter as ParameterUnitValueVariantsViewModel;

                // Item1 pairs number and unit; for Item1 = (2.5, "mm"), Unit becomes "mm" and
                // ValueInner 2.5.
                en.Unit = (string)value.Item1.Item2;
                en.ValueInner = (double)value.Item1.Item1;
                en.Values = (System.Collections.Generic.IEnumerable<string>)value.Item2;
            }
            else if (value is Models.Tuple.SpecializedOverrides.BaseValueUnitVariantsRange ||
                    value is Models.Tuple.SerializableTuple<Models.Tuple.SerializableTuple<double, string>, System.Collections.Generic.IEnumerable<string>, double, double> ||
                    value is Tuple<Tuple<double, string>, System.Collections.Generic.IEnumerable<string>, double, double>)
            {
                ParameterUnitValueVariantsViewModel en = parameter as ParameterUnitValueVariantsViewModel;
                en.Unit = (string)value.Item1.Item2;
                // As in the plain form, the base value goes to ValueInner.
                en.ValueInner = (double)value.Item1.Item1;
                en.Values = (System.Collections.Generic.IEnumerable<string>)value.Item2;
                // Item3 and Item4 become the range bounds.
                en.MinValue = (double)value.Item3;
                en.MaxValue = (double)value.Item4;
            }
            else
            {
                // A null property value fails every type test and also ends here.
                throw new ArgumentException();
            }

        }
    }
}
