/*
 * Collection parameter that always passes 1 as the locked count to the base collection view model.
 */
using System.Collections;
using System.Collections.Generic;

namespace AutoDataGrid.ViewModels
{
    public class ParameterLockedCollectionViewModel : ParameterCollectionViewModel
    {
        public ParameterLockedCollectionViewModel(RowViewModel parent, string name, 
            IEnumerable value, bool enabled = true) :
            base(parent, name, value, 1, enabled)
        {
        }
    }
}
