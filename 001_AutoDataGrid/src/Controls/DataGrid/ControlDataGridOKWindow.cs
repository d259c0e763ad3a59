using System.Windows;
using System.Windows.Controls;

namespace AutoDataGrid.Controls.DataGrid
{
    /// <summary>
    /// OK dialog for a grid whose rows may be added, copied and deleted (CanAdd/CanCopy/CanDelete
    /// of the DataGridViewModel in DataContext).
    /// </summary>
    public class ControlDataGridOKWindow : SimpleDataGridOKWindow
    {
        public ControlDataGridOKWindow()
        {
            var bar = new StackPanel { Orientation = Orientation.Horizontal };
            bar.Children.Add(CommandButton("+", "AddRecordCommand", "CanAdd"));
            bar.Children.Add(CommandButton("Copy", "CopyRecordCommand", "CanCopy"));
            bar.Children.Add(CommandButton("-", "DeleteRecordCommand", "CanDelete"));
            DockPanel.SetDock(bar, Dock.Top);
            ((DockPanel)Content).Children.Insert(0, bar);
        }

        protected static Button CommandButton(string text, string command, string enabled)
        {
            var button = new Button { Content = text, MinWidth = 40, Margin = new Thickness(2) };
            button.SetBinding(Button.CommandProperty, command);
            button.SetBinding(UIElement.IsEnabledProperty, enabled);
            return button;
        }
    }
}
