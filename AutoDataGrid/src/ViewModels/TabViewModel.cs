/*
 * Abstract base for a single tab. It keeps the owning TabsViewModel, a selected flag kept in step
 * with the owner's SelectedItem, a close flag and a visibility that TabsViewModel.Add checks. An
 * indexer hands out content by name and defaults to the tab itself, so subclasses can expose
 * several content view models by overriding TabContent and Content.
 */
namespace AutoDataGrid.ViewModels
{
    using AutoDataGrid.ViewModels.Management;

    [System.Serializable]
    public abstract class TabViewModel : CommonControlViewModel
    {
        #region Fields

        protected TabsViewModel _parent;

        protected bool _isSelected = false;

        protected bool _canClose = false;

        #endregion

        #region Constructor

        protected TabViewModel(string name, TabsViewModel parent = null)
            : base(name)
        {
            _parent = parent;
        }

        #endregion

        #region Properties

        public virtual string DisplayNameShort
        {
            get
            {
                return DisplayName;
            }
        }

        public override void OnDisplayNameChanged()
        {
            base.OnDisplayNameChanged();
            OnPropertyChanged("DisplayNameShort");
        }

        public BaseViewModel this[string name]
        {
            get
            {
                // "TabContent", null, empty or whitespace names give TabContent; any other name
                // goes to Content, and both return the tab itself unless they are overridden.
                if(name == "TabContent" || string.IsNullOrWhiteSpace(name))
                {
                    return TabContent;
                }
                else
                {
                    return Content(name);
                }
            }
        }

        protected virtual BaseViewModel Content(string name)
        {
            return this;
        }

        public virtual BaseViewModel TabContent
        {
            get
            {
                return this;
            }
        }

        public virtual bool TabVisibility
        {
            get
            {
                // Mirrors the base visibility; OnVisibilityChanged raises it again whenever that
                // changes.
                return _visibility;
            }
        }

        public override void OnVisibilityChanged()
        {
            base.OnVisibilityChanged();
            TabVisibilityChanged();
        }

        public virtual void TabVisibilityChanged()
        {
            OnPropertyChanged("TabVisibility");
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    // SelectThis runs before IsSelected is raised, so the owner has already
                    // switched its selection by the time listeners are notified.
                    SelectThis(value);
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        protected virtual void SelectThis(bool select)
        {
            // Only selection is passed to the owner; clearing the flag leaves the owner's
            // SelectedItem as it is.
            if (select && _parent != null)
            {
                _parent.SelectedItem = this;
            }
        }

        public bool CanClose
        {
            get
            {
                return _canClose;
            }
            set
            {
                if (_canClose != value)
                {
                    _canClose = value;
                    OnPropertyChanged("CanClose");
                }
            }
        }

        public TabsViewModel Tabs
        {
            get
            {
                return _parent;
            }
        }

        #endregion
    }
}
