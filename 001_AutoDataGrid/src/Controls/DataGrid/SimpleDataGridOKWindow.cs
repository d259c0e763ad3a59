using System.Windows;
using System.Windows.Controls;

namespace AutoDataGrid.Controls.DataGrid
{
    /// <summary>
    /// Dialog showing the grid of its DataContext (a DataGridViewModel) with an OK button:
    /// OK closes it with DialogResult true.
    /// </summary>
    public class SimpleDataGridOKWindow : Window
    {
        protected ContentControl _content = new ContentControl();

        public SimpleDataGridOKWindow()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var ok = new Button { Content = "OK", IsDefault = true, MinWidth = 80, Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Right };
            ok.Click += (sender, e) => DialogResult = true;
            DockPanel.SetDock(ok, Dock.Bottom);
            var panel = new DockPanel();
            panel.Children.Add(ok);
            panel.Children.Add(_content);
            _content.SetBinding(ContentControl.ContentProperty, new System.Windows.Data.Binding());
            Content = panel;
        }
    }
}
