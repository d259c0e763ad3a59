// Stand-in for the host API: the user-interface side that add-ins see (commands, applications, ribbon,
// external events, the active document and view).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public class ExternalCommandData
    {
        internal ExternalCommandData(UIApplication application, View view)
        {
            Application = application;
            View = view;
        }

        public UIApplication Application { get; }
        public View View { get; }
    }

    public partial class UIApplication
    {
        internal UIApplication(ApplicationServices.Application application) { Application = application; }

        public ApplicationServices.Application Application { get; }
        public AddInId ActiveAddInId => Host.Session.CurrentAddInId;

        public UIDocument ActiveUIDocument => Host.Session.ActiveDocument == null ? null : new UIDocument(Host.Session.ActiveDocument);

        public event EventHandler<IdlingEventArgs> Idling { add { Host.Session.Idling += value; } remove { Host.Session.Idling -= value; } }
    }

    public partial class UIControlledApplication
    {
        internal UIControlledApplication(ApplicationServices.Application application) { Application = application; }

        internal ApplicationServices.Application Application { get; }
        public ApplicationServices.ControlledApplication ControlledApplication => Application.Controlled;
        public AddInId ActiveAddInId => Host.Session.CurrentAddInId;

        public event EventHandler<ViewActivatedEventArgs> ViewActivated { add { Host.Session.ViewActivated += value; } remove { Host.Session.ViewActivated -= value; } }

        public RibbonPanel CreateRibbonPanel(Tab tab, string panelName)
        {
            if (Host.Session.Panels.Any(p => p.Tab == tab && p.Name == panelName))
                throw new Exceptions.ArgumentException("A panel of that name is already on the tab.");
            var panel = new RibbonPanel(tab, panelName);
            Host.Session.Panels.Add(panel);
            return panel;
        }

        public List<RibbonPanel> GetRibbonPanels(Tab tab) => Host.Session.Panels.Where(p => p.Tab == tab).ToList();
    }

    public partial class UIDocument
    {
        public UIDocument(Document document) { Document = document; }

        public Document Document { get; }

        public View ActiveView
        {
            get { return Document.ActiveView; }
            set { Host.Session.Activate(Document, value); }
        }

        /// <summary>
        /// This does nothing in this stub, while Revit redraws the active view.
        /// </summary>
        public void RefreshActiveView() { }

        /// <summary>Shows the Save As dialog; the caller reads the result from the document's path.</summary>
        public void SaveAs() => Host.Session.SaveAsWithDialog(Document);
    }

    public enum Tab { AddIns, Analyze }

    /// <summary>
    /// Revit's ContextualHelpType also has ChmFile and ContextId, but this stub has only None and
    /// Url.
    /// </summary>
    public enum ContextualHelpType { None, Url }

    public class ContextualHelp
    {
        public ContextualHelp(ContextualHelpType type, string path)
        {
            HelpType = type;
            HelpPath = path;
        }

        public ContextualHelpType HelpType { get; }
        public string HelpPath { get; }
    }

    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name) { Name = name; }
        public string Name { get; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        internal ContextualHelp Help { get; private set; }
        public void SetContextualHelp(ContextualHelp help) { Help = help; }
    }

    public class ButtonData : RibbonItemData
    {
        private object image, largeImage;

        protected ButtonData(string name, string text) : base(name) { Text = text; }

        // WPF images: kept as objects so that nothing here loads WPF until an add-in hands one in.
        public System.Windows.Media.ImageSource Image { get { return (System.Windows.Media.ImageSource)image; } set { image = value; } }
        public System.Windows.Media.ImageSource LargeImage { get { return (System.Windows.Media.ImageSource)largeImage; } set { largeImage = value; } }
    }

    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            AssemblyName = assemblyName;
            ClassName = className;
        }

        public string AssemblyName { get; }
        public string ClassName { get; }
    }

    public class RibbonItem
    {
        internal RibbonItem(RibbonItemData data) { Data = data; Name = data.Name; }
        internal RibbonItemData Data { get; }
        public string Name { get; }
    }

    public class PushButton : RibbonItem
    {
        internal PushButton(PushButtonData data) : base(data) { }
    }

    public class RibbonPanel
    {
        internal readonly List<RibbonItem> items = new List<RibbonItem>();

        internal RibbonPanel(Tab tab, string name)
        {
            Tab = tab;
            Name = name;
        }

        internal Tab Tab { get; }
        public string Name { get; set; }

        public RibbonItem AddItem(RibbonItemData data)
        {
            var item = data is PushButtonData p ? new PushButton(p) : new RibbonItem(data);
            items.Add(item);
            Host.Session.RibbonChanged();
            return item;
        }

        /// <summary>
        /// This adds nothing in this stub, while Revit puts a separator after the panel's last
        /// item.
        /// </summary>
        public void AddSeparator() { }
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public enum ExternalEventRequest { Accepted, Pending, Denied }

    /// <summary>Raised events run on the host's thread when it is idle.</summary>
    public class ExternalEvent : IDisposable
    {
        private readonly IExternalEventHandler handler;
        private bool pending, disposed;

        private ExternalEvent(IExternalEventHandler handler) { this.handler = handler; }

        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler);


        public ExternalEventRequest Raise()
        {
            lock (this)
            {
                if (disposed) return ExternalEventRequest.Denied;
                if (pending) return ExternalEventRequest.Pending;
                pending = true;
            }
            Host.Session.Enqueue(this);
            return ExternalEventRequest.Accepted;
        }

        internal void Run(UIApplication app)
        {
            lock (this)
            {
                if (!pending || disposed) return;
                pending = false;
            }
            handler.Execute(app);
        }

        public void Dispose() { lock (this) disposed = true; }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class IdlingEventArgs : EventArgs { }

    public class ViewActivatedEventArgs : EventArgs
    {
        internal ViewActivatedEventArgs(Document doc, View previous, View current)
        {
            Document = doc;
            PreviousActiveView = previous;
            CurrentActiveView = current;
        }

        public Document Document { get; }
        public View PreviousActiveView { get; }
        public View CurrentActiveView { get; }
    }
}
