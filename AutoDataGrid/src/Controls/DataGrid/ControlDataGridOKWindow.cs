/*
 * Extends the simple OK dialog with a row toolbar docked above the grid. Each button binds Command
 * to a command of the DataContext by property name. The add, copy and delete buttons also bind
 * Visibility to a bool flag, while the move buttons are always shown.
 */
using System.Windows;
using System.Windows.Controls;

namespace AutoDataGrid.Controls.DataGrid
{
    /// <summary>
    /// OK dialog for a grid whose rows may be added, copied, deleted and moved (the commands and
    /// CanAdd/CanCopy/CanDelete of the DataGridViewModel in DataContext).
    /// </summary>
    public class ControlDataGridOKWindow : SimpleDataGridOKWindow
    {
        public ControlDataGridOKWindow()
        {
            var bar = new StackPanel { Orientation = Orientation.Horizontal };
            bar.Children.Add(CommandButton("+", "AddRecordCommand", "CanAdd"));
            bar.Children.Add(CommandButton("Copy", "CopyRecordCommand", "CanCopy"));
            bar.Children.Add(CommandButton("-", "DeleteRecordCommand", "CanDelete"));
            bar.Children.Add(CommandButton("▲", "MoveUpRecordCommand", null));
            bar.Children.Add(CommandButton("▼", "MoveDownRecordCommand", null));
            // The bar is inserted at index 0 so that the grid stays the last child of the
            // DockPanel and still fills the remaining space.
            DockPanel.SetDock(bar, Dock.Top);
            ((DockPanel)Content).Children.Insert(0, bar);
        }

        /// <summary>
        /// A null visible argument adds no visibility binding. Otherwise
        /// BooleanToVisibilityConverter maps false to Collapsed, so the button takes no space.
        /// </summary>
        protected static Button CommandButton(string text, string command, string visible)
        {
            var button = new Button { Content = text, MinWidth = 40, Margin = new Thickness(2) };
            button.SetBinding(Button.CommandProperty, command);
            if (visible != null)
            {
                button.SetBinding(UIElement.VisibilityProperty, new System.Windows.Data.Binding(visible) { Converter = new BooleanToVisibilityConverter() });
            }
            return button;
        }
    }
}
