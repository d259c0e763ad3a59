namespace AutoDataGrid.ViewModels
{
    /// <summary>
    /// A cell holding a value of type T. Setting Value stores it, raises the change and writes it
    /// back into the model (unless the row is refreshing the cell).
    /// </summary>
    public abstract class ParameterViewModelTemplate<T> : ParameterViewModel
    {
        protected T _value;

        public ParameterViewModelTemplate()
            : base()
        { }

        public ParameterViewModelTemplate(ParameterViewModelTemplate<T> source)
            : base(source._parent, source._name, source._enabled)
        {
            _value = source._value;
            _active = source._active;
        }

        /// <summary>
        /// Sets the value without writing it back; the cell is active (writes back) only when enabled.
        /// </summary>
        protected ParameterViewModelTemplate(T value, RowViewModel parent, string name, bool enabled = true)
            : base(parent, name, enabled)
        {
            _value = value;
            _active = enabled;
        }

        public ParameterViewModelTemplate(RowViewModel parent, string name, T value, bool enabled = true)
            : this(value, parent, name, enabled)
        { }

        public virtual T Value
        {
            get { return _value; }
            set { SetValue(value); }
        }

        /// <summary>The value, boxed; a value of another type (e.g. text from a view) is converted.</summary>
        public override object ValueBoxed
        {
            get { return Value; }
            set { Value = value == null || value is T ? (T)value : (T)System.Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.CurrentCulture); }
        }

        /// <summary>Stores the value, raises its change and writes it back into the model.</summary>
        protected void SetValue(T value)
        {
            _value = value;
            OnValueChanged();
            UpdateSource(false);
        }
    }
}
