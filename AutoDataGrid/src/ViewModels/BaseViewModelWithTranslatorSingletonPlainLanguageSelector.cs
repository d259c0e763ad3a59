/*
 * Lets a view model offer a list of UI cultures and switch the current thread's UI culture among
 * them, retranslating all registered view models on each switch. The constructor falls back to the
 * current UI culture when given no languages. Assigning Languages picks the current culture if it
 * is listed, otherwise the first entry, and SelectedLanguage writes the thread culture and then
 * triggers OnTranslationChange.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace AutoDataGrid.ViewModels
{
    public abstract class BaseViewModelWithTranslatorSingletonPlainLanguageSelector : BaseViewModelWithTranslatorSingletonPlain
    {
        #region Constructors
        protected BaseViewModelWithTranslatorSingletonPlainLanguageSelector(IEnumerable<CultureInfo> languages)
        {
            if (languages == null || languages.Count() == 0) languages = new [] { CultureInfo.CurrentUICulture };
            this.Languages = new ObservableCollection<CultureInfo>(languages);
        }
        #endregion

        #region EditObject
        protected ObservableCollection<CultureInfo> _languages;

        public ObservableCollection<CultureInfo> Languages
        {
            get
            {
                return _languages;
            }
            set
            {
                if (_languages != value)
                {
                    _languages = value;

                    if(_languages != null)
                    {
                    // Switch to language if it exists in the table
                    SelectedLanguage = (_languages.Contains(CultureInfo.CurrentUICulture)) ? CultureInfo.CurrentUICulture : _languages.FirstOrDefault();
                    }

                    OnPropertyChanged("Languages");
                    OnPropertyChanged("LanguagesVisible");
                }
            }
        }

        public CultureInfo SelectedLanguage
        {
            get
            {
                // Reads the calling thread's culture, so the value depends on which thread reads
                // it rather than on a stored field.
                return Thread.CurrentThread.CurrentUICulture;
            }
            set
            {
                if (Thread.CurrentThread.CurrentUICulture != value)
                {
                    Thread.CurrentThread.CurrentUICulture = value;
                    OnPropertyChanged("SelectedLanguage");
                    OnTranslationChange();
                }
            }
        }

        public bool LanguagesVisible
        {
            get
            {
                return (_languages != null && _languages.Count > 1);
            }
        }

        #endregion

    }
}
