/*
 * Refreshes a grid row from its model by reading a property through reflection and copying the
 * value into the matching typed parameter view model. Boolean and enum values are copied as they
 * are. For the numeric types, the property holds either a plain number or a triple of value,
 * minimum and maximum, which also resets the editor's limits. Any other numeric shape raises
 * ArgumentException.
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
        /// The parameter must be a ParameterBoolViewModel, because the `as` cast otherwise gives
        /// null and the assignment fails. The property value must be a non-null bool for the
        /// unboxing cast to succeed.
        /// </summary>
        internal static void UpdateRowBool(ParameterViewModel parameter, PropertyInfo property, Object model)
        {
            (parameter as ParameterBoolViewModel).Value = (bool)property.GetValue(model);
        }

        /// <summary>
        /// A null model value passes through unchanged, so the row shows the unset state.
        /// </summary>
        internal static void UpdateRowBoolNull(ParameterViewModel parameter, PropertyInfo property, Object model)
        {
            (parameter as ParameterBoolNullViewModel).Value = (bool?)property.GetValue(model);
        }

        internal static void UpdateRowEnum(ParameterViewModel parameter, PropertyInfo property, Object model)
        {
            var value = property.GetValue(model);
            // When the property is null, the row keeps its previous enum value instead of being
            // cleared.
            if (value != null)
            {
                (parameter as ParameterEnumViewModel).Value = value as Enum;
            }
        }

        internal static void UpdateRowInt(ParameterViewModel parameter, PropertyInfo property, Object model)
        {
            // The value is dynamic so that Item1 to Item3 are found at runtime on the three triple
            // types, which share no common type in this code.
            dynamic value = property.GetValue(model);
            // A null property value matches none of the branches and ends in ArgumentException.
            if (value is int)
                (parameter as ParameterIntViewModel).Value = (int)value;

            else if (value is ValueRange<int> || value is SerializableTuple<int, int, int> || value is Tuple<int, int, int>)
            {
                // For example, a Tuple<int, int, int> of (5, 0, 10) sets MinValue to 0, MaxValue
                // to 10 and then Value to 5.
                var intParameter = parameter as ParameterIntViewModel;
                // Active stays cleared while the limits and then the value change, so the refresh
                // does not write back into the model. The value is assigned last, after the
                // editor's range already covers it.
                intParameter.Active = false;
                intParameter.MinValue = value.Item2;
                intParameter.MaxValue = value.Item3;
                intParameter.Value = value.Item1;
                intParameter.Active = true;
            }
            else
                throw new ArgumentException();
        }

        /// <summary>
        /// Follows the same steps as UpdateRowInt, with uint values and a ParameterUIntViewModel.
        /// </summary>
        internal static void UpdateRowUInt(ParameterViewModel parameter, PropertyInfo property, Object model)
        {
            dynamic value = property.GetValue(model);
            if (value is uint)
                (parameter as ParameterUIntViewModel).Value = (uint)value;

            else if (value is ValueRange<uint> || value is SerializableTuple<uint, uint, uint> || value is Tuple<uint, uint, uint>)
            {
                var uintParameter = parameter as ParameterUIntViewModel;
                uintParameter.Active = false;
                uintParameter.MinValue = value.Item2;
                uintParameter.MaxValue = value.Item3;
                uintParameter.Value = value.Item1;
                uintParameter.Active = true;
            }
            else
                throw new ArgumentException();
        }

        /// <summary>
        /// Same steps for double. The triple's element types must all be double, so a mixed tuple
        /// falls through to the exception.
        /// </summary>
        internal static void UpdateRowDouble(ParameterViewModel parameter, PropertyInfo property, Object model)
        {
            dynamic value = property.GetValue(model);
            if (value is double)
                (parameter as ParameterDoubleViewModel).Value = (double)value;

            else if (value is ValueRange<double> || value is SerializableTuple<double, double, double> || value is Tuple<double, double, double>)
            {
                var doubleParameter = parameter as ParameterDoubleViewModel;
                doubleParameter.Active = false;
                doubleParameter.MinValue = value.Item2;
                doubleParameter.MaxValue = value.Item3;
                doubleParameter.Value = value.Item1;
                doubleParameter.Active = true;
            }
            else
                throw new ArgumentException();
        }

        /// <summary>
        /// Same steps for float, which needs a ParameterFloatViewModel and float triples.
        /// </summary>
        internal static void UpdateRowFloat(ParameterViewModel parameter, PropertyInfo property, Object model)
        {
            dynamic value = property.GetValue(model);
            if (value is float)
                (parameter as ParameterFloatViewModel).Value = (float)value;

            else if (value is ValueRange<float> || value is SerializableTuple<float, float, float> || value is Tuple<float, float, float>)
            {
                var floatParameter = parameter as ParameterFloatViewModel;
                floatParameter.Active = false;
                floatParameter.MinValue = value.Item2;
                floatParameter.MaxValue = value.Item3;
                floatParameter.Value = value.Item1;
                floatParameter.Active = true;
            }
            else
                throw new ArgumentException();
        }
    }
}
