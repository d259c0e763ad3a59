// Stand-in for the host API: the document (an in-memory model read from and saved to the model file),
// its transactions with undo, and the change events the host fires on commit.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        internal readonly Dictionary<int, Element> elements = new Dictionary<int, Element>();
        internal int nextId = 1000;
        internal Transaction openTransaction;
        internal List<Action> undo;
        /// <summary>Undo steps of the transactions committed in the open transaction group.</summary>
        internal List<Action> groupUndo;
        internal HashSet<int> added, modified, deleted;
        internal readonly Dictionary<int, Element> removed = new Dictionary<int, Element>();

        public Document(Application application) { Application = application; }

        public Application Application { get; }
        public string Title { get; internal set; }
        public string PathName { get; internal set; } = "";
        public bool IsModified { get; internal set; }
        public bool IsReadOnlyFile { get; internal set; }
        /// <summary>
        /// This stub always gives false; in Revit, IsFamilyDocument is true for a family document.
        /// </summary>
        public bool IsFamilyDocument => false;
        public bool IsModifiable => openTransaction != null;
        public View ActiveView => Host.Session.ActiveDocument == this ? Host.Session.ActiveView : null;
        public ProjectInfo ProjectInformation => elements.Values.OfType<ProjectInfo>().FirstOrDefault();
        public SiteLocation SiteLocation => elements.Values.OfType<SiteLocation>().FirstOrDefault();

        public Element GetElement(ElementId id)
        {
            Element e;
            return id != null && elements.TryGetValue(id.IntegerValue, out e) ? e : null;
        }

        public Element GetElement(Reference reference) => reference == null ? null : GetElement(reference.ElementId);

        public ICollection<ElementId> Delete(ElementId id)
        {
            var e = GetElement(id);
            if (e == null) throw new Exceptions.ArgumentException("The element does not exist.");
            RequireTransaction();
            // Only elements whose OwnerId is the deleted id go with it, one level deep. Revit also
            // deletes the elements that depend on those, and so on down the chain.
            var gone = elements.Values.Where(x => x.Id == id || x.OwnerId == id).ToList();
            foreach (var x in gone)
            {
                elements.Remove(x.Id.IntegerValue);
                removed[x.Id.IntegerValue] = x;
                (x as View)?.MarkDeleted();
                deleted.Add(x.Id.IntegerValue);
                Record(() => elements[x.Id.IntegerValue] = x);
            }
            return gone.Select(x => x.Id).ToList();
        }

        /// <summary>Adds a new element to the model inside the open transaction.</summary>
        internal T Add<T>(T element) where T : Element
        {
            if (element.Id == null) element.Id = new ElementId(nextId++);
            else nextId = Math.Max(nextId, element.Id.IntegerValue + 1);
            element.Document = this;
            elements[element.Id.IntegerValue] = element;
            if (openTransaction != null)
            {
                added.Add(element.Id.IntegerValue);
                Record(() => elements.Remove(element.Id.IntegerValue));
            }
            return element;
        }

        internal IEnumerable<Element> AllElements => elements.Values;

        internal void RequireTransaction()
        {
            if (openTransaction == null)
                throw new Exceptions.InvalidOperationException("Modifying is forbidden because the document has no open transaction.");
        }

        /// <summary>Keeps an undo step for the open transaction; outside one, nothing is kept.</summary>
        internal void Record(Action undoStep)
        {
            undo?.Add(undoStep);
        }

        internal void Touch(Element e)
        {
            if (openTransaction != null && !added.Contains(e.Id.IntegerValue)) modified.Add(e.Id.IntegerValue);
        }

        public void Save()
        {
            if (string.IsNullOrEmpty(PathName)) throw new Exceptions.InvalidOperationException("The document has never been saved.");
            if (openTransaction != null) throw new Exceptions.InvalidOperationException("A transaction is open.");
            Host.ModelFile.Save(this, PathName);
            IsModified = false;
        }

        public void SaveAs(string path)
        {
            // This stub makes no check for a file already at the path. Revit's SaveAs(path) throws
            // when a file exists there, unless SaveAsOptions allows overwriting.
            PathName = System.IO.Path.GetFullPath(path);
            Title = System.IO.Path.GetFileNameWithoutExtension(path);
            Save();
            IsReadOnlyFile = false;
        }

        public override string ToString() => Title;
    }

    public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed }

    public partial class Transaction : IDisposable
    {
        private readonly Document document;
        private string name;
        private TransactionStatus status = TransactionStatus.Uninitialized;

        public Transaction(Document document) { this.document = document; }
        public Transaction(Document document, string name) : this(document) { this.name = name; }

        public void SetName(string newName) { name = newName; }
        public bool HasStarted() => status == TransactionStatus.Started;

        public TransactionStatus Start(string transactionName)
        {
            name = transactionName;
            return Start();
        }

        public TransactionStatus Start()
        {
            if (string.IsNullOrEmpty(name)) throw new Exceptions.InvalidOperationException("A transaction needs a name.");
            if (document.openTransaction != null) throw new Exceptions.InvalidOperationException("Another transaction is already open in the document.");
            document.openTransaction = this;
            document.undo = new List<Action>();
            document.added = new HashSet<int>();
            document.modified = new HashSet<int>();
            document.deleted = new HashSet<int>();
            status = TransactionStatus.Started;
            return status;
        }

        public TransactionStatus Commit()
        {
            if (status != TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The transaction has not been started.");
            var changes = new DocumentChanges(document, name, document.added, document.modified, document.deleted);
            document.groupUndo?.AddRange(document.undo);
            Host.Session.RunUpdaters(changes);
            End();
            status = TransactionStatus.Committed;
            if (!changes.IsEmpty) document.IsModified = true;
            Host.Session.RaiseDocumentChanged(changes);
            return status;
        }

        public TransactionStatus RollBack()
        {
            if (status != TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The transaction has not been started.");
            var steps = document.undo;
            End();
            for (int i = steps.Count - 1; i >= 0; i--) steps[i]();
            status = TransactionStatus.RolledBack;
            return status;
        }

        private void End()
        {
            document.openTransaction = null;
            document.undo = null;
        }

        public void Dispose()
        {
            if (status == TransactionStatus.Started) RollBack();
        }
    }

    /// <summary>What one committed transaction added, changed and deleted.</summary>
    public class DocumentChanges
    {
        internal DocumentChanges(Document doc, string name, IEnumerable<int> added, IEnumerable<int> modified, IEnumerable<int> deleted)
        {
            Document = doc;
            TransactionName = name;
            Added = added.Select(i => new ElementId(i)).ToList();
            Modified = modified.Where(i => !deleted.Contains(i)).Select(i => new ElementId(i)).ToList();
            Deleted = deleted.Where(i => !added.Contains(i)).Select(i => new ElementId(i)).ToList();
        }

        public Document Document { get; }
        public string TransactionName { get; }
        public ICollection<ElementId> Added { get; }
        public ICollection<ElementId> Modified { get; }
        public ICollection<ElementId> Deleted { get; }
        public bool IsEmpty => Added.Count + Modified.Count + Deleted.Count == 0;
    }
}
