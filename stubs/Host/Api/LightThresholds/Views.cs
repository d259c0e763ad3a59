// Stand-in for the host API, the parts a lighting analysis add-in calls on views: 3D view creation
// from a view family type, rendering settings, the section box, category visibility, view
// templates, schedules, and whether an element is hidden in a view.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewFamily { ThreeDimensional }

    /// <summary>The model file's view family types are all 3D view types.</summary>
    public class ViewFamilyType : Element
    {
        public ViewFamily ViewFamily => ViewFamily.ThreeDimensional;
    }

    public enum LightingSource { ExteriorSunAndArtificial, SunOnly }

    public enum BackgroundStyle { Sky, None }

    public class RenderingSettings
    {
        public LightingSource LightingSource { get; set; }
        public BackgroundStyle BackgroundStyle { get; set; }
    }

    public partial class View
    {
        private readonly HashSet<int> hiddenCategories = new HashSet<int>();
        private ElementId viewTemplateId = ElementId.InvalidElementId;

        public ElementId ViewTemplateId
        {
            get { return viewTemplateId; }
            set { SetTracked(() => viewTemplateId, v => viewTemplateId = v, value); }
        }

        public bool GetVisibility(Category category) => !hiddenCategories.Contains(category.Id.IntegerValue);

        public void SetVisibility(Category category, bool visible)
        {
            var id = category.Id.IntegerValue;
            SetTracked(() => !hiddenCategories.Contains(id), v => { if (v) hiddenCategories.Remove(id); else hiddenCategories.Add(id); }, visible);
        }
    }

    public partial class View3D
    {
        private RenderingSettings rendering = new RenderingSettings();
        private bool sectionBox;

        public static View3D CreateIsometric(Document document, ElementId viewFamilyTypeId)
        {
            if (!(document.GetElement(viewFamilyTypeId) is ViewFamilyType))
                throw new Exceptions.ArgumentException("The id is not a 3D view family type.");
            document.RequireTransaction();
            var view = document.Add(new View3D { ViewType = ViewType.ThreeD, Category = Categories.Get(BuiltInCategory.OST_Views) });
            view.Name = "{3D}";
            return view;
        }

        public RenderingSettings GetRenderingSettings() => new RenderingSettings { LightingSource = rendering.LightingSource, BackgroundStyle = rendering.BackgroundStyle };

        public void SetRenderingSettings(RenderingSettings settings) =>
            SetTracked(() => rendering, v => rendering = v, new RenderingSettings { LightingSource = settings.LightingSource, BackgroundStyle = settings.BackgroundStyle });

        public bool IsSectionBoxActive
        {
            get { return sectionBox; }
            set { SetTracked(() => sectionBox, v => sectionBox = v, value); }
        }
    }

    public class DesignOption : Element
    {
        public bool IsPrimary => true;
    }

    public partial class Element
    {
        /// <summary>Hidden when the view hides the element's category.</summary>
        public bool IsHidden(View view) => Category != null && view != null && !view.GetVisibility(Category);

        /// <summary>The model has no design options: every element is in the main model.</summary>
        public DesignOption DesignOption => null;
    }

    /// <summary>
    /// A schedule of the elements of one category, with a field per listed parameter. Its category
    /// and fields are kept as its own parameters, so that they are saved with the model.
    /// </summary>
    public class ViewSchedule : View
    {
        public ScheduleDefinition Definition => new ScheduleDefinition(this);

        public static ViewSchedule CreateSchedule(Document document, ElementId categoryId)
        {
            document.RequireTransaction();
            var schedule = document.Add(new ViewSchedule { ViewType = ViewType.Schedule, Category = Categories.Get(BuiltInCategory.OST_Views) });
            schedule.Name = "Schedule";
            schedule.AddParameter("Schedule Category", StorageType.Integer).Value = categoryId.IntegerValue;
            schedule.AddParameter("Schedule Fields", StorageType.String).Value = "";
            return schedule;
        }
    }

    public class SchedulableField
    {
        internal SchedulableField(string name) { Name = name; }
        internal string Name { get; }
        public string GetName(Document document) => Name;
    }

    public class ScheduleDefinition
    {
        private readonly ViewSchedule schedule;

        internal ScheduleDefinition(ViewSchedule schedule) { this.schedule = schedule; }

        public ElementId CategoryId => new ElementId(schedule.LookupParameter("Schedule Category").AsInteger());

        private Parameter FieldList => schedule.LookupParameter("Schedule Fields");

        private List<string> Names => FieldList.AsString().Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();

        /// <summary>The parameters that the category's elements carry.</summary>
        public IList<SchedulableField> GetSchedulableFields() =>
            schedule.Document.AllElements.Where(e => e.Category != null && e.Category.Id == CategoryId)
                .SelectMany(e => e.parameters.Select(p => p.Definition.Name)).Distinct().Select(n => new SchedulableField(n)).ToList();

        public void AddField(SchedulableField field)
        {
            FieldList.Set(string.Join("|", Names.Concat(new[] { field.Name })));
        }
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class RoomFilter : ElementFilter
    {
        internal override bool Passes(Element e) => e is Room;
    }
}
