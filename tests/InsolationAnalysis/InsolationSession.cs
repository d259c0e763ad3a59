// Helpers for the insolation tests: the add-in started once from its shipped manifest, models opened from copies,
// the host's idle pump and the panel's own message loop run until a condition holds.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Host;
using InsolationAnalysis;

namespace Tests.Insolation
{
    internal static class InsolationSession
    {
        private static readonly string Manifest = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "InsolationAnalysis", "InsolationAnalysis.addin"));
        private static AddIn command;

        public static void Start()
        {
            if (command != null) return;
            TaskDialog.Answer = d => TaskDialogResult.Ok;
            AddIn.LoadManifest(Manifest);
            command = Session.AddIns.Single(a => a.Type == "Command" && a.FullClassName == typeof(ExtComCall).FullName);
        }

        /// <summary>Opens a copy of a model: the sample, or a model file of the tests' folder.</summary>
        public static Document Open(string model = null)
        {
            Start();
            var source = model == null ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sample.rvt")
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InsolationAnalysis", model);
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rvt");
            File.Copy(source, path);
            return Session.Open(path);
        }

        /// <summary>Runs the manifest's command, as its button in the host's window does.</summary>
        public static Result RunCommand() => command.Run();

        /// <summary>Runs the host's idle work and the windows' messages until the condition holds or time runs out.</summary>
        public static bool Pump(Func<bool> until, int seconds = 60)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            do
            {
                Session.DoIdle();
                System.Windows.Forms.Application.DoEvents();
                if (until()) return true;
                Thread.Sleep(20);
            } while (DateTime.Now < end);
            return until();
        }

        public static void Pump() => Pump(() => false, 0);

        private static readonly System.Resources.ResourceManager resources = new System.Resources.ResourceManager("InsolationAnalysis.Properties.Resources", typeof(ExtComCall).Assembly);

        /// <summary>A text of the add-in's resources.</summary>
        public static string Res(string name) => resources.GetString(name);

        public static Form_Insolation ThePanel => Form_Insolation.GetInstance();

        /// <summary>A control of the panel (or another form) by its field name.</summary>
        public static T Control<T>(object form, string name) where T : class =>
            (T)form.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);

        public static void Click(string button)
        {
            Control<System.Windows.Forms.Button>(ThePanel, button).PerformClick();
            Pump();
        }

        /// <summary>Picks all mass faces with the surfaces list and presses Analyze.</summary>
        public static void StartAnalysisOfAllMassFaces()
        {
            Control<System.Windows.Forms.ComboBox>(ThePanel, "selectionSet_comboBox").SelectedIndex = 2;
            Pump(() => false, 1);
            Click("button_Analyze");
        }

        /// <summary>Picks all mass faces with the surfaces list, presses Analyze and waits for the results.</summary>
        public static void PickAllMassFacesAndAnalyse()
        {
            StartAnalysisOfAllMassFaces();
            var model = InsolationAnalysisModel.GetInstance();
            if (!Pump(() => model.AnalysisPackage != null && model.AnalysisPackage.IsCompleted(), 120))
                throw new TimeoutException(typeof(ExtComCall).Assembly.Location + string.Join("\n", Session.Messages));
            Pump(() => false, 1);
        }

        /// <summary>Opens a model and the panel on its first 3D view.</summary>
        public static Document OpenPanel(string model = null)
        {
            var doc = Open(model);
            if (RunCommand() != Result.Succeeded) throw new InvalidOperationException(string.Join("\n", Session.Messages));
            Pump(() => ThePanel.Visible);
            Pump(() => false, 1);
            return doc;
        }

        /// <summary>Closes every open model, as the host does when the user closes them.</summary>
        public static void CloseAll()
        {
            foreach (var doc in Session.Documents.ToList()) Session.CloseDocument(doc, false);
            Pump();
        }
    }
}
