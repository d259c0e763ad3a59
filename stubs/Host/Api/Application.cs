// Stand-in for the host API: the application objects, the document and view events, and updaters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class ControlledApplication
    {
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;
        public event EventHandler<DocumentCreatedEventArgs> DocumentCreated;
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;
        public event EventHandler<DocumentClosedEventArgs> DocumentClosed;
        public event EventHandler<DocumentChangedEventArgs> DocumentChanged;

        /// <summary>
        /// Both version strings are fixed in this stub, while Revit reports those of the release
        /// that is running.
        /// </summary>
        public string VersionName => "Host stand-in 2017";
        public string VersionBuild => "20170101_0000(x64)";

        internal void RaiseOpened(Document doc) => DocumentOpened?.Invoke(this, new DocumentOpenedEventArgs(doc));
        internal void RaiseClosing(DocumentClosingEventArgs args) => DocumentClosing?.Invoke(this, args);
        internal void RaiseClosed(int docId) => DocumentClosed?.Invoke(this, new DocumentClosedEventArgs(docId));
        internal void RaiseChanged(DocumentChanges changes) => DocumentChanged?.Invoke(this, new DocumentChangedEventArgs(changes));
    }

    /// <summary>The application as commands see it; its events are the controlled application's.</summary>
    public partial class Application
    {
        internal ControlledApplication Controlled { get; } = new ControlledApplication();
        private readonly object journalLock = new object();

        public string VersionName => Controlled.VersionName;
        public string VersionBuild => Controlled.VersionBuild;
        public DocumentSet Documents => new DocumentSet(Host.Session.Documents);


        /// <summary>Appends to the journal; safe from any thread.</summary>
        public void WriteJournalComment(string comment, bool timeStamp)
        {
            lock (journalLock)
            {
                var line = (timeStamp ? DateTime.Now.ToString("s") + " " : "") + comment;
                Host.Session.Journal.Add(line);
                try { System.IO.File.AppendAllText(Host.Session.JournalPath, line + Environment.NewLine); }
                catch (System.IO.IOException) { }
            }
        }
    }
}

namespace Autodesk.Revit.DB
{
    public class DocumentSet : IEnumerable
    {
        private readonly List<Document> docs;
        internal DocumentSet(IEnumerable<Document> docs) { this.docs = docs.ToList(); }
        public int Size => docs.Count;
        public IEnumerator GetEnumerator() => docs.GetEnumerator();
        public DocumentSetIterator ForwardIterator() => new DocumentSetIterator(docs);
    }

    public class DocumentSetIterator : IEnumerator
    {
        private readonly List<Document> docs;
        private int index = -1;
        internal DocumentSetIterator(List<Document> docs) { this.docs = docs; }
        public object Current => docs[index];
        public bool MoveNext() => ++index < docs.Count;
        public void Reset() { index = -1; }
    }
}

namespace Autodesk.Revit.DB.Events
{
    public class RevitAPIEventArgs : EventArgs { }

    public class DocumentOpenedEventArgs : RevitAPIEventArgs
    {
        internal DocumentOpenedEventArgs(Document doc) { Document = doc; }
        public Document Document { get; }
    }

    public class DocumentCreatedEventArgs : RevitAPIEventArgs
    {
        public Document Document { get; }
    }

    public class DocumentClosingEventArgs : RevitAPIEventArgs
    {
        internal DocumentClosingEventArgs(Document doc) { Document = doc; }
        public Document Document { get; }
        /// <summary>
        /// This is always true in this stub; in Revit some closings cannot be cancelled, and then
        /// this gives false.
        /// </summary>
        public bool Cancellable => true;
        internal bool IsCancelled { get; private set; }
        public void Cancel() { IsCancelled = true; }
    }

    public class DocumentClosedEventArgs : RevitAPIEventArgs
    {
        internal DocumentClosedEventArgs(int id) { DocumentId = id; }
        public int DocumentId { get; }
    }

    public enum UndoOperation { TransactionCommitted, TransactionUndone, TransactionRedone }

    public class DocumentChangedEventArgs : RevitAPIEventArgs
    {
        private readonly DocumentChanges changes;
        internal DocumentChangedEventArgs(DocumentChanges changes) { this.changes = changes; }
        public Document GetDocument() => changes.Document;
        public ICollection<ElementId> GetAddedElementIds() => changes.Added.ToList();
        public ICollection<ElementId> GetModifiedElementIds() => changes.Modified.ToList();
        public ICollection<ElementId> GetDeletedElementIds() => changes.Deleted.ToList();
        public IList<string> GetTransactionNames() => new List<string> { changes.TransactionName };
        /// <summary>
        /// This is always TransactionCommitted in this stub, while Revit gives TransactionUndone or
        /// TransactionRedone when the change comes from an undo or a redo.
        /// </summary>
        public UndoOperation Operation => UndoOperation.TransactionCommitted;
    }
}
