/*
 * Represents a boolean parameter as a choice between two variants, true and false. The setter
 * forwards only real changes to SetValue.
 */
using System.Resources;

namespace AutoDataGrid.ViewModels
{
    public class ParameterBoolViewModel : ParameterVariantsViewModel<bool>
    {
        public ParameterBoolViewModel(RowViewModel parent, string name, bool value, bool enabled = true) :
            base(parent, name, value, new bool[] { true, false }, enabled)
        {
        }

        public override bool Value
        {
            get { return _value; }
            set
            {
                if (value != Value)
                {
                    SetValue(value);
                }
            }
        }

        public override void ConvertBack(object value)
        {
            // Unboxing throws if the bound object is null or is not a boxed bool.
            Value = (bool)value;
        }
    }

}
