// Stand-in for the host API members the insolation add-in calls beyond the core: shared parameters
// and their bindings, view overrides, display units, the project position, the sun
// settings' site values, top faces of roofs, edges, families (masses here are in-place), images.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Shared-parameter files are read and appended as tab-separated GROUP and PARAM lines. Binding
    /// a definition gives each element of the bound categories an empty-valued parameter. Bindings,
    /// view overrides and the mass display override need a transaction and register a Record action
    /// that restores the old value. Geometry comes from element boxes: top faces, edge loops, solid
    /// edges and transformed solids. Family, divided-surface and family-manager members give empty,
    /// null or refusing results.
    /// </summary>
    public enum BuiltInParameterGroup { INVALID = -1, PG_GRAPHICS = -5000100 }
    public enum ParameterType { Invalid, Text, Integer, Number, Length, Area, YesNo }
    public enum DisplayUnit { IMPERIAL = 1, METRIC = 2 }
    public enum MassDisplayTemporaryOverrideType { None }

    public partial class Definition
    {
        public BuiltInParameterGroup ParameterGroup { get; internal set; } = BuiltInParameterGroup.INVALID;
    }

    public class ExternalDefinition : Definition
    {
        internal ExternalDefinition(string name, ParameterType type) : base(name) { ParameterType = type; }

        public ParameterType ParameterType { get; }

        internal StorageType StorageType =>
            ParameterType == ParameterType.Text ? StorageType.String
            : ParameterType == ParameterType.Integer || ParameterType == ParameterType.YesNo ? StorageType.Integer : StorageType.Double;
    }

    public class ExternalDefinitionCreationOptions
    {
        public ExternalDefinitionCreationOptions(string name, ParameterType type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; }
        public ParameterType Type { get; }
        public bool Visible { get; set; } = true;
    }

    /// <summary>A shared-parameter file: lines "GROUP name" and "PARAM name type visible group".</summary>
    public class DefinitionFile
    {
        internal DefinitionFile(string path)
        {
            Filename = path;
            Groups = new DefinitionGroups(this);
            foreach (var line in File.ReadAllLines(path))
            {
                var f = line.Split('\t');
                if (f[0] == "GROUP") Groups.Add(f[1]);
                else if (f[0] == "PARAM")
                {
                    var g = Groups[f[4]] ?? Groups.Add(f[4]);
                    g.Definitions.Add(new ExternalDefinition(f[1], (ParameterType)Enum.Parse(typeof(ParameterType), f[2])));
                }
            }
        }

        public string Filename { get; }
        public DefinitionGroups Groups { get; }
        internal void Append(string line) => File.AppendAllText(Filename, line + Environment.NewLine);
    }

    public class DefinitionGroups : IEnumerable
    {
        private readonly DefinitionFile file;
        private readonly List<DefinitionGroup> groups = new List<DefinitionGroup>();
        internal DefinitionGroups(DefinitionFile file) { this.file = file; }

        public DefinitionGroup this[string name] => groups.FirstOrDefault(g => g.Name == name);

        public DefinitionGroup Create(string name)
        {
            if (this[name] != null) throw new Exceptions.ArgumentException("A group of that name exists.");
            file.Append("GROUP\t" + name);
            return Add(name);
        }

        internal DefinitionGroup Add(string name)
        {
            var g = new DefinitionGroup(file, name);
            groups.Add(g);
            return g;
        }

        public IEnumerator GetEnumerator() => groups.GetEnumerator();
    }

    public class DefinitionGroup
    {
        internal DefinitionGroup(DefinitionFile file, string name)
        {
            Name = name;
            Definitions = new Definitions(file, this);
        }

        public string Name { get; }
        public Definitions Definitions { get; }
    }

    public class Definitions : IEnumerable
    {
        private readonly DefinitionFile file;
        private readonly DefinitionGroup group;
        private readonly List<ExternalDefinition> items = new List<ExternalDefinition>();
        internal Definitions(DefinitionFile file, DefinitionGroup group) { this.file = file; this.group = group; }

        public Definition this[string name] => items.FirstOrDefault(d => d.Name == name);

        public Definition Create(ExternalDefinitionCreationOptions options)
        {
            if (this[options.Name] != null) throw new Exceptions.ArgumentException("A parameter of that name exists in the group.");
            file.Append(string.Join("\t", "PARAM", options.Name, options.Type, options.Visible, group.Name));
            return Add(new ExternalDefinition(options.Name, options.Type));
        }

        internal ExternalDefinition Add(ExternalDefinition d)
        {
            items.Add(d);
            return d;
        }

        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class CategorySet : IEnumerable
    {
        private readonly List<Category> items = new List<Category>();
        public bool Insert(Category category) { if (items.Contains(category)) return false; items.Add(category); return true; }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public abstract class Binding { }

    public abstract class ElementBinding : Binding
    {
        protected ElementBinding(CategorySet categories) { Categories = categories; }
        public CategorySet Categories { get; }
    }

    public class InstanceBinding : ElementBinding
    {
        internal InstanceBinding(CategorySet categories) : base(categories) { }
    }

    /// <summary>The document's parameter bindings: binding a definition gives every element of its categories the parameter.</summary>
    public class BindingMap
    {
        private readonly Document document;
        private readonly Dictionary<string, Binding> bindings = new Dictionary<string, Binding>();
        internal BindingMap(Document document) { this.document = document; }

        public bool Insert(Definition definition, Binding binding)
        {
            document.RequireTransaction();
            if (bindings.ContainsKey(definition.Name)) return false;
            bindings[definition.Name] = binding;
            var categories = ((ElementBinding)binding).Categories.Cast<Category>().Select(c => c.Id).ToList();
            foreach (var e in document.AllElements.Where(e => e.Category != null && categories.Contains(e.Category.Id)))
            {
                var p = e.LookupParameter(definition.Name);
                if (p == null)
                {
                    var type = (definition as ExternalDefinition)?.StorageType ?? StorageType.String;
                    p = e.AddParameter(definition.Name, type);
                    // An empty value, so that the parameter is written to the model file and is there again on open.
                    p.Value = type == StorageType.String ? "" : type == StorageType.Integer ? (object)0 : 0.0;
                    var owner = e;
                    document.Record(() => owner.parameters.Remove(owner.LookupParameter(definition.Name)));
                }
            }
            return true;
        }
    }

    public class ProjectPosition
    {
        internal ProjectPosition(double angle) { Angle = angle; }
        /// <summary>The angle from project north to true north (radians).</summary>
        public double Angle { get; }
    }

    public class ProjectLocation
    {
        internal ProjectLocation(double angle) { this.angle = angle; }
        private readonly double angle;
        /// <summary>
        /// The point is ignored and the same angle is returned for any point, whereas Revit gives
        /// the position at the point passed.
        /// </summary>
        public ProjectPosition get_ProjectPosition(XYZ point) => new ProjectPosition(angle);
    }

    public partial class Document
    {
        private BindingMap bindingMap;
        private MassDisplayTemporaryOverrideType massOverride;

        public BindingMap ParameterBindings => bindingMap ?? (bindingMap = new BindingMap(this));
        /// <summary>
        /// This is always IMPERIAL in this stub, whereas Revit reports the document's own display
        /// unit system.
        /// </summary>
        public DisplayUnit DisplayUnitSystem => DisplayUnit.IMPERIAL;
        /// <summary>The model file keeps no project north: project and true north agree.</summary>
        public ProjectLocation ActiveProjectLocation => new ProjectLocation(0);
        public FamilyManager FamilyManager => null;

        public MassDisplayTemporaryOverrideType MassDisplayTemporaryOverride
        {
            get { return massOverride; }
            set { RequireTransaction(); var old = massOverride; massOverride = value; Record(() => massOverride = old); }
        }

        /// <summary>Geometry is always up to date here: nothing to regenerate.</summary>
        public void Regenerate() { RequireTransaction(); }

        public Document EditFamily(Family family)
        {
            if (family == null || family.IsInPlace) throw new Exceptions.ArgumentException("An in-place family cannot be edited apart from its project.");
            // Any other family is refused too, whereas Revit opens the family's document for
            // editing.
            throw new Exceptions.InvalidOperationException("The model has no loadable families.");
        }

        public Family LoadFamily(Document targetDocument) =>
            throw new Exceptions.InvalidOperationException("Only a family document can be loaded into a project.");

        /// <summary>Writes a plain image of the view (its name on white) at the options' size.</summary>
        public void ExportImage(ImageExportOptions options)
        {
            int width = Math.Max(16, options.PixelSize), height = Math.Max(16, options.PixelSize * 3 / 4);
            using (var bitmap = new System.Drawing.Bitmap(width, height))
            using (var g = System.Drawing.Graphics.FromImage(bitmap))
            {
                g.Clear(System.Drawing.Color.White);
                g.DrawString(ActiveView?.Name ?? Title, System.Drawing.SystemFonts.DefaultFont, System.Drawing.Brushes.Black, 4, 4);
                // The file is always written as PNG, whatever ShadowViewsFileType or
                // HLRandWFViewsFileType say, whereas Revit exports in the file type the options
                // name.
                bitmap.Save(Path.ChangeExtension(options.FilePath, ".png"), System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        public ElementId SaveToProjectAsImage(ImageExportOptions options)
        {
            RequireTransaction();
            var image = Add(new ImageType { Category = Categories.Get(BuiltInCategory.OST_RasterImages) });
            image.Name = options.ViewName;
            return image.Id;
        }
    }

    public class ImageType : Element { }

    public partial class Element
    {
        /// <summary>
        /// Every element with a box gets a point at the bottom centre of its box, whereas Revit
        /// gives many elements a LocationCurve or a location of another kind.
        /// </summary>
        public Location Location => Box == null ? null : new LocationPoint(new XYZ((Box.Min.X + Box.Max.X) / 2, (Box.Min.Y + Box.Max.Y) / 2, Box.Min.Z));
    }

    public class Location { }

    public class LocationPoint : Location
    {
        internal LocationPoint(XYZ point) { Point = point; }
        public XYZ Point { get; }
    }

    public class Color
    {
        public static readonly Color InvalidColorValue = new Color(0, 0, 0) { IsValid = false };
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
        public bool IsValid { get; private set; } = true;
    }

    public class OverrideGraphicSettings
    {
        public OverrideGraphicSettings() { }
        public OverrideGraphicSettings(OverrideGraphicSettings other) { ProjectionLineColor = other.ProjectionLineColor; }
        public Color ProjectionLineColor { get; private set; } = Color.InvalidColorValue;
        public OverrideGraphicSettings SetProjectionLineColor(Color color) { ProjectionLineColor = color; return this; }
    }

    public partial class View
    {
        internal const string AnalysisDisplayStyleParameter = "Analysis Display Settings";
        private readonly Dictionary<int, OverrideGraphicSettings> overrides = new Dictionary<int, OverrideGraphicSettings>();

        public View()
        {
            AddParameter(AnalysisDisplayStyleParameter, StorageType.ElementId).Value = ElementId.InvalidElementId;
        }

        /// <summary>The view's analysis display style, kept in its "Analysis Display Settings" parameter.</summary>
        public ElementId AnalysisDisplayStyleId
        {
            get { return LookupParameter(AnalysisDisplayStyleParameter).AsElementId(); }
            set { LookupParameter(AnalysisDisplayStyleParameter).Set(value); }
        }

        public OverrideGraphicSettings GetElementOverrides(ElementId id)
        {
            OverrideGraphicSettings o;
            return overrides.TryGetValue(id.IntegerValue, out o) ? new OverrideGraphicSettings(o) : new OverrideGraphicSettings();
        }

        public void SetElementOverrides(ElementId id, OverrideGraphicSettings settings)
        {
            Document.RequireTransaction();
            OverrideGraphicSettings old;
            bool had = overrides.TryGetValue(id.IntegerValue, out old);
            overrides[id.IntegerValue] = new OverrideGraphicSettings(settings);
            Document.Record(() => { if (had) overrides[id.IntegerValue] = old; else overrides.Remove(id.IntegerValue); });
            Document.Touch(this);
        }
    }

    public partial class SunAndShadowSettings
    {
        private SiteLocation Site => Document?.SiteLocation;
        /// <summary>Radians, from the project's site.</summary>
        public double Latitude => Site?.Latitude ?? 0;
        public double Longitude => Site?.Longitude ?? 0;
        /// <summary>Hours from UTC, from the project's site.</summary>
        public double TimeZone => Site?.TimeZone ?? 0;
        /// <summary>The site keeps no daylight saving rule.</summary>
        public bool UsesDST => false;
    }

    public static class HostObjectUtils
    {
        /// <summary>The upward faces of a host (the top of its box).</summary>
        public static IList<Reference> GetTopFaces(HostObject host)
        {
            var solid = host.get_Geometry(new Options { ComputeReferences = true })?.OfType<Solid>().FirstOrDefault();
            return solid == null ? new List<Reference>() : new List<Reference> { solid.Faces[0].Reference };
        }
    }

    public class GeometryInstance : GeometryObject
    {
        /// <summary>
        /// Neither property is ever set in this stub, so both read null, whereas Revit gives the
        /// symbol's geometry and the instance's transform.
        /// </summary>
        public GeometryElement SymbolGeometry { get; }
        public Transform Transform { get; }
    }

    public static class SolidUtils
    {
        /// <summary>A copy of the box moved by the transform; its faces keep the owner's references.</summary>
        public static Solid CreateTransformed(Solid solid, Transform transform) =>
            new Solid(solid.Owner, transform.OfPoint(solid.Min), transform.OfPoint(solid.Max));
    }

    public class Edge : GeometryObject
    {
        private readonly XYZ start, end;
        internal Edge(XYZ start, XYZ end) { this.start = start; this.end = end; }
        public double ApproximateLength => start.DistanceTo(end);
    }

    public class EdgeArray : IEnumerable
    {
        private readonly List<Edge> edges;
        internal EdgeArray(IEnumerable<Edge> edges) { this.edges = edges.ToList(); }
        public int Size => edges.Count;
        public Edge get_Item(int index) => edges[index];
        public IEnumerator GetEnumerator() => edges.GetEnumerator();
    }

    public class EdgeArrayArray : IEnumerable
    {
        private readonly List<EdgeArray> loops;
        internal EdgeArrayArray(IEnumerable<EdgeArray> loops) { this.loops = loops.ToList(); }
        public int Size => loops.Count;
        public EdgeArray this[int index] => loops[index];
        public IEnumerator GetEnumerator() => loops.GetEnumerator();
    }

    public abstract partial class Face
    {
        /// <summary>The face's outer loop: the rectangle around its parameter box.</summary>
        public EdgeArrayArray EdgeLoops
        {
            get
            {
                var b = GetBoundingBox();
                var c = new[] { new UV(b.Min.U, b.Min.V), new UV(b.Max.U, b.Min.V), new UV(b.Max.U, b.Max.V), new UV(b.Min.U, b.Max.V) }.Select(Evaluate).ToList();
                return new EdgeArrayArray(new[] { new EdgeArray(Enumerable.Range(0, 4).Select(i => new Edge(c[i], c[(i + 1) % 4]))) });
            }
        }
    }

    public partial class Solid
    {
        /// <summary>
        /// Each face contributes its own four edges, so an edge shared by two faces of a box is
        /// listed twice, whereas Revit lists each edge of a solid once.
        /// </summary>
        public EdgeArray Edges => new EdgeArray(Faces.Cast<Face>().SelectMany(f => f.EdgeLoops[0].Cast<Edge>()));
    }

    // Families: the model's masses are in-place families; nothing in it is a loadable family,
    // a conceptual form, a divided surface or a curtain panel.
    public class Family : Element
    {
        public bool IsInPlace { get; internal set; } = true;
    }

    public class FamilySymbol : Element
    {
        internal FamilySymbol(Family family) { Family = family; }
        public Family Family { get; }
    }

    public partial class FamilyInstance
    {
        private FamilySymbol symbol;
        /// <summary>
        /// Each instance builds its own symbol and family on first use, so two instances never
        /// share a symbol, whereas in Revit instances of one type share one FamilySymbol.
        /// </summary>
        public FamilySymbol Symbol => symbol ?? (symbol = new FamilySymbol(new Family { Name = Name }));
    }

    public class Panel : FamilyInstance { }
    public class Form : Element { }

    public class GridNode
    {
        public int UIndex { get; set; }
        public int VIndex { get; set; }
    }

    public class DividedSurface : Element
    {
        public static ICollection<Reference> GetReferencesWithDividedSurfaces(Element element) => new List<Reference>();
        public static DividedSurface GetDividedSurfaceForReference(Document document, Reference reference) => null;
        public int NumberOfUGridlines => 0;
        public int NumberOfVGridlines => 0;
        public bool IsSeedNode(GridNode node) => false;
        public FamilyInstance GetTileFamilyInstance(GridNode node, int tileIndex) => null;
    }

    public class FamilyParameter
    {
    }

    public class FamilyTypeSet : IEnumerable
    {
        public int Size => 0;
        public IEnumerator GetEnumerator() => new object[0].GetEnumerator();
    }

    /// <summary>A family document's parameters and types; no family document is ever opened here (Document.EditFamily refuses).</summary>
    public class FamilyManager
    {
        public FamilyTypeSet Types { get; } = new FamilyTypeSet();
        public FamilyParameter get_Parameter(string name) => null;
        public FamilyParameter AddParameter(string name, BuiltInParameterGroup group, ParameterType type, bool isInstance) => null;
        public void NewType(string name) { }
        public void AssociateElementParameterToFamilyParameter(Parameter elementParameter, FamilyParameter familyParameter) { }
        public void Set(FamilyParameter parameter, double value) { }
        public void Set(FamilyParameter parameter, string value) { }
        public void MakeInstance(FamilyParameter parameter) { }
    }

    public enum ImageFileType { BMP, PNG }
    public enum ExportRange { VisibleRegionOfCurrentView }
    public enum ZoomFitType { FitToPage, Zoom }
    public enum ImageResolution { DPI_72, DPI_150, DPI_300, DPI_600 }
    public enum FitDirectionType { Horizontal, Vertical }

    public class ImageExportOptions
    {
        public bool ShouldCreateWebSite { get; set; }
        public ExportRange ExportRange { get; set; }
        public ImageFileType ShadowViewsFileType { get; set; }
        public ImageFileType HLRandWFViewsFileType { get; set; }
        public ZoomFitType ZoomType { get; set; }
        public int Zoom { get; set; } = 50;
        public ImageResolution ImageResolution { get; set; }
        public int PixelSize { get; set; } = 512;
        public FitDirectionType FitDirection { get; set; }
        public string ViewName { get; set; }
        public string FilePath { get; set; }

        public static bool IsValidForSaveToProjectAsImage(ImageExportOptions options, Document document) =>
            !string.IsNullOrWhiteSpace(options.ViewName) && !document.AllElements.OfType<ImageType>().Any(i => i.Name == options.ViewName);
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public class Application
    {
        public CategorySet NewCategorySet() => new CategorySet();
        public InstanceBinding NewInstanceBinding(CategorySet categories) => new InstanceBinding(categories);
        public Options NewGeometryOptions() => new Options();
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    using Autodesk.Revit.DB;

    public partial class Application
    {
        public string SharedParametersFilename { get; set; } = "";
        public Creation.Application Create { get; } = new Creation.Application();

        /// <summary>Opens the shared-parameter file named by SharedParametersFilename, or null when there is none.</summary>
        public DefinitionFile OpenSharedParameterFile() =>
            string.IsNullOrEmpty(SharedParametersFilename) || !File.Exists(SharedParametersFilename) ? null : new DefinitionFile(SharedParametersFilename);
    }
}

namespace Autodesk.Revit.DB.Structure { internal static class NamespaceMarker { } }
namespace Autodesk.Revit.DB.Analytical { internal static class NamespaceMarker { } }

namespace Autodesk.Revit.DB.Events
{
    public class ViewPrintingEventArgs : RevitAPIEventArgs { }
    public class ViewPrintedEventArgs : RevitAPIEventArgs { public View View { get; internal set; } }
}
