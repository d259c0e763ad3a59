/*
 * Adds a limits text to the parameter template, which the numeric parameters pass to validation.
 * Limits resolves the text in order: an explicitly set text, then the column's text, then a
 * display-name lookup of the parameter name with the suffix Limits.
 */
using AutoDataGrid.Converters;

namespace AutoDataGrid.ViewModels
{
    public abstract class ParameterViewModelTemplateWithLimits<T> : ParameterViewModelTemplate<T>
    {
        protected string _limits;

        public ParameterViewModelTemplateWithLimits()
            : base()
        {
        }

        public ParameterViewModelTemplateWithLimits(ParameterViewModelTemplateWithLimits<T> source) :
            base(source)
        {
            // A copy keeps only an explicitly set text; the fallbacks are resolved again on each
            // read.
            _limits = source._limits;
        }

        protected ParameterViewModelTemplateWithLimits(T value, RowViewModel parent, string name, bool enabled = true) :
            base(value, parent, name, enabled)
        {
        }

        public ParameterViewModelTemplateWithLimits(RowViewModel parent, string name, T value, bool enabled = true) :
            base(parent, name, value, enabled)
        {
        }

        public string Limits
        {
            get
            {
                // Example: with no text set and a column whose Limits is null, the column step
                // gives null and the lookup key becomes the name plus Limits, such as WidthLimits
                // for Width.
                return _limits != null ? _limits : ColumnLimits ?? AutoLimits;
            }
            set
            {
                if (_limits != value)
                {
                    _limits = value;
                    OnPropertyChanged("Limits");
                }
            }
        }

        protected string ColumnLimits
        {
            get
            {
                ColumnViewModel column = Column;
                // With no column, this step goes straight to the name-based lookup.
                return column != null ? column.Limits : AutoLimits;
            }
        }

        protected string AutoLimits
        {
            get
            {
                return DisplayNameConverter.GetManagedDisplayName(_name + "Limits", null);
            }
        }
    }
}
