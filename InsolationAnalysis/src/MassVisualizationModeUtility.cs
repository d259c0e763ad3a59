#region Namespaces
using System.Drawing.Imaging;
using System.Windows;
using Autodesk.Ecotect.EcotectServices;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
#endregion

namespace InsolationAnalysis
{
    class MassVisualizationModeUtility
    {
        /// <summary>
        /// Determine IF this version of Revit can run the plugin
        /// </summary>
        /// <param name="doc">active document</param>
        /// <returns>true if calculation can continue</returns>
        public static bool DoesCurrentModeSupportPlugin(Document doc)
        {
            return true;
        }


        /// <summary>
        /// Returns None for a null document, otherwise the document's current temporary mass
        /// display override.
        /// </summary>
        public static MassDisplayTemporaryOverrideType GetCurrentMode(Document doc)
        {
            MassDisplayTemporaryOverrideType retMode = MassDisplayTemporaryOverrideType.None;
            if (null != doc)
            {
                retMode = doc.MassDisplayTemporaryOverride;
            }

            return retMode;
        }
    }
}
