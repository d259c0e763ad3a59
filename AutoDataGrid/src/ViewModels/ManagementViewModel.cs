/*
 * Keeps a list of options and the one that is selected. Changing the selection notifies both the
 * old and the new option and calls OnSelect on the view model of the new one. MaxOptionWidth is
 * one width shared by all options. It starts from OptionViewModel.MaxWidthStatic, and each change
 * tells every option to refresh its MaxWidth.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace AutoDataGrid.ViewModels
{
    /// <summary>
    /// A menu of options; selecting one selects its view model.
    /// </summary>
    public abstract class ManagementViewModel : CommonControlViewModel
    {
        protected ObservableCollection<OptionViewModel> _options = new ObservableCollection<OptionViewModel>();
        protected OptionViewModel _selectedOption;
        protected double _maxOptionWidth = OptionViewModel.MaxWidthStatic;

        internal ManagementViewModel()
            : base()
        { }

        public ManagementViewModel(string name)
            : base(name)
        { }

        public ObservableCollection<OptionViewModel> Options
        {
            get { return _options; }
            set
            {
                // Only a new collection instance raises a change; adding to or removing from the
                // current one raises nothing here.
                if (_options != value)
                {
                    _options = value;
                    OnPropertyChanged("Options");
                }
            }
        }

        /// <summary>
        /// Selection and width are left out of XML, so a loaded instance starts with no selected
        /// option.
        /// </summary>
        [XmlIgnore]
        public OptionViewModel SelectedOption
        {
            get { return _selectedOption; }
            set
            {
                if (_selectedOption != value)
                {
                    var previous = _selectedOption;
                    _selectedOption = value;
                    OnPropertyChanged("SelectedOption");
                    // Both options are notified only after the field has changed, so
                    // SelectedOption already returns the new option while they run.
                    previous?.MultiChanged();
                    if (_selectedOption != null)
                    {
                        _selectedOption.MultiChanged();
                        // OnSelect runs only for a non-null new option; clearing the selection
                        // notifies just the previous one.
                        _selectedOption.ViewModel?.OnSelect();
                    }
                }
            }
        }

        [XmlIgnore]
        public double MaxOptionWidth
        {
            get { return _maxOptionWidth; }
            set
            {
                // The comparison is exact, so any different double raises the change.
                if (_maxOptionWidth != value)
                {
                    _maxOptionWidth = value;
                    OnPropertyChanged("MaxOptionWidth");
                    foreach (var option in _options)
                    {
                        // Every option in the current collection is notified, including options
                        // that are not selected.
                        option.OnPropertyChanged("MaxWidth");
                    }
                }
            }
        }
    }
}
