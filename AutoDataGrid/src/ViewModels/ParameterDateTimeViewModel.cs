/*
 * Holds a DateTime parameter bounded by a minimum and a maximum, and validates it with the
 * DateTime check of the shared validation helper and the resolved limits text.
 */
using System;

namespace AutoDataGrid.ViewModels
{
    public class ParameterDateTimeViewModel : ParameterNumberViewModel<DateTime>
    {
        public ParameterDateTimeViewModel()
            : base()
        {
        }
        public ParameterDateTimeViewModel(ParameterDateTimeViewModel source) :
            base(source)
        {
            // Assigning bounds equal to the ones the base copy already set does nothing, because
            // the setters skip unchanged values.
            MinValue = source._minValue;
            MaxValue = source._maxValue;
        }
        public ParameterDateTimeViewModel(RowViewModel parent, string name, DateTime value,
            DateTime minValue, DateTime maxValue, bool enabled = true) :
            base(parent, name, value, minValue, maxValue, enabled)
        {
            Active = true;
        }
        public override string ValidateValue()
        {
            return PropertyValidation.ValidateDateTime(Value, _minValue, _maxValue, DisplayName, Limits);
        }
    }
}
