// Stand-in for the host API: the task dialog, shown as a plain WinForms dialog. Tests answer it
// through TaskDialog.Answer instead.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Autodesk.Revit.UI
{
    public enum TaskDialogResult { None = 0, Ok = 1, Cancel = 2, Retry = 4, Yes = 6, No = 7, Close = 8, CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }
    public enum TaskDialogCommandLinkId { CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }

    [Flags]
    public enum TaskDialogCommonButtons { None = 0, Ok = 1, Yes = 2, No = 4, Cancel = 8, Retry = 16, Close = 32 }

    /// <summary>
    /// Revit's TaskDialogIcon also has error, information and shield icons, but this stub has only
    /// none and warning.
    /// </summary>
    public enum TaskDialogIcon { TaskDialogIconNone, TaskDialogIconWarning }

    public class TaskDialog
    {
        /// <summary>When set (by a test), answers every dialog instead of showing it.</summary>
        public static Func<TaskDialog, TaskDialogResult> Answer;

        /// <summary>Every dialog shown, newest last.</summary>
        public static readonly List<TaskDialog> Shown = new List<TaskDialog>();

        private readonly List<Tuple<TaskDialogCommandLinkId, string, string>> links = new List<Tuple<TaskDialogCommandLinkId, string, string>>();

        public TaskDialog(string title) { Title = title; }

        public string Title { get; }
        /// <summary>
        /// This is only stored: the stub's window title is always Title alone, while Revit puts the
        /// add-in's name in front of it when this is true.
        /// </summary>
        public bool TitleAutoPrefix { get; set; } = true;
        public bool AllowCancellation { get; set; } = true;
        public string MainInstruction { get; set; }
        public string MainContent { get; set; }
        /// <summary>
        /// This is only stored here, and the stub's dialog shows no icon, unlike Revit's.
        /// </summary>
        public TaskDialogIcon MainIcon { get; set; }
        public TaskDialogCommonButtons CommonButtons { get; set; }
        /// <summary>
        /// This is only stored here, and no button of the stub's dialog becomes the default, unlike
        /// in Revit.
        /// </summary>
        public TaskDialogResult DefaultButton { get; set; }
        /// <summary>The command links offered, for a test that answers or checks the dialog.</summary>
        public IEnumerable<string> CommandLinks => links.Select(l => l.Item2);

        public void AddCommandLink(TaskDialogCommandLinkId id, string mainContent) => AddCommandLink(id, mainContent, null);

        public void AddCommandLink(TaskDialogCommandLinkId id, string mainContent, string supportingContent)
        {
            links.Add(Tuple.Create(id, mainContent, supportingContent));
        }

        public static TaskDialogResult Show(string title, string mainInstruction) =>
            new TaskDialog(title) { MainInstruction = mainInstruction, CommonButtons = TaskDialogCommonButtons.Close }.Show();

        public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons, TaskDialogResult defaultButton) =>
            new TaskDialog(title) { MainInstruction = mainInstruction, CommonButtons = buttons, DefaultButton = defaultButton }.Show();

        public TaskDialogResult Show()
        {
            lock (Shown) Shown.Add(this);
            Host.Session.Log("Dialog: " + Title + ": " + MainInstruction + (MainContent == null ? "" : " " + MainContent));
            if (Answer != null) return Answer(this);
            return ShowForm();
        }

        private TaskDialogResult ShowForm()
        {
            // The title bar's close box still shuts the stub's window when AllowCancellation is
            // false, and the result is then Close. Revit does not let the dialog be dismissed that
            // way while cancellation is off.
            var result = AllowCancellation ? TaskDialogResult.Cancel : TaskDialogResult.Close;
            using (var form = new Form { Text = Title, Width = 480, Height = 260, StartPosition = FormStartPosition.CenterParent, FormBorderStyle = FormBorderStyle.FixedDialog })
            {
                var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoScroll = true, WrapContents = false };
                panel.Controls.Add(new Label { Text = MainInstruction ?? "", AutoSize = true, MaximumSize = new System.Drawing.Size(440, 0), Font = new System.Drawing.Font(Control.DefaultFont, System.Drawing.FontStyle.Bold) });
                if (!string.IsNullOrEmpty(MainContent))
                    panel.Controls.Add(new Label { Text = MainContent, AutoSize = true, MaximumSize = new System.Drawing.Size(440, 0) });
                foreach (var link in links)
                {
                    var id = (TaskDialogResult)(int)link.Item1;
                    var b = new Button { Text = link.Item2 + (link.Item3 == null ? "" : "\n" + link.Item3), AutoSize = true, MinimumSize = new System.Drawing.Size(420, 0) };
                    b.Click += (s, e) => { result = id; form.Close(); };
                    panel.Controls.Add(b);
                }
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
                foreach (TaskDialogCommonButtons flag in Enum.GetValues(typeof(TaskDialogCommonButtons)))
                {
                    if (flag == TaskDialogCommonButtons.None || (CommonButtons & flag) == 0) continue;
                    var answer = (TaskDialogResult)Enum.Parse(typeof(TaskDialogResult), flag.ToString());
                    var b = new Button { Text = flag.ToString() };
                    b.Click += (s, e) => { result = answer; form.Close(); };
                    buttons.Controls.Add(b);
                }
                if (links.Count == 0 && CommonButtons == TaskDialogCommonButtons.None)
                {
                    var b = new Button { Text = "Close" };
                    b.Click += (s, e) => { result = TaskDialogResult.Close; form.Close(); };
                    buttons.Controls.Add(b);
                }
                else if (AllowCancellation && CommonButtons == TaskDialogCommonButtons.None)
                {
                    var b = new Button { Text = "Cancel" };
                    b.Click += (s, e) => { result = TaskDialogResult.Cancel; form.Close(); };
                    buttons.Controls.Add(b);
                }
                form.Controls.Add(panel);
                form.Controls.Add(buttons);
                form.ShowDialog(Host.Session.Window);
            }
            return result;
        }
    }
}
