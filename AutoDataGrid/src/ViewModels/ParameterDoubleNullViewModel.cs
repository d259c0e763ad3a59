/*
 * Extends the double parameter so that a nullable value can be given, and stores a missing value
 * as NaN. It also adds a content command, a button name and a button description. The two texts
 * are filled from resource strings when they are read while still null. Subclasses can override
 * these defaults and the name-change notification.
 */
using AutoDataGrid.Converters;
using AutoDataGrid.Models;
using Interfaces;

namespace AutoDataGrid.ViewModels
{
    public class ParameterDoubleNullViewModel : ParameterDoubleViewModel, IChangeCommand
    {
        private CommandHelper _changeContentCommand = null;
        protected string _buttonName;
        protected string _buttonDescription;

        public ParameterDoubleNullViewModel()
            : base()
        {
        }
        public ParameterDoubleNullViewModel(ParameterDoubleNullViewModel source) :
            base(source)
        {
            MinValue = source._minValue;
            MaxValue = source._maxValue;
        }
        /// <summary>
        /// A null value reaches the base as double.NaN, so the stored value is never null.
        /// </summary>
        public ParameterDoubleNullViewModel(RowViewModel parent, string name, double? value = 0.0,
            double minValue = double.NegativeInfinity, double maxValue = double.PositiveInfinity,
            bool enabled = true, int precision = -1) :
            base(parent, name, value.HasValue ? (double)value : double.NaN, minValue, maxValue, enabled)
        {
            Active = true;
        }

        public CommandHelper ChangeContentCommand
        {
            get { return _changeContentCommand; }
            // This setter raises no change notification, so a binding sees a new command only when
            // it reads the property again.
            set { _changeContentCommand = value; }
        }

        public string ButtonName
        {
            get
            {
                // Each read fills the default first, so the property returns the resource text
                // until a non-null name is set, and setting null brings the default back on the
                // next read.
                DefaultButtonName();
                return _buttonName;
            }
            set
            {
                if (_buttonName != value)
                {
                    _buttonName = value;
                    // The notification goes through an overridable hook instead of being raised
                    // directly.
                    OnButtonNameChanged();
                }
            }
        }

        public string ButtonDescription
        {
            get
            {
                DefaultButtonDescription();
                return _buttonDescription;
            }
            set
            {
                if (_buttonDescription != value)
                {
                    _buttonDescription = value;
                    OnPropertyChanged("ButtonDescription");
                }
            }
        }

        protected virtual void DefaultButtonName()
        {
            if (_buttonName == null)
            {
                _buttonName = Resources.Texts.RefreshContent;
            }
        }

        protected virtual void DefaultButtonDescription()
        {
            if (_buttonDescription == null)
            {
                _buttonDescription = Resources.Texts.RefreshContentDescription;
            }
        }

        protected virtual void OnButtonNameChanged()
        {
            OnPropertyChanged("ButtonName");
        }
    }
}
