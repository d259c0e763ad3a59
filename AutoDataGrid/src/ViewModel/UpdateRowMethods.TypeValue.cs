/*
 * Copies a unit code, a value and, for range shapes, a minimum and maximum from a model property
 * read by reflection into a unit-value parameter view model. The two methods differ only in where
 * the unit code sits: first in the tuple-like value for one, last for the other.
 */
using System;
using System.Reflection;

using AutoDataGrid.Models.Tuple;
using AutoDataGrid.Models.Tuple.SpecializedOverrides;
using AutoDataGrid.ViewModels;

namespace AutoDataGrid.ViewModel
{
    internal static partial class UpdateRowMethods
    {
        /// <summary>
        /// Set unit types and values for TypeValue, SerializableTuple&lt;int, double&gt; and Tuple&lt;int, double&gt;
        /// </summary>
        /// <param name="parameter">A parameter view model instance.</param>
        /// <param name="property">The property info.</param>
        /// <param name="model">The parameter model.</param>
        internal static void UpdateRowTypeValue(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            // Binding as dynamic lets one body read Item1 to Item4 from whichever of the accepted
            // types turns up, resolved at run time.
            dynamic value = property.GetValue(model);

            // The parameter must be a ParameterUnitValueViewModel, because the assignments below
            // go through this reference.
            ParameterUnitValueViewModel innerParameter = parameter as ParameterUnitValueViewModel;
            
            // A null property value matches none of these checks and falls through to the
            // ArgumentException.
            if (value is TypeValue || value is SerializableTuple<int, double> || value is Tuple<int, double>)
            {
                // For example, Tuple<int, double>(3, 2.5) gives UnitType 3 and ValueInner 2.5.
                innerParameter.UnitType = (int)value.Item1;
                innerParameter.ValueInner = (double)value.Item2;
            }
            else if (value is TypeValueRange || value is SerializableTuple<int, double, double, double> || value is Tuple<int, double, double, double>)
            {
                innerParameter.UnitType = (int)value.Item1;
                innerParameter.ValueInner = (double)value.Item2;
                // In the four-item range layout, the bounds follow the value: Item3 is the minimum
                // and Item4 is the maximum.
                innerParameter.MinValueInner = (double)value.Item3;
                innerParameter.MaxValueInner = (double)value.Item4;
            }
            else
            {
                // Any other shape is rejected, so nothing on the view model changes.
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// Set unit types and values for BaseValueType, SerializableTuple&lt;double, int&gt; and Tuple&lt;double, int&gt;
        /// </summary>
        /// <param name="parameter">A parameter view model instance.</param>
        /// <param name="property">The property info.</param>
        /// <param name="model">The parameter model.</param>
        internal static void UpdateRowValueInnerType(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            dynamic value = property.GetValue(model);

            ParameterUnitValueViewModel innerParameter = parameter as ParameterUnitValueViewModel;
            
            if (value is BaseValueType || value is SerializableTuple<double, int> || value is Tuple<double, int>)
            {
                // The layout is reversed from the method above, so Tuple<double, int>(2.5, 3) also
                // yields UnitType 3 and ValueInner 2.5.
                innerParameter.UnitType = (int)value.Item2;
                innerParameter.ValueInner = (double)value.Item1;
            }
            else if (value is BaseValueRangeType || value is SerializableTuple<double, double, double, int> || value is Tuple<double, double, double, int>)
            {
                // With the unit last, the value, minimum and maximum take Item1, Item2 and Item3.
                innerParameter.UnitType = (int)value.Item4;
                innerParameter.ValueInner = (double)value.Item1;
                innerParameter.MinValueInner = (double)value.Item2;
                innerParameter.MaxValueInner = (double)value.Item3;
            }
            else
            {
                throw new ArgumentException();
            }
        }
    }
}
