/*
 * Decides whether the element behind a Revit reference is shown in a view, returning false when
 * the element cannot be found or any check throws.
 */
#region Namespaces
using System;
using System.Drawing.Imaging;
using System.Windows;

using Autodesk.Ecotect.EcotectServices;
using Autodesk.Revit.DB;
#endregion

namespace InsolationAnalysis
{
    class FaceUtility
    {

        public static bool IsReferenceVisibleInView(View view, 
                                                Reference reference)
        {
            bool isVisible = false;

            // Exceptions from the lookup and visibility checks are swallowed, so a failure reads
            // as not visible.
            try
            {
                ElementId elemId = reference.ElementId;
                Element ele = view.Document.GetElement(elemId);
                if (null != reference && null != ele)
                {
                    // Mass elements only need to be unhidden in the view; other elements also need
                    // their whole category visible there.
                    if ((int)BuiltInCategory.OST_Mass == ele.Category.Id.IntegerValue)
                    {
                        isVisible = !ele.IsHidden(view);

                    }
                    else
                    {
                        isVisible = !ele.IsHidden(view) &&
                            view.GetVisibility(ele.Category);
                    }
                }
            }
            catch (System.AccessViolationException)
            {
                /// forget it , do need to throw  the exception
                /// It will happen if user click yes dialog twice
            }
            catch ( Exception ex)
            {
                string test = ex.Message;
            }


            return isVisible;
        }
    }
}
