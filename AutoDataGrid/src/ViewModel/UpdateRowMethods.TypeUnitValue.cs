/*
 * Copies a unit-tagged value, read by reflection from a model property, into a unit-value
 * parameter view model. It accepts a three-item shape (type, unit, value) or a five-item shape
 * that adds minimum and maximum.
 */
using System;
using System.Reflection;

using AutoDataGrid.ViewModels;
using AutoDataGrid.Models;
using AutoDataGrid.Models.Tuple;
using AutoDataGrid.Models.Tuple.SpecializedOverrides;

namespace AutoDataGrid.ViewModel
{
    internal static partial class UpdateRowMethods
    {
        internal static void UpdateRowTypeUnitValue(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            // Reading as dynamic lets the named types and both tuple kinds share the ItemN reads
            // without a common interface.
            dynamic v = property.GetValue(model);
            // The parameter must be a ParameterUnitValueViewModel for the assignments below to
            // work.
            ParameterUnitValueViewModel uv = parameter as ParameterUnitValueViewModel;
            #region TypeUnitValue
            // A null property value matches neither branch and ends at the ArgumentException.
            if (v is TypeUnitValue || v is SerializableTuple<int, string, double> || v is Tuple<int, string, double>)
            {
                uv.UnitType = v.Item1;
                uv.Unit = v.Item2;
                uv.Value = v.Item3;
            }   
            #endregion
            #region TypeUnitValueRange
            else if (v is TypeUnitValueRange || v is SerializableTuple<int, string, double, double, double> || v is Tuple<int, string, double, double, double>)
            {
                uv.UnitType = v.Item1;
                uv.Unit = v.Item2;
                uv.Value = v.Item3;
                // Item4 and Item5 give the range's lower and upper bounds.
                uv.MinValue = v.Item4;
                uv.MaxValue = v.Item5;
            }   
            #endregion
            #region Unknown type
            else throw new ArgumentException();
            #endregion
        }
    }
}
