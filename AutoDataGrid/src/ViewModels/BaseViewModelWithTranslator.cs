/*
 * Holds a replaceable translator for a view model; assigning a different translator stores it and
 * calls the overridable OnTranslationChange, whose base version raises a Translator change
 * notification.
 */
using System;
using System.Xml.Serialization;

namespace AutoDataGrid.ViewModels
{
    [Serializable,
        XmlType("BaseWithTranslation")
    ]
    public abstract class BaseViewModelWithTranslator : BaseViewModel
    {
        [NonSerialized]
        protected Translator _translator;

        [XmlIgnore]
        public Translator Translator
        {
            get
            {
                return _translator;
            }
            set
            {
                if (_translator != value)
                {
                    _translator = value;
                    // Runs only when the reference differs, so reassigning the same translator
                    // raises nothing.
                    OnTranslationChange();
                }
            }

        }

        public virtual void OnTranslationChange()
        {
            OnPropertyChanged("Translator");
        }

    }

}
