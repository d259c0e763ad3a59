// Stand-in for the host's add-in utility library: the one installed product here is the host stand-in,
// whose per-user add-in folder is $HOST_ADDIN_FOLDER, or "host-addins" in the temp folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace Autodesk.RevitAddIns
{
    public class RevitProduct
    {
        internal RevitProduct(string addInFolder) { CurrentUserAddInFolder = addInFolder; }

        public string CurrentUserAddInFolder { get; }
    }

    public static class RevitProductUtility
    {
        public static List<RevitProduct> GetAllInstalledRevitProducts()
        {
            var folder = Environment.GetEnvironmentVariable("HOST_ADDIN_FOLDER");
            if (string.IsNullOrEmpty(folder)) folder = Path.Combine(Path.GetTempPath(), "host-addins");
            return new List<RevitProduct> { new RevitProduct(folder) };
        }
    }
}
