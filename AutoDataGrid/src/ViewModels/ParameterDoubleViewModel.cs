/*
 * Double parameter whose bounds default to the infinities and which is validated by the double
 * check. The two Round overloads give the floating-point base its rounding, using either the
 * shared static precision or a precision set for this name.
 */
using AutoDataGrid.Converters;
using System;
using System.Resources;

namespace AutoDataGrid.ViewModels
{
    public class ParameterDoubleViewModel : ParameterFloatingNumberViewModel<double>
    {
        public ParameterDoubleViewModel()
            : base()
        {
        }
        public ParameterDoubleViewModel(ParameterDoubleViewModel source) :
            base(source)
        {
            MinValue = source._minValue;
            MaxValue = source._maxValue;
        }
        public ParameterDoubleViewModel(RowViewModel parent, string name, double value = 0.0,
            double minValue = double.NegativeInfinity, double maxValue = double.PositiveInfinity, bool enabled = true, int precision = -1) :
            base(parent, name, value, minValue, maxValue, enabled)
        {
            Active = true;
        }

        public override string ValidateValue()
        {
            return PropertyValidation.ValidateDouble(Value, _minValue, _maxValue, DisplayName, Limits);
        }

        public override double Round(double value)
        {
            // The base calls this only when the shared precision is 0 or more, and the Precision
            // setter caps it at 15, the most digits Math.Round accepts; for example, 2.345678 at
            // precision 2 gives 2.35.
            return Math.Round(value, _precision);
        }

        public override double Round(double value, int precision)
        {
            // A precision set per name is not capped here, so a value above 15 makes Math.Round
            // throw ArgumentOutOfRangeException.
            return Math.Round(value, precision);
        }
    }
}
