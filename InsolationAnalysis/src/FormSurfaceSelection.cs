#region Namespaces
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Form = System.Windows.Forms.Form;

using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
#endregion

namespace InsolationAnalysis
{
    /// <summary>
    /// The dialog that asks Revit user to select the surfaces he wants to analyze
    /// </summary>
    public partial class FormSurfaceSelection : Form
    {
        /// <summary>
        /// Designer-built form; the instance is meant to be hidden and shown again rather than
        /// recreated.
        /// </summary>
        public FormSurfaceSelection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// If the user checked not to show this dialog again
        /// </summary>
        public bool GetShowDialog()
        {
            // True means the dialog should keep appearing; it is the inverse of the "do not show"
            // check box.
            return !checkBox_DoNotShow.Checked;
        }

        /// <summary>
        /// Override the closing event handler
        /// </summary>
        private void FormSurfaceSelection_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is cancelled and the form is only hidden, so the same instance and its check
            // box state remain for the next time it is shown.
            e.Cancel = true;
            this.Hide();
        }
    }


    /// <summary>
    /// A selection filter that allows user to select the faces from detail surface groups
    /// </summary>
    class DetailedSurfaceFilter : ISelectionFilter
    {
        #region ISelectionFilter Members

        /// <summary>
        /// Accepts every element and every reference, so this filter never rejects a pick.
        /// </summary>
        public bool AllowElement(Element elem)
        {
            return true;
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return true;
        }

        #endregion
    }

    /// <summary>
    /// A selection filter that allows user to select the faces from conceptual mass
    /// </summary>
    class MassFilter : ISelectionFilter
    {
        #region ISelectionFilter Members

        public bool AllowElement(Element elem)
        {
            // Only elements in the Mass category pass; elements without a category are rejected.
            if (elem.Category != null && (int)BuiltInCategory.OST_Mass == elem.Category.Id.IntegerValue)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any reference on an element that passed AllowElement is allowed.
        /// </summary>
        public bool AllowReference(Reference reference, XYZ position)
        {
            return true;
        }

        #endregion
    }
}
