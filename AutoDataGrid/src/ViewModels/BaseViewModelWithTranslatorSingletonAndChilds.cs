/*
 * Extends the translator-singleton base view model with a collection of child view models that are
 * retranslated with their parent: the collection is created in the constructor and exposed without
 * a setter, and OnTranslationChange first runs the base notification for this instance, then
 * forwards the call to each child in collection order.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace AutoDataGrid.ViewModels
{
    [Serializable,
        XmlType("BaseWithSingleTranslationAndChilds")
    ]
    public abstract class BaseViewModelWithTranslatorSingletonAndChilds : BaseViewModelWithTranslatorSingleton
    {
        #region Constructor
        protected BaseViewModelWithTranslatorSingletonAndChilds()
        {
            // Created in the constructor because the field is excluded from serialization and has
            // no initializer.
            _childViewModels = new ObservableCollection<BaseViewModelWithTranslatorSingleton>();
        }
        #endregion

        #region ChildViewModels
        [NonSerialized]
        private ObservableCollection<BaseViewModelWithTranslatorSingleton> _childViewModels;

        [XmlIgnore]
        public ObservableCollection<BaseViewModelWithTranslatorSingleton> ChildViewModels
        {
            get
            {
                return _childViewModels;
            }

        }

        #endregion

        public override void OnTranslationChange()
        {
            base.OnTranslationChange();

            foreach (var childViewModel in _childViewModels)
            {
                childViewModel.OnTranslationChange();
            }
        }

    }
}
