using AutoDataGrid.Models.Tuple;
using AutoDataGrid.Models.Tuple.SpecializedOverrides;
using System.Collections.Generic;

namespace AutoDataGrid.ViewModel
{
    using System.Reflection;
    using Models;
    using ViewModels;

    /// <summary>The collection of methods to update RowViewModel</summary>
    internal static partial class UpdateRowMethods
    {
        /// <summary>Update RowViewModel if related parameter has inner units</summary>
        /// <param name="parameter">Updated parameter view model.</param>
        /// <param name="property">Related model property.</param>
        /// <param name="model">Complete row model</param>
        /// <remarks>not fully type checking</remarks>
        internal static void UpdateRowValueInnerTypeVariants(ParameterViewModel parameter, PropertyInfo property,
            object model)
        {
            // The value is held as dynamic so that Item1 to Item4 are resolved at run time across
            // the unrelated tuple and variant types checked below.
            dynamic anotherTypeValueVariants = property.GetValue(model);

            var parameterViewModelIncUnitVariants = parameter as ParameterUnitValueVariantsViewModel;


            if (anotherTypeValueVariants is BaseValueTypeVariants || 
                anotherTypeValueVariants is SerializableTuple<SerializableTuple<double, int>, IEnumerable<string>> ||
                anotherTypeValueVariants is System.Tuple<System.Tuple<double, int>, IEnumerable<string>>)
            {
                // Item1 pairs the measured value with its unit code. For example, Item1 = (2.5, 3)
                // with Item2 = {"a", "b"} gives UnitType 3, ValueInner 2.5 and the choices "a" and "b".
                parameterViewModelIncUnitVariants.UnitType = (int)anotherTypeValueVariants.Item1.Item2;
                parameterViewModelIncUnitVariants.ValueInner = (double)anotherTypeValueVariants.Item1.Item1;
                parameterViewModelIncUnitVariants.Values = (IEnumerable<string>)anotherTypeValueVariants.Item2;
            }
                
            else if (anotherTypeValueVariants is BaseValueTypeVariantsRange || 
                anotherTypeValueVariants is SerializableTuple<SerializableTuple<double, int>, IEnumerable<string>, double, double> ||
                anotherTypeValueVariants is System.Tuple<System.Tuple<double, int>, IEnumerable<string>, double, double>)
            {
                parameterViewModelIncUnitVariants.UnitType = (int)anotherTypeValueVariants.Item1.Item2;
                // As in the plain form, the base value goes to ValueInner.
                parameterViewModelIncUnitVariants.ValueInner = (double)anotherTypeValueVariants.Item1.Item1;
                parameterViewModelIncUnitVariants.Values = (IEnumerable<string>)anotherTypeValueVariants.Item2;

                // Item3 and Item4 are the lower and upper bounds. The explicit double casts make a
                // non-double element fail at run time instead of being converted.
                parameterViewModelIncUnitVariants.MinValue = (double)anotherTypeValueVariants.Item3;
                parameterViewModelIncUnitVariants.MaxValue = (double)anotherTypeValueVariants.Item4;
            }    
            else
                throw new System.ArgumentException();
        }
    }
}
