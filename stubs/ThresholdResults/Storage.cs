// Stand-in for the lighting results library: the analysis state kept in the model. Every value is
// one entry of a string map in an extensible-storage entity on the project information, so it is
// saved with the model. Setters need an open transaction, as the host's storage does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using CCManager;

namespace ThresholdResults
{
    public enum AnalysisResultsStatus { preAnalysis, pending, complete, completeAndReady, completeAndCanceled }

    public enum AnalysisType { none, Daylighting, LEED, SolarAccess, SpatialDaylightAutonomy }

    /// <summary>A job's state as stored; same order as the job monitor's states.</summary>
    public enum JobStatus { NotStarted, Running, Downloading, Succeeded, Failed, Canceled }

    /// <summary>One job of one floor: its id, and once finished the address of its results.</summary>
    public class RDAJobInfo
    {
        public RDAJobInfo(string jobId, ElementId floorId)
        {
            JobId = jobId;
            FloorId = floorId;
        }

        public string JobId { get; set; }
        public ElementId FloorId { get; set; }
        public string SdfPath { get; set; } = "";
        public bool PathProcessed { get; set; }
        public JobStatus Status { get; set; }

        internal string Encode() => string.Join("|", JobId, FloorId.IntegerValue.ToString(CultureInfo.InvariantCulture), SdfPath ?? "", PathProcessed, Status);

        internal static RDAJobInfo Decode(string text)
        {
            var f = text.Split('|');
            return new RDAJobInfo(f[0], new ElementId(int.Parse(f[1], CultureInfo.InvariantCulture)))
            {
                SdfPath = f[2],
                PathProcessed = bool.Parse(f[3]),
                Status = (JobStatus)Enum.Parse(typeof(JobStatus), f[4]),
            };
        }
    }

    internal static class Store
    {
        private static readonly Guid SchemaId = new Guid("6B1A2C57-5C1E-4F0B-9E4A-0C6D2B7A4004");
        internal const string Pending = "Pending.";

        private static Schema Schema
        {
            get
            {
                var s = Schema.Lookup(SchemaId);
                if (s != null) return s;
                var b = new SchemaBuilder(SchemaId);
                b.SetSchemaName("LightingAnalysis");
                b.AddMapField("Values", typeof(string), typeof(string));
                return b.Finish();
            }
        }

        private static IDictionary<string, string> Values(Document doc)
        {
            var entity = doc.ProjectInformation.GetEntity(Schema);
            return entity.IsValid() ? entity.Get<IDictionary<string, string>>("Values") : new Dictionary<string, string>();
        }

        internal static string Get(Document doc, string key)
        {
            string v;
            return Values(doc).TryGetValue(key, out v) ? v : "";
        }

        internal static void Set(Document doc, string key, string value) => Change(doc, d => d[key] = value ?? "");

        internal static void Set(Document doc, string key, double value) => Set(doc, key, value.ToString("R", CultureInfo.InvariantCulture));

        internal static void Change(Document doc, Action<IDictionary<string, string>> change)
        {
            var values = new Dictionary<string, string>(Values(doc));
            change(values);
            var entity = new Entity(Schema);
            entity.Set<IDictionary<string, string>>("Values", values);
            doc.ProjectInformation.SetEntity(entity);
        }

        /// <summary>Copies each pending value under the prefix to its final key.</summary>
        internal static void PendingToFinal(Document doc, string prefix) => Change(doc, d =>
        {
            foreach (var kv in d.Where(kv => kv.Key.StartsWith(prefix + Pending)).ToList())
                d[prefix + kv.Key.Substring((prefix + Pending).Length)] = kv.Value;
        });

        internal static IList<RDAJobInfo> GetJobs(Document doc, string key) =>
            Get(doc, key).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(RDAJobInfo.Decode).ToList();

        internal static void SetJobs(Document doc, string key, IList<RDAJobInfo> jobs) => Set(doc, key, string.Join("\n", jobs.Select(j => j.Encode())));
    }

    public static class ExtensibleStorageUtil
    {
        public static int GetDaylightingAnalysisStatus(Document doc)
        {
            int v;
            return int.TryParse(Store.Get(doc, "Status"), out v) ? v : (int)AnalysisResultsStatus.preAnalysis;
        }

        public static void SetDaylightingAnalysisStatus(Document doc, int status) => Store.Set(doc, "Status", status.ToString(CultureInfo.InvariantCulture));
        public static string GetAnalysisId(Document doc) => Store.Get(doc, "AnalysisId");
        public static void SetAnalysisId(Document doc, string id) => Store.Set(doc, "AnalysisId", id);

