/*
 * Cells whose value is chosen from a list of candidates. The generic base keeps the list and an
 * IsEditable flag, offers the value and the list together as ValueVariants, and leaves ConvertBack
 * to the subclasses, which turn the view's choice into Value. The subclasses cover object choices
 * and bool? with the fixed choices true, false and none. Plain cells for objects and strings,
 * which have no list, are also here.
 */
using System.Collections.Generic;
using AutoDataGrid.Models.Tuple;

namespace AutoDataGrid.ViewModels
{
    /// <summary>
    /// A cell whose value is chosen among Values.
    /// </summary>
    public abstract class ParameterVariantsViewModel<T> : ParameterViewModelTemplate<T>
    {
        protected IEnumerable<T> _values;
        protected bool _isEditable;

        public ParameterVariantsViewModel(RowViewModel parent, string name, T value, IEnumerable<T> values, bool enabled = true)
            : base(parent, name, value, enabled)
        {
            // The list is stored as given. Null is accepted, and nothing checks that value is one
            // of the candidates.
            _values = values;
        }

        public IEnumerable<T> Values
        {
            get { return _values; }
            set
            {
                // The comparison is by reference, so changing the current list and assigning it
                // again raises nothing; a new instance is needed.
                if (!ReferenceEquals(_values, value))
                {
                    _values = value;
                    OnValuesChanged();
                }
            }
        }

        /// <summary>Whether a value outside Values may be typed in.</summary>
        public bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                if (_isEditable != value)
                {
                    _isEditable = value;
                    OnPropertyChanged("IsEditable");
                }
            }
        }

        public SerializableTuple<T, IEnumerable<T>> ValueVariants
        {
            // A new tuple is built on each read, so changing its items does not change Value or
            // Values.
            get { return new SerializableTuple<T, IEnumerable<T>>(Value, Values); }
        }

        /// <summary>Sets the value chosen in the view.</summary>
        public abstract void ConvertBack(object value);

        public virtual void OnValuesChanged()
        {
            // ValueVariants is built from Values, so both are raised together.
            OnPropertyChanged("Values");
            OnPropertyChanged("ValueVariants");
        }
    }

    /// <summary>A cell choosing among objects.</summary>
    public class ParameterVariantsViewModelObject : ParameterVariantsViewModel<object>
    {
        public ParameterVariantsViewModelObject(RowViewModel parent, string name, object value, IEnumerable<object> values, bool enabled = true)
            : base(parent, name, value, values, enabled)
        { }

        public override void ConvertBack(object value)
        {
            // Any object is accepted, including one that is not in Values.
            Value = value;
        }
    }

    /// <summary>A cell for a bool? : true, false or none.</summary>
    public class ParameterBoolNullViewModel : ParameterVariantsViewModel<bool?>
    {
        public ParameterBoolNullViewModel(RowViewModel parent, string name, bool? value, bool enabled = true)
            : base(parent, name, value, new bool?[] { true, false, null }, enabled)
        { }

        public override bool? Value
        {
            get { return _value; }
            set
            {
                // The lifted comparison treats null and false as different, so changing from false
                // to none calls SetValue; null to null does not.
                if (value != _value)
                {
                    SetValue(value);
                }
            }
        }

        public override void ConvertBack(object value)
        {
            // Null and boxed bools pass the cast; any other type throws InvalidCastException.
            Value = (bool?)value;
        }
    }

    /// <summary>A cell for a value of a type without its own cell.</summary>
    public class ParameterViewModelObject : ParameterViewModelTemplate<object>
    {
        public ParameterViewModelObject(RowViewModel parent, string name, object value, bool enabled = true)
            : base(parent, name, value, enabled)
        { }
    }

    /// <summary>A text cell.</summary>
    public class ParameterViewModelString : ParameterViewModelTemplate<string>
    {
        public ParameterViewModelString(RowViewModel parent, string name, string value, bool enabled = true)
            : base(parent, name, value, enabled)
        { }

        public override string Value
        {
            get { return _value; }
            set
            {
                // Strings compare by content, so assigning equal text does not call SetValue.
                if (value != _value)
                {
                    SetValue(value);
                }
            }
        }
    }
}
