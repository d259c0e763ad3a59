/*
 * Integer parameter whose bounds default to the full int range and which is validated with the
 * integer check.
 */
namespace AutoDataGrid.ViewModels
{
    public class ParameterIntViewModel : ParameterNumberViewModel<int>
    {
        public ParameterIntViewModel()
            : base()
        {
        }
        public ParameterIntViewModel(ParameterIntViewModel source) :
            base(source)
        {
            MinValue = source._minValue;
            MaxValue = source._maxValue;
        }
        public ParameterIntViewModel(RowViewModel parent, string name, int value = 0,
            int minValue = int.MinValue, int maxValue = int.MaxValue, bool enabled = true) :
            base(parent, name, value, minValue, maxValue, enabled)
        {
            // The base constructor has already set Enabled and Active from enabled, so this leaves
            // the instance active even when enabled is false.
            Active = true;
        }

        public override string ValidateValue()
        {
            return PropertyValidation.ValidateInt(Value, _minValue, _maxValue, DisplayName, Limits);
        }
    }
}
