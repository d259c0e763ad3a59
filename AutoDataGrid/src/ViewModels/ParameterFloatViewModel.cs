/*
 * Single-precision counterpart of the double parameter. Its bounds default to the infinities, it
 * is validated with the float check, and it rounds in double with Math.Round before casting back
 * to float.
 */
using System;
using System.Resources;

namespace AutoDataGrid.ViewModels
{
    public class ParameterFloatViewModel : ParameterFloatingNumberViewModel<float>
    {
        public ParameterFloatViewModel()
            : base()
        {
        }
        public ParameterFloatViewModel(ParameterFloatViewModel source) :
            base(source)
        {
            MinValue = source._minValue;
            MaxValue = source._maxValue;
        }
        public ParameterFloatViewModel(RowViewModel parent, string name, float value = 0f,
            float minValue = float.NegativeInfinity, float maxValue = float.PositiveInfinity, bool enabled = true, int precision = -1) :
            base(parent, name, value, minValue, maxValue, enabled)
        {
            Active = true;
        }

        public override string ValidateValue()
        {
            return PropertyValidation.ValidateFloat(Value, _minValue, _maxValue, DisplayName, Limits);
        }

        public override float Round(float value)
        {
            // The float widens to double before rounding, so a result such as 0.1 comes back as
            // the nearest float, not an exact decimal.
            return (float)Math.Round(value, _precision);
        }

        public override float Round(float value, int precision)
        {
            return (float)Math.Round(value, precision);
        }
    }
}
