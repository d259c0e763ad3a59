/*
 * Collection parameter that keeps the element type of its sequence, so it can build the editing
 * grid for that type even when the sequence is empty. Collection builds the grid on first read and
 * caches it. Columns come from a settings file named after the parameter and the type when that
 * file exists; otherwise default columns are removed. Visibility and CanModifyContent accept a
 * known type as enough to show or edit the grid. A subclass fixes the locked count at 1.
 */
using AutoDataGrid.Models.Tuple;
using System;
using System.Collections;
using System.Resources;
using System.Collections.Generic;
using System.Reflection;
using System.IO;

namespace AutoDataGrid.ViewModels
{
    public class ParameterTypedCollectionViewModel : ParameterCollectionViewModel
    {
        protected Type _type = null;

        public ParameterTypedCollectionViewModel(RowViewModel parent, string name,
            IEnumerable value, Type type, int lockedCount = 0, bool enabled = true) :
            base(parent, name, null, lockedCount, enabled)
        {
            _type = type;
            Value = value;
        }

        public SerializableTuple<IEnumerable, Type> TypedValue
        {
            get
            {
                return new SerializableTuple<IEnumerable, Type>(Value, _type);
            }
            set
            {
                // Value is set before the type, and the type is written to the field directly, so
                // no Type notification is raised.
                Value = value.Item1;
                _type = value.Item2;
            }
        }

        public override DataGridViewModel Collection
        {
            get
            {
                // Without a type, the base decides how to build the grid.
                if (_type == null)
                    return base.Collection;
                if (_collection == null)
                {
                    // For a parameter named Points with type Point, the name is "Points.Point.",
                    // then the default extension, then ".settings"; it is a relative path,
                    // resolved against the current directory.
                    string fileName = Name + "." + _type.Name + "." + DataGridViewModel.DefaultFileExtension + ".settings";
                    var items = Copy ? CollectionCopy(Value) : Value;
                    if (File.Exists(fileName))
                    {
                        // Columns read from the file decide the layout instead of the default
                        // column removal.
                        IEnumerable<ColumnViewModel> columns = DataGridViewModel.DeserializeColumns(fileName);
                        _collection = new DataGridViewModel(items, _type, columns, Manager,
                                BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static | BindingFlags.GetField, false, false)
                        {
                            FirstColumnName = FirstColumn,
                            Name = WindowName,
                            VisualScale = VisualScale,
                            Enabled = _enabled
                        };
                    }
                    else
                    {
                        _collection = new DataGridViewModel(items, _type, DefaultColumnsToRemove, DataGridViewModel.ColumnsMode.RemoveColumns, Manager,
                            BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static | BindingFlags.GetField, false, false)
                        {
                            FirstColumnName = FirstColumn,
                            Name = WindowName,
                            VisualScale = VisualScale,
                            Enabled = _enabled
                        };
                    }
                    // Runs once on either path, right after the grid is created; later reads
                    // return the cached grid.
                    SetCollectionModificationOptions(_collection);
                }
                return _collection;
            }
            set
            {
                base.Collection = value;
            }
        }

        public override bool Visibility
        {
            get
            {
                if (BaseVisibility)
                {
                    // With a known type the grid is shown even for an empty sequence; otherwise it
                    // is shown only if at least one item exists, and a null value has none.
                    if (_type != null)
                        return true;
                    return Value != null && Value.GetEnumerator().MoveNext();
                }
                return false;
            }
            set
            {
                base.Visibility = value;
            }
        }

        public Type Type
        {
            get { return _type; }
            set
            {
                // Changing the type does not reset a cached grid, so an existing grid keeps the
                // old type until _collection is cleared.
                if (_type != value)
                {
                    _type = value;
                    OnPropertyChanged("Type");
                }
            }
        }

        protected override bool CanModifyContent
        {
            get
            {
                // A known type allows edits that the base refuses, but only when the locked count
                // is 0; for the locked subclass, the base alone decides.
                return base.CanModifyContent || (_lockedCount == 0 && _type != null);
            }
        }
    }

    /// <summary>
    /// Typed collection whose locked count is fixed at 1, so a known type alone does not enable
    /// content changes.
    /// </summary>
    public class ParameterLockedTypedCollectionViewModel : ParameterTypedCollectionViewModel
    {
        public ParameterLockedTypedCollectionViewModel(RowViewModel parent, string name,
            IEnumerable value, Type type, bool enabled = true) :
            base(parent, name, value, type, 1, enabled)
        {
        }
    }
}
