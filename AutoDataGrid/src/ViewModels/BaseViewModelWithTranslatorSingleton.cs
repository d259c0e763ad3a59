using System;
using System.Xml.Serialization;

namespace AutoDataGrid.ViewModels
{
    /// <summary>
    /// View model whose Translator is one instance shared by all such view models.
    /// </summary>
    [Serializable,
        XmlType("BaseWithSingleTranslation")
    ]
    public abstract class BaseViewModelWithTranslatorSingleton : BaseViewModelWithTranslator
    {
        private static Translator _translatorSingleton = new Translator();

        protected BaseViewModelWithTranslatorSingleton()
        {
            _translator = _translatorSingleton;
        }

        /// <summary>
        /// The shared translator. Setting it replaces it for every instance and raises the
        /// translation change on this one.
        /// </summary>
        [XmlIgnore]
        public new Translator Translator
        {
            get { return _translatorSingleton; }
            set
            {
                if (_translatorSingleton != value)
                {
                    _translator = _translatorSingleton = value;
                    OnTranslationChange();
                }
            }
        }
    }
}
