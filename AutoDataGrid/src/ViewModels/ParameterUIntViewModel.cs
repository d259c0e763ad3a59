/*
 * Unsigned integer parameter whose bounds default to 0 and uint.MaxValue and which is validated
 * with the unsigned check.
 */
using System.Resources;

namespace AutoDataGrid.ViewModels
{
    public class ParameterUIntViewModel : ParameterNumberViewModel<uint>
    {
        public ParameterUIntViewModel()
            : base()
        {
        }
        public ParameterUIntViewModel(ParameterUIntViewModel source) :
            base(source)
        {
            MinValue = source._minValue;
            MaxValue = source._maxValue;
        }
        public ParameterUIntViewModel(RowViewModel parent, string name, uint value = 0U,
            uint minValue = 0U, uint maxValue = uint.MaxValue, bool enabled = true) :
            base(parent, name, value, minValue, maxValue, enabled)
        {
            // The base constructor set Enabled and Active from enabled; this line makes the
            // instance active even when enabled is false.
            Active = true;
        }

        public override string ValidateValue()
        {
            return PropertyValidation.ValidateUInt(Value, _minValue, _maxValue, DisplayName, Limits);
        }
    }
}
