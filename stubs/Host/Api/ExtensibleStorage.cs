// Stand-in for the host API: extensible storage. Schemas live in a process-wide registry; entities hold
// typed field values on elements and are written to the model file on save.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public enum AccessLevel { Public, Vendor, Application }

    public class Schema
    {
        private static readonly Dictionary<Guid, Schema> registry = new Dictionary<Guid, Schema>();
        private readonly List<Field> fields;

        internal Schema(Guid guid, string name, IEnumerable<Field> fieldList)
        {
            GUID = guid;
            SchemaName = name;
            fields = fieldList.ToList();
            foreach (var f in fields) f.Schema = this;
        }

        public Guid GUID { get; }
        public string SchemaName { get; }
        public AccessLevel ReadAccessLevel { get; internal set; }
        public AccessLevel WriteAccessLevel { get; internal set; }

        public static Schema Lookup(Guid guid)
        {
            lock (registry)
            {
                Schema s;
                return registry.TryGetValue(guid, out s) ? s : null;
            }
        }

        internal static Schema Register(Schema schema)
        {
            lock (registry)
            {
                Schema known;
                if (registry.TryGetValue(schema.GUID, out known)) return known;
                registry[schema.GUID] = schema;
                return schema;
            }
        }

        public Field GetField(string name) => fields.FirstOrDefault(f => f.FieldName == name);
        public IList<Field> ListFields() => fields.ToList();
    }

    public enum ContainerType { Simple, Array, Map }

    public class Field
    {
        internal Field(string name, Type valueType, ContainerType container, Type keyType)
        {
            FieldName = name;
            ValueType = valueType;
            ContainerType = container;
            KeyType = keyType;
        }

        public string FieldName { get; }
        public Type ValueType { get; }
        public Type KeyType { get; }
        public ContainerType ContainerType { get; }
        public Schema Schema { get; internal set; }
        public string Documentation { get; internal set; }
    }

    public class FieldBuilder
    {
        internal FieldBuilder(Field field) { Field = field; }
        internal Field Field { get; }
        public FieldBuilder SetDocumentation(string text) { Field.Documentation = text; return this; }
    }

    public class SchemaBuilder
    {
        private readonly Guid guid;
        private readonly List<FieldBuilder> fields = new List<FieldBuilder>();
        private string name;
        private AccessLevel read, write;

        public SchemaBuilder(Guid guid) { this.guid = guid; }

        public SchemaBuilder SetSchemaName(string schemaName) { name = schemaName; return this; }
        public SchemaBuilder SetReadAccessLevel(AccessLevel level) { read = level; return this; }
        public SchemaBuilder SetWriteAccessLevel(AccessLevel level) { write = level; return this; }

        public FieldBuilder AddSimpleField(string fieldName, Type type) => Add(new Field(fieldName, type, ContainerType.Simple, null));
        public FieldBuilder AddArrayField(string fieldName, Type type) => Add(new Field(fieldName, type, ContainerType.Array, null));
        public FieldBuilder AddMapField(string fieldName, Type keyType, Type valueType) => Add(new Field(fieldName, valueType, ContainerType.Map, keyType));

        private FieldBuilder Add(Field field)
        {
            if (fields.Any(f => f.Field.FieldName == field.FieldName))
                throw new Exceptions.ArgumentException("A field of that name is already in the schema.");
            var b = new FieldBuilder(field);
            fields.Add(b);
            return b;
        }

        /// <summary>Makes the schema; a schema of the same GUID made before is returned as it is.</summary>
        public Schema Finish()
        {
            if (string.IsNullOrEmpty(name)) throw new Exceptions.InvalidOperationException("The schema has no name.");
            return Schema.Register(new Schema(guid, name, fields.Select(f => f.Field))
            {
                ReadAccessLevel = read,
                WriteAccessLevel = write,
            });
        }
    }

    public class Entity
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Entity() { }

        public Entity(Schema schema)
        {
            if (schema == null) throw new Exceptions.ArgumentNullException("schema");
            Schema = schema;
        }

        internal Entity(Entity other)
        {
            Schema = other.Schema;
            foreach (var kv in other.values) values[kv.Key] = kv.Value;
        }

        public Schema Schema { get; }
        public bool IsValid() => Schema != null;

        public T Get<T>(string fieldName) => Get<T>(FieldOf(fieldName));

        /// <summary>
        /// This stub never checks T against the field's ValueType and takes no unit argument. The
        /// host API throws when the type does not match, and its overloads without a unit reject
        /// fields of floating-point type.
        /// </summary>
        public T Get<T>(Field field)
        {
            Check(field);
            object v;
            if (values.TryGetValue(field.FieldName, out v)) return (T)v;
            if (field.ContainerType == ContainerType.Simple && field.ValueType == typeof(string)) return (T)(object)"";
            if (field.ContainerType == ContainerType.Simple) return (T)Activator.CreateInstance(field.ValueType);
            return (T)Activator.CreateInstance(typeof(T).IsInterface ? ContainerOf(field) : typeof(T));
        }

        public void Set<T>(string fieldName, T value) => Set(FieldOf(fieldName), value);

        /// <summary>
        /// This stub stores any non-null value of any T and asks for no unit. The host API throws
        /// when T does not match the field's ValueType, and it needs a unit to set fields of
        /// floating-point type.
        /// </summary>
        public void Set<T>(Field field, T value)
        {
            Check(field);
            if (value == null) throw new Exceptions.ArgumentNullException("value");
            values[field.FieldName] = value;
        }

        private Field FieldOf(string fieldName)
        {
            if (!IsValid()) throw new Exceptions.ArgumentException("The entity is not valid.");
            var f = Schema.GetField(fieldName);
            if (f == null) throw new Exceptions.ArgumentException("The schema has no field " + fieldName + ".");
            return f;
        }

        private void Check(Field field)
        {
            if (field == null) throw new Exceptions.ArgumentNullException("field");
            if (!IsValid()) throw new Exceptions.ArgumentException("The entity is not valid.");
            if (field.Schema != Schema) throw new Exceptions.ArgumentException("The field belongs to another schema.");
        }

        internal static Type ContainerOf(Field field) => field.ContainerType == ContainerType.Array
            ? typeof(List<>).MakeGenericType(field.ValueType)
            : typeof(Dictionary<,>).MakeGenericType(field.KeyType, field.ValueType);
    }
}
