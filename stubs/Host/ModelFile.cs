// The host stand-in's model file: plain XML with the title, the site, levels, views with their sun
// settings, and elements as axis-aligned boxes (feet), with their parameters and extensible storage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Host
{
    public static class ModelFile
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>Element tags of the file: how each is made and its category.</summary>
        public static readonly Dictionary<string, Tuple<Func<Element>, BuiltInCategory>> Kinds = new Dictionary<string, Tuple<Func<Element>, BuiltInCategory>>
        {
            { "ProjectInfo", Tuple.Create<Func<Element>, BuiltInCategory>(() => new ProjectInfo(), BuiltInCategory.OST_ProjectInformation) },
            { "Site", Tuple.Create<Func<Element>, BuiltInCategory>(() => new SiteLocation(), BuiltInCategory.OST_Site) },
            { "Level", Tuple.Create<Func<Element>, BuiltInCategory>(() => new Level(), BuiltInCategory.OST_Levels) },
            { "View3D", Tuple.Create<Func<Element>, BuiltInCategory>(() => new View3D { ViewType = ViewType.ThreeD }, BuiltInCategory.OST_Views) },
            { "ViewPlan", Tuple.Create<Func<Element>, BuiltInCategory>(() => new ViewPlan { ViewType = ViewType.FloorPlan }, BuiltInCategory.OST_Views) },
            { "Sun", Tuple.Create<Func<Element>, BuiltInCategory>(() => new SunAndShadowSettings(), BuiltInCategory.OST_Sun) },
            { "Mass", Tuple.Create<Func<Element>, BuiltInCategory>(() => new FamilyInstance(), BuiltInCategory.OST_Mass) },
            { "Floor", Tuple.Create<Func<Element>, BuiltInCategory>(() => new Floor(), BuiltInCategory.OST_Floors) },
            { "Roof", Tuple.Create<Func<Element>, BuiltInCategory>(() => new FootPrintRoof(), BuiltInCategory.OST_Roofs) },
            { "Room", Tuple.Create<Func<Element>, BuiltInCategory>(() => new Room(), BuiltInCategory.OST_Rooms) },
            { "ViewFamilyType", Tuple.Create<Func<Element>, BuiltInCategory>(() => new ViewFamilyType(), BuiltInCategory.OST_Views) },
            { "ViewSchedule", Tuple.Create<Func<Element>, BuiltInCategory>(() => new ViewSchedule { ViewType = ViewType.Schedule }, BuiltInCategory.OST_Views) },
            { "AnalysisDisplayStyle", Tuple.Create<Func<Element>, BuiltInCategory>(() => new Autodesk.Revit.DB.Analysis.AnalysisDisplayStyle(), BuiltInCategory.OST_AnalysisDisplayStyle) },
            { "Image", Tuple.Create<Func<Element>, BuiltInCategory>(() => new ImageType(), BuiltInCategory.OST_RasterImages) },
        };

        /// <summary>The file's tag of each element class.</summary>
        private static readonly Dictionary<Type, string> Tags = Kinds.ToDictionary(k => k.Value.Item1().GetType(), k => k.Key);

        public static Document Load(Autodesk.Revit.ApplicationServices.Application app, string path)
        {
            var root = XDocument.Load(path).Root;
            var doc = new Document(app)
            {
                PathName = path,
                Title = (string)root.Attribute("title") ?? System.IO.Path.GetFileNameWithoutExtension(path),
                IsReadOnlyFile = (new System.IO.FileInfo(path).Attributes & System.IO.FileAttributes.ReadOnly) != 0,
            };
            foreach (var s in root.Elements("Schema")) LoadSchema(s);
            foreach (var x in root.Elements()) if (x.Name != "Schema") LoadElement(doc, x, null);
            doc.nextId = Math.Max(doc.nextId, (int?)root.Attribute("nextId") ?? 0);
            if (doc.ProjectInformation == null) doc.Add(Kinds["ProjectInfo"].Item1()).Category = Categories.Get(BuiltInCategory.OST_ProjectInformation);
            return doc;
        }

        private static void LoadElement(Document doc, XElement x, Element owner)
        {
            Tuple<Func<Element>, BuiltInCategory> kind;
            if (!Kinds.TryGetValue(x.Name.LocalName, out kind)) return;
            var e = kind.Item1();
            var id = (int?)x.Attribute("id");
            if (id.HasValue) e.Id = new ElementId(id.Value);
            e.Category = Categories.Get(kind.Item2);
            doc.Add(e);
            e.Name = (string)x.Attribute("name") ?? x.Name.LocalName;
            var level = (int?)x.Attribute("level");
            if (level.HasValue) e.LevelId = new ElementId(level.Value);
            if (x.Attribute("min") != null)
                e.Box = new BoundingBoxXYZ { Min = ParseXyz((string)x.Attribute("min")), Max = ParseXyz((string)x.Attribute("max")) };
            if (owner is View) { e.OwnerViewId = owner.Id; e.OwnerId = owner.Id; }
            switch (e)
            {
                case SiteLocation site:
                    site.PlaceName = (string)x.Attribute("place");
                    site.Latitude = Deg(x, "latitude");
                    site.Longitude = Deg(x, "longitude");
                    site.TimeZone = Num(x, "timeZone");
                    site.WeatherStationName = (string)x.Attribute("weatherStation");
                    break;
                case Level l:
                    l.Elevation = Num(x, "elevation");
                    e.AddParameter("Elevation", StorageType.Double, BuiltInParameter.LEVEL_ELEV).Value = l.Elevation;
                    break;
                case View v:
                    v.IsTemplate = (bool?)x.Attribute("template") ?? false;
                    v.displayStyle = (DisplayStyle)Enum.Parse(typeof(DisplayStyle), (string)x.Attribute("displayStyle") ?? "Shading");
                    v.SyncVisualStyle();
                    break;
                case SunAndShadowSettings sun:
                    sun.Load((SunAndShadowType)Enum.Parse(typeof(SunAndShadowType), (string)x.Attribute("type") ?? "StillImage"),
                        DateTime.Parse((string)x.Attribute("start"), Inv), DateTime.Parse((string)x.Attribute("end"), Inv),
                        (bool?)x.Attribute("sunriseToSunset") ?? false);
                    break;
                case HostObject h:
                    // The area here is only the box's plan extent. For example, a box from (0,0,0)
                    // to (10,20,1) gives 10 × 20 = 200 square feet. Revit computes a floor's or
                    // roof's area from its actual geometry.
                    e.AddParameter("Area", StorageType.Double, BuiltInParameter.HOST_AREA_COMPUTED).Value = (e.Box.Max.X - e.Box.Min.X) * (e.Box.Max.Y - e.Box.Min.Y);
                    break;
                case Room r:
                    e.AddParameter("Area", StorageType.Double, BuiltInParameter.ROOM_AREA).Value = r.Area;
                    break;
            }
            foreach (var p in x.Elements("Parameter"))
            {
                var type = (StorageType)Enum.Parse(typeof(StorageType), (string)p.Attribute("type"));
                e.AddParameter((string)p.Attribute("name"), type).Value = FromText(p.Value, ValueTypeOf(type));
            }
            foreach (var en in x.Elements("Entity"))
            {
                var schema = Schema.Lookup(Guid.Parse((string)en.Attribute("schema")));
                if (schema == null) continue;
                var entity = new Entity(schema);
                foreach (var f in en.Elements("Value"))
                {
                    var field = schema.GetField((string)f.Attribute("field"));
                    if (field != null) entity.values[field.FieldName] = ReadValue(field, f);
                }
                e.entities[schema.GUID] = entity;
            }
            foreach (var child in x.Elements()) LoadElement(doc, child, e);
        }

        private static void LoadSchema(XElement s)
        {
            var b = new SchemaBuilder(Guid.Parse((string)s.Attribute("guid")));
            b.SetSchemaName((string)s.Attribute("name"));
            b.SetReadAccessLevel((AccessLevel)Enum.Parse(typeof(AccessLevel), (string)s.Attribute("read") ?? "Public"));
            b.SetWriteAccessLevel((AccessLevel)Enum.Parse(typeof(AccessLevel), (string)s.Attribute("write") ?? "Public"));
            foreach (var f in s.Elements("Field"))
            {
                var type = Type.GetType((string)f.Attribute("type"), true);
                var name = (string)f.Attribute("name");
                switch ((string)f.Attribute("container"))
                {
                    case "Array": b.AddArrayField(name, type); break;
                    case "Map": b.AddMapField(name, Type.GetType((string)f.Attribute("key"), true), type); break;
                    default: b.AddSimpleField(name, type); break;
                }
            }
            b.Finish();
        }

        public static void Save(Document doc, string path)
        {
            var root = new XElement("Model", new XAttribute("title", doc.Title), new XAttribute("nextId", doc.nextId));
            var used = doc.AllElements.SelectMany(e => e.entities.Values).Select(en => en.Schema).Distinct();
            foreach (var schema in used)
                root.Add(new XElement("Schema", new XAttribute("guid", schema.GUID), new XAttribute("name", schema.SchemaName),
                    new XAttribute("read", schema.ReadAccessLevel), new XAttribute("write", schema.WriteAccessLevel),
                    schema.ListFields().Select(f => new XElement("Field", new XAttribute("name", f.FieldName),
                        new XAttribute("type", f.ValueType.AssemblyQualifiedName), new XAttribute("container", f.ContainerType),
                        f.KeyType == null ? null : new XAttribute("key", f.KeyType.AssemblyQualifiedName)))));
            foreach (var e in doc.AllElements.Where(e => e.OwnerId == null).OrderBy(e => e.Id.IntegerValue))
                root.Add(SaveElement(doc, e));
            root.Save(path);
        }

        private static XElement SaveElement(Document doc, Element e)
        {
            var tag = Tags[e.GetType()];
            var x = new XElement(tag, new XAttribute("id", e.Id.IntegerValue), new XAttribute("name", e.Name ?? ""));
            if (e.LevelId != ElementId.InvalidElementId) x.Add(new XAttribute("level", e.LevelId.IntegerValue));
            if (e.Box != null) x.Add(new XAttribute("min", Xyz(e.Box.Min)), new XAttribute("max", Xyz(e.Box.Max)));
            switch (e)
            {
                case SiteLocation site:
                    x.Add(new XAttribute("place", site.PlaceName ?? ""), new XAttribute("latitude", site.Latitude * 180 / Math.PI),
                        new XAttribute("longitude", site.Longitude * 180 / Math.PI), new XAttribute("timeZone", site.TimeZone),
                        new XAttribute("weatherStation", site.WeatherStationName ?? ""));
                    break;
                case Level l: x.Add(new XAttribute("elevation", l.Elevation)); break;
                case View v: x.Add(new XAttribute("template", v.IsTemplate), new XAttribute("displayStyle", v.DisplayStyle)); break;
                case SunAndShadowSettings sun:
                    x.Add(new XAttribute("type", sun.SunAndShadowType), new XAttribute("start", sun.StartDateAndTime.ToString("s")),
                        new XAttribute("end", sun.EndDateAndTime.ToString("s")), new XAttribute("sunriseToSunset", sun.SunriseToSunset));
                    break;
            }
            foreach (var p in e.parameters.Where(p => p.BuiltIn == BuiltInParameter.INVALID && p.HasValue))
                x.Add(new XElement("Parameter", new XAttribute("name", p.Definition.Name), new XAttribute("type", p.StorageType), ToText(p.Value)));
            foreach (var en in e.entities.Values)
                x.Add(new XElement("Entity", new XAttribute("schema", en.Schema.GUID),
                    en.values.Select(kv => WriteValue(en.Schema.GetField(kv.Key), kv.Value))));
            foreach (var child in doc.AllElements.Where(c => c.OwnerId == e.Id).OrderBy(c => c.Id.IntegerValue))
                x.Add(SaveElement(doc, child));
            return x;
        }

        private static XElement WriteValue(Field field, object value)
        {
            var x = new XElement("Value", new XAttribute("field", field.FieldName));
            if (field.ContainerType == ContainerType.Simple) x.Value = ToText(value);
            else if (field.ContainerType == ContainerType.Array)
                foreach (var item in (IEnumerable)value) x.Add(new XElement("Item", ToText(item)));
            else
                foreach (DictionaryEntry kv in (IDictionary)value) x.Add(new XElement("Item", new XAttribute("key", ToText(kv.Key)), ToText(kv.Value)));
            return x;
        }

        private static object ReadValue(Field field, XElement x)
        {
            if (field.ContainerType == ContainerType.Simple) return FromText(x.Value, field.ValueType);
            var container = Activator.CreateInstance(Entity.ContainerOf(field));
            foreach (var item in x.Elements("Item"))
            {
                if (field.ContainerType == ContainerType.Array) ((IList)container).Add(FromText(item.Value, field.ValueType));
                else ((IDictionary)container)[FromText((string)item.Attribute("key"), field.KeyType)] = FromText(item.Value, field.ValueType);
            }
            return container;
        }

        private static Type ValueTypeOf(StorageType type) =>
            type == StorageType.Double ? typeof(double) : type == StorageType.Integer ? typeof(int) : type == StorageType.ElementId ? typeof(ElementId) : typeof(string);

        internal static string ToText(object value)
        {
            switch (value)
            {
                case null: return "";
                case ElementId id: return id.IntegerValue.ToString(Inv);
                case XYZ p: return Xyz(p);
                case IFormattable f: return f.ToString(null, Inv);
                default: return value.ToString();
            }
        }

        internal static object FromText(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type == typeof(Guid)) return Guid.Parse(text);
            if (type == typeof(ElementId)) return new ElementId(int.Parse(text, Inv));
            if (type == typeof(XYZ)) return ParseXyz(text);
            if (type.IsEnum) return Enum.Parse(type, text);
            return Convert.ChangeType(text, type, Inv);
        }

        private static double Num(XElement x, string name) => double.Parse((string)x.Attribute(name) ?? "0", Inv);
        private static double Deg(XElement x, string name) => Num(x, name) * Math.PI / 180;

        private static XYZ ParseXyz(string text)
        {
            var n = text.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => double.Parse(s, Inv)).ToArray();
            return new XYZ(n[0], n[1], n[2]);
        }

        private static string Xyz(XYZ p) => string.Format(Inv, "{0} {1} {2}", p.X, p.Y, p.Z);
    }
}
