// The host stand-in's add-in loading: reads .addin manifests, starts Applications and runs Commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Host
{
    public class AddIn
    {
        public string Type { get; private set; }
        public string Name { get; private set; }
        public string AssemblyPath { get; private set; }
        public string FullClassName { get; private set; }
        public AddInId Id { get; private set; }
        public IExternalApplication Instance { get; private set; }
        public string Failure { get; private set; }

        /// <summary>Reads a manifest: each AddIn entry, with its assembly path taken from the manifest's folder.</summary>
        public static List<AddIn> Read(string manifestPath)
        {
            var folder = Path.GetDirectoryName(Path.GetFullPath(manifestPath));
            return XDocument.Load(manifestPath).Root.Elements("AddIn").Select(x => new AddIn
            {
                Type = (string)x.Attribute("Type"),
                Name = (string)x.Element("Name") ?? (string)x.Element("Text") ?? (string)x.Element("FullClassName"),
                AssemblyPath = Path.GetFullPath(Path.Combine(folder, ((string)x.Element("Assembly")).Replace('\\', Path.DirectorySeparatorChar))),
                FullClassName = (string)x.Element("FullClassName"),
                Id = new AddInId(Guid.Parse((string)x.Element("AddInId") ?? (string)x.Element("ClientId"))),
            }).ToList();
        }

        /// <summary>Loads every add-in of a manifest; Applications get OnStartup. A failure is reported, not fatal.</summary>
        public static void LoadManifest(string manifestPath)
        {
            foreach (var addIn in Read(manifestPath))
            {
                Session.AddIns.Add(addIn);
                if (addIn.Type == "Application") addIn.Start();
            }
            Session.RibbonChanged();
        }

        private void Start()
        {
            Result result = Result.Failed;
            Session.CurrentAddInId = Id;
            var ok = Session.Guard(Name + " OnStartup", () =>
            {
                Instance = (IExternalApplication)Create();
                result = Instance.OnStartup(Session.UIControlledApplication);
            });
            if (ok && result != Result.Succeeded) Session.Log(Name + " OnStartup returned " + result);
            if (!ok || result != Result.Succeeded) Failure = "OnStartup failed";
        }

        public void Shutdown()
        {
            if (Instance == null) return;
            Session.CurrentAddInId = Id;
            Session.Guard(Name + " OnShutdown", () => Instance.OnShutdown(Session.UIControlledApplication));
        }

        private object Create() => Assembly.LoadFrom(AssemblyPath).CreateInstance(FullClassName, false) ??
            throw new TypeLoadException(FullClassName + " is not in " + AssemblyPath);

        /// <summary>Runs a command class as its button would: on the active document and view.</summary>
        public static Result RunCommand(string assemblyPath, string className, AddInId id)
        {
            Session.CurrentAddInId = id;
            var result = Result.Failed;
            string message = "";
            Session.Guard(className, () =>
            {
                var command = (IExternalCommand)Assembly.LoadFrom(assemblyPath).CreateInstance(className, false);
                // A command class without a TransactionAttribute runs here as Manual. Revit
                // refuses to run an external command that lacks the attribute.
                var mode = command.GetType().GetCustomAttribute<TransactionAttribute>()?.Mode ?? TransactionMode.Manual;
                var doc = Session.ActiveDocument;
                Transaction automatic = null;
                if (mode == TransactionMode.Automatic && doc != null)
                {
                    automatic = new Transaction(doc, className);
                    automatic.Start();
                }
                try
                {
                    result = command.Execute(new ExternalCommandData(Session.UIApplication, Session.ActiveView), ref message, new ElementSet());
                    if (automatic != null && automatic.HasStarted())
                    {
                        if (result == Result.Succeeded) automatic.Commit(); else automatic.RollBack();
                    }
                }
                finally
                {
                    automatic?.Dispose();
                }
            });
            if (result == Result.Failed && !string.IsNullOrEmpty(message)) Session.Log(className + ": " + message);
            return result;
        }

        public Result Run() => RunCommand(AssemblyPath, FullClassName, Id);
    }
}
