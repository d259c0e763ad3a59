using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Host;
using Xunit;

namespace Tests.HostStart
{
    /// <summary>An add-in of the tests' own, started by the host from a manifest.</summary>
    public class ProbeApplication : IExternalApplication
    {
        public static int Started, Stopped;

        public Result OnStartup(UIControlledApplication application)
        {
            Started++;
            application.CreateRibbonPanel(Tab.Analyze, "Probe").AddItem(
                new PushButtonData("Probe", "Probe", typeof(ProbeCommand).Assembly.Location, typeof(ProbeCommand).FullName));
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            Stopped++;
            return Result.Succeeded;
        }
    }

    public class ProbeCommand : IExternalCommand
    {
        public static string SeenView;

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            SeenView = commandData.Application.ActiveUIDocument.ActiveView.Name;
            return Result.Succeeded;
        }
    }

    public class CountingHandler : IExternalEventHandler
    {
        public int Runs;
        public void Execute(UIApplication app) => Runs++;
        public string GetName() => "count";
    }

    public class HostTests
    {
        private static string Copy()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rvt");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sample.rvt"), path);
            return path;
        }

        [Fact]
        public void ManifestStartsApplicationAndItsButtonRunsTheCommandOnTheActiveView()
        {
            var manifest = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".addin");
            File.WriteAllText(manifest, "<RevitAddIns><AddIn Type=\"Application\"><Name>Probe</Name><Assembly>" + typeof(ProbeApplication).Assembly.Location +
                "</Assembly><FullClassName>" + typeof(ProbeApplication).FullName + "</FullClassName><AddInId>" + Guid.NewGuid() + "</AddInId></AddIn></RevitAddIns>");
            AddIn.LoadManifest(manifest);
            Assert.Equal(1, ProbeApplication.Started);
            var doc = Session.Open(Copy());
            var button = (PushButton)Session.Panels.Single(p => p.Name == "Probe").GetItems().Single();
            Assert.Equal(Result.Succeeded, AddIn.RunCommand(typeof(ProbeCommand).Assembly.Location, button.ClassName, null));
            Assert.Equal("{3D}", ProbeCommand.SeenView);
            Session.AddIns.Single(a => a.Name == "Probe").Shutdown();
            Assert.Equal(1, ProbeApplication.Stopped);
            Session.CloseDocument(doc, false);
        }

        [Fact]
        public void CommitFiresDocumentChangedAndRollBackUndoes()
        {
            var doc = Session.Open(Copy());
            var mass = doc.GetElement(new ElementId(100));
            DocumentChangedEventArgs seen = null;
            EventHandler<DocumentChangedEventArgs> handler = (s, e) => seen = e;
            Session.Application.DocumentChanged += handler;
            using (var t = new Transaction(doc, "rename"))
            {
                t.Start();
                mass.Name = "Renamed";
                t.RollBack();
            }
            Assert.Equal("Mass 1", mass.Name);
            Assert.Null(seen);
            using (var t = new Transaction(doc, "delete"))
            {
                t.Start();
                doc.Delete(mass.Id);
                t.Commit();
            }
            Session.Application.DocumentChanged -= handler;
            Assert.Contains(new ElementId(100), seen.GetDeletedElementIds());
            Assert.True(doc.IsModified);
            Session.CloseDocument(doc, false);
        }

        [Fact]
        public void SaveKeepsStorageAndReopenFindsIt()
        {
            var path = Copy();
            var doc = Session.Open(path);
            var b = new SchemaBuilder(new Guid("0E8A6B0E-77C1-4B53-9B53-2B6E4E1C0001"));
            b.SetSchemaName("HostTest");
            b.AddSimpleField("Token", typeof(Guid));
            var schema = b.Finish();
            var token = Guid.NewGuid();
            using (var t = new Transaction(doc, "store"))
            {
                t.Start();
                var entity = new Entity(schema);
                entity.Set(schema.GetField("Token"), token);
                doc.ProjectInformation.SetEntity(entity);
                t.Commit();
            }
            doc.Save();
            Session.CloseDocument(doc, false);
            var again = Session.Open(path);
            Assert.Equal(token, again.ProjectInformation.GetEntity(schema).Get<Guid>(schema.GetField("Token")));
            Assert.Throws<Autodesk.Revit.Exceptions.ArgumentException>(() => new Entity().Get<Guid>(schema.GetField("Token")));
            Session.CloseDocument(again, false);
        }

        [Fact]
        public void RaisedEventRunsOnceWhenTheHostIsIdle()
        {
            var handler = new CountingHandler();
            var e = ExternalEvent.Create(handler);
            Assert.Equal(ExternalEventRequest.Accepted, e.Raise());
            Assert.Equal(ExternalEventRequest.Pending, e.Raise());
            Assert.Equal(0, handler.Runs);
            Session.DoIdle();
            Session.DoIdle();
            Assert.Equal(1, handler.Runs);
        }

        [Fact]
        public void ClosingHandlerCanKeepTheDocumentOpen()
        {
            var doc = Session.Open(Copy());
            EventHandler<DocumentClosingEventArgs> keep = (s, e) => e.Cancel();
            Session.Application.DocumentClosing += keep;
            Assert.False(Session.CloseDocument(doc, false));
            Session.Application.DocumentClosing -= keep;
            Assert.True(Session.CloseDocument(doc, false));
            Assert.DoesNotContain(doc, Session.Documents);
        }
    }
}
