/*
 * Adds rounding to the numeric parameter for floating-point types: the Value setter rounds each
 * incoming value before the base setter compares and stores it. A precision set for this
 * parameter's name in the grid's Precisions table takes priority. Otherwise the static precision
 * shared by every parameter of the same T applies. A negative precision leaves the value
 * unrounded. Subclasses supply Round for their own type.
 */
using System;
using System.Collections.Generic;

namespace AutoDataGrid.ViewModels
{
    public abstract class ParameterFloatingNumberViewModel<T> :
        ParameterNumberViewModel<T> where T : struct, IComparable, IConvertible, IComparable<T>, IEquatable<T>, IFormattable
    {
        /// <summary>
        /// Static, so one setting covers every parameter of this T; values above 15 are lowered to
        /// 15, and negative values are stored as given, which turns rounding off.
        /// </summary>
        public static int Precision
        {
            get
            {
                return _precision;
            }
            set
            {
                if (value > 15)
                    value = 15;
                if (_precision != value)
                {
                    _precision = value;
                }
            }
        }

        public Dictionary<string, int> Precisions
        {
            get
            {
                if (Grid != null)
                    return Grid.Precisions;
                return null;
            }
        }

        public override T Value
        {
            get { return _value; }
            set
            {
                Dictionary<string, int> precisions = Precisions;
                // Example: with Precisions mapping this name to 1, 3.14159 becomes 3.1 even when
                // the shared precision is 4; a negative entry falls through to the shared
                // precision.
                if (precisions != null && precisions.ContainsKey(_name) && precisions[_name] >= 0)
                {
                    value = Round(value, precisions[_name]);
                }
                else if (_precision >= 0)
                {
                    value = Round(value);
                }

                base.Value = value;
            }
        }

        public abstract T Round(T value);

        public abstract T Round(T value, int precision);

        protected ParameterFloatingNumberViewModel()
            : base()
        {
        }

        protected ParameterFloatingNumberViewModel(ParameterFloatingNumberViewModel<T> source) :
            base(source)
        {
        }

        protected ParameterFloatingNumberViewModel(RowViewModel parent, string name, T value, T minValue, T maxValue, bool enabled = true) :
            base(parent, name, value, minValue, maxValue, false)
        {
            Enabled = Active = enabled;
        }

        /// <summary>
        /// Starts at -1, so no shared rounding happens until Precision is set.
        /// </summary>
        protected static int _precision = -1;
    }
}
