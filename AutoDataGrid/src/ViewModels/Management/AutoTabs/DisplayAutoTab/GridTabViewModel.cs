/*
 * Tab that shows a model or a set of models; both constructors only pass their arguments to
 * AutoTabViewModel, which builds the grid or row content.
 */
namespace AutoDataGrid.ViewModels.Management.AutoTabs.DisplayAutoTab
{
    using AutoDataGrid.ViewModels;
    using System.Collections;

    public class GridTabViewModel : AutoTabViewModel
    {
        #region Constructor

        public GridTabViewModel(object model, string name, TabsViewModel parent = null)
            : base(model, name, parent)
        { }

        public GridTabViewModel(IEnumerable models, string name, TabsViewModel parent = null)
            : base(models, name, parent)
        { }

        #endregion
    }
}
