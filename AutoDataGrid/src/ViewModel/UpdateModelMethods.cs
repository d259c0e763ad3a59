/*
 * Writes values edited in parameter view models back onto the properties of a model object through
 * reflection. All the update methods take the same three arguments (the view model, the
 * PropertyInfo and the model), so one can be chosen per property and called the same way. The
 * simple ones cast the parameter to its view-model type and set the property from it. The
 * composite ones first read the property's current value and branch on its runtime type, writing a
 * named type, a SerializableTuple or a System.Tuple of the same shape, and throw ArgumentException
 * when no shape matches. NamedVariants and the two generic converters at the end are helpers for
 * some of those branches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AutoDataGrid.Models.Tuple;
using AutoDataGrid.Models.Tuple.SpecializedOverrides;
using AutoDataGrid.ViewModels;

namespace AutoDataGrid.ViewModel
{
    /// <summary>
    /// Holds no state: every member is static and works only on its arguments, so the methods can
    /// be called in any order and from any number of places.
    /// </summary>
    static class UpdateModelMethods
    {
        /// <summary>
        /// Sets the property straight from the Boolean view model's Value. The parameter must be a
        /// ParameterBoolViewModel, because any other type makes the as-cast yield null and the
        /// Value access throw. PropertyInfo.SetValue throws ArgumentException if the value can't be
        /// assigned to the property's type.
        /// </summary>
        internal static void UpdateModelBool(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            property.SetValue(model, (parameter as ParameterBoolViewModel).Value);
        }
        /// <summary>
        /// Same pattern as UpdateModelBool, for a ParameterBoolNullViewModel; no current-value
        /// check is made, so the declared property type alone must accept Value.
        /// </summary>
        internal static void UpdateModelBoolNull(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            property.SetValue(model, (parameter as ParameterBoolNullViewModel).Value);
        }
        /// <summary>
        /// Same pattern for enum properties; UpdateModelObject repeats this write for parameters
        /// that arrive as a ParameterEnumViewModel.
        /// </summary>
        internal static void UpdateModelEnum(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            property.SetValue(model, (parameter as ParameterEnumViewModel).Value);
        }
        /// <summary>
        /// Handles either an int property or a three-int range. The current value decides which: a
        /// boxed int means a scalar property and gets Value, otherwise ValueRange is copied into
        /// whichever three-int shape the property currently holds. UpdateModelUInt,
        /// UpdateModelFloat, UpdateModelDouble and UpdateModelDateTime follow exactly this pattern
        /// for their own element types.
        /// </summary>
        internal static void UpdateModelInt(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            // Reading the current value is what lets one method serve both scalar and range
            // properties; it runs the property getter before anything is written.
            var propertyValue = property.GetValue(model);
            // A property typed int always boxes to int here. An int? property matches only while
            // it holds a value; when it holds null it falls through to the range branches and ends
            // in ArgumentException.
            if (propertyValue is int)
            {
                property.SetValue(model, (parameter as ParameterIntViewModel).Value);
            }
            else
            {
                // Read only in the range case; its Item1 to Item3 feed whichever range shape is
                // written below.
                var valueRange = (parameter as ParameterIntViewModel).ValueRange;
                // Tested first, so a value that is a ValueRangeInt gets a new ValueRangeInt built
                // from the three items, whatever later branch it would also match.
                if (propertyValue is ValueRangeInt)
                {
                    property.SetValue(model, new ValueRangeInt(valueRange.Item1, valueRange.Item2, valueRange.Item3));
                }
                else if (propertyValue is SerializableTuple<int, int, int>)
                {
                    // Assigns the view model's ValueRange object itself rather than building a new
                    // one, as the other two branches do.
                    property.SetValue(model, valueRange);
                }
                else if (propertyValue is Tuple<int, int, int>)
                {
                    // The System.Tuple is rebuilt item by item: a ValueRange holding (0, 10, 1)
                    // becomes new Tuple<int, int, int>(0, 10, 1).
                    property.SetValue(model, new Tuple<int, int, int>(valueRange.Item1, valueRange.Item2, valueRange.Item3));
                }
                else
                {
                    // Reached when the current value is none of the three range shapes, null
                    // included; the exception carries no message.
                    throw new ArgumentException();
                }
            }
        }
        /// <summary>
        /// Unsigned counterpart of UpdateModelInt: same branch order and same null handling, using
        /// ParameterUIntViewModel and the uint shapes.
        /// </summary>
        internal static void UpdateModelUInt(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var propertyValue = property.GetValue(model);
            if (propertyValue is uint)
            {
                property.SetValue(model, (parameter as ParameterUIntViewModel).Value);
            }
            else
            {
                var valueRange = (parameter as ParameterUIntViewModel).ValueRange;
                if (propertyValue is ValueRangeUInt)
                {
                    property.SetValue(model, new ValueRangeUInt(valueRange.Item1, valueRange.Item2, valueRange.Item3));
                }
                else if (propertyValue is SerializableTuple<uint, uint, uint>)
                {
                    property.SetValue(model, valueRange);
                }
                else if (propertyValue is Tuple<uint, uint, uint>)
                {
                    property.SetValue(model, new Tuple<uint, uint, uint>(valueRange.Item1, valueRange.Item2, valueRange.Item3));
                }
                else
                {
                    throw new ArgumentException();
                }
            }
        }
        /// <summary>
        /// Float counterpart of UpdateModelInt, using ParameterFloatViewModel; a float property
        /// always boxes to float, so it never reaches the range branches.
        /// </summary>
        internal static void UpdateModelFloat(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var propertyValue = property.GetValue(model);
            if (propertyValue is float)
            {
                property.SetValue(model, (parameter as ParameterFloatViewModel).Value);
            }
            else
            {
                var valueRange = (parameter as ParameterFloatViewModel).ValueRange;
                if (propertyValue is ValueRangeFloat)
                {
                    property.SetValue(model, new ValueRangeFloat(valueRange.Item1, valueRange.Item2, valueRange.Item3));
                }
                else if (propertyValue is SerializableTuple<float, float, float>)
                {
                    property.SetValue(model, valueRange);
                }
                else if (propertyValue is Tuple<float, float, float>)
                {
                    property.SetValue(model, new Tuple<float, float, float>(valueRange.Item1, valueRange.Item2, valueRange.Item3));
                }
                else
                {
                    throw new ArgumentException();
                }
            }
        }
        /// <summary>
        /// Double counterpart of UpdateModelInt. A double? property holding a value also boxes to
        /// double and takes the scalar branch; holding null, it matches no branch and throws.
        /// </summary>
        internal static void UpdateModelDouble(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var propertyValue = property.GetValue(model);
            if (propertyValue is double)
            {
                property.SetValue(model, (parameter as ParameterDoubleViewModel).Value);
            }
            else
            {
                var valueRange = (parameter as ParameterDoubleViewModel).ValueRange;
                if (propertyValue is ValueRangeDouble)
                {
                    property.SetValue(model, new ValueRangeDouble(valueRange.Item1, valueRange.Item2, valueRange.Item3));
                }
                else if (propertyValue is SerializableTuple<double, double, double>)
                {
                    property.SetValue(model, valueRange);
                }
                else if (propertyValue is Tuple<double, double, double>)
                {
                    property.SetValue(model, new Tuple<double, double, double>(valueRange.Item1, valueRange.Item2, valueRange.Item3));
                }
                else
                {
                    throw new ArgumentException();
                }
            }
        }
        /// <summary>
        /// DateTime counterpart of UpdateModelInt with the three-DateTime range shapes; DateTime is
        /// a struct, so a DateTime property always passes the first test.
        /// </summary>
        internal static void UpdateModelDateTime(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var propertyValue = property.GetValue(model);
            if (propertyValue is DateTime)
            {
                property.SetValue(model, (parameter as ParameterDateTimeViewModel).Value);
            }
            else
            {
                var valueRange = (parameter as ParameterDateTimeViewModel).ValueRange;
                if (propertyValue is ValueRangeDateTime)
                {
                    property.SetValue(model, new ValueRangeDateTime(valueRange.Item1, valueRange.Item2, valueRange.Item3));
                }
                else if (propertyValue is SerializableTuple<DateTime, DateTime, DateTime>)
                {
                    property.SetValue(model, valueRange);
                }
                else if (propertyValue is Tuple<DateTime, DateTime, DateTime>)
                {
                    property.SetValue(model, new Tuple<DateTime, DateTime, DateTime>(valueRange.Item1, valueRange.Item2, valueRange.Item3));
                }
                else
                {
                    throw new ArgumentException();
                }
            }
        }
        /// <summary>
        /// Writes ColorValue, not Value, of the color view model, with no current-value check.
        /// </summary>
        internal static void UpdateModelColor(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            property.SetValue(model, (parameter as ParameterColorViewModel).ColorValue);
        }
        /// <summary>
        /// Writes the string view model's Value directly; the parameter must be a
        /// ParameterViewModelString.
        /// </summary>
        internal static void UpdateModelString(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            property.SetValue(model, (parameter as ParameterViewModelString).Value);
        }
        /// <summary>
        /// Like UpdateModelDouble, except that NaN in the view model stands for null in the model,
        /// and the range case accepts only ValueRangeDoubleNull.
        /// </summary>
        internal static void UpdateModelDoubleNull(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var propertyValue = property.GetValue(model);
            // A boxed double? with a value is a boxed double, so this also matches a plain double
            // property. A double? property holding null is matched by its declared type.
            if (propertyValue is double? || property.PropertyType == typeof(double?))
            {
                var value = (parameter as ParameterDoubleNullViewModel).Value;
                // NaN is mapped to null: a Value of NaN sets the property to null, while a Value
                // of 2.5 sets 2.5.
                if (double.IsNaN(value))
                    property.SetValue(model, null);
                else
                    property.SetValue(model, value);
            }
            else
            {
                // In the range case, NaN-as-null applies only to the first item.
                var valueRange = (parameter as ParameterDoubleNullViewModel).ValueRange;
                if (propertyValue is ValueRangeDoubleNull)
                {
                    // Only Item1 is checked for NaN: a range (NaN, 0, 10) becomes
                    // ValueRangeDoubleNull(null, 0, 10), while Item2 and Item3 are passed on as
                    // they are.
                    if (double.IsNaN(valueRange.Item1))
                        property.SetValue(model, new ValueRangeDoubleNull(null, valueRange.Item2, valueRange.Item3));
                    else
                        property.SetValue(model, new ValueRangeDoubleNull(valueRange.Item1, valueRange.Item2, valueRange.Item3));
                }
                else
                {
                    // No SerializableTuple or System.Tuple shape is accepted here, so any other
                    // current value throws, including null on a property not declared as double?.
                    throw new ArgumentException();
                }
            }
        }
        /// <summary>
        /// The as-cast keeps the view model's Value only if it is a FileInfo, so a DirectoryInfo in
        /// Value writes null to the property.
        /// </summary>
        internal static void UpdateModelFileInfo(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            property.SetValue(model, (parameter as ParameterFileSystemInfoViewModel).Value as FileInfo);
        }
        /// <summary>
        /// Mirror of UpdateModelFileInfo: anything in Value that is not a DirectoryInfo, a FileInfo
        /// included, writes null.
        /// </summary>
        internal static void UpdateModelDirectoryInfo(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            property.SetValue(model, (parameter as ParameterFileSystemInfoViewModel).Value as DirectoryInfo);
        }
        /// <summary>
        /// Writes the image view model's Value with no shape check.
        /// </summary>
        internal static void UpdateModelImage(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            property.SetValue(model, (parameter as ParameterImageViewModel).Value);
        }
        /// <summary>
        /// Handles string-plus-double values: a (string, double) pair gets UnitValue and a (string,
        /// double, double, double) shape gets UnitValueRange. SerializableTuple shapes are assigned
        /// the view model's objects directly, while System.Tuple shapes are rebuilt item by item.
        /// The five methods after it follow this same four-way pattern for other item orders and
        /// types; in all of them the parameter must be a ParameterUnitValueViewModel.
        /// </summary>
        internal static void UpdateModelUnitValue(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var propertyValue = property.GetValue(model);
            if (propertyValue is SerializableTuple<string, double>)
            {
                property.SetValue(model, (parameter as ParameterUnitValueViewModel).UnitValue);
            }
            else if (propertyValue is SerializableTuple<string, double, double, double>)
            {
                property.SetValue(model, (parameter as ParameterUnitValueViewModel).UnitValueRange);
            }
            else if (propertyValue is Tuple<string, double>)
            {
                // Example: a UnitValue holding ("m", 2.5) is copied into a new Tuple<string,
                // double>("m", 2.5).
                var value = (parameter as ParameterUnitValueViewModel).UnitValue;
                property.SetValue(model, new Tuple<string, double>(value.Item1, value.Item2));
            }
            else if (propertyValue is Tuple<string, double, double, double>)
            {
                var valueRange = (parameter as ParameterUnitValueViewModel).UnitValueRange;
                property.SetValue(model, new Tuple<string, double, double, double>(valueRange.Item1, valueRange.Item2, valueRange.Item3, valueRange.Item4));
            }
            else
            {
                // A null current value, or one of any unlisted type, ends here.
                throw new ArgumentException();
            }
        }
        /// <summary>
        /// Value-first pair (double, string) and its range form (double, double, double, string),
        /// filled from ValueInnerUnit and ValueInnerRangeInnerUnit.
        /// </summary>
        internal static void UpdateModelValueInnerUnit(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var propertyValue = property.GetValue(model);
            if (propertyValue is SerializableTuple<double, string>)
            {
                property.SetValue(model, (parameter as ParameterUnitValueViewModel).ValueInnerUnit);
            }
            else if (propertyValue is SerializableTuple<double, double, double, string>)
            {
                property.SetValue(model, (parameter as ParameterUnitValueViewModel).ValueInnerRangeInnerUnit);
            }
            else if (propertyValue is Tuple<double, string>)
            {
                var value = (parameter as ParameterUnitValueViewModel).ValueInnerUnit;
                property.SetValue(model, new Tuple<double, string>(value.Item1, value.Item2));
            }
            else if (propertyValue is Tuple<double, double, double, string>)
            {
                var valueRange = (parameter as ParameterUnitValueViewModel).ValueInnerRangeInnerUnit;
                property.SetValue(model, new Tuple<double, double, double, string>(valueRange.Item1, valueRange.Item2, valueRange.Item3, valueRange.Item4));
            }
            else
            {
                throw new ArgumentException();
            }
        }
        /// <summary>
        /// (int, double) pair and (int, double, double, double) range, filled from TypeValue and
        /// TypeValueRange.
        /// </summary>
        internal static void UpdateModelTypeValue(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var propertyValue = property.GetValue(model);
            if (propertyValue is SerializableTuple<int, double>)
            {
                property.SetValue(model, (parameter as ParameterUnitValueViewModel).TypeValue);
            }
            else if (propertyValue is SerializableTuple<int, double, double, double>)
            {
                property.SetValue(model, (parameter as ParameterUnitValueViewModel).TypeValueRange);
            }
            else if (propertyValue is Tuple<int, double>)
            {
                var value = (parameter as ParameterUnitValueViewModel).TypeValue;
                property.SetValue(model, new Tuple<int, double>(value.Item1, value.Item2));
            }
            else if (propertyValue is Tuple<int, double, double, double>)
            {
                var valueRange = (parameter as ParameterUnitValueViewModel).TypeValueRange;
                property.SetValue(model, new Tuple<int, double, double, double>(valueRange.Item1, valueRange.Item2, valueRange.Item3, valueRange.Item4));
            }
            else
            {
                throw new ArgumentException();
            }
        }
        /// <summary>
        /// (double, int) pair and (double, double, double, int) range, filled from ValueInnerType
        /// and ValueInnerRangeInnerType.
        /// </summary>
        internal static void UpdateModelValueInnerType(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var propertyValue = property.GetValue(model);
            if (propertyValue is SerializableTuple<double, int>)
            {
                property.SetValue(model, (parameter as ParameterUnitValueViewModel).ValueInnerType);
            }
            else if (propertyValue is SerializableTuple<double, double, double, int>)
            {
                property.SetValue(model, (parameter as ParameterUnitValueViewModel).ValueInnerRangeInnerType);
            }
            else if (propertyValue is Tuple<double, int>)
            {
                var value = (parameter as ParameterUnitValueViewModel).ValueInnerType;
                property.SetValue(model, new Tuple<double, int>(value.Item1, value.Item2));
            }
            else if (propertyValue is Tuple<double, double, double, int>)
            {
                var valueRange = (parameter as ParameterUnitValueViewModel).ValueInnerRangeInnerType;
                property.SetValue(model, new Tuple<double, double, double, int>(valueRange.Item1, valueRange.Item2, valueRange.Item3, valueRange.Item4));
            }
            else
            {
                throw new ArgumentException();
            }
        }
        /// <summary>
        /// Three-item (int, string, double) and five-item (int, string, double, double, double)
        /// shapes, from TypeUnitValue and TypeUnitValueRange; the rebuilt System.Tuple copies all
        /// five items in order.
        /// </summary>
        internal static void UpdateModelTypeUnitValue(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var propertyValue = property.GetValue(model);
            if (propertyValue is SerializableTuple<int, string, double>)
            {
                property.SetValue(model, (parameter as ParameterUnitValueViewModel).TypeUnitValue);
            }
            else if (propertyValue is SerializableTuple<int, string, double, double, double>)
            {
                property.SetValue(model, (parameter as ParameterUnitValueViewModel).TypeUnitValueRange);
            }
            else if (propertyValue is Tuple<int, string, double>)
            {
                var value = (parameter as ParameterUnitValueViewModel).TypeUnitValue;
                property.SetValue(model, new Tuple<int, string, double>(value.Item1, value.Item2, value.Item3));
            }
            else if (propertyValue is Tuple<int, string, double, double, double>)
            {
                var valueRange = (parameter as ParameterUnitValueViewModel).TypeUnitValueRange;
                property.SetValue(model, new Tuple<int, string, double, double, double>(valueRange.Item1, valueRange.Item2, valueRange.Item3, valueRange.Item4, valueRange.Item5));
            }
            else
            {
                throw new ArgumentException();
            }
        }
        /// <summary>
        /// (double, int, string) and (double, double, double, int, string) shapes, from
        /// ValueInnerTypeUnit and ValueInnerRangeInnerTypeUnit.
        /// </summary>
        internal static void UpdateModelValueInnerTypeUnit(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var propertyValue = property.GetValue(model);
            if (propertyValue is SerializableTuple<double, int, string>)
            {
                property.SetValue(model, (parameter as ParameterUnitValueViewModel).ValueInnerTypeUnit);
            }
            else if (propertyValue is SerializableTuple<double, double, double, int, string>)
            {
                property.SetValue(model, (parameter as ParameterUnitValueViewModel).ValueInnerRangeInnerTypeUnit);
            }
            else if (propertyValue is Tuple<double, int, string>)
            {
                var value = (parameter as ParameterUnitValueViewModel).ValueInnerTypeUnit;
                property.SetValue(model, new Tuple<double, int, string>(value.Item1, value.Item2, value.Item3));
            }
            else if (propertyValue is Tuple<double, double, double, int, string>)
            {
                var valueRange = (parameter as ParameterUnitValueViewModel).ValueInnerRangeInnerTypeUnit;
                property.SetValue(model, new Tuple<double, double, double, int, string>(valueRange.Item1, valueRange.Item2, valueRange.Item3, valueRange.Item4, valueRange.Item5));
            }
            else
            {
                throw new ArgumentException();
            }
        }
        /// <summary>
        /// Handles a value plus a list of string variants in six accepted shapes: the named types
        /// UnitValueVariants and UnitValueVariantsRange, their SerializableTuple forms, and nested
        /// System.Tuple forms. The named and SerializableTuple cases both go through NamedVariants,
        /// which builds the named type; the System.Tuple cases rebuild the inner pair as a
        /// System.Tuple. The five methods after it repeat this structure for other inner shapes.
        /// </summary>
        internal static void UpdateModelUnitValueVariants(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var propertyValue = property.GetValue(model);
            // Named types are tested before the SerializableTuple shapes, so a value of a named
            // type takes its own branch whatever later test it would also pass.
            if (propertyValue is UnitValueVariants)
            {
                property.SetValue(model, NamedVariants(typeof(UnitValueVariants), (parameter as ParameterUnitValueVariantsViewModel).UnitValueVariants));
            }
            else if (propertyValue is UnitValueVariantsRange)
            {
                property.SetValue(model, NamedVariants(typeof(UnitValueVariantsRange), (parameter as ParameterUnitValueVariantsViewModel).UnitValueVariantsRange));
            }
            else if (propertyValue is SerializableTuple<SerializableTuple<string, double>, IEnumerable<string>>)
            {
                // Same write as the UnitValueVariants branch: the property receives the named type
                // even though it currently holds the plain SerializableTuple form.
                property.SetValue(model, NamedVariants(typeof(UnitValueVariants), (parameter as ParameterUnitValueVariantsViewModel).UnitValueVariants));
            }
            else if (propertyValue is SerializableTuple<SerializableTuple<string, double>, IEnumerable<string>, double, double>)
            {
                property.SetValue(model, NamedVariants(typeof(UnitValueVariantsRange), (parameter as ParameterUnitValueVariantsViewModel).UnitValueVariantsRange));
            }
            else if (propertyValue is Tuple<Tuple<string, double>, IEnumerable<string>>)
            {
                var value = (parameter as ParameterUnitValueVariantsViewModel).UnitValueVariants;
                // Only the inner pair is rebuilt; Item2, the IEnumerable<string> of variants, is
                // passed on as the same object. For example, (("m", 2.5), list) yields
                // Tuple(Tuple("m", 2.5), list).
                property.SetValue(model, new Tuple<Tuple<string, double>, IEnumerable<string>>(new Tuple<string, double>(value.Item1.Item1, value.Item1.Item2), value.Item2));
            }
            else if (propertyValue is Tuple<Tuple<string, double>, IEnumerable<string>, double, double>)
            {
                // The range form adds two doubles after the variants list; they are copied as
                // items 3 and 4.
                var valueRange = (parameter as ParameterUnitValueVariantsViewModel).UnitValueVariantsRange;
                property.SetValue(model, new Tuple<Tuple<string, double>, IEnumerable<string>, double, double>(
                    new Tuple<string, double>(valueRange.Item1.Item1, valueRange.Item1.Item2), valueRange.Item2, valueRange.Item3, valueRange.Item4));
            }
            else
            {
                // Reached for any other current value, including null.
                throw new ArgumentException();
            }
        }
        /// <summary>
        /// Variants over an (int, double) pair, in the same six-way pattern as
        /// UpdateModelUnitValueVariants, using TypeValueVariants and TypeValueVariantsRange.
        /// </summary>
        internal static void UpdateModelTypeValueVariants(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var propertyValue = property.GetValue(model);
            if (propertyValue is TypeValueVariants)
            {
                property.SetValue(model, NamedVariants(typeof(TypeValueVariants), (parameter as ParameterUnitValueVariantsViewModel).TypeValueVariants));
            }
            else if (propertyValue is TypeValueVariantsRange)
            {
                property.SetValue(model, NamedVariants(typeof(TypeValueVariantsRange), (parameter as ParameterUnitValueVariantsViewModel).TypeValueVariantsRange));
            }
            else if (propertyValue is SerializableTuple<SerializableTuple<int, double>, IEnumerable<string>>)
            {
                property.SetValue(model, NamedVariants(typeof(TypeValueVariants), (parameter as ParameterUnitValueVariantsViewModel).TypeValueVariants));
            }
            else if (propertyValue is SerializableTuple<SerializableTuple<int, double>, IEnumerable<string>, double, double>)
            {
                property.SetValue(model, NamedVariants(typeof(TypeValueVariantsRange), (parameter as ParameterUnitValueVariantsViewModel).TypeValueVariantsRange));
            }
            else if (propertyValue is Tuple<Tuple<int, double>, IEnumerable<string>>)
            {
                var value = (parameter as ParameterUnitValueVariantsViewModel).TypeValueVariants;
                property.SetValue(model, new Tuple<Tuple<int, double>, IEnumerable<string>>(new Tuple<int, double>(value.Item1.Item1, value.Item1.Item2), value.Item2));
            }
            else if (propertyValue is Tuple<Tuple<int, double>, IEnumerable<string>, double, double>)
            {
                var valueRange = (parameter as ParameterUnitValueVariantsViewModel).TypeValueVariantsRange;
                property.SetValue(model, new Tuple<Tuple<int, double>, IEnumerable<string>, double, double>(
                    new Tuple<int, double>(valueRange.Item1.Item1, valueRange.Item1.Item2), valueRange.Item2, valueRange.Item3, valueRange.Item4));
            }
            else
            {
                throw new ArgumentException();
            }
        }
        /// <summary>
        /// Variants over an (int, string, double) triple; the System.Tuple branches rebuild all
        /// three inner items.
        /// </summary>
        internal static void UpdateModelTypeUnitValueVariants(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var propertyValue = property.GetValue(model);
            if (propertyValue is TypeUnitValueVariants)
            {
                property.SetValue(model, NamedVariants(typeof(TypeUnitValueVariants), (parameter as ParameterUnitValueVariantsViewModel).TypeUnitValueVariants));
            }
            else if (propertyValue is TypeUnitValueVariantsRange)
            {
                property.SetValue(model, NamedVariants(typeof(TypeUnitValueVariantsRange), (parameter as ParameterUnitValueVariantsViewModel).TypeUnitValueVariantsRange));
            }
            else if (propertyValue is SerializableTuple<SerializableTuple<int, string, double>, IEnumerable<string>>)
            {
                property.SetValue(model, NamedVariants(typeof(TypeUnitValueVariants), (parameter as ParameterUnitValueVariantsViewModel).TypeUnitValueVariants));
            }
            else if (propertyValue is SerializableTuple<SerializableTuple<int, string, double>, IEnumerable<string>, double, double>)
            {
                property.SetValue(model, NamedVariants(typeof(TypeUnitValueVariantsRange), (parameter as ParameterUnitValueVariantsViewModel).TypeUnitValueVariantsRange));
            }
            else if (propertyValue is Tuple<Tuple<int, string, double>, IEnumerable<string>>)
            {
                var value = (parameter as ParameterUnitValueVariantsViewModel).TypeUnitValueVariants;
                property.SetValue(model, new Tuple<Tuple<int, string, double>, IEnumerable<string>>(
                    new Tuple<int, string, double>(value.Item1.Item1, value.Item1.Item2, value.Item1.Item3), value.Item2));
            }
            else if (propertyValue is Tuple<Tuple<int, string, double>, IEnumerable<string>, double, double>)
            {
                var valueRange = (parameter as ParameterUnitValueVariantsViewModel).TypeUnitValueVariantsRange;
                property.SetValue(model, new Tuple<Tuple<int, string, double>, IEnumerable<string>, double, double>(
                    new Tuple<int, string, double>(valueRange.Item1.Item1, valueRange.Item1.Item2, valueRange.Item1.Item3), valueRange.Item2, valueRange.Item3, valueRange.Item4));
            }
            else
            {
                throw new ArgumentException();
            }
        }
        /// <summary>
        /// Variants over a (double, string) pair, mapped to BaseValueUnitVariants and its range
        /// type.
        /// </summary>
        internal static void UpdateModelValueInnerUnitVariants(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var propertyValue = property.GetValue(model);
            if (propertyValue is BaseValueUnitVariants)
            {
                property.SetValue(model, NamedVariants(typeof(BaseValueUnitVariants), (parameter as ParameterUnitValueVariantsViewModel).ValueInnerUnitVariants));
            }
            else if (propertyValue is BaseValueUnitVariantsRange)
            {
                property.SetValue(model, NamedVariants(typeof(BaseValueUnitVariantsRange), (parameter as ParameterUnitValueVariantsViewModel).ValueInnerUnitVariantsRange));
            }
            else if (propertyValue is SerializableTuple<SerializableTuple<double, string>, IEnumerable<string>>)
            {
                property.SetValue(model, NamedVariants(typeof(BaseValueUnitVariants), (parameter as ParameterUnitValueVariantsViewModel).ValueInnerUnitVariants));
            }
            else if (propertyValue is SerializableTuple<SerializableTuple<double, string>, IEnumerable<string>, double, double>)
            {
                property.SetValue(model, NamedVariants(typeof(BaseValueUnitVariantsRange), (parameter as ParameterUnitValueVariantsViewModel).ValueInnerUnitVariantsRange));
            }
            else if (propertyValue is Tuple<Tuple<double, string>, IEnumerable<string>>)
            {
                var value = (parameter as ParameterUnitValueVariantsViewModel).ValueInnerUnitVariants;
                property.SetValue(model, new Tuple<Tuple<double, string>, IEnumerable<string>>(
                    new Tuple<double, string>(value.Item1.Item1, value.Item1.Item2), value.Item2));
            }
            else if (propertyValue is Tuple<Tuple<double, string>, IEnumerable<string>, double, double>)
            {
                var valueRange = (parameter as ParameterUnitValueVariantsViewModel).ValueInnerUnitVariantsRange;
                property.SetValue(model, new Tuple<Tuple<double, string>, IEnumerable<string>, double, double>(
                    new Tuple<double, string>(valueRange.Item1.Item1, valueRange.Item1.Item2), valueRange.Item2, valueRange.Item3, valueRange.Item4));
            }
            else
            {
                throw new ArgumentException();
            }
        }
        /// <summary>
        /// Variants over a (double, int) pair, mapped to BaseValueTypeVariants and its range type.
        /// </summary>
        internal static void UpdateModelValueInnerTypeVariants(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var propertyValue = property.GetValue(model);
            if (propertyValue is BaseValueTypeVariants)
            {
                property.SetValue(model, NamedVariants(typeof(BaseValueTypeVariants), (parameter as ParameterUnitValueVariantsViewModel).ValueInnerTypeVariants));
            }
            else if (propertyValue is BaseValueTypeVariantsRange)
            {
                property.SetValue(model, NamedVariants(typeof(BaseValueTypeVariantsRange), (parameter as ParameterUnitValueVariantsViewModel).ValueInnerTypeVariantsRange));
            }
            else if (propertyValue is SerializableTuple<SerializableTuple<double, int>, IEnumerable<string>>)
            {
                property.SetValue(model, NamedVariants(typeof(BaseValueTypeVariants), (parameter as ParameterUnitValueVariantsViewModel).ValueInnerTypeVariants));
            }
            else if (propertyValue is SerializableTuple<SerializableTuple<double, int>, IEnumerable<string>, double, double>)
            {
                property.SetValue(model, NamedVariants(typeof(BaseValueTypeVariantsRange), (parameter as ParameterUnitValueVariantsViewModel).ValueInnerTypeVariantsRange));
            }
            else if (propertyValue is Tuple<Tuple<double, int>, IEnumerable<string>>)
            {
                var value = (parameter as ParameterUnitValueVariantsViewModel).ValueInnerTypeVariants;
                property.SetValue(model, new Tuple<Tuple<double, int>, IEnumerable<string>>(
                    new Tuple<double, int>(value.Item1.Item1, value.Item1.Item2), value.Item2));
            }
            else if (propertyValue is Tuple<Tuple<double, int>, IEnumerable<string>, double, double>)
            {
                var valueRange = (parameter as ParameterUnitValueVariantsViewModel).ValueInnerTypeVariantsRange;
                property.SetValue(model, new Tuple<Tuple<double, int>, IEnumerable<string>, double, double>(
                    new Tuple<double, int>(valueRange.Item1.Item1, valueRange.Item1.Item2), valueRange.Item2, valueRange.Item3, valueRange.Item4));
            }
            else
            {
                throw new ArgumentException();
            }
        }
        /// <summary>
        /// Variants over a (double, int, string) triple, mapped to BaseValueTypeUnitVariants and
        /// its range type.
        /// </summary>
        internal static void UpdateModelValueInnerTypeUnitVariants(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var propertyValue = property.GetValue(model);
            if (propertyValue is BaseValueTypeUnitVariants)
            {
                property.SetValue(model, NamedVariants(typeof(BaseValueTypeUnitVariants), (parameter as ParameterUnitValueVariantsViewModel).ValueInnerTypeUnitVariants));
            }
            else if (propertyValue is BaseValueTypeUnitVariantsRange)
            {
                property.SetValue(model, NamedVariants(typeof(BaseValueTypeUnitVariantsRange), (parameter as ParameterUnitValueVariantsViewModel).ValueInnerTypeUnitVariantsRange));
            }
            else if (propertyValue is SerializableTuple<SerializableTuple<double, int, string>, IEnumerable<string>>)
            {
                property.SetValue(model, NamedVariants(typeof(BaseValueTypeUnitVariants), (parameter as ParameterUnitValueVariantsViewModel).ValueInnerTypeUnitVariants));
            }
            else if (propertyValue is SerializableTuple<SerializableTuple<double, int, string>, IEnumerable<string>, double, double>)
            {
                property.SetValue(model, NamedVariants(typeof(BaseValueTypeUnitVariantsRange), (parameter as ParameterUnitValueVariantsViewModel).ValueInnerTypeUnitVariantsRange));
            }
            else if (propertyValue is Tuple<Tuple<double, int, string>, IEnumerable<string>>)
            {
                var value = (parameter as ParameterUnitValueVariantsViewModel).ValueInnerTypeUnitVariants;
                property.SetValue(model, new Tuple<Tuple<double, int, string>, IEnumerable<string>>(
                    new Tuple<double, int, string>(value.Item1.Item1, value.Item1.Item2, value.Item1.Item3), value.Item2));
            }
            else if (propertyValue is Tuple<Tuple<double, int, string>, IEnumerable<string>, double, double>)
            {
                var valueRange = (parameter as ParameterUnitValueVariantsViewModel).ValueInnerTypeUnitVariantsRange;
                property.SetValue(model, new Tuple<Tuple<double, int, string>, IEnumerable<string>, double, double>(
                    new Tuple<double, int, string>(valueRange.Item1.Item1, valueRange.Item1.Item2, valueRange.Item1.Item3), valueRange.Item2, valueRange.Item3, valueRange.Item4));
            }
            else
            {
                throw new ArgumentException();
            }
        }
        /// <summary>
        /// Handles a value plus FileSystemInfo variants from an editable-variants view model. The
        /// view model's tuple is read before the property getter runs. Each of the three shapes
        /// gets its own form: a ValueVariantsFileSystemInfo for any
        /// ValueVariants&lt;FileSystemInfo&gt;, the tuple itself for a SerializableTuple, and a
        /// rebuilt System.Tuple otherwise. The five methods after it follow the same three-way
        /// pattern.
        /// </summary>
        internal static void UpdateModelTupleVariantsFileSystemInfo(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var value = (parameter as ParameterEditableVariantsViewModelFileSystemInfo).ValueEditableVariants;
            var propertyValue = property.GetValue(model);
            if (propertyValue is ValueVariants<FileSystemInfo>)
            {
                // Any ValueVariants<FileSystemInfo>, whatever its concrete subtype, is replaced by
                // a new ValueVariantsFileSystemInfo built from the two items.
                property.SetValue(model, new ValueVariantsFileSystemInfo(value.Item1, value.Item2));
            }
            else if (propertyValue is SerializableTuple<FileSystemInfo, IEnumerable<FileSystemInfo>>)
            {
                // The view model's own tuple object is assigned without building a new one.
                property.SetValue(model, value);
            }
            else if (propertyValue is Tuple<FileSystemInfo, IEnumerable<FileSystemInfo>>)
            {
                property.SetValue(model, new Tuple<FileSystemInfo, IEnumerable<FileSystemInfo>>(value.Item1, value.Item2));
            }
            else
            {
                throw new ArgumentException();
            }
        }
        /// <summary>
        /// Switchable string variants: here the variants are a string[] rather than an IEnumerable,
        /// and the ValueSwitchableVariants&lt;string&gt; case is written as a
        /// ValueSwitchableVariantsString.
        /// </summary>
        internal static void UpdateModelTupleSwitchableVariantsString(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var value = (parameter as ParameterSwitchableVariantsViewModelString).ValueSwitchableVariants;
            var propertyValue = property.GetValue(model);
            if (propertyValue is ValueSwitchableVariants<string>)
            {
                property.SetValue(model, new ValueSwitchableVariantsString(value.Item1, value.Item2));
            }
            else if (propertyValue is SerializableTuple<string, string[]>)
            {
                property.SetValue(model, value);
            }
            else if (propertyValue is Tuple<string, string[]>)
            {
                property.SetValue(model, new Tuple<string, string[]>(value.Item1, value.Item2));
            }
            else
            {
                throw new ArgumentException();
            }
        }
        /// <summary>
        /// Object version of UpdateModelTupleSwitchableVariantsString, with object[] variants and
        /// ValueSwitchableVariantsObject.
        /// </summary>
        internal static void UpdateModelTupleSwitchableVariantsObject(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var value = (parameter as ParameterSwitchableVariantsViewModelObject).ValueSwitchableVariants;
            var propertyValue = property.GetValue(model);
            if (propertyValue is ValueSwitchableVariants<object>)
            {
                property.SetValue(model, new ValueSwitchableVariantsObject(value.Item1, value.Item2));
            }
            else if (propertyValue is SerializableTuple<object, object[]>)
            {
                property.SetValue(model, value);
            }
            else if (propertyValue is Tuple<object, object[]>)
            {
                property.SetValue(model, new Tuple<object, object[]>(value.Item1, value.Item2));
            }
            else
            {
                throw new ArgumentException();
            }
        }
        /// <summary>
        /// Editable string variants held as IEnumerable&lt;string&gt;; a
        /// ValueVariants&lt;string&gt; becomes a ValueVariantsString.
        /// </summary>
        internal static void UpdateModelTupleVariantsString(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var value = (parameter as ParameterEditableVariantsViewModelString).ValueEditableVariants;
            var propertyValue = property.GetValue(model);
            if (propertyValue is ValueVariants<string>)
            {
                property.SetValue(model, new ValueVariantsString(value.Item1, value.Item2));
            }
            else if (propertyValue is SerializableTuple<string, IEnumerable<string>>)
            {
                property.SetValue(model, value);
            }
            else if (propertyValue is Tuple<string, IEnumerable<string>>)
            {
                property.SetValue(model, new Tuple<string, IEnumerable<string>>(value.Item1, value.Item2));
            }
            else
            {
                throw new ArgumentException();
            }
        }
        /// <summary>
        /// Editable int variants; a ValueVariants&lt;int&gt; becomes a ValueVariantsInt.
        /// </summary>
        internal static void UpdateModelTupleVariantsInt(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var value = (parameter as ParameterEditableVariantsViewModelInt).ValueEditableVariants;
            var propertyValue = property.GetValue(model);
            if (propertyValue is ValueVariants<int>)
            {
                property.SetValue(model, new ValueVariantsInt(value.Item1, value.Item2));
            }
            else if (propertyValue is SerializableTuple<int, IEnumerable<int>>)
            {
                property.SetValue(model, value);
            }
            else if (propertyValue is Tuple<int, IEnumerable<int>>)
            {
                property.SetValue(model, new Tuple<int, IEnumerable<int>>(value.Item1, value.Item2));
            }
            else
            {
                throw new ArgumentException();
            }
        }
        /// <summary>
        /// The object variants come from ParameterVariantsViewModelObject.ValueVariants rather than
        /// from an editable-variants view model; a ValueVariants&lt;object&gt; becomes a
        /// ValueVariantsObject.
        /// </summary>
        internal static void UpdateModelTupleVariantsObject(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var value = (parameter as ParameterVariantsViewModelObject).ValueVariants;
            var propertyValue = property.GetValue(model);
            if (propertyValue is ValueVariants<object>)
            {
                property.SetValue(model, new ValueVariantsObject(value.Item1, value.Item2));
            }
            else if (propertyValue is SerializableTuple<object, IEnumerable<object>>)
            {
                property.SetValue(model, value);
            }
            else if (propertyValue is Tuple<object, IEnumerable<object>>)
            {
                property.SetValue(model, new Tuple<object, IEnumerable<object>>(value.Item1, value.Item2));
            }
            else
            {
                throw new ArgumentException();
            }
        }
        /// <summary>
        /// Collection parameter. When LockedCount is positive, the property receives a single item
        /// taken from the collection instead of the collection itself. Otherwise the current value
        /// picks between the plain collection and three typed shapes that pair an IEnumerable with
        /// a Type.
        /// </summary>
        internal static void UpdateModelObjectTypedCollection(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var collectionViewModel = parameter as ParameterCollectionViewModel;
            // A locked collection writes its first item: a Value of ["a", "b"] sets the property
            // to "a".
            if (collectionViewModel.LockedCount > 0)
            {
                // A null Value leaves the property untouched.
                if (collectionViewModel.Value != null)
                {
                    var enumerator = collectionViewModel.Value.GetEnumerator();
                    if (enumerator != null)
                    {
                        // Reset and then MoveNext position the enumerator on the first item before
                        // Current is read.
                        enumerator.Reset();
                        enumerator.MoveNext();
                        property.SetValue(model, enumerator.Current);
                    }
                }
            }
            else
            {
                var propertyValue = property.GetValue(model);
                // IEnumerable is tested first, so any enumerable current value, a string included,
                // gets the collection Value as it is.
                if (propertyValue is IEnumerable)
                {
                    property.SetValue(model, collectionViewModel.Value);
                }
                else if (propertyValue is CollectionType)
                {
                    // The typed branches cast the parameter to ParameterTypedCollectionViewModel
                    // and read TypedValue, a collection paired with a Type; its Item1 and Item2
                    // feed the new CollectionType.
                    var value = (parameter as ParameterTypedCollectionViewModel).TypedValue;
                    property.SetValue(model, new CollectionType(value.Item1, value.Item2));
                }
                else if (propertyValue is SerializableTuple<IEnumerable, Type>)
                {
                    property.SetValue(model, (parameter as ParameterTypedCollectionViewModel).TypedValue);
                }
                else if (propertyValue is Tuple<IEnumerable, Type>)
                {
                    var value = (parameter as ParameterTypedCollectionViewModel).TypedValue;
                    property.SetValue(model, new Tuple<IEnumerable, Type>(value.Item1, value.Item2));
                }
                else
                {
                    // A null current value, or one of any unlisted type, throws.
                    throw new ArgumentException();
                }
            }
        }
        /// <summary>
        /// Writes the collection Value directly, with none of the lock or shape checks of
        /// UpdateModelObjectTypedCollection.
        /// </summary>
        internal static void UpdateModelObjectCollection(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            property.SetValue(model, (parameter as ParameterCollectionViewModel).Value);
        }
        /// <summary>
        /// Handles object-typed properties by dispatching on the parameter's runtime type rather
        /// than on the property's value. It tries enum, then locked typed collection, then typed
        /// collection, and otherwise treats the parameter as a ParameterViewModelObject. Each
        /// branch returns, so at most one of them runs.
        /// </summary>
        internal static void UpdateModelObject(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            if (parameter is ParameterEnumViewModel)
            {
                property.SetValue(model,(parameter as ParameterEnumViewModel).Value);
                return;
            }

            // Checked before ParameterTypedCollectionViewModel, so a locked parameter takes this
            // branch even if it also passes that later test. Like the locked case of
            // UpdateModelObjectTypedCollection, it writes the first item only, and nothing when
            // Value is null.
            if (parameter is ParameterLockedTypedCollectionViewModel)
            {
                var parameterValue = (parameter as ParameterLockedTypedCollectionViewModel).Value;
                if (parameterValue != null)
                {
                    var enumerator = parameterValue.GetEnumerator();
                    if (enumerator != null)
                    {
                        enumerator.Reset();
                        enumerator.MoveNext();
                        property.SetValue(model, enumerator.Current);
                    }
                }
                return;
            }

            // The write depends on the declared property type: arrays, types with two or more
            // generic arguments, and types with one generic argument each get a different form. A
            // property with none of these, or a null Value, is left unchanged.
            if (parameter is ParameterTypedCollectionViewModel)
            {
                var typedParameter = parameter as ParameterTypedCollectionViewModel;
                var parameterValue = typedParameter.Value;
                if (parameterValue != null)
                {
                    // HasElementType is true for arrays. GetArrayFromObjects is closed over the
                    // element type, so an int[] property gets an int[] built by casting each item
                    // to int.
                    if (property.PropertyType.HasElementType)
                    {
                        // The helper is found by its name string; the NonPublic and Static flags
                        // match an internal static method, and a rename would make GetMethod
                        // return null. Invoke throws ArgumentException if parameterValue can't be
                        // passed as an IEnumerable<object>.
                        property.SetValue(model, typeof(UpdateModelMethods).
                            GetMethod("GetArrayFromObjects", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.InvokeMethod).
                            MakeGenericMethod(property.PropertyType.GetElementType()).
                            Invoke(null, new object[] { parameterValue }));
                    }
                    else if (property.PropertyType.GenericTypeArguments.Length > 1)
                    {
                        // Two or more generic arguments receive TypedValue as is; SetValue throws
                        // if it can't be assigned to the property type.
                        property.SetValue(model, typedParameter.TypedValue);
                    }
                    else if (property.PropertyType.GenericTypeArguments.Length > 0)
                    {
                        // With one generic argument, such as List<string> or IEnumerable<string>,
                        // GetIEnumerableFromObjects<string> casts each item and returns a
                        // List<string>, which SetValue accepts for either property type.
                        property.SetValue(model, typeof(UpdateModelMethods).
                            GetMethod("GetIEnumerableFromObjects", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.InvokeMethod).
                            MakeGenericMethod(property.PropertyType.GenericTypeArguments.FirstOrDefault()).
                            Invoke(null, new object[] { parameterValue }));
                    }
                }
                return;
            }

            // Every other parameter must be a ParameterViewModelObject; its Value is written as
            // is.
            property.SetValue(model, (parameter as ParameterViewModelObject).Value);
            return;
        }
        /// <summary>
        /// The view model's variants tuple rebuilt as the named type of its shape, which fits a
        /// property typed as the named type or as its SerializableTuple base.
        /// </summary>
        internal static object NamedVariants(Type named, dynamic value)
        {
            // Counts the generic arguments of the value's runtime type. More than two, as in
            // SerializableTuple<SerializableTuple<string, double>, IEnumerable<string>, double,
            // double>, takes Item1 to Item4; otherwise only Item1 and Item2 are taken. Because
            // value is dynamic, member access is bound at run time, and this count keeps Item3 and
            // Item4 from being read on a two-item value.
            object[] items = value.GetType().GetGenericArguments().Length > 2
                ? new object[] { value.Item1, value.Item2, value.Item3, value.Item4 }
                : new object[] { value.Item1, value.Item2 };
            // Activator.CreateInstance picks the named type's constructor that matches these
            // arguments, and throws MissingMethodException when none does.
            return Activator.CreateInstance(named, items);
        }
        /// <summary>
        /// Reached by reflection from UpdateModelObject for array properties. It builds the list
        /// with GetIEnumerableFromObjects and then copies it into an array of T, so an empty input
        /// yields an empty array.
        /// </summary>
        internal static T[] GetArrayFromObjects<T>(IEnumerable<object> objects)
        {
            return GetIEnumerableFromObjects<T>(objects).ToArray();
        }
        /// <summary>
        /// Casts each item to T into a new list eagerly, so the result is fixed when the call
        /// returns. For a value-type T the cast unboxes and needs the exact type: a boxed int with
        /// T = long throws InvalidCastException, and a null item throws NullReferenceException. For
        /// a reference-type T, a null item stays null.
        /// </summary>
        internal static IEnumerable<T> GetIEnumerableFromObjects<T>(IEnumerable<object> objects)
        {
            var values = new List<T>();
            foreach (var value in objects)
            {
                values.Add((T)value);
            }
            return values;
        }
    }
}
