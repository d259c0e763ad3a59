using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace InsolationAnalysis
{
    public partial class DriveCurtainPanelGeometry
    {
        /// <summary>The elements of class T in the active view's document.</summary>
        private List<T> GetElements<T>() where T : Element
        {
            return new FilteredElementCollector(m_activeView.Document).OfClass(typeof(T)).OfType<T>().ToList();
        }
    }
}
