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

        public static string AllFiles => ResourceManager.GetString("AllFiles");
        public static string BrowseFiles => ResourceManager.GetString("BrowseFiles");
        public static string BrowseFilesDescription => ResourceManager.GetString("BrowseFilesDescription");
        public static string ConfirmReplaceFile => ResourceManager.GetString("ConfirmReplaceFile");
        public static string CurrentFileType => ResourceManager.GetString("CurrentFileType");
        public static string ForceBaseUnit => ResourceManager.GetString("ForceBaseUnit");
        public static string OrderAscending => ResourceManager.GetString("OrderAscending");
        public static string OrderDescending => ResourceManager.GetString("OrderDescending");
        public static string ParametersCategory => ResourceManager.GetString("ParametersCategory");
        public static string RefreshContent => ResourceManager.GetString("RefreshContent");
        public static string RefreshContentDescription => ResourceManager.GetString("RefreshContentDescription");
        public static string Show => ResourceManager.GetString("Show");
        public static string ShowRelatedItems => ResourceManager.GetString("ShowRelatedItems");
        public static string SwitchParametersGroupVisibility => ResourceManager.GetString("SwitchParametersGroupVisibility");
        public static string Tab => ResourceManager.GetString("Tab");
        public static string This => ResourceManager.GetString("This");
        public static string Warning => ResourceManager.GetString("Warning");
        public static string ValueOutOfRange => ResourceManager.GetString("ValueOutOfRange");
        public static string FileNotFound => ResourceManager.GetString("FileNotFound");
        public static string UnitNotAvailable => ResourceManager.GetString("UnitNotAvailable");
    }
}
