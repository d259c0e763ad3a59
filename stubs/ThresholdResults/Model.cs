// Stand-in for the lighting results library: the model side. The log, the model check, room
// parameters from a shared parameter file, the room schedule, updaters that mark results out of
// date, floors per level, and room results made from the finished jobs' result files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;

namespace ThresholdResults
{
    public static class Resources
    {
        public const string AMAreaAbove = "AM Area Above Threshold";
        public const string AMAreaWithin = "AM Area Within Threshold";
        public const string AMAreaBelow = "AM Area Below Threshold";
        public const string PMAreaAbove = "PM Area Above Threshold";
        public const string PMAreaWithin = "PM Area Within Threshold";
        public const string PMAreaBelow = "PM Area Below Threshold";
        public const string PercentAreaWithin = "Percent Area Within Thresholds";
        public const string AreaWithinHours = "Area Meeting Solar Access Hours";
        public const string PercentAreaWithinHours = "Percent Area Meeting Solar Access Hours";
        public const string ScheduleName = "Lighting Analysis Schedule";
        public const string SolarAccessScheduleName = "Solar Access Schedule";
        internal const string Title = "Lighting Analysis";
        internal const string ParameterGroup = "Lighting Analysis";
    }

    /// <summary>The analysis log: kept in memory, written to a file named after the model on request.</summary>
    public static class RDALogger
    {
        private static readonly List<string> lines = new List<string>();
        private static string fileName = "LightingAnalysis";

        public static string Folder = Path.Combine(Path.GetTempPath(), "LightingAnalysisLogs");

        public static void LogMessage(string message)
        {
            lock (lines) lines.Add(DateTime.Now.ToString("s") + " " + message);
        }

        public static void Clear()
        {
            lock (lines) lines.Clear();
        }

        public static void SetLogFileName(string name) { fileName = name; }

        public static void SaveLogFile()
        {
            Directory.CreateDirectory(Folder);
            lock (lines) File.WriteAllLines(Path.Combine(Folder, fileName + ".log"), lines);
        }
    }

    public static class ModelDataUtil
    {
        private static readonly AddInId LibraryId = new AddInId(new Guid("0D4E3F5A-7B1C-4A6E-8F2D-5C9B1A7E4004"));
        private static readonly Guid RoomUpdater = new Guid("3E9C7A21-4B5D-4C8E-9A1F-2D6B8E0C4004");
        private static readonly Guid StatusUpdater = new Guid("8A2F4C6E-1D3B-4E5A-B7C9-0E2F4A6C4004");

        /// <summary>The analysis runs on an open project model; a family or a read-only file is refused with a message.</summary>
        public static bool DoModelCheck(UIApplication app)
        {
            var doc = app.ActiveUIDocument?.Document;
            string problem = doc == null ? "No model is open." : doc.IsFamilyDocument ? "A family cannot be analysed: open a project model."
                : doc.IsReadOnlyFile ? "The model file is read-only." : null;
            if (problem == null) return true;
            new TaskDialog(Resources.Title) { TitleAutoPrefix = false, MainInstruction = problem }.Show();
            return false;
        }

        /// <summary>Rooms added or deleted make stored room results out of date.</summary>
        public static void AddRoomTriggersToUpdater(Document doc) =>
            Register(new UpdaterId(LibraryId, RoomUpdater), doc, BuiltInCategory.OST_Rooms,
                ChangeType.ConcatenateChangeTypes(Element.GetChangeTypeElementAddition(), Element.GetChangeTypeElementDeletion()));

        /// <summary>Any change to floors makes the analysis results out of date.</summary>
        public static void RegisterDaylightingAnalysisStatusUpdater(Document doc, AddInId addInId) =>
            Register(new UpdaterId(addInId ?? LibraryId, StatusUpdater), doc, BuiltInCategory.OST_Floors, Element.GetChangeTypeAny());

        private static void Register(UpdaterId id, Document doc, BuiltInCategory category, ChangeType change)
        {
            if (UpdaterRegistry.IsUpdaterRegistered(id)) return;
            UpdaterRegistry.RegisterUpdater(new ResultsOutOfDate(id), doc, true);
            UpdaterRegistry.AddTrigger(id, doc, new ElementCategoryFilter(category), change);
        }

        private class ResultsOutOfDate : IUpdater
        {
            private readonly UpdaterId id;
            public ResultsOutOfDate(UpdaterId id) { this.id = id; }

            public void Execute(UpdaterData data)
            {
                var doc = data.GetDocument();
                var status = (AnalysisResultsStatus)ExtensibleStorageUtil.GetDaylightingAnalysisStatus(doc);
                if (status == AnalysisResultsStatus.complete || status == AnalysisResultsStatus.completeAndReady)
                    ExtensibleStorageUtil.SetResultsInvalid(doc, 1);
            }

            public string GetAdditionalInformation() => "Marks lighting analysis results out of date.";
            public ChangePriority GetChangePriority() => ChangePriority.FloorsRoofsStructuralWalls;
            public UpdaterId GetUpdaterId() => id;
            public string GetUpdaterName() => "Lighting analysis results";
        }
    }

    /// <summary>Adds the analysis's shared parameters to the rooms and gives them starting values.</summary>
    public class ParameterUtil
    {
        private static readonly string[] Leed = { Resources.AMAreaAbove, Resources.AMAreaWithin, Resources.AMAreaBelow, Resources.PMAreaAbove, Resources.PMAreaWithin, Resources.PMAreaBelow, Resources.PercentAreaWithin };
        private static readonly string[] Aggregate = { Resources.AreaWithinHours, Resources.PercentAreaWithinHours };

