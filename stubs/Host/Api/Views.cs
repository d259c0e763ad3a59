// Stand-in for the host API: views, the site location and the sun settings, and element collection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Revit's ViewType has many more kinds, such as ceiling plans, elevations, sections and
    /// sheets, but this stub has only these four.
    /// </summary>
    public enum ViewType { Undefined, FloorPlan, ThreeD, Schedule }

    public partial class View : Element
    {
        private bool deleted;
        private readonly string uniqueId = Guid.NewGuid().ToString();

        public ViewType ViewType { get; internal set; }
        public bool IsTemplate { get; internal set; }
        public string ViewName { get { return Name; } set { Name = value; } }

        /// <summary>Throws once the view is deleted, as the host does for a dead element.</summary>
        public string UniqueId
        {
            get
            {
                if (deleted || Document == null || Document.GetElement(Id) != this)
                    throw new Exceptions.InvalidOperationException("The view has been deleted.");
                return uniqueId;
            }
        }

        public SunAndShadowSettings SunAndShadowSettings =>
            Document?.AllElements.OfType<SunAndShadowSettings>().FirstOrDefault(s => s.OwnerViewId == Id);

        internal void MarkDeleted() { deleted = true; }
    }

    public partial class View3D : View
    {
        public bool IsPerspective { get; internal set; }
    }

    public class ViewPlan : View { }

    public enum SunAndShadowType { StillImage, OneDayStudy, MultiDayStudy, Lighting }

    public partial class SunAndShadowSettings : Element
    {
        private SunAndShadowType type;
        private DateTime start, end;
        private bool sunriseToSunset;

        public SunAndShadowType SunAndShadowType { get { return type; } set { Change(ref type, value); } }
        public DateTime StartDateAndTime { get { return start; } set { Change(ref start, value); } }
        public DateTime EndDateAndTime { get { return end; } set { Change(ref end, value); } }
        public bool SunriseToSunset { get { return sunriseToSunset; } set { Change(ref sunriseToSunset, value); } }

        private void Change<T>(ref T field, T value)
        {
            Document?.RequireTransaction();
            var t = type; var s = start; var e = end; var r = sunriseToSunset;
            Document?.Record(() => Load(t, s, e, r));
            field = value;
            Document?.Touch(this);
        }

        internal void Load(SunAndShadowType t, DateTime s, DateTime e, bool rise)
        {
            type = t; start = s; end = e; sunriseToSunset = rise;
        }
    }

    public partial class SiteLocation : Element
    {
        /// <summary>
        /// These setters need no open transaction, record no undo step and mark no change here.
        /// Revit refuses changes to a document made outside a transaction.
        /// </summary>
        public string PlaceName { get; set; }
        /// <summary>Radians, as the host keeps it.</summary>
        public double Latitude { get; set; }
        /// <summary>Radians, as the host keeps it.</summary>
        public double Longitude { get; set; }
        /// <summary>Hours from UTC.</summary>
        public double TimeZone { get; set; }
        public string WeatherStationName { get; set; }
    }

    public abstract class ElementFilter
    {
        internal abstract bool Passes(Element e);
    }

    public class ElementCategoryFilter : ElementFilter
    {
        private readonly int category;
        public ElementCategoryFilter(BuiltInCategory category) { this.category = (int)category; }
        internal override bool Passes(Element e) => e.Category != null && e.Category.Id.IntegerValue == category;
    }

    public class ElementClassFilter : ElementFilter
    {
        private readonly Type type;
        public ElementClassFilter(Type type) { this.type = type; }
        internal override bool Passes(Element e) => type.IsInstanceOfType(e);
    }

    public partial class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> items;

        public FilteredElementCollector(Document document)
        {
            items = document.AllElements.OrderBy(e => e.Id.IntegerValue).ToList();
        }

        public FilteredElementCollector(Document document, ElementId viewId) : this(document)
        {
            // Only ownership by the view is checked here, while Revit's view collector also drops
            // elements that are not visible in that view.
            items = items.Where(e => !(e is View) && (e.OwnerViewId == ElementId.InvalidElementId || e.OwnerViewId == viewId)).ToList();
        }

        public FilteredElementCollector OfCategory(BuiltInCategory category) => WherePasses(new ElementCategoryFilter(category));
        public FilteredElementCollector OfClass(Type type) => WherePasses(new ElementClassFilter(type));
        /// <summary>
        /// This returns the collector unchanged, so element types stay in it, unlike in Revit,
        /// which removes them.
        /// </summary>
        public FilteredElementCollector WhereElementIsNotElementType() => this;

        public FilteredElementCollector WherePasses(ElementFilter filter)
        {
            items = items.Where(filter.Passes).ToList();
            return this;
        }

        public IList<Element> ToElements() => items.ToList();
        public IEnumerator<Element> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Autodesk.Revit.DB
{
    /// <summary>A view's visual style; its number is the view's "Visual Style" parameter (1 wireframe, 7 consistent colours).</summary>
    public enum DisplayStyle { Wireframe = 1, HLR = 2, Shading = 3, ShadingWithEdges = 4, Rendering = 5, Realistic = 6, FlatColors = 7 }

    public partial class View
    {
        internal DisplayStyle displayStyle;

        public DisplayStyle DisplayStyle
        {
            get { return displayStyle; }
            set { SetTracked(() => displayStyle, v => { displayStyle = v; SyncVisualStyle(); }, value); }
        }

        /// <summary>Changes a view property inside the open transaction, with its undo step.</summary>
        internal void SetTracked<T>(Func<T> get, Action<T> set, T value)
        {
            Document?.RequireTransaction();
            var old = get();
            set(value);
            Document?.Record(() => set(old));
            Document?.Touch(this);
        }

        /// <summary>Shows the visual style as the view's graphics parameter "Visual Style".</summary>
        internal void SyncVisualStyle()
        {
            var p = AddParameter("Visual Style", StorageType.Integer, BuiltInParameter.VIEW_VISUAL_STYLE);
            p.Definition.ParameterGroup = BuiltInParameterGroup.PG_GRAPHICS;
            p.Value = (int)displayStyle;
        }
    }
}
