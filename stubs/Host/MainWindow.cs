// The host stand-in's main window: a button per ribbon item and per manifest command, the views of the
// active model, open/save/close, and a log of what the add-ins reported.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using View = Autodesk.Revit.DB.View;

namespace Host
{
    public class MainWindow : System.Windows.Forms.Form
    {
        private readonly FlowLayoutPanel ribbon = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, MinimumSize = new Size(0, 40), Name = "ribbon" };
        private readonly ListBox views = new ListBox { Dock = DockStyle.Left, Width = 220, Name = "views" };
        private readonly TextBox log = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Name = "log" };
        private readonly Timer idle = new Timer { Interval = 100 };
        private bool updatingViews;

        public MainWindow()
        {
            Text = "Host";
            Size = new Size(1000, 640);
            var files = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            files.Controls.Add(MakeButton("Open…", OpenModel));
            files.Controls.Add(MakeButton("Save", () => { Session.ActiveDocument?.Save(); DocumentChanged(); }));
            files.Controls.Add(MakeButton("Close model", () => { if (Session.ActiveDocument != null) Session.CloseDocument(Session.ActiveDocument, false); }));
            Controls.Add(log);
            Controls.Add(views);
            Controls.Add(files);
            Controls.Add(ribbon);
            views.SelectedIndexChanged += (s, e) =>
            {
                if (!updatingViews && views.SelectedItem is View v && v != Session.ActiveView)
                    Session.Guard("ViewActivated", () => Session.Activate(Session.ActiveDocument, v));
            };
            idle.Tick += (s, e) => Session.DoIdle();
            idle.Start();
            RibbonChanged();
            DocumentChanged();
        }

        private static Button MakeButton(string text, Action click)
        {
            var b = new Button { Text = text, AutoSize = true };
            b.Click += (s, e) => Session.Guard(text.Replace("\n", " "), click);
            return b;
        }

        private void OpenModel()
        {
            using (var dialog = new OpenFileDialog { Filter = "Model (*.rvt)|*.rvt|All files|*.*" })
                if (dialog.ShowDialog(this) == DialogResult.OK) Session.Open(dialog.FileName);
        }

        /// <summary>Lays out a button for each ribbon item an add-in made and each manifest command.</summary>
        public void RibbonChanged()
        {
            ribbon.Controls.Clear();
            foreach (var panel in Session.Panels)
            {
                ribbon.Controls.Add(new Label { Text = panel.Name + ":", AutoSize = true, Padding = new Padding(0, 8, 0, 0) });
                foreach (var item in panel.items.OfType<PushButton>())
                {
                    var data = (PushButtonData)item.Data;
                    var id = Session.AddIns.FirstOrDefault(a => a.AssemblyPath == data.AssemblyName)?.Id;
                    ribbon.Controls.Add(MakeButton(data.Text, () => AddIn.RunCommand(data.AssemblyName, data.ClassName, id)));
                }
            }
            foreach (var addIn in Session.AddIns.Where(a => a.Type == "Command"))
                ribbon.Controls.Add(MakeButton(addIn.Name, () => addIn.Run()));
        }

        /// <summary>Shows the active model's views and its title.</summary>
        public void DocumentChanged()
        {
            if (InvokeRequired) { BeginInvoke((Action)DocumentChanged); return; }
            updatingViews = true;
            views.Items.Clear();
            var doc = Session.ActiveDocument;
            Text = doc == null ? "Host" : "Host - " + doc.Title + (doc.IsModified ? " *" : "");
            if (doc != null)
            {
                foreach (var v in doc.AllElements.OfType<View>().OrderBy(v => v.Id.IntegerValue)) views.Items.Add(v);
                views.DisplayMember = "Name";
                views.SelectedItem = Session.ActiveView;
            }
            updatingViews = false;
        }

        public void ShowMessage(string text)
        {
            if (IsDisposed) return;
            if (InvokeRequired) { BeginInvoke((Action<string>)ShowMessage, text); return; }
            log.AppendText(text + Environment.NewLine);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            idle.Stop();
            foreach (var addIn in Session.AddIns) addIn.Shutdown();
            base.OnFormClosed(e);
        }
    }
}
