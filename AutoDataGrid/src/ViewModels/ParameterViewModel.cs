using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization.Formatters.Binary;
using AutoDataGrid.Converters;

namespace AutoDataGrid.ViewModels
{
    /// <summary>
    /// A cell: one property of a row's model. Edits go back to the model through the row
    /// (UpdateSource), values are validated through IDataErrorInfo.
    /// </summary>
    public abstract class ParameterViewModel : CommonControlViewModel, IDataErrorInfo
    {
        protected RowViewModel _parent;
        protected bool _active;
        protected double _maxRowHeight = double.PositiveInfinity;
        protected string _error;
        protected Dictionary<string, string> _errors = new Dictionary<string, string>();

        protected ParameterViewModel()
            : base()
        { }

        protected ParameterViewModel(RowViewModel parent, string name, bool enabled)
            : base()
        {
            _parent = parent;
            _enabled = enabled;
            Name = name;
        }

        /// <summary>Hook raised after each write-back of this cell into the model.</summary>
        public AnyChangeNotification AnyChangeNotification { get; set; }

        /// <summary>Row that holds this cell.</summary>
        public RowViewModel Parent
        {
            get { return _parent; }
        }

        /// <summary>Grid of the row, if any.</summary>
        public DataGridViewModel Grid
        {
            get { return _parent?.Parent; }
        }

        /// <summary>Column of this cell: from its row's grid, else from the rows' shared static columns.</summary>
        public ColumnViewModel Column
        {
            get { return _parent?.Columns?[_name]; }
        }

        public new ResourceManager Manager
        {
            get { return _parent != null ? _parent.Manager : CommonControlViewModel.Manager; }
        }

        public double VisualScale
        {
            get { return _parent != null ? _parent.VisualScale : 1; }
        }

        public double MaxRowHeight
        {
            get { return Math.Min(_maxRowHeight, _parent != null ? _parent.MaxRowHeight : double.PositiveInfinity); }
            set
            {
                if (_maxRowHeight != value)
                {
                    _maxRowHeight = value;
                    OnPropertyChanged("MaxRowHeight");
                }
            }
        }

        /// <summary>
        /// While false (the row is pushing model values into this cell), edits are not written
        /// back into the model.
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }

        public bool Visible
        {
            get { return Visibility; }
        }

        /// <summary>The value, boxed.</summary>
        public abstract object ValueBoxed { get; set; }

        /// <summary>Value by which rows are sorted on this cell's column.</summary>
        public virtual object SortValue
        {
            get { return ValueBoxed; }
        }

        public bool NameVisibility
        {
            get { return _parent == null || _parent.NameVisibility; }
        }

        public double NameWidth
        {
            get { return _parent != null ? _parent.NameWidth : 0; }
        }

        public bool CodeVisibility
        {
            get { return _parent == null || _parent.CodeVisibility; }
        }

        public double CodeWidth
        {
            get { return _parent != null ? _parent.CodeWidth : 0; }
        }

        public string Symbol
        {
            get { return _parent?.GetSymbol(_name); }
        }

        /// <summary>Symbol, else display name: the text shown before the value.</summary>
        public string SymbolText
        {
            get { return Symbol ?? DisplayName; }
        }

        public string Description
        {
            get { return _parent?.GetDescription(_name); }
        }

        public override void ChangeDisplayName()
        {
            DisplayName = _parent?.GetDisplayName(_name) ?? DisplayNameConverter.GetDisplayName(_name, Manager);
        }

        /// <summary>Raises the value-facing properties again (after the model changed).</summary>
        public virtual void SendPropertyChanged()
        {
            OnPropertyChanged("Value");
            OnPropertyChanged("ValueBoxed");
            OnPropertyChanged("SortValue");
            OnPropertyChanged("Enabled");
            OnPropertyChanged("Visibility");
        }

        public virtual void OnValueChanged()
        {
            OnPropertyChanged("Value");
            OnPropertyChanged("ValueBoxed");
            OnPropertyChanged("SortValue");
            OnPropertyChanged("Error");
            UpdateParentDependentParameters();
        }

        public virtual void VisualScaleChanged()
        {
            OnPropertyChanged("VisualScale");
            OnPropertyChanged("MaxRowHeight");
            OnPropertyChanged("NameWidth");
            OnPropertyChanged("CodeWidth");
        }

        /// <summary>Raises the change hook of this cell.</summary>
        public void NotifyAnyChange()
        {
            AnyChangeNotification?.Invoke();
        }

        /// <summary>
        /// Writes the value back into the model, through the row; only once the cell is one of
        /// its row's cells, so that building a cell never writes into the model.
        /// </summary>
        public void UpdateSource(bool updateName)
        {
            if (_parent != null && ReferenceEquals(_parent.Parameters[_name], this))
            {
                _parent.UpdateModel(this, updateName);
            }
        }

        /// <summary>Other cells of the row that depend on this one; none by default.</summary>
        protected virtual void UpdateParentDependentParameters()
        { }

        #region Validation

        /// <summary>Error text of the value, or null.</summary>
        public virtual string ValidateValue()
        {
            return null;
        }

        public virtual string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "Parent":
                        return null;
                }
                return SetErrors(columnName, ValidateValue());
            }
        }

        /// <summary>All current errors of this cell, one a line.</summary>
        public string Error
        {
            get
            {
                var errors = _errors.Values.Where(item => item != null).Distinct().ToArray();
                return errors.Length > 0 ? string.Join(Environment.NewLine, errors) : null;
            }
        }

        /// <summary>Records the error of a column and returns it.</summary>
        protected string SetErrors(string columnName, string error)
        {
            _errors[columnName] = error;
            return error;
        }

        protected void AddError(List<string> errors, string error, string name)
        {
            if (error != null)
            {
                errors.Add(string.IsNullOrEmpty(name) ? error : string.Format("{0}: {1}", name, error));
            }
        }

        /// <summary>Errors of this cell, prefixed with the row's name; none for a hidden cell.</summary>
        public List<string> ValidateErrors(string name)
        {
            var errors = new List<string>();
            if (Visibility)
            {
                ValidateErrorsInner(errors, name);
            }
            return errors;
        }

        protected virtual void ValidateErrorsInner(List<string> errors, string name = null)
        {
            AddError(errors, ValidateValue(), name);
        }

        #endregion

        /// <summary>
        /// Copy of a model: values and strings as they are; serializable objects through a binary
        /// round trip; others through their parameterless constructor and their read/write
        /// properties (copied in turn when deep).
        /// </summary>
        public static object CopyModel(object model, BindingFlags flags, bool deep)
        {
            if (model == null) return null;
            Type type = model.GetType();
            if (type.IsValueType || model is string) return model;
            if (type.IsSerializable)
            {
                using (var stream = new MemoryStream())
                {
                    var formatter = new BinaryFormatter();
                    formatter.Serialize(stream, model);
                    stream.Position = 0;
                    return formatter.Deserialize(stream);
                }
            }
            object copy = Activator.CreateInstance(type);
            foreach (PropertyInfo property in type.GetProperties(flags & ~BindingFlags.Static | BindingFlags.Instance))
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    object value = property.GetValue(model);
                    property.SetValue(copy, deep ? CopyModel(value, flags, deep) : value);
                }
            }
            return copy;
        }
    }
}
