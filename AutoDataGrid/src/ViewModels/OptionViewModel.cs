/*
 * A menu option that ties a ManagementViewModel to the SelectableViewModel it shows; running
 * SelectCommand makes this option the management's SelectedOption. The management also supplies
 * the width limit, and WidthMaxMulti and HeightMaxMulti shrink every option except the selected
 * one to zero size. For XML, every property declared here is ignored, so only inherited members
 * are written under the type name Option. The internal parameterless constructor and the internal
 * setters let code in the same assembly fill in the links afterwards.
 */
namespace AutoDataGrid.ViewModels
{
    using System.Xml.Serialization;
    using AutoDataGrid.ViewModels.Management;

    [XmlType("Option")]
    public class OptionViewModel : CommonControlViewModel
    {
        #region Fields

        protected ManagementViewModel _management = null;

        protected SelectableViewModel _viewModel = null;

        protected CommandHelper _selectCommand;

        protected string _toolTip;

        protected bool _isChecked;

        #endregion

        #region Constructor

        internal OptionViewModel()
            :base()
        {
            _selectCommand = new CommandHelper(obj => SelectOption(), null);
        }

        public OptionViewModel(ManagementViewModel management, string name, SelectableViewModel viewModel, bool showName = true)
            : base(name)
        {
            _management = management;
            _viewModel = viewModel;
            _selectCommand = new CommandHelper(obj => SelectOption(), null);
            // With showName false the name moves to the tooltip and the visible label is cleared.
            if (!showName)
            {
                ToolTip = DisplayName;
                DisplayName = null;
            }
        }

        #endregion

        #region Properties

        [XmlIgnore]
        public ManagementViewModel Management
        {
            get
            {
                return _management;
            }
        }

        [XmlIgnore]
        internal ManagementViewModel ManagementSetter
        {
            set
            {
                _management = value;
            }
        }

        [XmlIgnore]
        public SelectableViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }
        }

        [XmlIgnore]
        internal SelectableViewModel ViewModelSetter
        {
            set
            {
                _viewModel = value;
            }
        }

        [XmlIgnore]
        public string ToolTip
        {
            get
            {
                return _toolTip;
            }
            set
            {
                if (_toolTip != value)
                {
                    _toolTip = value;
                    OnPropertyChanged("ToolTip");
                }
            }
        }

        [XmlIgnore]
        public virtual bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }
        
        [XmlIgnore]
        public CommandHelper SelectCommand
        {
            get
            {
                return _selectCommand;
            }
            set
            {
                _selectCommand = value;
            }
        }

        [XmlIgnore]
        public virtual bool EnabledOption
        {
            get
            {
                // An option without a view model stays unusable even while enabled.
                return Enabled && _viewModel != null;
            }
        }

        [XmlIgnore]
        public double MaxWidth
        {
            get
            {
                // Without a management the shared static width applies, which is 120 unless
                // MaxWidthStatic has changed it.
                return _management != null ? _management.MaxOptionWidth : _maxWidth;
            }
        }

        [XmlIgnore]
        public static double MaxWidthStatic
        {
            get
            {
                return _maxWidth;
            }
            set
            {
                _maxWidth = value;
            }
        }

        [XmlIgnore]
        public double WidthMaxMulti
        {
            get
            {
                // 0 shrinks an option whose management has selected another option; the selected
                // option and options without a management are unbounded.
                return (_management != null && _management.SelectedOption != this) ? 0 : double.PositiveInfinity;
            }
        }

        [XmlIgnore]
        public double HeightMaxMulti
        {
            get
            {
                return (_management != null && _management.SelectedOption != this) ? 0 : double.PositiveInfinity;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Raises both size limits; their getters depend on the management's selection, which
        /// nothing here raises again.
        /// </summary>
        public void MultiChanged()
        {
            OnPropertyChanged("WidthMaxMulti");
            OnPropertyChanged("HeightMaxMulti");
        }

        public void SelectOption()
        {
            // Without a management the command does nothing.
            if(_management != null)
            {
                _management.SelectedOption = this;
            }
        }

        public override void OnEnabledChanged()
        {
            base.OnEnabledChanged();
            OnPropertyChanged("EnabledOption");
        }

        #endregion

        /// <summary>
        /// One value shared by all options, used whenever an option has no management.
        /// </summary>
        protected static double _maxWidth = 120;
    }
}
