/*
 * Builds a tab container from a model, either one tab per readable property of one object or one
 * tab per element of a sequence. Every constructor fills _tabs through AddModel, which picks a
 * grid or list tab by TabType and by whether the value is enumerable, and passes this container to
 * each tab. Only after all tabs are added does a constructor select the first one, so the
 * selection is null when nothing was added.
 */
namespace AutoDataGrid.ViewModels.Management.AutoTabs
{
    using AutoDataGrid.ViewModels;
    using AutoDataGrid.ViewModels.Management;
    using AutoDataGrid.ViewModels.Management.AutoTabs.DisplayAutoTab;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    public class AutoTabsViewModel : TabsViewModel
    {
        #region Constructor

        /// <summary>
        /// Builds one tab per property readable with flags, each named after its property. A null
        /// model gives no tabs.
        /// </summary>
        public AutoTabsViewModel(object model, BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField, TabType tabType = TabType.Default)
            : base()
        {
            if (model != null)
            {
                Type type = model.GetType();
                foreach (var property in type.GetProperties(flags))
                {
                    // Indexers are skipped because GetValue without index arguments cannot read
                    // them, and write-only properties are skipped as well. A property whose value
                    // is null still gets a tab, built through the single-object constructor.
                    if (property.CanRead && property.GetIndexParameters().Length == 0)
                    {
                        AddModel(property.GetValue(model), tabType, property.Name);
                    }
                }
            }
            // Set after the loop so the first property's tab is selected. FirstOrDefault leaves it
            // null for a null model or a type with no readable properties.
            _selectedTab = _tabs.FirstOrDefault();
        }

        /// <summary>
        /// Every element becomes a default-type tab with no name. A null sequence gives no tabs and
        /// a null selection.
        /// </summary>
        public AutoTabsViewModel(IEnumerable models)
            : base()
        {
            AddModels(models);
            _selectedTab = _tabs.FirstOrDefault();
        }

        public AutoTabsViewModel(IEnumerable models, IList<TabType> types)
            : base()
        {
            // A null types list falls back to AddModels, so tabs get no names. With types present
            // but null models, no tabs are built.
            if (types != null)
            {
                if (models != null)
                {
                    int index = 0;
                    foreach (var model in models)
                    {
                        // Types pair with models by position, and models beyond the end of types
                        // get default(TabType). Each tab is named with the resource text, a space
                        // and its zero-based index.
                        TabType typeEff = types.Count > index ? types[index] : default(TabType);
                        AddModel(model, typeEff, Resources.Texts.Tab + " " + index.ToString());
                        index++;
                    }
                }
            }
            else
            {
                AddModels(models);
            }
            _selectedTab = _tabs.FirstOrDefault();
        }

        #endregion

        #region Methods

        public void AddModels(IEnumerable models)
        {
            if (models != null)
            {
                foreach (var model in models)
                {
                    AddModel(model);
                }
            }
        }

        /// <summary>
        /// Grid builds a GridTabViewModel, and every other type builds a ListTabViewModel. Any
        /// IEnumerable, strings included, takes the collection constructor.
        /// </summary>
        public void AddModel(object model, TabType type = TabType.Default, string name = null)
        {
            // Tabs are appended in call order, so tab positions follow property or sequence order.
            switch (type)
            {
                case TabType.Grid:
                    if (model is IEnumerable gridEnumerable)
                    {
                        _tabs.Add(new GridTabViewModel(gridEnumerable, name, this));
                    }
                    else
                    {
                        _tabs.Add(new GridTabViewModel(model, name, this));
                    }
                    break;
                default:
                    if (model is IEnumerable modelEnumerable)
                    {
                        _tabs.Add(new ListTabViewModel(modelEnumerable, name, this));
                    }
                    else
                    {
                        _tabs.Add(new ListTabViewModel(model, name, this));
                    }
                    break;
            }
        }
        #endregion
    }
}
