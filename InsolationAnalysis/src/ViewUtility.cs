#region Namespaces
using System;
using System.Drawing.Imaging;
using System.Windows;


using Autodesk.Ecotect.EcotectServices;
using Autodesk.Revit.DB;
#endregion

namespace InsolationAnalysis
{
    class ViewUtility
    {
        /// <summary>
        /// Identify if the view can open the plugin UI
        /// </summary>
        /// <param name="view">View in Revit</param>
        /// <returns>EnumViewSupported describing reason that view not support plugin</returns>
        public static EnumViewSupported DoesViewSupportPlugin(View view)
        {
            // A null view and any view that is not 3D report Not3D.
            EnumViewSupported retValue = EnumViewSupported.Not3D;

            if (null == view)
                return retValue;

            Document doc = view.Document;
            // Family documents are rejected before the view type is checked.
            if (doc.IsFamilyDocument )
                return EnumViewSupported.FamilyDocument;

            if (ViewType.ThreeD == view.ViewType)
            {
                View3D view3D = view as View3D;
                if (null == view3D)
                    return EnumViewSupported.Not3D;

                // Templates are tested before perspective, so a perspective template reports
                // Template.
                if (view3D.IsTemplate)
                    return EnumViewSupported.Template;

                if (view3D.IsPerspective)
                    return EnumViewSupported.Perspective;

                return EnumViewSupported.Valid;
            }

            return retValue;
        }

        /// <summary>
        /// Identify if the view can do the plugin calculation since it may be deleted at
        /// run time. Test the validation by calling the get UnqiueID, will throw an 
        /// exception if the view is already deleted
        /// </summary>
        /// <param name="view">View in Revit</param>
        /// <returns>return whether the view is valid </returns>
        public static bool IsViewValid(View view)
        {
            bool isValid = false;
            if (null == view)
                return isValid;

            try
            {
                // Reading UniqueId throws once the view has been deleted; any exception here makes
                // the view count as invalid.
                String x = view.UniqueId;
                isValid = true;
            }
            catch
            {
                // just forget
            }
            return isValid;
        }
    }
}
