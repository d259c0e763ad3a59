/*
 * Holds a collection of tabs and the one that is selected. Setting SelectedItem clears IsSelected
 * on the old tab, sets it on the new one and raises SelectedItem. A tab's own IsSelected setter
 * calls back into SelectedItem, and the equality guard ends that loop after one round. Subclasses
 * hook in through the virtual methods; CheckDefaultItem runs before every read of the selection.
 */
namespace AutoDataGrid.ViewModels.Management
{
    using AutoDataGrid.ViewModels;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    public abstract class TabsViewModel : SelectableViewModel
    {
        #region Fields

        protected ObservableCollection<TabViewModel> _tabs;

        protected TabViewModel _selectedTab;

        #endregion

        #region Constructor

        public TabsViewModel()
            : base()
        {
            _tabs = new ObservableCollection<TabViewModel>();
        }

        public TabsViewModel(IEnumerable<TabViewModel> tabs)
            : base()
        {
            _tabs = new ObservableCollection<TabViewModel>(tabs ?? new TabViewModel[0]);
            // The first tab is selected through the field, so its IsSelected flag is not set and
            // nothing is raised; an empty or null list leaves nothing selected.
            _selectedTab = _tabs.FirstOrDefault();
        }

        #endregion

        #region Properties

        public ObservableCollection<TabViewModel> Items
        {
            get
            {
                return _tabs;
            }
            set
            {
                if (_tabs != value)
                {
                    _tabs = value;
                    OnTabsChange();
                }
            }
        }

        public TabViewModel SelectedItem
        {
            get
            {
                CheckDefaultItem();
                return _selectedTab;
            }
            set
            {
                // Setting the current tab again does nothing, which ends the round trip that
                // starts in TabViewModel.SelectThis.
                if (_selectedTab != value)
                {
                    if (_selectedTab != null)
                    {
                        UpdateOnUnselect();
                    }
                    _selectedTab = value;
                    if (_selectedTab != null)
                    {
                        UpdateOnSelect();
                    }
                    OnTabChange();
                }
            }
        }

        #endregion

        #region Methods

        protected virtual void CheckDefaultItem()
        { }

        protected virtual void UpdateOnUnselect()
        {
            _selectedTab.IsSelected = false;
        }

        protected virtual void UpdateOnSelect()
        {
            _selectedTab.IsSelected = true;
        }

        protected virtual void OnTabsChange()
        {
            OnPropertyChanged("Items");
        }

        protected virtual void OnTabChange()
        {
            OnPropertyChanged("SelectedItem");
        }

        public override void OnSelect()
        {
            OnPropertyChanged("Items");
            OnPropertyChanged("SelectedItem");
        }

        protected void Add(TabViewModel item, bool force = false)
        {
            // A tab whose TabVisibility is false is skipped unless force is given; only the
            // collection's own change events are raised.
            if (item.TabVisibility || force)
            {
                _tabs.Add(item);
            }
        }

        protected void Insert(int index, TabViewModel item, bool force = false)
        {
            if (item.TabVisibility || force)
            {
                _tabs.Insert(index, item);
            }
        }

        #endregion
    }
}
