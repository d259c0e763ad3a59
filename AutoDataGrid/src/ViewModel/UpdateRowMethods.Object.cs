using System;
using System.Collections;
using System.Reflection;
using AutoDataGrid.Models.Tuple;
using AutoDataGrid.ViewModels;

namespace AutoDataGrid.ViewModel
{
    internal static partial class UpdateRowMethods
    {
        /// <summary>
        /// Refresh of cells made by AddParamObject (concrete enums, arrays, lists, other objects):
        /// dispatches on the cell's type, the locked form before the typed one, as
        /// UpdateModelObject does.
        /// </summary>
        internal static void UpdateRowObject(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            object propertyValue = property.GetValue(model);
            if (parameter is ParameterEnumViewModel enumParameter)
            {
                enumParameter.Value = propertyValue as Enum;
            }
            else if (parameter is ParameterLockedTypedCollectionViewModel lockedParameter)
            {
                lockedParameter.Value = propertyValue is IEnumerable && !(propertyValue is string)
                    ? AddParamMethods.CopyIEnumerable(propertyValue as IEnumerable)
                    : new object[] { propertyValue };
            }
            else if (parameter is ParameterCollectionViewModel collectionParameter)
            {
                collectionParameter.Value = AddParamMethods.CopyIEnumerable(propertyValue as IEnumerable);
            }
            else if (parameter is ParameterViewModelObject objectParameter)
            {
                objectParameter.Value = propertyValue;
            }
        }

        /// <summary>Refresh of a cell of an IEnumerable property: the sequence itself.</summary>
        internal static void UpdateRowObjectCollection(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            (parameter as ParameterCollectionViewModel).Value = property.GetValue(model) as IEnumerable;
        }

        /// <summary>
        /// Refresh of a typed collection cell: one item when locked, the sequence, or the
        /// sequence with its element type for the (collection, type) tuple shapes.
        /// </summary>
        internal static void UpdateRowObjectTypedCollection(ParameterViewModel parameter, PropertyInfo property, object model)
        {
            var collectionParameter = parameter as ParameterCollectionViewModel;
            dynamic propertyValue = property.GetValue(model);
            if (collectionParameter.LockedCount > 0 && !(propertyValue is IEnumerable))
            {
                collectionParameter.Value = new object[] { propertyValue };
            }
            else if (propertyValue is IEnumerable)
            {
                collectionParameter.Value = propertyValue as IEnumerable;
            }
            else if (propertyValue is SerializableTuple<IEnumerable, Type> || propertyValue is Tuple<IEnumerable, Type>)
            {
                var typedParameter = parameter as ParameterTypedCollectionViewModel;
                if (typedParameter != null)
                {
                    typedParameter.TypedValue = new SerializableTuple<IEnumerable, Type>(propertyValue.Item1, propertyValue.Item2);
                }
                else
                {
                    collectionParameter.Value = propertyValue.Item1;
                }
            }
            else
                throw new ArgumentException();
        }
    }
}
