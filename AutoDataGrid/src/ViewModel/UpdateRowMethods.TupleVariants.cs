/*
 * Copies a tuple-like property of a model object into a matching parameter view model, with one
 * method for each element type and kind of view model. Each method reads the property by
 * reflection into a dynamic value and accepts only three shapes: the variants type,
 * SerializableTuple or System.Tuple with the same generic arguments. It then assigns Item2 to
 * Values before Item1 to Value, and throws ArgumentException for any other shape.
 */
using System;
using System.Reflection;
using System.IO;
using AutoDataGrid.Models.Tuple.SpecializedOverrides;
using AutoDataGrid.Models.Tuple;
using AutoDataGrid.ViewModels;

namespace AutoDataGrid.ViewModel
{
    internal static partial class UpdateRowMethods
    {
        /// <summary>
        /// The caller must pass a ParameterEditableVariantsViewModelFileSystemInfo, because the
        /// as-cast below gives null for any other view model type.
        /// </summary>
        internal static void UpdateRowTupleVariantsFileSystemInfo(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            // Reading into dynamic lets one expression take Item1 and Item2 from whichever of the
            // three accepted types matched, with the members resolved at runtime.
            dynamic propertyValue = property.GetValue(model);

            // A null property value fails every is-test, so it ends in the ArgumentException
            // branch. So does a tuple whose second item is typed as a List or an array rather than
            // IEnumerable.
            if (propertyValue is ValueVariants<FileSystemInfo> || propertyValue is SerializableTuple<FileSystemInfo, System.Collections.Generic.IEnumerable<FileSystemInfo>> || propertyValue is Tuple<FileSystemInfo, System.Collections.Generic.IEnumerable<FileSystemInfo>>)
            {
                (parameter as ParameterEditableVariantsViewModelFileSystemInfo).Values = propertyValue.Item2;
                (parameter as ParameterEditableVariantsViewModelFileSystemInfo).Value = propertyValue.Item1;
            }
            else
                throw new ArgumentException();
        }

        /// <summary>
        /// Switchable variants carry their choices as an array instead of an IEnumerable. For
        /// example, a Tuple&lt;string, string[]&gt; of ("b", {"a", "b"}) sets Values to {"a", "b"}
        /// and Value to "b".
        /// </summary>
        internal static void UpdateRowTupleSwitchableVariantsString(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            dynamic propertyValue = property.GetValue(model);

            // Values is filled before Value here, the same order every method in this class uses.
            if (propertyValue is ValueSwitchableVariants<String> || propertyValue is SerializableTuple<String, System.String[]> || propertyValue is Tuple<String, System.String[]>)
            {
                (parameter as ParameterSwitchableVariantsViewModelString).Values = propertyValue.Item2;
                (parameter as ParameterSwitchableVariantsViewModelString).Value = propertyValue.Item1;
            }
            else
                throw new ArgumentException();
        }

        /// <summary>
        /// This is the same as the string switchable variant, but for object elements and object
        /// arrays.
        /// </summary>
        internal static void UpdateRowTupleSwitchableVariantsObject(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            dynamic propertyValue = property.GetValue(model);

            if (propertyValue is ValueSwitchableVariants<Object> || propertyValue is SerializableTuple<Object, System.Object[]> || propertyValue is Tuple<Object, System.Object[]>)
            {
                (parameter as ParameterSwitchableVariantsViewModelObject).Values = propertyValue.Item2;
                (parameter as ParameterSwitchableVariantsViewModelObject).Value = propertyValue.Item1;
            }
            else
                throw new ArgumentException();
        }

        /// <summary>
        /// The expected view model is ParameterEditableVariantsViewModelString, not the switchable
        /// string view model used above.
        /// </summary>
        internal static void UpdateRowTupleVariantsString(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            dynamic propertyValue = property.GetValue(model);

            if (propertyValue is ValueVariants<String> || propertyValue is SerializableTuple<String, System.Collections.Generic.IEnumerable<String>> || propertyValue is Tuple<String, System.Collections.Generic.IEnumerable<String>>)
            {
                (parameter as ParameterEditableVariantsViewModelString).Values = propertyValue.Item2;
                (parameter as ParameterEditableVariantsViewModelString).Value = propertyValue.Item1;
            }
            else
                throw new ArgumentException();
        }

        /// <summary>
        /// A model type whose first item is not exactly Int32, such as Int64, does not match these
        /// tests and throws.
        /// </summary>
        internal static void UpdateRowTupleVariantsInt(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            dynamic propertyValue = property.GetValue(model);

            if (propertyValue is ValueVariants<Int32> || propertyValue is SerializableTuple<Int32, System.Collections.Generic.IEnumerable<Int32>> || propertyValue is Tuple<Int32, System.Collections.Generic.IEnumerable<Int32>>)
            {
                (parameter as ParameterEditableVariantsViewModelInt).Values = propertyValue.Item2;
                (parameter as ParameterEditableVariantsViewModelInt).Value = propertyValue.Item1;
            }
            else
                throw new ArgumentException();
        }

        /// <summary>
        /// Object variants go to ParameterVariantsViewModelObject, not to an editable variants view
        /// model like the string and int methods.
        /// </summary>
        internal static void UpdateRowTupleVariantsObject(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            dynamic propertyValue = property.GetValue(model);

            // The second item must be typed IEnumerable<Object>, so a tuple declared with Object[]
            // only matches the switchable object method.
            if (propertyValue is ValueVariants<Object> || propertyValue is SerializableTuple<Object, System.Collections.Generic.IEnumerable<Object>> || propertyValue is Tuple<Object, System.Collections.Generic.IEnumerable<Object>>)
            {
                (parameter as ParameterVariantsViewModelObject).Values = propertyValue.Item2;
                (parameter as ParameterVariantsViewModelObject).Value = propertyValue.Item1;
            }
            else
                throw new ArgumentException();
        }
    }
}
