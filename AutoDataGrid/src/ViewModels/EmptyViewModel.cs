/*
 * A selectable view model with no members of its own.
 */
namespace AutoDataGrid.ViewModels
{
    public class EmptyViewModel : SelectableViewModel
    {
        internal EmptyViewModel() : base()
        {
        }
    }
}
