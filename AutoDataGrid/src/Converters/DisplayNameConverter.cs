using System.Resources;
using AutoDataGrid.Resources;

namespace AutoDataGrid.Converters
{
    /// <summary>
    /// Display names of columns, parameters and groups, looked up by key in a resource manager
    /// (the library's own texts when none is given).
    /// </summary>
    public static class DisplayNameConverter
    {
        /// <summary>The text of key in manager, else key itself.</summary>
        public static string GetDisplayName(string name, ResourceManager manager)
        {
            return GetManagedDisplayName(name, manager) ?? name;
        }

        /// <summary>The text of key in manager, else null.</summary>
        public static string GetManagedDisplayName(string name, ResourceManager manager)
        {
            if (string.IsNullOrEmpty(name)) return null;
            return (manager ?? Texts.ResourceManager).GetString(name);
        }
    }
}
