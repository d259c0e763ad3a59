using System;
using System.Resources;
using AutoDataGrid.Converters;
using AutoDataGrid.Resources;

namespace AutoDataGrid.ViewModels
{
    /// <summary>
    /// Base of rows, cells, grids, tabs and options: a name with its display name (looked up in
    /// Manager), and the enabled and visible states.
    /// </summary>
    [Serializable]
    public abstract class CommonControlViewModel : SelectableViewModel
    {
        protected string _name;
        protected string _displayName;
        protected bool _enabled = true;
        protected bool _visibility = true;

        private static ResourceManager _manager;

        protected CommonControlViewModel()
            : base()
        { }

        protected CommonControlViewModel(string name)
            : this()
        {
            Name = name;
        }

        /// <summary>
        /// Resources of display names shared by view models without their own (by default the
        /// library's texts).
        /// </summary>
        public static ResourceManager Manager
        {
            get { return _manager ?? Texts.ResourceManager; }
            set { _manager = value; }
        }

        public virtual string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnNameChanged();
                }
            }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                if (_displayName != value)
                {
                    _displayName = value;
                    OnDisplayNameChanged();
                }
            }
        }

        /// <summary>The display name, or the name when there is none.</summary>
        public string UsedName
        {
            get { return _displayName ?? Name; }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    OnEnabledChanged();
                }
            }
        }

        public virtual bool Visibility
        {
            get { return _visibility; }
            set
            {
                if (_visibility != value)
                {
                    _visibility = value;
                    OnVisibilityChanged();
                }
            }
        }

        /// <summary>Display name from the resources, else the name itself.</summary>
        public virtual void ChangeDisplayName()
        {
            DisplayName = DisplayNameConverter.GetDisplayName(_name, Manager);
        }

        public virtual void OnNameChanged()
        {
            OnPropertyChanged("Name");
            ChangeDisplayName();
        }

        public virtual void OnDisplayNameChanged()
        {
            OnPropertyChanged("DisplayName");
            OnPropertyChanged("UsedName");
        }

        public virtual void OnEnabledChanged()
        {
            OnPropertyChanged("Enabled");
        }

        public virtual void OnVisibilityChanged()
        {
            OnPropertyChanged("Visibility");
        }

        public override void OnTranslationChange()
        {
            ChangeDisplayName();
            base.OnTranslationChange();
        }
    }
}
