/*
 * Base for tabs that show a model; the constructor picks the content view model from the model's
 * shape. Any enumerable model, strings included, becomes a hierarchical grid. Any other class
 * instance becomes a single row with no parent row or collection, so it gets no child rows. Null
 * or value-type models leave ContentCollection null, and the IEnumerable overload always builds a
 * grid from the models as given.
 */
namespace AutoDataGrid.ViewModels.Management.AutoTabs
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Resources;
    using AutoDataGrid.ViewModels;

    public abstract class AutoTabViewModel : TabViewModel
    {
        #region Fields

        protected CommonControlViewModel _contentCollection;

        #endregion

        protected AutoTabViewModel(object model, string name, TabsViewModel parent = null)
            : base(name, parent)
        {
            if (model != null)
            {
                var type = model.GetType();

                // The array and IList tests are covered by the IEnumerable test, so every
                // enumerable model ends up in this branch.
                if (type.IsArray || model is IList || model is IEnumerable)
                {
                    _contentCollection = new HierarchicalDataGridViewModel(model as IEnumerable, (ResourceManager)null, (IEnumerable<string>)null, false, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField, true, true);
                }
                else if (type.IsClass)
                {
                    _contentCollection = new HierarchicalRowViewModel(model, type, null, null);
                }
            }
        }

        protected AutoTabViewModel(IEnumerable models, string name, TabsViewModel parent = null)
            : base(name, parent)
        {
            _contentCollection = new HierarchicalDataGridViewModel(models, (ResourceManager)null, (IEnumerable<string>)null, false, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField, true, true);
        }

        #region Properties

        public CommonControlViewModel ContentCollection
        {
            get
            {
                return _contentCollection;
            }
            set
            {
                if (_contentCollection != value)
                {
                    _contentCollection = value;
                    OnPropertyChanged("ContentCollection");
                }
            }
        }

        #endregion
    }
}
