using System.Globalization;
using System.Resources;

namespace AutoDataGrid.Resources
{
    /// <summary>
    /// The library's own texts (Texts.resx), looked up in the current UI culture.
    /// </summary>
    public class Texts
    {
        private static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                    _resourceManager = new ResourceManager("AutoDataGrid.Resources.Texts", typeof(Texts).Assembly);
                return _resourceManager;
            }
        }

        /// <summary>Culture of the lookups; null follows the thread's UI culture.</summary>
        public static CultureInfo Culture { get; set; }

        public static string AllFiles => ResourceManager.GetString("AllFiles", Culture);
        public static string BrowseFiles => ResourceManager.GetString("BrowseFiles", Culture);
        public static string BrowseFilesDescription => ResourceManager.GetString("BrowseFilesDescription", Culture);
        public static string ConfirmReplaceFile => ResourceManager.GetString("ConfirmReplaceFile", Culture);
        public static string CurrentFileType => ResourceManager.GetString("CurrentFileType", Culture);
        public static string ForceBaseUnit => ResourceManager.GetString("ForceBaseUnit", Culture);
        public static string OrderAscending => ResourceManager.GetString("OrderAscending", Culture);
        public static string OrderDescending => ResourceManager.GetString("OrderDescending", Culture);
        public static string ParametersCategory => ResourceManager.GetString("ParametersCategory", Culture);
        public static string RefreshContent => ResourceManager.GetString("RefreshContent", Culture);
        public static string RefreshContentDescription => ResourceManager.GetString("RefreshContentDescription", Culture);
        public static string Show => ResourceManager.GetString("Show", Culture);
        public static string ShowRelatedItems => ResourceManager.GetString("ShowRelatedItems", Culture);
        public static string SwitchParametersGroupVisibility => ResourceManager.GetString("SwitchParametersGroupVisibility", Culture);
        public static string Tab => ResourceManager.GetString("Tab", Culture);
        public static string This => ResourceManager.GetString("This", Culture);
        public static string Warning => ResourceManager.GetString("Warning", Culture);
        public static string ValueOutOfRange => ResourceManager.GetString("ValueOutOfRange", Culture);
        public static string FileNotFound => ResourceManager.GetString("FileNotFound", Culture);
        public static string UnitNotAvailable => ResourceManager.GetString("UnitNotAvailable", Culture);
    }
}
