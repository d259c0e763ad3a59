// Stand-in for the lighting results library: room results from the finished jobs. A job's result
// file (see RevitRaaS.RenderService) holds per sensor grid its corners and size, then per sky its
// illuminance at each point. Each room on the job's floor gets the share of its area whose points
// fall below, within or above the analysis thresholds (lux) for the morning and afternoon skies.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

namespace ThresholdResults
{
    public class DaylightingResults
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        private readonly Document doc;

        public DaylightingResults(Document doc) { this.doc = doc; }

        /// <summary>Whether an accepted analysis of this type has left its settings in the model.</summary>
        public bool DoResultsExist(AnalysisType type) =>
            Store.Get(doc, type == AnalysisType.SolarAccess ? "LAR.Type" : "Type") == type.ToString();

        /// <summary>
        /// Fills the room parameters from each job's unprocessed results and marks them processed;
        /// needs an open transaction. Returns the floors that got results.
        /// </summary>
        public int FillRoomResults(IList<RDAJobInfo> jobs, AnalysisType type)
        {
            double lower = Number("LowerThreshold");
            double upper = Number("UpperThreshold");
            int minHours = (int)Number("LAR.MinThreshold");
            var floors = 0;
            foreach (var floorJobs in jobs.Where(j => !j.PathProcessed && !string.IsNullOrEmpty(j.SdfPath)).GroupBy(j => j.FloorId))
            {
                var floor = doc.GetElement(floorJobs.Key);
                if (floor == null) continue;
                var points = floorJobs.SelectMany(j => ReadPoints(new Uri(j.SdfPath).LocalPath)).ToList();
                var rooms = new FilteredElementCollector(doc).WherePasses(new RoomFilter()).Cast<Room>().Where(r => r.LevelId == floor.LevelId);
                foreach (var room in rooms)
                {
                    var box = room.get_BoundingBox(null);
                    var inside = points.Where(p => p.X >= box.Min.X && p.X <= box.Max.X && p.Y >= box.Min.Y && p.Y <= box.Max.Y).ToList();
                    if (inside.Count == 0) continue;
                    Func<Func<SensorPoint, bool>, double> area = test => room.Area * inside.Count(test) / inside.Count;
                    if (type == AnalysisType.SolarAccess)
                    {
                        var meets = area(p => p.Values.Count(v => v >= lower) >= minHours);
                        Set(room, Resources.AreaWithinHours, meets);
                        Set(room, Resources.PercentAreaWithinHours, 100 * meets / room.Area);
                        continue;
                    }
                    Set(room, Resources.AMAreaBelow, area(p => p.Am < lower));
                    Set(room, Resources.AMAreaWithin, area(p => p.Am >= lower && p.Am <= upper));
                    Set(room, Resources.AMAreaAbove, area(p => p.Am > upper));
                    Set(room, Resources.PMAreaBelow, area(p => p.Pm < lower));
                    Set(room, Resources.PMAreaWithin, area(p => p.Pm >= lower && p.Pm <= upper));
                    Set(room, Resources.PMAreaAbove, area(p => p.Pm > upper));
                    Set(room, Resources.PercentAreaWithin, 100 * area(p => p.Am >= lower && p.Am <= upper && p.Pm >= lower && p.Pm <= upper) / room.Area);
                }
                foreach (var j in floorJobs) j.PathProcessed = true;
                floors++;
            }
            return floors;
        }

        private double Number(string key)
        {
            double v;
            return double.TryParse(Store.Get(doc, key), NumberStyles.Float, Inv, out v) ? v : 0;
        }

        private static void Set(Element room, string name, double value) => room.LookupParameter(name)?.Set(value);

        private class SensorPoint
        {
            public double X, Y;
            public readonly List<double> Values = new List<double>();
            /// <summary>The earliest sky's value and the latest's.</summary>
            public double Am => Values.First();
            public double Pm => Values.Last();
        }

        private static IEnumerable<SensorPoint> ReadPoints(string path)
        {
            var lines = File.ReadAllLines(path);
            for (int i = 0; i < lines.Length; i++)
            {
                if (!lines[i].StartsWith("grid|")) continue;
                var g = lines[i].Split('|');
                var bl = Xyz(g[1]); var br = Xyz(g[2]); var tl = Xyz(g[3]);
                int w = int.Parse(g[4], Inv), h = int.Parse(g[5], Inv);
                var points = new SensorPoint[w * h];
                for (int j = 0; j < h; j++)
                    for (int k = 0; k < w; k++)
                        points[j * w + k] = new SensorPoint
                        {
                            X = bl[0] + (br[0] - bl[0]) * (k + 0.5) / w + (tl[0] - bl[0]) * (j + 0.5) / h,
                            Y = bl[1] + (br[1] - bl[1]) * (k + 0.5) / w + (tl[1] - bl[1]) * (j + 0.5) / h,
                        };
                var skies = new List<Tuple<DateTime, double[]>>();
                while (i + 1 < lines.Length && lines[i + 1].StartsWith("environment|"))
                {
                    var time = DateTime.Parse(lines[++i].Substring("environment|".Length), Inv);
                    var values = lines.Skip(i + 1).Take(h).SelectMany(l => l.Split(' ')).Select(v => double.Parse(v, Inv)).ToArray();
                    i += h;
                    skies.Add(Tuple.Create(time, values));
                }
                foreach (var sky in skies.OrderBy(s => s.Item1))
                    for (int n = 0; n < points.Length; n++) points[n].Values.Add(sky.Item2[n]);
                foreach (var p in points) yield return p;
            }
        }

        private static double[] Xyz(string text) => text.Split(' ').Select(t => double.Parse(t, Inv)).ToArray();
    }
}
