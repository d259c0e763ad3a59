/*
 * Keeps one static registry shared by every plain translator view model so that a single
 * translation change reaches all of them. Each instance adds itself in its constructor and removes
 * itself in its finalizer. The registry is typed to the broader singleton base, and
 * OnTranslationChange walks it, raising only the Translator notification for plain members and
 * calling the full OnTranslationChange on any other kind.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace AutoDataGrid.ViewModels
{
    [Serializable,
        XmlType("BaseWithSingleTranslationPlain")
    ]
    public abstract class BaseViewModelWithTranslatorSingletonPlain : BaseViewModelWithTranslatorSingleton, TranslatorSingletonMember
    {
        #region Constructors, Finalizers
        static BaseViewModelWithTranslatorSingletonPlain()
        {
            // The static constructor runs once before the first instance is built, so the shared
            // registry exists before any constructor tries to register.
            _translatorViewModels = new ObservableCollection<BaseViewModelWithTranslatorSingleton>();
        }

        protected BaseViewModelWithTranslatorSingletonPlain()
        {
            this.RegisterTo_BaseViewModelWithTranslatorSingletonPlain_TranslatorViewModels();
        }

        ~BaseViewModelWithTranslatorSingletonPlain()
        {
            UnregisterFrom_BaseViewModelWithTranslatorSingletonPlain_TranslatorViewModels();
        }
        #endregion

        #region TranslatorViewModels

        [NonSerialized]
        private static ObservableCollection<BaseViewModelWithTranslatorSingleton> _translatorViewModels;

        [XmlIgnore]
        public static ObservableCollection<BaseViewModelWithTranslatorSingleton> TranslatorViewModels
        {
            get
            {
                return _translatorViewModels;
            }
        }

        #endregion

        #region Translation
        /// <summary>
        /// Does not call the base; it raises Translator changed on every registered instance,
        /// including this one. Registered view models of other kinds (grids) are retranslated.
        /// </summary>
        public override void OnTranslationChange()
        {
            foreach (var translatorViewModel in _translatorViewModels)
            {
                // Plain members only get the notification; calling their OnTranslationChange here
                // would rerun this same loop for every member.
                if (translatorViewModel is BaseViewModelWithTranslatorSingletonPlain)
                {
                    translatorViewModel.OnPropertyChanged("Translator");
                }
                else
                {
                    translatorViewModel.OnTranslationChange();
                }
            }
        }
        #endregion

        #region BaseViewModelWithTranslatorSingletonPlain_TranslatorViewModels Member

        public void RegisterTo_BaseViewModelWithTranslatorSingletonPlain_TranslatorViewModels()
        {
            // The Contains check keeps each instance in the registry at most once, so it is
            // notified once per change.
            if (!_translatorViewModels.Contains(this))
            {
                _translatorViewModels.Add(this);
            }
        }
        public void UnregisterFrom_BaseViewModelWithTranslatorSingletonPlain_TranslatorViewModels()
        {
            // Unregistering twice, or without a prior registration, does nothing.
            if (_translatorViewModels.Contains(this))
            {
                _translatorViewModels.Remove(this);
            }
        }
        #endregion
    }
}
