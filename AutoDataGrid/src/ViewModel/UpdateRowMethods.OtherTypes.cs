/*
 * Copies a model property, read by reflection, into the matching parameter view model, with one
 * method per kind of value. For DateTime and nullable double, a plain value sets Value alone,
 * while a three-item range sets the minimum and maximum before the value, with Active off during
 * the change. Color, string, file-system and image properties are cast and assigned directly. A
 * DateTime or double property of any other shape throws ArgumentException.
 */
using AutoDataGrid.Models.Tuple;
using AutoDataGrid.Models.Tuple.SpecializedOverrides;
using AutoDataGrid.ViewModels;
using System;
using System.Reflection;

namespace AutoDataGrid.ViewModel
{
    internal static partial class UpdateRowMethods
    {
        internal static void UpdateRowDateTime(ParameterViewModel parameter,
                                               PropertyInfo property,
                                               Object model)
        {
            // The value is dynamic so Item1, Item2 and Item3 can be read from any of the accepted
            // range types without a separate cast for each.
            dynamic value = property.GetValue(model);

            switch (value)
            {
                case DateTime time:
                    (parameter as ParameterDateTimeViewModel).Value = (DateTime)value;
                    break;
                // All three range shapes share one layout: Item1 is the value, Item2 the minimum
                // and Item3 the maximum, so a tuple (noon, 9:00, 17:00) gives Value noon, MinValue
                // 9:00 and MaxValue 17:00.
                case ValueRange<DateTime> _:
                case SerializableTuple<DateTime, DateTime, DateTime> _:
                case System.Tuple<DateTime, DateTime, DateTime> _:
                    ParameterDateTimeViewModel vm = parameter as ParameterDateTimeViewModel;
                    // Bounds and then Value are changed while Active is false, so both new bounds
                    // are in place before the value arrives and nothing is written back.
                    vm.Active = false;
                    vm.MinValue = value.Item2;
                    vm.MaxValue = value.Item3;
                    vm.Value = value.Item1;
                    vm.Active = true;
                    break;
                default:
                    // Type patterns never match null, so a null DateTime property also lands here.
                    throw new ArgumentException();
            }
        }

        internal static void UpdateRowDoubleNull(ParameterViewModel parameter,
                                                 PropertyInfo property,
                                                 Object model)
        {
            dynamic value = property.GetValue(model);

            switch (value)
            {
                // Null falls through to the double case, so a null property becomes NaN and 2.5
                // stays 2.5.
                case null:
                case double _:
                    double? def = (double?)value;
                    (parameter as ParameterDoubleNullViewModel).Value = def.HasValue ? def.Value : Double.NaN;
                    break;
                case ValueRange<double?> _:
                    ParameterDoubleNullViewModel vm = parameter as ParameterDoubleNullViewModel;
                    vm.Active = false;
                    // The bounds are read through .Value, so both must be set; only Item1 may be
                    // null, which maps to NaN.
                    vm.MinValue = value.Item2.Value;
                    vm.MaxValue = value.Item3.Value;
                    vm.Value = value.Item1.HasValue ? value.Item1.Value : Double.NaN;
                    vm.Active = true;
                    break;
                default:
                    throw new ArgumentException();
            }
        }

        internal static void UpdateRowColor(ParameterViewModel parameter,
                                            PropertyInfo property,
                                            Object model)
        {
            (parameter as ParameterColorViewModel).ColorValue = (System.Drawing.Color)property.GetValue(model);
        }

        internal static void UpdateRowString(ParameterViewModel parameter,
                                              PropertyInfo property,
                                              Object model)
        {
            (parameter as ParameterViewModelString).Value = property.GetValue(model) as string;
        }

        internal static void UpdateRowFileSystemInfo(ParameterViewModel parameter,
                                                     PropertyInfo property,
                                                     Object model)
        {
            (parameter as ParameterFileSystemInfoViewModel).Value = property.GetValue(model) as System.IO.FileSystemInfo;
        }

        internal static void UpdateRowImage(ParameterViewModel parameter,
                                            PropertyInfo property,
                                            Object model)
        {
            (parameter as ParameterImageViewModel).Value = property.GetValue(model) as System.Windows.Media.ImageSource;
        }
    }
}
