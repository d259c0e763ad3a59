/*
 * Tab for a model or a set of models; its constructors hand everything to AutoTabViewModel, which
 * chooses grid or single-row content.
 */
namespace AutoDataGrid.ViewModels.Management.AutoTabs.DisplayAutoTab
{
    using AutoDataGrid.ViewModels;
    using System.Collections;

    public class ListTabViewModel : AutoTabViewModel
    {
        #region Constructor

        public ListTabViewModel(object model, string name, TabsViewModel parent = null)
            : base(model, name, parent)
        { }

        public ListTabViewModel(IEnumerable models, string name, TabsViewModel parent = null)
            : base(models, name, parent)
        { }

        #endregion
    }
}
