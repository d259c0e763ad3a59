#region Namespaces
using System;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
#endregion

namespace InsolationAnalysis
{
    /// <summary>
    /// Provide a z-buffered Window handle for managed applications to support button interface.
    /// </summary>
    public class JtWindowHandle : System.Windows.Forms.IWin32Window
    {
        IntPtr _hwnd;
        /// <summary>
        /// Stores the native handle as given, without checking it, so it can be passed wherever an
        /// IWin32Window owner is expected.
        /// </summary>
        public JtWindowHandle(IntPtr h) { _hwnd = h; }
        public IntPtr Handle { get { return _hwnd; } }
    }
}
