// Stand-in for the host API's posted commands and command bindings. A posted command runs when the
// host is idle: Sun Settings shows a plain dialog for the active view's sun settings (tests answer it
// through SunSettingsDialog.Answer); other commands are logged.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// PostCommand adds the command's name to PostedCommands under a lock, then raises an
    /// ExternalEvent whose handler picks its action from the id's Postable value. Only SunSettings
    /// on a view with sun settings reaches SunSettingsDialog.Show, which opens a transaction and
    /// commits or rolls back on the answer of the test hook or the form.
    /// </summary>
    public enum PostableCommand { SunSettings = 1, Options = 2 }

    public class RevitCommandId
    {
        private RevitCommandId(string name, PostableCommand? postable) { Name = name; Postable = postable; }

        public string Name { get; }
        internal PostableCommand? Postable { get; }
        public static RevitCommandId LookupPostableCommandId(PostableCommand command) => new RevitCommandId(command.ToString(), command);

        public static RevitCommandId LookupCommandId(string name)
        {
            PostableCommand command;
            return Enum.TryParse(name, out command) ? new RevitCommandId(name, command) : new RevitCommandId(name, null);
        }
    }

    public class AddInCommandBinding
    {
        internal AddInCommandBinding(RevitCommandId id) { CommandId = id; }
        public RevitCommandId CommandId { get; }
        /// <summary>
        /// Nothing in this stub raises Executed or CanExecute, whereas Revit raises them when the
        /// bound command is invoked.
        /// </summary>
        public event EventHandler<ExecutedEventArgs> Executed;
        public event EventHandler<CanExecuteEventArgs> CanExecute;
    }

    public partial class UIControlledApplication
    {
        public AddInCommandBinding CreateAddInCommandBinding(RevitCommandId id) => new AddInCommandBinding(id);
    }

    public partial class UIApplication
    {
        /// <summary>The commands posted, oldest first.</summary>
        public static readonly List<string> PostedCommands = new List<string>();

        public void PostCommand(RevitCommandId id)
        {
            lock (PostedCommands) PostedCommands.Add(id.Name);
            ExternalEvent.Create(new PostedCommand(id)).Raise();
        }

        private class PostedCommand : IExternalEventHandler
        {
            private readonly RevitCommandId id;
            public PostedCommand(RevitCommandId id) { this.id = id; }
            public string GetName() => id.Name;

            public void Execute(UIApplication app)
            {
                var view = app.ActiveUIDocument?.ActiveView;
                if (id.Postable == PostableCommand.SunSettings && view?.SunAndShadowSettings != null) SunSettingsDialog.Show(view.SunAndShadowSettings);
                else Host.Session.Log("Command " + id.Name + ": nothing to show in the host stand-in.");
            }
        }
    }

    /// <summary>The plain dialog of a view's sun settings; its changes are committed in one transaction.</summary>
    public static class SunSettingsDialog
    {
        /// <summary>When set (by a test), edits the settings inside the transaction instead of the dialog; false cancels.</summary>
        public static Func<SunAndShadowSettings, bool> Answer;

        internal static void Show(SunAndShadowSettings sun)
        {
            using (var t = new Transaction(sun.Document, "Sun Settings"))
            {
                t.Start();
                bool ok = Answer != null ? Answer(sun) : ShowForm(sun);
                if (ok) t.Commit(); else t.RollBack();
            }
        }

        private static bool ShowForm(SunAndShadowSettings sun)
        {
            using (var form = new System.Windows.Forms.Form { Text = "Sun Settings", Width = 340, Height = 230, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent })
            {
                var type = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Left = 100, Top = 10, Width = 200 };
                type.Items.AddRange(Enum.GetNames(typeof(SunAndShadowType)));
                type.SelectedItem = sun.SunAndShadowType.ToString();
                var start = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm", Left = 100, Top = 40, Width = 200, Value = sun.StartDateAndTime };
                var end = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm", Left = 100, Top = 70, Width = 200, Value = sun.EndDateAndTime };
                var rise = new CheckBox { Text = "Sunrise to sunset", Left = 100, Top = 100, Width = 200, Checked = sun.SunriseToSunset };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 140, Top = 140 };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 225, Top = 140 };
                form.Controls.AddRange(new Control[] { new Label { Text = "Study type", Left = 10, Top = 13 }, type, new Label { Text = "Start", Left = 10, Top = 43 }, start,
                    new Label { Text = "End", Left = 10, Top = 73 }, end, rise, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (form.ShowDialog(Host.Session.Window) != DialogResult.OK) return false;
                sun.SunAndShadowType = (SunAndShadowType)Enum.Parse(typeof(SunAndShadowType), (string)type.SelectedItem);
                sun.StartDateAndTime = start.Value;
                sun.EndDateAndTime = end.Value;
                sun.SunriseToSunset = rise.Checked;
                return true;
            }
        }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class ExecutedEventArgs : EventArgs { public Document ActiveDocument { get; internal set; } }
    public class CanExecuteEventArgs : EventArgs { public bool CanExecute { get; set; } }
}