        public static void SetPendingThresholdValues(Document doc, double lower, double upper)
        {
            Store.Set(doc, Store.Pending + "LowerThreshold", lower);
            Store.Set(doc, Store.Pending + "UpperThreshold", upper);
        }

        public static void SetPendingSolarValues(Document doc, double ghi1, double dni1, double dhi1, double ghi2, double dni2, double dhi2) =>
            Store.Set(doc, Store.Pending + "Solar", string.Join(" ", new[] { ghi1, dni1, dhi1, ghi2, dni2, dhi2 }.Select(v => v.ToString("R", CultureInfo.InvariantCulture))));

        public static void SetPendingAnalysisPlaneHeight(Document doc, double height) => Store.Set(doc, Store.Pending + "PlaneHeight", height);

        public static void SetPendingAnalysisTimes(Document doc, string am, string pm, bool custom) =>
            Store.Set(doc, Store.Pending + "Times", am + "|" + pm + "|" + custom);

        public static void SetPendingQualityFlag(Document doc, string quality) => Store.Set(doc, Store.Pending + "Quality", quality);
        public static void SetPendingAnalysisType(Document doc, string type) => Store.Set(doc, Store.Pending + "Type", type);
        public static void SetDaylightingAnalysisDate(Document doc, string date) => Store.Set(doc, "AnalysisDate", date);
        public static IList<RDAJobInfo> GetFloorJobInfo(Document doc) => Store.GetJobs(doc, "FloorJobs");
        public static void SetFloorJobInfo(Document doc, IList<RDAJobInfo> jobs) => Store.SetJobs(doc, "FloorJobs", jobs);
        public static void StorePendingAnalysisSettingsInFinal(Document doc) => Store.PendingToFinal(doc, "");
        public static void SetAnalysisType(Document doc, string type) => Store.Set(doc, "Type", type);
        public static void SetQualityFlag(Document doc, string quality) => Store.Set(doc, "Quality", quality);
        public static void SetResultsInvalid(Document doc, int invalid) => Store.Set(doc, "ResultsInvalid", invalid.ToString(CultureInfo.InvariantCulture));

        public static AnalysisType GetPendingAnalysisType(Document doc)
        {
            AnalysisType t;
            return Enum.TryParse(Store.Get(doc, Store.Pending + "Type"), out t) ? t : AnalysisType.none;
        }

        public static AnalysisQuality GetPendingQualityFlag(Document doc)
        {
            AnalysisQuality q;
            return Enum.TryParse(Store.Get(doc, Store.Pending + "Quality"), out q) ? q : AnalysisQuality.Good;
        }
    }

    /// <summary>The solar access analysis's own values, pending (until accepted) or final.</summary>
    public static class LARDataAccess
    {
        private static string Key(string name, bool pending) => "LAR." + (pending ? Store.Pending : "") + name;

        public static void SetAnalysisPlaneHeight(Document doc, double height, bool pending) => Store.Set(doc, Key("PlaneHeight", pending), height);

        public static void SetEnvironments(Document doc, List<RevitRaaS.Environment> environments, bool pending) =>
            Store.Set(doc, Key("Environments", pending), string.Join("\n", environments.Select(e => e.Time + "|" + e.SkyModel.Type)));

        public static void SetAnalysisId(Document doc, string id, bool pending) => Store.Set(doc, Key("AnalysisId", pending), id);
        public static string GetLARAnalysisId(Document doc, bool pending) => Store.Get(doc, Key("AnalysisId", pending));
        public static void SetQualityFlag(Document doc, string quality, bool pending) => Store.Set(doc, Key("Quality", pending), quality);
        public static void SetLARAnalysisType(Document doc, string type, bool pending) => Store.Set(doc, Key("Type", pending), type);
        public static void SetMinThreshold(Document doc, int hours) => Store.Set(doc, Key("MinThreshold", true), hours);
        public static IList<RDAJobInfo> GetFloorJobInfo(Document doc, bool pending) => Store.GetJobs(doc, Key("FloorJobs", pending));
        public static void SetFloorJobInfo(Document doc, IList<RDAJobInfo> jobs, bool pending) => Store.SetJobs(doc, Key("FloorJobs", pending), jobs);
        public static void StorePendingAnalysisSettingsInFinal(Document doc) => Store.PendingToFinal(doc, "LAR.");
    }
}
