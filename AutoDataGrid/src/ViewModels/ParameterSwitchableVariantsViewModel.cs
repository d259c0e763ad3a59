/*
 * Grid parameters whose value is changed by a button that steps through a fixed array of variants.
 * The constructor gives the base placeholders, marks the parameter non-editable, then assigns
 * Values before Value. SwitchValueCommand calls SwitchValue, which moves Value to the next variant
 * and wraps to the first after the last. ValueSwitchableVariants exposes value and array as one
 * tuple, and the button label falls back to DisplayName until it is set; the string and object
 * subclasses only supply ConvertBack.
 */
using AutoDataGrid.Models.Tuple;
using System.Linq;

namespace AutoDataGrid.ViewModels
{
    public abstract class ParameterSwitchableVariantsViewModel<T> : ParameterVariantsViewModel<T>
    {
        protected CommandHelper _switchValueCommand;
        protected string _buttonName;

        public ParameterSwitchableVariantsViewModel(RowViewModel parent, string name, T value, T[] values, bool enabled = true) : base(parent, name, default(T), new T[0], false)
        {
            _switchValueCommand = new CommandHelper(obj => SwitchValue(), null);

            // Switchable variants come from a fixed array, so the grid never treats them as an
            // extensible list.
            _isEditable = false;

            Values = values;
            Value = value;

            Enabled = Active = enabled;
        }

        public CommandHelper SwitchValueCommand
        {
            get
            {
                return _switchValueCommand;
            }
        }

        public SerializableTuple<T, T[]> ValueSwitchableVariants
        {
            // The variants part is null when the stored variants are not a T[].
            get { return new SerializableTuple<T, T[]>(_value, _values as T[]); }
            set
            {
                // Variants are assigned before the value, in the same order as the constructor.
                Values = value.Item2;
                Value = value.Item1;
            }
        }

        public string ButtonName
        {
            get
            {
                // DisplayName is read only on the first access and then cached, so later
                // DisplayName changes do not reach the label.
                if (_buttonName == null)
                {
                    _buttonName = DisplayName;
                }
                return _buttonName;
            }
            set
            {
                if (_buttonName != value)
                {
                    _buttonName = value;
                    OnPropertyChanged("ButtonName");
                    // ButtonDescription returns ButtonName, so it is announced alongside it.
                    OnPropertyChanged("ButtonDescription");
                }
            }
        }

        public string ButtonDescription
        {
            get
            {
                return ButtonName;
            }
        }

        public void SwitchValue()
        {
            if(_value != null)
            {
                System.Collections.Generic.IList<T> values = _values as System.Collections.Generic.IList<T>;
                if(values != null && values.Count > 0)
                {
                    // Example: variants [A, B, C] with value C give index 2, and (2+1)%3 = 0
                    // selects A. A value missing from the list gives IndexOf -1, so the first
                    // variant is chosen.
                    Value = values[(values.IndexOf(_value) + 1) % values.Count];
                }
            }
            else
            {
                // This sets Value, so a change notification is raised for this step.
                Value = _values.FirstOrDefault();
            }
        }
    }

    public class ParameterSwitchableVariantsViewModelString : ParameterSwitchableVariantsViewModel<string>
    {
        public ParameterSwitchableVariantsViewModelString(RowViewModel parent, string name, string value, string[] values, bool enabled = true) : base(parent, name, value, values, enabled)
        {
            // Active is always true here, whatever enabled is.
            Active = true;
        }

        public override void ConvertBack(object value)
        {
            Value = value as string;
        }
    }

    public class ParameterSwitchableVariantsViewModelObject : ParameterSwitchableVariantsViewModel<object>
    {
        public ParameterSwitchableVariantsViewModelObject(RowViewModel parent, string name, object value, object[] values, bool enabled = true) : base(parent, name, value, values, enabled)
        {
            Active = true;
        }

        public override void ConvertBack(object value)
        {
            Value = value;
        }
    }
}
