// Stand-in for the host API's analysis visualisation (spatial field results drawn on faces) and its
// analysis display styles. Results are kept per view in memory; each update is reported in the log.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Analysis
{
    public class AnalysisResultSchema
    {
        private List<string> unitNames = new List<string>();
        private List<double> multipliers = new List<double>();

        /// <summary>
        /// This stub drops the description, while the host class keeps it in its Description
        /// property.
        /// </summary>
        public AnalysisResultSchema(string name, string description)
        {
            Name = name;
        }

        public string Name { get; set; }
        public int CurrentUnits { get; set; }

        public void SetUnits(IList<string> names, IList<double> unitMultipliers)
        {
            if (names.Count != unitMultipliers.Count) throw new Exceptions.ArgumentException("Names and multipliers differ in count.");
            unitNames = names.ToList();
            multipliers = unitMultipliers.ToList();
        }

        public IList<string> GetUnitNames() => unitNames.ToList();
        public IList<double> GetUnitMultipliers() => multipliers.ToList();
    }

    public abstract class FieldDomainPoints { }

    public class FieldDomainPointsByUV : FieldDomainPoints
    {
        public FieldDomainPointsByUV(IList<UV> points) { Points = points.ToList(); }
        public IList<UV> Points { get; }
    }

    public class ValueAtPoint
    {
        public ValueAtPoint(IList<double> values) { Values = values.ToList(); }
        public IList<double> Values { get; }
    }

    public class FieldValues
    {
        public FieldValues(IList<ValueAtPoint> values) { Values = values.ToList(); }
        public IList<ValueAtPoint> Values { get; }
    }

    /// <summary>One face's results: its points and, per point, one value per measurement.</summary>
    public class SpatialField
    {
        internal SpatialField(Reference reference) { Reference = reference; }
        public Reference Reference { get; }
        public IList<UV> Points { get; internal set; } = new List<UV>();
        public IList<ValueAtPoint> Values { get; internal set; } = new List<ValueAtPoint>();
    }

    public class SpatialFieldManager
    {
        private readonly View view;
        private readonly Dictionary<int, SpatialField> fields = new Dictionary<int, SpatialField>();
        private readonly List<AnalysisResultSchema> schemas = new List<AnalysisResultSchema>();
        private int nextField;
        private int currentMeasurement;

        private SpatialFieldManager(View view, int measurements)
        {
            this.view = view;
            NumberOfMeasurements = measurements;
        }

        public static SpatialFieldManager GetSpatialFieldManager(View view) => view?.spatialFieldManager;

        public static SpatialFieldManager CreateSpatialFieldManager(View view, int numberOfMeasurements)
        {
            if (view.spatialFieldManager != null) throw new Exceptions.InvalidOperationException("The view already has a spatial field manager.");
            if (numberOfMeasurements < 1) throw new Exceptions.ArgumentException("At least one measurement is needed.");
            return view.spatialFieldManager = new SpatialFieldManager(view, numberOfMeasurements);
        }

        public string Name { get; set; }
        public int NumberOfMeasurements { get; }
        public bool ResultsVisibleInView { get; set; } = true;

        public int CurrentMeasurement
        {
            get { return currentMeasurement; }
            set
            {
                if (value < 0 || value >= NumberOfMeasurements) throw new Exceptions.ArgumentException("No such measurement.");
                currentMeasurement = value;
            }
        }

        /// <summary>The fields now held, by index.</summary>
        public IDictionary<int, SpatialField> Fields => new Dictionary<int, SpatialField>(fields);

        public void Clear()
        {
            fields.Clear();
            schemas.Clear();
        }

        public int RegisterResult(AnalysisResultSchema schema)
        {
            schemas.Add(schema);
            return schemas.Count - 1;
        }

        public IList<int> GetRegisteredResults() => Enumerable.Range(0, schemas.Count).ToList();

        public AnalysisResultSchema GetResultSchema(int index)
        {
            if (index < 0 || index >= schemas.Count) throw new Exceptions.ArgumentException("No result is registered at that index.");
            return schemas[index];
        }

        public void SetResultSchema(int index, AnalysisResultSchema schema)
        {
            GetResultSchema(index);
            schemas[index] = schema;
        }

        public int AddSpatialField(Reference reference)
        {
            if (reference == null) throw new Exceptions.ArgumentNullException("reference");
            fields[nextField] = new SpatialField(reference);
            return nextField++;
        }

        public void UpdateSpatialFieldPrimitive(int index, FieldDomainPoints points, FieldValues values, int resultIndex)
        {
            SpatialField field;
            if (!fields.TryGetValue(index, out field)) throw new Exceptions.ArgumentException("No spatial field at that index.");
            // This stub accepts only UV points, so any other FieldDomainPoints kind makes this
            // cast throw InvalidCastException. The host API also accepts points given by XYZ or by
            // curve parameter.
            var uv = ((FieldDomainPointsByUV)points).Points;
            if (uv.Count != values.Values.Count) throw new Exceptions.ArgumentException("Points and values differ in count.");
            if (values.Values.Any(v => v.Values.Count != NumberOfMeasurements))
                throw new Exceptions.ArgumentException("Each value needs one number per measurement.");
            GetResultSchema(resultIndex);
            field.Points = uv.ToList();
            field.Values = values.Values.ToList();
            var shown = field.Values.Select(v => v.Values[currentMeasurement]).DefaultIfEmpty(0).ToList();
            Host.Session.Log(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "Results on {0} face {1} ({2}): {3} points, {4:0.##} to {5:0.##}", view.Document.GetElement(field.Reference.ElementId)?.Name,
                field.Reference.FaceIndex, schemas[resultIndex].Name, uv.Count, shown.Min(), shown.Max()));
        }
    }

    public class AnalysisDisplayColoredSurfaceSettings
    {
        public bool ShowGridLines { get; set; }
    }

    public class AnalysisDisplayColorSettings
    {
        public Color MinColor { get; set; } = new Color(0, 0, 255);
        public Color MaxColor { get; set; } = new Color(255, 0, 0);
        /// <summary>Nothing is rendered here, so the colours between the two ends are not kept.</summary>
        public void SetIntermediateColors(IList<AnalysisDisplayColorEntry> map) { }
    }

    public class AnalysisDisplayColorEntry
    {
        public AnalysisDisplayColorEntry(Color color) { Color = color; }
        public Color Color { get; }
    }

    public class AnalysisDisplayLegendSettings
    {
        public bool ShowLegend { get; set; } = true;
        public int NumberOfSteps { get; set; } = 10;
    }

    public class AnalysisDisplayStyle : Element
    {
        internal AnalysisDisplayLegendSettings legend = new AnalysisDisplayLegendSettings();

        public static AnalysisDisplayStyle CreateAnalysisDisplayStyle(Document document, string name, AnalysisDisplayColoredSurfaceSettings surfaceSettings,
            AnalysisDisplayColorSettings colorSettings, AnalysisDisplayLegendSettings legendSettings)
        {
            document.RequireTransaction();
            if (!IsNameUnique(document, name, null)) throw new Exceptions.ArgumentException("An analysis display style of that name exists.");
            // This stub neither stores nor uses the surface and colour settings, unlike the host
            // API, whose style keeps them and draws results with them.
            var style = document.Add(new AnalysisDisplayStyle { legend = legendSettings });
            style.Category = Categories.Get(BuiltInCategory.OST_AnalysisDisplayStyle);
            style.Name = name;
            return style;
        }

        private static bool IsNameUnique(Document document, string name, AnalysisDisplayStyle excluded) =>
            !document.AllElements.OfType<AnalysisDisplayStyle>().Any(s => s != excluded && s.Name == name);

        public AnalysisDisplayLegendSettings GetLegendSettings() => legend;
    }
}

namespace Autodesk.Revit.DB
{
    public partial class View
    {
        internal Analysis.SpatialFieldManager spatialFieldManager;
    }
}
