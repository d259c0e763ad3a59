/*
 * Menu configuration whose ShowName comes from a flag passed at construction, not from the base
 * class's own value.
 */
using AutoDataGrid.ViewModels;
using System.Windows.Media;

namespace AutoDataGrid.ViewModels.Management
{
    public class MenuConfigExtended : MenuConfig
    {
        // fields
        protected bool _showName;

        // ctors
        public MenuConfigExtended()
        {

        }
        public MenuConfigExtended(string name, ImageSource img, bool enabled, bool visible, bool showName) : base(name, img, enabled, visible)
        {
            _showName = showName;
        }

        /// <summary>
        /// The parameterless constructor leaves the flag false, so ShowName is then false.
        /// </summary>
        public override bool ShowName => _showName;
    }
}
