// The host stand-in's own state: open documents, the active view, add-ins, the idle pump and events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using View = Autodesk.Revit.DB.View;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using RevitApplication = Autodesk.Revit.ApplicationServices.Application;

namespace Host
{
    public static class Session
    {
        private static readonly Queue<ExternalEvent> raised = new Queue<ExternalEvent>();
        private static bool idlePassRunning;

        public static readonly RevitApplication Application = new RevitApplication();
        public static readonly UIApplication UIApplication = new UIApplication(Application);
        public static readonly UIControlledApplication UIControlledApplication = new UIControlledApplication(Application);
        public static readonly List<Document> Documents = new List<Document>();
        public static readonly List<RibbonPanel> Panels = new List<RibbonPanel>();
        public static readonly List<string> Journal = new List<string>();
        public static readonly List<string> Messages = new List<string>();
        public static readonly List<AddIn> AddIns = new List<AddIn>();
        public static string JournalPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "host-journal.txt");

        public static Document ActiveDocument { get; private set; }
        public static View ActiveView { get; private set; }
        public static MainWindow Window { get; internal set; }
        internal static AddInId CurrentAddInId { get; set; }

        /// <summary>A test sets this to answer the Save As dialog with a path, or null for Cancel.</summary>
        public static Func<Document, string> SaveAsAnswer;

        internal static event EventHandler<IdlingEventArgs> Idling;
        internal static event EventHandler<ViewActivatedEventArgs> ViewActivated;

        public static void Log(string text)
        {
            lock (Messages) Messages.Add(text);
            Window?.ShowMessage(text);
        }

        public static Document Open(string path)
        {
            var full = System.IO.Path.GetFullPath(path);
            var doc = Documents.FirstOrDefault(d => d.PathName == full);
            if (doc == null)
            {
                doc = ModelFile.Load(Application, full);
                Documents.Add(doc);
                // Only DocumentOpened is raised in this stub; Revit also raises DocumentOpening
                // before it reads the file.
                Application.Controlled.RaiseOpened(doc);
            }
            Activate(doc, doc.AllElements.OfType<View3D>().FirstOrDefault() ?? doc.AllElements.OfType<View>().FirstOrDefault());
            return doc;
        }

        /// <summary>Makes a view of a document the active one and fires ViewActivated.</summary>
        public static void Activate(Document doc, View view)
        {
            var previous = ActiveView;
            ActiveDocument = doc;
            ActiveView = view;
            Window?.DocumentChanged();
            if (view != null && view != previous)
                ViewActivated?.Invoke(UIApplication, new ViewActivatedEventArgs(doc, previous, view));
        }

        /// <summary>Closes a document unless a DocumentClosing handler cancels; returns whether it closed.</summary>
        public static bool CloseDocument(Document doc, bool save)
        {
            var args = new Autodesk.Revit.DB.Events.DocumentClosingEventArgs(doc);
            Application.Controlled.RaiseClosing(args);
            if (args.IsCancelled) return false;
            if (save && !string.IsNullOrEmpty(doc.PathName)) doc.Save();
            Documents.Remove(doc);
            Application.Controlled.RaiseClosed(doc.GetHashCode());
            if (ActiveDocument == doc)
            {
                var next = Documents.LastOrDefault();
                Activate(next, next?.AllElements.OfType<View3D>().FirstOrDefault());
            }
            return true;
        }

        internal static void SaveAsWithDialog(Document doc)
        {
            string path;
            if (SaveAsAnswer != null) path = SaveAsAnswer(doc);
            else
            {
                using (var dialog = new SaveFileDialog { Filter = "Model (*.rvt)|*.rvt", FileName = doc.Title })
                    path = dialog.ShowDialog(Window) == DialogResult.OK ? dialog.FileName : null;
            }
            if (path != null) doc.SaveAs(path);
        }

        internal static void Enqueue(ExternalEvent e)
        {
            lock (raised) raised.Enqueue(e);
        }

        /// <summary>What the host does when idle: runs raised external events, then the Idling event; while a
        /// modal dialog is open or still closing, or an idle pass is still running, the host is not idle.</summary>
        public static void DoIdle()
        {
            if (idlePassRunning || System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Any(f => f.Modal) || InShowDialog()) return;
            idlePassRunning = true;
            try
            {
                IdlePass();
            }
            finally
            {
                idlePassRunning = false;
            }
        }

        /// <summary>Whether a ShowDialog is still running on this thread: a closed dialog leaves OpenForms before its ShowDialog returns.</summary>
        private static bool InShowDialog() => new System.Diagnostics.StackTrace().GetFrames()
            .Any(f => f.GetMethod()?.Name == "ShowDialog" && f.GetMethod().DeclaringType?.Assembly == typeof(System.Windows.Forms.Form).Assembly);

        private static void IdlePass()
        {
            while (true)
            {
                ExternalEvent next;
                lock (raised)
                {
                    if (raised.Count == 0) break;
                    next = raised.Dequeue();
                }
                Guard("external event", () => next.Run(UIApplication));
            }
            var idling = Idling;
            if (idling != null) Guard("Idling", () => idling(UIApplication, new IdlingEventArgs()));
        }

        internal static void RunUpdaters(DocumentChanges changes)
        {
            UpdaterRegistry.Run(changes, id => { Element e; return changes.Document.removed.TryGetValue(id.IntegerValue, out e) ? e : null; });
        }

        internal static void RaiseDocumentChanged(DocumentChanges changes)
        {
            Application.Controlled.RaiseChanged(changes);
            Window?.DocumentChanged();
        }

        internal static void RibbonChanged() => Window?.RibbonChanged();

        /// <summary>Runs an add-in's code; an exception is reported, as the host reports it, not thrown on.</summary>
        public static bool Guard(string what, Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception ex)
            {
                Log(what + " failed: " + ex.GetType().Name + ": " + ex.Message);
                Console.Error.WriteLine(ex);
                return false;
            }
        }
    }
}
