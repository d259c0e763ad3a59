/*
 * Presents an enum value as a choice among every value of its runtime enum type, with the list
 * collected by reflection when the view model is built. The setter forwards changes to SetValue,
 * and ConvertBack unboxes the bound object.
 */
using System;
using System.Collections.Generic;
using System.Resources;

namespace AutoDataGrid.ViewModels
{
    public class ParameterEnumViewModel : ParameterVariantsViewModel<Enum>
    {
        protected static IEnumerable<Enum> InitValues(Enum value)
        {
            // value must not be null, because its runtime type decides the variant list.
            Type type = value.GetType();
            List<Enum> values = new List<Enum>();
            foreach (Enum val in type.GetEnumValues())
            {
                values.Add(val);
            }
            return values;
        }

        protected Type _type;

        public ParameterEnumViewModel(RowViewModel parent, string name, Enum value, bool enabled = true) :
            base(parent, name, value, InitValues(value), enabled)
        {
            _type = value.GetType();
        }

        public override Enum Value
        {
            get { return _value; }
            set
            {
                if (Value != value)
                {
                    SetValue(value);
                }
            }
        }

        public override void ConvertBack(object value)
        {
            Value = (Enum)value;
        }
    }
}
