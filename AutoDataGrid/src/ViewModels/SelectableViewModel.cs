/*
 * Abstract base for view models that can be chosen in a menu or tab set: it stores an optional
 * menu configuration and offers OnSelect, a hook that does nothing here and that subclasses
 * override to refresh when they are selected.
 */
namespace AutoDataGrid.ViewModels
{
    using Interfaces;

    [System.Serializable]
    public abstract class SelectableViewModel : BaseViewModelWithTranslatorSingleton
    {
        #region Fields

        protected IMenuConfig _menuConfig;

        #endregion

        #region Constructor

        protected SelectableViewModel()
            : base()
        { }

        protected SelectableViewModel(IMenuConfig config)
        {
            _menuConfig = config;
        }

        #endregion

        #region Properties

        public IMenuConfig MenuConfig
        {
            get
            {
                return _menuConfig;
            }
        }

        #endregion

        #region Methods

        public virtual void OnSelect()
        {
        }

        #endregion
    }
}
