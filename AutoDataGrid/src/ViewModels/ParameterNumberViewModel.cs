/*
 * Base for numeric parameters with a minimum and a maximum. Each bound setter stores the new
 * bound, refreshes the source, raises the value notification, and then raises change events for
 * the bound and for ValueRange. ValueRange packs the value and both bounds into one tuple, so a
 * binding to it sees any of the three change. Validation defaults to the double check, and
 * subclasses replace it with the check for their type.
 */
using AutoDataGrid.Models.Tuple;
using System;

namespace AutoDataGrid.ViewModels
{
    public abstract class ParameterNumberViewModel<T> : ParameterViewModelTemplateWithLimits<T> where T : struct, IComparable, IConvertible, IComparable<T>, IEquatable<T>, IFormattable
    {
        protected T _minValue;
        protected T _maxValue;

        public T MinValue
        {
            get { return _minValue; }
            set
            {
                if (!value.Equals(_minValue))
                {
                    _minValue = value;
                    UpdateSource(true);
                    OnValueChanged();
                    OnPropertyChanged("MinValue");
                    OnPropertyChanged("ValueRange");
                }
            }
        }
        public T MaxValue
        {
            get { return _maxValue; }
            set
            {
                if (!value.Equals(_maxValue))
                {
                    _maxValue = value;
                    UpdateSource(true);
                    OnValueChanged();
                    OnPropertyChanged("MaxValue");
                    OnPropertyChanged("ValueRange");
                }
            }
        }

        public override T Value
        {
            get { return _value; }
            set
            {
                // Equal values are skipped, so assigning the same number again raises no events.
                if (!value.Equals(Value))
                {
                    SetValue(value);
                    OnPropertyChanged("ValueRange");
                }
            }
        }

        public SerializableTuple<T, T, T> ValueRange
        {
            get
            {
                return new SerializableTuple<T, T, T>(Value, MinValue, MaxValue);
            }
        }

        public ParameterNumberViewModel()
            : base()
        {
        }
        public ParameterNumberViewModel(ParameterNumberViewModel<T> source) :
            base(source)
        {
            MinValue = source._minValue;
            MaxValue = source._maxValue;
        }
        /// <summary>
        /// The base starts from default(T), and the bounds are set before the value; for int 5 in
        /// 0..10, MinValue 0 equals the default and skips its events, MaxValue 10 notifies, and
        /// then Value 5 notifies.
        /// </summary>
        public ParameterNumberViewModel(RowViewModel parent, string name, T value, T minValue, T maxValue, bool enabled = true) :
            base(default(T), parent, name, false)
        {
            MinValue = minValue;
            MaxValue = maxValue;
            Value = value;
            Enabled = Active = enabled;
        }

        /// <summary>
        /// Intentionally empty: numeric parameters have nothing to refresh when the parent changes.
        /// </summary>
        protected override void UpdateParentDependentParameters()
        {
        }

        public override string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    // Parent and both bounds never report a validation error; every other column
                    // goes to the base check.
                    case "Parent": return null;
                    case "MinValue":
                    case "MaxValue":
                        return null;
                }

                return base[columnName];
            }
        }
        public override string ValidateValue()
        {
            return PropertyValidation.ValidateDouble(Value, _minValue, _maxValue, DisplayName, Limits);
        }
    }
}
