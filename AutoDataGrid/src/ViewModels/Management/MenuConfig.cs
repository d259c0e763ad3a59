using System.Linq;
using System.Windows.Media;

namespace AutoDataGrid.ViewModels.Management
{
    /// <summary>
    /// Represents a menu entry in the overflow menu or right click context menu
    /// </summary>
    public class MenuConfig : Interfaces.IMenuConfig
    {
        /// <summary>
        /// Protected so derived entries can set these fields themselves, since every property is
        /// get-only with no setters.
        /// </summary>
        protected string _displayName;
        protected ImageSource _image;
        protected bool _enabled;
        protected bool _visible;

        /// <summary>
        /// Basic construction
        /// </summary>
        public MenuConfig()
        {

        }

        /// <summary>
        /// Construct with menu properties supplied
        /// </summary>
        /// <param name="name"></param>
        /// <param name="img"></param>
        /// <param name="enabled"></param>
        /// <param name="visible"></param>
        public MenuConfig(string name, ImageSource img, bool enabled, bool visible)
        {
            // Stores the values as given, with no null check; a null name or image is kept and
            // returned unchanged.
            this._displayName = name;
            this._image = img;
            this._enabled = enabled;
            this._visible = visible;
        }

        /// <summary>
        /// Displayed text of the menu entry
        /// </summary>
        public string DisplayName
        {
            // Stays null when the parameterless constructor was used and no derived class assigned
            // it.
            get { return _displayName; }
        }

        /// <summary>
        /// Image to display for the menu option
        /// </summary>
        public System.Windows.Media.ImageSource MenuImage
        {
            get { return _image; }
        }

        /// <summary>
        /// Set the menu item as enabled or disabled ( greyed out as text + not selectable )
        /// </summary>
        public bool Enabled
        {
            // Defaults to false when built with the parameterless constructor, so such an entry
            // starts disabled.
            get { return _enabled; }
        }

        /// <summary>
        /// Show the menu entry or hide completely from the view
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
        }

        /// <summary>
        /// virtual so inheriting classes can override to be readonly
        /// </summary>
        public virtual bool ShowName
        {
            // Always true here, so the text is shown by default; a derived entry overrides this
            // getter to hide or change that.
            get { return true; }
        }
    }

}
