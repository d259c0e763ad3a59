// Stand-in for the host API, the document-level parts a lighting analysis add-in calls: transaction
// groups, the model's gbXML id, unit conversion, geometry options, and shared parameters bound to
// categories.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        /// <summary>Undo steps of the transactions committed in the open transaction group.</summary>
        internal List<Action> groupUndo;

        public BindingMap ParameterBindings => new BindingMap(this);
    }

    /// <summary>Groups transactions: RollBack undoes every transaction committed since Start.</summary>
    public class TransactionGroup : IDisposable
    {
        private readonly Document document;
        private TransactionStatus status = TransactionStatus.Uninitialized;

        public TransactionGroup(Document document, string name)
        {
            this.document = document;
            Name = name;
        }

        public string Name { get; }

        public TransactionStatus Start()
        {
            if (document.groupUndo != null || document.openTransaction != null)
                throw new Exceptions.InvalidOperationException("A transaction or group is already open in the document.");
            document.groupUndo = new List<Action>();
            return status = TransactionStatus.Started;
        }

        /// <summary>Keeps what the group's transactions did, as one step.</summary>
        public TransactionStatus Assimilate()
        {
            if (status != TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The group has not been started.");
            document.groupUndo = null;
            return status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            if (status != TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The group has not been started.");
            var steps = document.groupUndo;
            document.groupUndo = null;
            for (int i = steps.Count - 1; i >= 0; i--) steps[i]();
            return status = TransactionStatus.RolledBack;
        }

        public void Dispose()
        {
            if (status == TransactionStatus.Started) RollBack();
        }
    }

    public static class ExportUtils
    {
        private const string IdParameter = "gbXML Document Id";

        /// <summary>
        /// The model's gbXML id: made once and kept in the model's project information, so that it
        /// stays the same across sessions once the model is saved.
        /// </summary>
        public static Guid GetGBXMLDocumentId(Document document)
        {
            var info = document.ProjectInformation;
            var p = info.LookupParameter(IdParameter);
            if (p == null)
            {
                p = info.AddParameter(IdParameter, StorageType.String);
                p.Value = Guid.NewGuid().ToString();
                document.IsModified = true;
            }
            return Guid.Parse(p.AsString());
        }
    }

    public enum DisplayUnitType { DUT_DECIMAL_DEGREES }

    public static class UnitUtils
    {
        /// <summary>Internal angles are radians.</summary>
        public static double ConvertFromInternalUnits(double value, DisplayUnitType unit) => value * 180 / Math.PI;
    }

    public enum ParameterType { Text, Integer, Number, Area, Length }

    public class ExternalDefinitionCreationOptions
    {
        public ExternalDefinitionCreationOptions(string name, ParameterType type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; }
        public ParameterType Type { get; }
    }

    public class ExternalDefinition : Definition
    {
        internal ExternalDefinition(string name, ParameterType type) : base(name) { ParameterType = type; }
        public ParameterType ParameterType { get; }

        internal StorageType StorageType =>
            ParameterType == ParameterType.Text ? StorageType.String : ParameterType == ParameterType.Integer ? StorageType.Integer : StorageType.Double;
    }

    public class Definitions
    {
        private readonly List<Definition> items = new List<Definition>();
        public Definition get_Item(string name) => items.FirstOrDefault(d => d.Name == name);

        public Definition Create(ExternalDefinitionCreationOptions options)
        {
            if (get_Item(options.Name) != null) throw new Exceptions.ArgumentException("A definition of that name is already in the group.");
            var d = new ExternalDefinition(options.Name, options.Type);
            items.Add(d);
            return d;
        }
    }

    public class DefinitionGroup
    {
        internal DefinitionGroup(string name) { Name = name; }
        public string Name { get; }
        public Definitions Definitions { get; } = new Definitions();
    }

    public class DefinitionGroups
    {
        private readonly List<DefinitionGroup> groups = new List<DefinitionGroup>();
        public DefinitionGroup get_Item(string name) => groups.FirstOrDefault(g => g.Name == name);

        public DefinitionGroup Create(string name)
        {
            var g = new DefinitionGroup(name);
            groups.Add(g);
            return g;
        }
    }

    /// <summary>The shared parameter definitions of one file, kept for the session.</summary>
    public class DefinitionFile
    {
        private static readonly Dictionary<string, DefinitionFile> open = new Dictionary<string, DefinitionFile>();

        internal static DefinitionFile Open(string path)
        {
            lock (open)
            {
                DefinitionFile f;
                if (!open.TryGetValue(path, out f)) open[path] = f = new DefinitionFile();
                return f;
            }
        }

        public DefinitionGroups Groups { get; } = new DefinitionGroups();
    }

    public class CategorySet
    {
        internal readonly List<Category> items = new List<Category>();
        public bool Insert(Category category)
        {
            if (items.Contains(category)) return false;
            items.Add(category);
            return true;
        }
    }

    public abstract class Binding
    {
        protected Binding(CategorySet categories) { Categories = categories; }
        public CategorySet Categories { get; }
    }

    public class InstanceBinding : ElementBinding
    {
        public InstanceBinding(CategorySet categories) : base(categories) { }
    }

    public abstract class ElementBinding : Binding
    {
        protected ElementBinding(CategorySet categories) : base(categories) { }
    }

    /// <summary>Binding a definition gives every element of the bound categories that parameter.</summary>
    public class BindingMap
    {
        private readonly Document document;
        internal BindingMap(Document document) { this.document = document; }

        public bool Contains(Definition definition) =>
            document.AllElements.Any(e => e.LookupParameter(definition.Name) != null);

        public bool Insert(Definition definition, Binding binding)
        {
            var external = definition as ExternalDefinition;
            if (external == null) throw new Exceptions.ArgumentException("Only shared parameter definitions can be bound.");
            document.RequireTransaction();
            if (Contains(definition)) return false;
            var ids = binding.Categories.items.Select(c => c.Id).ToList();
            foreach (var e in document.AllElements.Where(x => x.Category != null && ids.Contains(x.Category.Id)).ToList())
            {
                var p = e.AddParameter(definition.Name, external.StorageType);
                document.Record(() => e.parameters.Remove(p));
                document.Touch(e);
            }
            return true;
        }
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public class Application
    {
        public Options NewGeometryOptions() => new Options();
        public CategorySet NewCategorySet() => new CategorySet();
        public InstanceBinding NewInstanceBinding(CategorySet categories) => new InstanceBinding(categories);
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        public Creation.Application Create { get; } = new Creation.Application();

        public string SharedParametersFilename { get; set; } = "";

        /// <summary>The definitions of the shared parameter file named by SharedParametersFilename, or null without one.</summary>
        public DB.DefinitionFile OpenSharedParameterFile() =>
            string.IsNullOrEmpty(SharedParametersFilename) ? null : DB.DefinitionFile.Open(SharedParametersFilename);
    }
}
