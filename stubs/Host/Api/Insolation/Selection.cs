// Stand-in for the host API's interactive selection: picking faces (or elements) in the active view,
// shown as a plain dialog that lists what the filter allows. Tests answer it through Selection.Answer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    /// <summary>
    /// Revit's ObjectType also has Element, PointOnElement, Edge, LinkedElement and Subelement, but
    /// this stub has only Nothing and Face. PickObjects turns any type but Face into whole-element
    /// references with face index -1.
    /// </summary>
    public enum ObjectType { Nothing, Face }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    public class Selection
    {
        /// <summary>
        /// When set (by a test), answers every pick: it gets the references the filter allows and the
        /// preselected ones, and returns the picked ones, or null for a cancelled pick.
        /// </summary>
        public static Func<IList<Reference>, IList<Reference>, IList<Reference>> Answer;

        private static readonly string[] FaceNames = { "top", "bottom", "south", "north", "east", "west" };
        private readonly Document document;

        internal Selection(Document document) { this.document = document; }

        /// <summary>Selecting only highlights here, and there is no view to highlight in.</summary>
        public void SetElementIds(ICollection<ElementId> ids) { }

        public IList<Reference> PickObjects(ObjectType type, ISelectionFilter filter, string prompt) => PickObjects(type, filter, prompt, new List<Reference>());

        public IList<Reference> PickObjects(ObjectType type, ISelectionFilter filter, string prompt, IList<Reference> preSelected)
        {
            var view = document.ActiveView;
            var candidates = new List<Reference>();
            foreach (var e in new FilteredElementCollector(document, view.Id).Where(e => filter == null || filter.AllowElement(e)))
            {
                var geometry = e.get_Geometry(new Options { ComputeReferences = true });
                if (geometry == null) continue;
                foreach (var solid in geometry.OfType<Solid>())
                {
                    if (type != ObjectType.Face) { candidates.Add(new Reference(e.Id, -1)); break; }
                    // Each face is offered to AllowReference with the point at UV (0, 0) on that
                    // face. Revit instead passes the position of the pointer on the candidate.
                    foreach (Face f in solid.Faces)
                        if (filter == null || filter.AllowReference(f.Reference, f.Evaluate(new UV(0, 0)))) candidates.Add(f.Reference);
                }
            }
            var pre = (preSelected ?? new List<Reference>()).Where(candidates.Contains).ToList();
            Host.Session.Log("Pick: " + prompt);
            var picked = Answer != null ? Answer(candidates, pre) : ShowDialog(prompt, candidates, pre);
            if (picked == null) throw new Exceptions.OperationCanceledException("The user cancelled the pick.");
            return picked.ToList();
        }

        private string Describe(Reference r)
        {
            var name = document.GetElement(r.ElementId)?.Name ?? r.ElementId.ToString();
            return r.FaceIndex < 0 ? name : name + ": " + FaceNames[r.FaceIndex] + " face";
        }

        private IList<Reference> ShowDialog(string prompt, List<Reference> candidates, List<Reference> pre)
        {
            using (var form = new System.Windows.Forms.Form { Text = "Pick", Width = 420, Height = 420, StartPosition = FormStartPosition.CenterParent })
            {
                var list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, Name = "faces" };
                foreach (var r in candidates) list.Items.Add(Describe(r), pre.Contains(r));
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                var finish = new Button { Text = "Finish", DialogResult = DialogResult.OK };
                var all = new Button { Text = "All" };
                all.Click += (s, e) => { for (int i = 0; i < list.Items.Count; i++) list.SetItemChecked(i, true); };
                buttons.Controls.AddRange(new Control[] { cancel, finish, all });
                form.Controls.Add(list);
                form.Controls.Add(new Label { Text = prompt, Dock = DockStyle.Top, Height = 36 });
                form.Controls.Add(buttons);
                form.AcceptButton = finish;
                form.CancelButton = cancel;
                if (form.ShowDialog(Host.Session.Window) != DialogResult.OK) return null;
                return list.CheckedIndices.Cast<int>().Select(i => candidates[i]).ToList();
            }
        }
    }
}

namespace Autodesk.Revit.UI
{
    public partial class UIDocument
    {
        private static readonly Dictionary<Document, Selection.Selection> selections = new Dictionary<Document, Selection.Selection>();

        public Selection.Selection Selection
        {
            get
            {
                Selection.Selection s;
                if (!selections.TryGetValue(Document, out s)) selections[Document] = s = new Selection.Selection(Document);
                return s;
            }
        }
    }
}
