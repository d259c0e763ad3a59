// Stand-in for the host API: elements of the model, their ids, categories and parameters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public class ElementId : IComparable<ElementId>
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);

        public ElementId(int id) { IntegerValue = id; }
        public ElementId(BuiltInCategory category) : this((int)category) { }

        public int IntegerValue { get; }

        public int CompareTo(ElementId other) => IntegerValue.CompareTo(other.IntegerValue);
        public override bool Equals(object obj) => obj is ElementId other && other.IntegerValue == IntegerValue;
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString();

        public static bool operator ==(ElementId a, ElementId b) => ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    public class ElementSet : IEnumerable
    {
        private readonly List<Element> items = new List<Element>();
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public partial class Element
    {
        internal readonly List<Parameter> parameters = new List<Parameter>();
        internal readonly Dictionary<Guid, Entity> entities = new Dictionary<Guid, Entity>();
        private string name;

        public ElementId Id { get; internal set; }
        public Document Document { get; internal set; }
        public Category Category { get; internal set; }
        internal ElementId OwnerId { get; set; }
        public ElementId LevelId { get; internal set; } = ElementId.InvalidElementId;
        public ElementId OwnerViewId { get; internal set; } = ElementId.InvalidElementId;

        public virtual string Name
        {
            get { return name; }
            // Unlike Revit, this setter needs no open transaction. Revit throws when an element is
            // modified outside a transaction.
            set
            {
                var old = name;
                name = value;
                Document?.Record(() => name = old);
                if (Document != null) Document.Touch(this);
            }
        }

        public ParameterSet Parameters => new ParameterSet(parameters);

        public Parameter LookupParameter(string parameterName) => parameters.FirstOrDefault(p => p.Definition.Name == parameterName);

        public Parameter get_Parameter(BuiltInParameter parameterId) => parameters.FirstOrDefault(p => p.BuiltIn == parameterId);

        internal Parameter AddParameter(string parameterName, StorageType type, BuiltInParameter builtIn = BuiltInParameter.INVALID)
        {
            var p = LookupParameter(parameterName);
            if (p == null)
            {
                p = new Parameter(this, new InternalDefinition(parameterName, type), builtIn);
                parameters.Add(p);
            }
            return p;
        }

        public Entity GetEntity(Schema schema)
        {
            if (schema == null) throw new Exceptions.ArgumentNullException("schema");
            Entity e;
            return entities.TryGetValue(schema.GUID, out e) ? new Entity(e) : new Entity();
        }

        public void SetEntity(Entity entity)
        {
            if (entity == null || !entity.IsValid()) throw new Exceptions.ArgumentException("The entity is not valid.");
            Document.RequireTransaction();
            var guid = entity.Schema.GUID;
            Entity old;
            bool had = entities.TryGetValue(guid, out old);
            entities[guid] = new Entity(entity);
            Document.Record(() => { if (had) entities[guid] = old; else entities.Remove(guid); });
            Document.Touch(this);
        }

        public override string ToString() => GetType().FullName;
    }

    public class ProjectInfo : Element { }

    public class Level : Element
    {
        public double Elevation { get; internal set; }
    }

    public class Category
    {
        internal Category(BuiltInCategory id, string name)
        {
            Id = new ElementId((int)id);
            Name = name;
        }

        public ElementId Id { get; }
        public string Name { get; }

        /// <summary>
        /// The document argument is ignored, and one Category object per id is shared by every
        /// document. Revit looks the category up in the given document.
        /// </summary>
        public static Category GetCategory(Document document, BuiltInCategory id) => Categories.Get(id);
    }

    public class Categories : IEnumerable
    {
        private static readonly Dictionary<BuiltInCategory, Category> all = new Dictionary<BuiltInCategory, Category>();

        internal static Category Get(BuiltInCategory id)
        {
            lock (all)
            {
                Category c;
                if (!all.TryGetValue(id, out c))
                {
                    c = new Category(id, CategoryName(id));
                    all[id] = c;
                }
                return c;
            }
        }

        private static string CategoryName(BuiltInCategory id)
        {
            var text = id.ToString();
            // The name is the enum name without its OST_ prefix. So OST_ProjectInformation gives
            // ProjectInformation, not the spaced display name that Revit shows.
            return text.StartsWith("OST_") ? text.Substring(4) : text;
        }

        public Category get_Item(BuiltInCategory id) => Get(id);
        [System.Runtime.CompilerServices.IndexerName("ItemOf")]
        public Category this[BuiltInCategory id] => Get(id);
        /// <summary>
        /// Only the categories already fetched through Get are enumerated. Revit's Categories
        /// enumerates every category of the document.
        /// </summary>
        public IEnumerator GetEnumerator() => all.Values.ToList().GetEnumerator();
    }

    public class Settings
    {
        public Categories Categories { get; } = new Categories();
    }

    public partial class Document
    {
        private readonly Settings settings = new Settings();
        public Settings Settings => settings;
    }

    public enum StorageType { None, Integer, Double, String, ElementId }

    public partial class Definition
    {
        protected Definition(string name) { Name = name; }
        public string Name { get; }
    }

    public class InternalDefinition : Definition
    {
        internal InternalDefinition(string name, StorageType type) : base(name) { StorageType = type; }
        internal StorageType StorageType { get; }
    }

    public partial class Parameter
    {
        private object value;

        internal Parameter(Element element, Definition definition, BuiltInParameter builtIn)
        {
            Element = element;
            Definition = definition;
            BuiltIn = builtIn;
        }

        public Element Element { get; }
        public Definition Definition { get; }
        internal BuiltInParameter BuiltIn { get; }
        public StorageType StorageType => (Definition as InternalDefinition)?.StorageType ?? StorageType.String;
        public bool IsReadOnly { get; internal set; }
        public bool HasValue => value != null;

        public string AsString() => StorageType == StorageType.String ? (string)value : null;
        public double AsDouble() => value is double d ? d : 0.0;
        public int AsInteger() => value is int i ? i : 0;
        public ElementId AsElementId() => value as ElementId ?? ElementId.InvalidElementId;

        public bool Set(string text) => Assign(StorageType.String, text);
        public bool Set(double number) => Assign(StorageType.Double, number);
        public bool Set(ElementId id) => Assign(StorageType.ElementId, id);

        internal object Value { get { return value; } set { this.value = value; } }

        private bool Assign(StorageType type, object newValue)
        {
            if (IsReadOnly) throw new Exceptions.InvalidOperationException("The parameter is read-only.");
            if (type != StorageType) throw new Exceptions.InvalidOperationException("The parameter holds another type of value.");
            var doc = Element.Document;
            doc?.RequireTransaction();
            var old = value;
            value = newValue;
            doc?.Record(() => value = old);
            if (doc != null) doc.Touch(Element);
            return true;
        }
    }

    public class ParameterSet : IEnumerable
    {
        private readonly List<Parameter> items;
        internal ParameterSet(List<Parameter> items) { this.items = items.ToList(); }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public enum BuiltInParameter
    {
        INVALID = -1,
        HOST_AREA_COMPUTED = -1012805,
        ROOM_AREA = -1006902,
        LEVEL_ELEV = -1007100,
        VIEW_VISUAL_STYLE = -1005000,
    }

    public enum BuiltInCategory
    {
        OST_Mass = -2003400,
        OST_Floors = -2000032,
        OST_Roofs = -2000035,
        OST_Rooms = -2000160,
        OST_Levels = -2000240,
        OST_Views = -2000279,
        OST_ProjectInformation = -2003101,
        OST_Sun = -2001105,
        OST_Furniture = -2000080,
        OST_FurnitureSystems = -2001100,
        OST_Entourage = -2001370,
        OST_Planting = -2001360,
        OST_RasterImages = -2000560,
        OST_AnalysisDisplayStyle = -2000285,
        OST_Site = -2001260,
    }
}
