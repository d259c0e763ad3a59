/*
 * Copies a unit-bearing value, read by reflection from a model property, into a
 * ParameterUnitValueViewModel row, choosing which fields to set from the value's runtime type. One
 * method handles layouts with the unit first, the other layouts with the unit last, filling the
 * Inner properties. Both read fields through dynamic Item accessors, so each accepted type must
 * expose matching Item members.
 */
using AutoDataGrid.ViewModels;
using System;
using System.Reflection;
using AutoDataGrid.Models.Tuple.SpecializedOverrides;
using AutoDataGrid.Models.Tuple;

namespace AutoDataGrid.ViewModel
{
    internal static partial class UpdateRowMethods
    {

        internal static void UpdateRowUnitValue(ParameterViewModel parameter, PropertyInfo property, Object model)
        {
            // Get the value object from the property in the model
            object value = property.GetValue(model);

            var UnitVMParameter = parameter as ParameterUnitValueViewModel;

            // Two-item shapes set only Unit and Value; MinValue and MaxValue keep their previous
            // contents.
            if (value is UnitValue || value is SerializableTuple<string, double> || value is Tuple<string, double>)
            {
                UnitVMParameter.Unit = ((dynamic)value).Item1;
                UnitVMParameter.Value = ((dynamic)value).Item2;
            }
            else if (value is UnitValueRange || value is SerializableTuple<string, double, double, double> || value is Tuple<string, double, double, double>)
            {
                // For example, ("m", 5, 0, 10) gives Unit "m", Value 5, MinValue 0, MaxValue 10.
                UnitVMParameter.Unit = ((dynamic)value).Item1;
                UnitVMParameter.Value = ((dynamic)value).Item2;
                UnitVMParameter.MinValue = ((dynamic)value).Item3;
                UnitVMParameter.MaxValue = ((dynamic)value).Item4;
            }
            else
            {
                // Any other type lands here, including null when the property is unset.
                throw new ArgumentException();
            }
        }

        internal static void UpdateRowValueInnerUnit(ParameterViewModel parameter, PropertyInfo property, Object model)
        {
            // Get the value object from the property in the model
            object value = property.GetValue(model);

            var UnitVMParameter = parameter as ParameterUnitValueViewModel;

            // The unit is the last item here, so the item order is the reverse of
            // UpdateRowUnitValue.
            if (value is BaseValueUnit || value is SerializableTuple<double, string> || value is Tuple<double, string>)
            {
                UnitVMParameter.Unit = ((dynamic)value).Item2;
                UnitVMParameter.ValueInner = ((dynamic)value).Item1;
            }
            else if (value is BaseValueRangeUnit || value is SerializableTuple<double, double, double, string> || value is Tuple<double, double, double, string>)
            {
                // For example, (5, 0, 10, "m") gives ValueInner 5, MinValueInner 0, MaxValueInner
                // 10, Unit "m".
                UnitVMParameter.Unit = ((dynamic)value).Item4;
                UnitVMParameter.ValueInner = ((dynamic)value).Item1;
                UnitVMParameter.MinValueInner = ((dynamic)value).Item2;
                UnitVMParameter.MaxValueInner = ((dynamic)value).Item3;
            }
            else
            {
                throw new ArgumentException();
            }
        }

    }
}
