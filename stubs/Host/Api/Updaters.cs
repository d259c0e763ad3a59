// Stand-in for the host API: dynamic model updaters, run inside the committing transaction.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class AddInId
    {
        public AddInId(Guid guid) { GUID = guid; }
        public Guid GUID { get; }
        public override bool Equals(object obj) => obj is AddInId a && a.GUID == GUID;
        public override int GetHashCode() => GUID.GetHashCode();
    }

    public class UpdaterId
    {
        public UpdaterId(AddInId addInId, Guid updaterGuid)
        {
            AddInId = addInId;
            Guid = updaterGuid;
        }

        internal AddInId AddInId { get; }
        internal Guid Guid { get; }
        public override bool Equals(object obj) => obj is UpdaterId u && u.Guid == Guid;
        public override int GetHashCode() => Guid.GetHashCode();
    }

    /// <summary>
    /// Revit's ChangePriority has many more values, but this stub has only this one.
    /// UpdaterRegistry.Run never reads an updater's priority.
    /// </summary>
    public enum ChangePriority { FloorsRoofsStructuralWalls }

    /// <summary>Which kinds of change trigger an updater: additions, deletions, geometry or any change.</summary>
    public class ChangeType
    {
        [Flags] internal enum Kinds { Addition = 1, Deletion = 2, Geometry = 4, Any = 8 }

        internal ChangeType(Kinds kinds) { Value = kinds; }
        internal Kinds Value { get; }

        public static ChangeType ConcatenateChangeTypes(ChangeType a, ChangeType b) => new ChangeType(a.Value | b.Value);
    }

    public partial class Element
    {
        public static ChangeType GetChangeTypeAny() => new ChangeType(ChangeType.Kinds.Any);
        public static ChangeType GetChangeTypeElementAddition() => new ChangeType(ChangeType.Kinds.Addition);
        public static ChangeType GetChangeTypeElementDeletion() => new ChangeType(ChangeType.Kinds.Deletion);
        public static ChangeType GetChangeTypeGeometry() => new ChangeType(ChangeType.Kinds.Geometry);
    }

    public interface IUpdater
    {
        void Execute(UpdaterData data);
        string GetAdditionalInformation();
        ChangePriority GetChangePriority();
        UpdaterId GetUpdaterId();
        string GetUpdaterName();
    }

    public class UpdaterData
    {
        private readonly DocumentChanges changes;
        private readonly ICollection<ElementId> added, modified, deleted;

        internal UpdaterData(DocumentChanges changes, ICollection<ElementId> added, ICollection<ElementId> modified, ICollection<ElementId> deleted)
        {
            this.changes = changes;
            this.added = added;
            this.modified = modified;
            this.deleted = deleted;
        }

        public Document GetDocument() => changes.Document;
        public ICollection<ElementId> GetAddedElementIds() => added.ToList();
        public ICollection<ElementId> GetModifiedElementIds() => modified.ToList();
        public ICollection<ElementId> GetDeletedElementIds() => deleted.ToList();
    }

    public static class UpdaterRegistry
    {
        private class Registration
        {
            public IUpdater Updater;
            public readonly List<Tuple<ElementFilter, ChangeType>> Triggers = new List<Tuple<ElementFilter, ChangeType>>();
        }

        private static readonly Dictionary<UpdaterId, Registration> updaters = new Dictionary<UpdaterId, Registration>();

        /// <summary>
        /// isOptional is ignored here. In Revit it decides whether opening a document without this
        /// updater raises a warning.
        /// </summary>
        public static void RegisterUpdater(IUpdater updater, bool isOptional)
        {
            var id = updater.GetUpdaterId();
            if (updaters.ContainsKey(id)) throw new Exceptions.ArgumentException("The updater is already registered.");
            updaters[id] = new Registration { Updater = updater };
        }

        /// <summary>
        /// The document is ignored, so the updater is registered for every document. Revit
        /// registers it for the given document only.
        /// </summary>
        public static void RegisterUpdater(IUpdater updater, Document document, bool isOptional) => RegisterUpdater(updater, isOptional);


        public static bool IsUpdaterRegistered(UpdaterId id) => updaters.ContainsKey(id);

        public static void AddTrigger(UpdaterId id, ElementFilter filter, ChangeType change)
        {
            Registration r;
            if (!updaters.TryGetValue(id, out r)) throw new Exceptions.ArgumentException("The updater is not registered.");
            r.Triggers.Add(Tuple.Create(filter, change));
        }

        /// <summary>
        /// The document is ignored here, so the trigger matches changes in any document. In Revit
        /// it matches only changes in the given one.
        /// </summary>
        public static void AddTrigger(UpdaterId id, Document document, ElementFilter filter, ChangeType change) => AddTrigger(id, filter, change);

        public static void RemoveAllTriggers(UpdaterId id)
        {
            Registration r;
            if (updaters.TryGetValue(id, out r)) r.Triggers.Clear();
        }

        public static void UnregisterUpdater(UpdaterId id) => updaters.Remove(id);

        /// <summary>Runs each updater whose triggers match the transaction's changes.</summary>
        internal static void Run(DocumentChanges changes, Func<ElementId, Element> deletedElement)
        {
            foreach (var r in updaters.Values.ToList())
            {
                var added = new List<ElementId>();
                var modified = new List<ElementId>();
                var deleted = new List<ElementId>();
                foreach (var t in r.Triggers)
                {
                    var k = t.Item2.Value;
                    Func<ElementId, bool> passes = id => { var e = changes.Document.GetElement(id) ?? deletedElement(id); return e != null && t.Item1.Passes(e); };
                    if ((k & (ChangeType.Kinds.Addition | ChangeType.Kinds.Any)) != 0) added.AddRange(changes.Added.Where(passes));
                    if ((k & (ChangeType.Kinds.Geometry | ChangeType.Kinds.Any)) != 0) modified.AddRange(changes.Modified.Where(passes));
                    if ((k & (ChangeType.Kinds.Deletion | ChangeType.Kinds.Any)) != 0) deleted.AddRange(changes.Deleted.Where(passes));
                }
                if (added.Count + modified.Count + deleted.Count > 0)
                    r.Updater.Execute(new UpdaterData(changes, added.Distinct().ToList(), modified.Distinct().ToList(), deleted.Distinct().ToList()));
            }
        }
    }
}