        private readonly UIApplication app;
        private readonly Document doc;

        public ParameterUtil(UIApplication app, Document doc)
        {
            this.app = app;
            this.doc = doc;
        }

        public bool SetupSharedParametersForLeed() => Setup(Leed);
        public bool SetupSharedParametersForAggregateResults() => Setup(Aggregate);

        private bool Setup(string[] names)
        {
            var application = app.Application;
            if (string.IsNullOrEmpty(application.SharedParametersFilename))
                application.SharedParametersFilename = Path.Combine(Path.GetTempPath(), "LightingAnalysisSharedParameters.txt");
            if (!File.Exists(application.SharedParametersFilename)) File.WriteAllText(application.SharedParametersFilename, "");
            var file = application.OpenSharedParameterFile();
            if (file == null) return false;
            var group = file.Groups[Resources.ParameterGroup] ?? file.Groups.Create(Resources.ParameterGroup);
            var rooms = application.Create.NewCategorySet();
            rooms.Insert(Category.GetCategory(doc, BuiltInCategory.OST_Rooms));
            InTransaction("Add lighting analysis parameters", () =>
            {
                foreach (var name in names)
                {
                    var definition = group.Definitions[name] ??
                        group.Definitions.Create(new ExternalDefinitionCreationOptions(name, name.StartsWith("Percent") ? ParameterType.Number : ParameterType.Area));
                    doc.ParameterBindings.Insert(definition, application.Create.NewInstanceBinding(rooms));
                }
            });
            return true;
        }

        /// <summary>Gives each room's empty analysis parameters the value 0.</summary>
        public void SetLARRoomDefaultValues(bool leed, bool aggregate)
        {
            var names = (leed ? Leed : new string[0]).Concat(aggregate ? Aggregate : new string[0]).ToList();
            InTransaction("Set lighting analysis room values", () =>
            {
                foreach (var room in new FilteredElementCollector(doc).WherePasses(new RoomFilter()).ToElements())
                    foreach (var name in names)
                    {
                        var p = room.LookupParameter(name);
                        if (p != null && !p.HasValue) p.Set(0.0);
                    }
            });
        }

        private void InTransaction(string name, Action action) => Transactions.Run(doc, name, action);
    }

    internal static class Transactions
    {
        /// <summary>Runs inside the caller's open transaction, or in a transaction of its own.</summary>
        internal static void Run(Document doc, string name, Action action)
        {
            if (doc.IsModifiable)
            {
                action();
                return;
            }
            using (var t = new Transaction(doc, name))
            {
                t.Start();
                action();
                t.Commit();
            }
        }

        internal static ViewSchedule GetOrCreateSchedule(Document doc, string name, IEnumerable<string> fields)
        {
            var schedule = new FilteredElementCollector(doc).OfClass(typeof(ViewSchedule)).Cast<ViewSchedule>().FirstOrDefault(s => s.Name == name);
            if (schedule != null) return schedule;
            Run(doc, "Create " + name, () =>
            {
                schedule = ViewSchedule.CreateSchedule(doc, new ElementId(BuiltInCategory.OST_Rooms));
                schedule.Name = name;
                var available = schedule.Definition.GetSchedulableFields();
                foreach (var field in new[] { "Name", "Area" }.Concat(fields))
                {
                    var f = available.FirstOrDefault(a => a.GetName(doc) == field);
                    if (f != null) schedule.Definition.AddField(f);
                }
            });
            return schedule;
        }
    }

    public class DaylightingScheduleUtil
    {
        private readonly Document doc;
        public DaylightingScheduleUtil(Document doc) { this.doc = doc; }

        public ViewSchedule GetOrCreateDaylightingRoomSchedule() => Transactions.GetOrCreateSchedule(doc, Resources.ScheduleName,
            new[] { Resources.AMAreaWithin, Resources.PMAreaWithin, Resources.PercentAreaWithin });
    }

    public class SolarAccessScheduleUtil
    {
        private readonly Document doc;
        private readonly int minimumHours;

        public SolarAccessScheduleUtil(Document doc, int minimumHours)
        {
            this.doc = doc;
            this.minimumHours = minimumHours;
        }

        public ViewSchedule GetOrCreateSchedule() => Transactions.GetOrCreateSchedule(doc, Resources.SolarAccessScheduleName + " (" + minimumHours + " h)",
            new[] { Resources.AreaWithinHours, Resources.PercentAreaWithinHours });
    }

    /// <summary>The model has no phases, so a view's phase filter never needs changing.</summary>
    public static class ViewUtil
    {
        public static void SetPhaseFilter(Document doc, View3D view) { }
        public static bool DoesPhaseFilterSettingNeedToBeChanged(Document doc, View3D view) => false;
    }

    public class ResultsDataUtil
    {
        /// <summary>Foot-candles per lux.</summary>
        public static double LuxConversion = 0.09290304;

        private readonly Document doc;
        public ResultsDataUtil(Document doc) { this.doc = doc; }

        public IList<Floor> GetFloorsAtLevel(Level level) =>
            new FilteredElementCollector(doc).OfClass(typeof(Floor)).Cast<Floor>().Where(f => f.LevelId == level.Id).ToList();
    }
}
