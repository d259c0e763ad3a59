using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace AutoDataGrid.ViewModels
{
    /// <summary>
    /// Cells of a row, in order, found by name; an unknown name gives null.
    /// </summary>
    public class ObservableParameterDictionary : ObservableCollection<ParameterViewModel>
    {
        public ParameterViewModel this[string name]
        {
            get { return this.FirstOrDefault(item => item.Name == name); }
        }

        public bool ContainsKey(string name)
        {
            return this[name] != null;
        }

        public IEnumerable<ParameterViewModel> Values
        {
            get { return this; }
        }
    }

    /// <summary>
    /// Columns of a grid, in order, found by name; an unknown name gives null.
    /// </summary>
    public class ObservableColumnDictionary : ObservableCollection<ColumnViewModel>
    {
        public ColumnViewModel this[string name]
        {
            get { return this.FirstOrDefault(item => item.Name == name); }
        }
    }

    /// <summary>
    /// Rows of a grid, in order.
    /// </summary>
    public class ObservableRowCollection : ObservableCollection<RowViewModel>
    {
        public IEnumerable<RowViewModel> Values
        {
            get { return this; }
        }
    }
}
