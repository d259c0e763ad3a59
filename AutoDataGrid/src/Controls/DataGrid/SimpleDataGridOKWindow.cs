/*
 * Shows a DataGridViewModel in a WPF DataGrid with an OK button below it. The title, rows and
 * selected record are bound to the DataContext by property name. Columns are built in code every
 * time the DataContext changes, one text column per visible column, and each binds through the
 * row's indexer to the cell of that column's name. Because the grid does not generate columns, the
 * window shows no columns until a DataGridViewModel is assigned as DataContext.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using AutoDataGrid.ViewModels;

namespace AutoDataGrid.Controls.DataGrid
{
    /// <summary>
    /// Dialog showing the grid of its DataContext (a DataGridViewModel): one text column per
    /// visible column, bound to the value of the row's cell of that name; OK closes it with
    /// DialogResult true.
    /// </summary>
    public class SimpleDataGridOKWindow : Window
    {
        /// <summary>
        /// Columns come only from BuildColumns and rows only from the view model, so generation and
        /// user adding and deleting of rows are turned off.
        /// </summary>
        protected System.Windows.Controls.DataGrid _grid = new System.Windows.Controls.DataGrid
        {
            AutoGenerateColumns = false,
            CanUserAddRows = false,
            CanUserDeleteRows = false
        };

        public SimpleDataGridOKWindow()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SetBinding(TitleProperty, new Binding("DisplayName"));
            _grid.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Items"));
            _grid.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding("SelectedRecord") { Mode = BindingMode.TwoWay });
            // Columns are rebuilt on each DataContext change, including when the context is set
            // after construction.
            DataContextChanged += (sender, e) => BuildColumns();

            var ok = new Button { Content = "OK", IsDefault = true, MinWidth = 80, Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Right };
            // Setting DialogResult closes a window that was opened with ShowDialog.
            ok.Click += (sender, e) => DialogResult = true;
            DockPanel.SetDock(ok, Dock.Bottom);
            var panel = new DockPanel();
            panel.Children.Add(ok);
            // The grid is added last so that it fills the space the OK button leaves.
            panel.Children.Add(_grid);
            Content = panel;
        }

        protected void BuildColumns()
        {
            // Clearing first stops a rebuild from duplicating columns; a context that is not a
            // DataGridViewModel leaves the grid with no columns.
            _grid.Columns.Clear();
            var grid = DataContext as DataGridViewModel;
            if (grid == null) return;
            foreach (var column in grid.Columns.Where(item => item.Visibility && item.ColumnType != ColumnType.ExpanderColumn))
            {
                bool nameColumn = column.ColumnType == ColumnType.ObjectNameColumn;
                // A cell its row locks (a read-only property, a unit setting) cannot be edited.
                var cellStyle = new Style(typeof(DataGridCell));
                // For column "Int", the path is "[Int].Enabled", so each row's own cell decides
                // whether that cell can be edited.
                cellStyle.Setters.Add(new Setter(UIElement.IsEnabledProperty, new Binding("[" + column.Name + "].Enabled")));
                // The name column binds to the row property directly, and the others bind to
                // "[Name].ValueBoxed". IsReadOnly is read only here, so later changes to Enabled
                // reach it only when columns are rebuilt.
                _grid.Columns.Add(new DataGridTextColumn
                {
                    Header = column.DisplayName ?? column.Name,
                    Binding = new Binding(nameColumn ? column.Name : "[" + column.Name + "].ValueBoxed"),
                    IsReadOnly = nameColumn || !column.Enabled || !grid.Enabled,
                    CellStyle = nameColumn ? null : cellStyle
                });
            }
        }
    }
}
