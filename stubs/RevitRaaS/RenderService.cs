// Stand-in for the cloud rendering service, run on this machine. A job is a file in Folder: its due
// time, its sensor grid and its sky environments. Once due, asking for its state computes the
// results, which are written beside it and found by its address (a file URL). No geometry is
// traced: each sensor point's illuminance is the sky's horizontal illuminance (GHI times a luminous
// efficacy) times a daylight factor that falls from 10% at the grid's edge to 1% deep inside it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace RevitRaaS
{
    public static class RenderService
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>Lumens per watt of daylight.</summary>
        private const double Efficacy = 110;

        public static string Folder = Path.Combine(Path.GetTempPath(), "RevitRaaS");

        /// <summary>How long a job takes from its submission.</summary>
        public static TimeSpan RenderTime = TimeSpan.FromSeconds(10);

        private static string PathOf(string id, string ext) => Path.Combine(Folder, id + ext);

        internal static string Submit(string user, string sceneId, Rendering rendering)
        {
            Directory.CreateDirectory(Folder);
            var id = Guid.NewGuid().ToString("N");
            var energy = rendering.ImageInfo.Energy;
            var text = new StringBuilder();
            text.AppendLine("due " + (DateTime.UtcNow + RenderTime).Ticks.ToString(Inv));
            text.AppendLine("user " + user);
            text.AppendLine("scene " + sceneId);
            foreach (var s in energy.Sensors)
                text.AppendLine(string.Join("|", "sensor", s.BottomLeft, s.BottomRight, s.TopLeft, s.GridWidth.ToString(Inv), s.GridHeight.ToString(Inv)));
            foreach (var e in energy.Environments)
                text.AppendLine(string.Join("|", "environment", e.Time, e.SkyModel.Type, e.SkyModel.GHI.ToString("R", Inv), e.SkyModel.DNI.ToString("R", Inv), e.SkyModel.DHI.ToString("R", Inv)));
            File.WriteAllText(PathOf(id, ".job"), text.ToString());
            return id;
        }

        internal static JobMonitor.JobBase.CompletionState Status(string id, out string url, out string message)
        {
            url = message = null;
            var result = PathOf(id, ".result");
            if (File.Exists(PathOf(id, ".canceled"))) return JobMonitor.JobBase.CompletionState.Canceled;
            if (!File.Exists(result))
            {
                var job = PathOf(id, ".job");
                if (!File.Exists(job))
                {
                    message = "Job " + id + " is unknown to the service.";
                    return JobMonitor.JobBase.CompletionState.Failed;
                }
                var lines = File.ReadAllLines(job);
                if (DateTime.UtcNow.Ticks < long.Parse(lines[0].Substring(4), Inv)) return JobMonitor.JobBase.CompletionState.Running;
                try
                {
                    File.WriteAllText(result + ".tmp", Compute(lines));
                    File.Move(result + ".tmp", result);
                }
                catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException)
                {
                    message = "Job " + id + " failed: " + ex.Message;
                    return JobMonitor.JobBase.CompletionState.Failed;
                }
                catch (IOException)
                {
                    if (!File.Exists(result)) return JobMonitor.JobBase.CompletionState.Running;
                }
            }
            url = new Uri(result).AbsoluteUri;
            return JobMonitor.JobBase.CompletionState.Succeeded_2;
        }

        internal static bool Cancel(string id)
        {
            if (File.Exists(PathOf(id, ".result")) || !File.Exists(PathOf(id, ".job"))) return false;
            File.WriteAllText(PathOf(id, ".canceled"), DateTime.UtcNow.ToString("s"));
            return true;
        }

        /// <summary>
        /// The results: per sensor grid a "grid" line (its corners and size), then per environment an
        /// "environment time" line followed by the grid's rows of illuminance values (lux).
        /// </summary>
        private static string Compute(string[] job)
        {
            var sensors = job.Where(l => l.StartsWith("sensor|")).Select(l => l.Split('|')).ToList();
            var skies = job.Where(l => l.StartsWith("environment|")).Select(l => l.Split('|')).ToList();
            var text = new StringBuilder();
            foreach (var s in sensors)
            {
                var bl = Xyz(s[1]); var br = Xyz(s[2]); var tl = Xyz(s[3]);
                int w = int.Parse(s[4], Inv), h = int.Parse(s[5], Inv);
                text.AppendLine(string.Join("|", "grid", s[1], s[2], s[3], s[4], s[5]));
                double width = Length(br, bl), depth = Length(tl, bl);
                foreach (var e in skies)
                {
                    var outdoor = Efficacy * double.Parse(e[3], Inv);
                    text.AppendLine("environment|" + e[1]);
                    for (int j = 0; j < h; j++)
                    {
                        var row = new string[w];
                        for (int i = 0; i < w; i++)
                        {
                            double u = (i + 0.5) / w * width, v = (j + 0.5) / h * depth;
                            var edge = Math.Min(Math.Min(u, width - u), Math.Min(v, depth - v));
                            row[i] = Math.Round(outdoor * (0.01 + 0.09 * Math.Exp(-edge / 8))).ToString(Inv);
                        }
                        text.AppendLine(string.Join(" ", row));
                    }
                }
            }
            return text.ToString();
        }

        private static double[] Xyz(string text) => text.Split(' ').Select(t => double.Parse(t, Inv)).ToArray();

        private static double Length(double[] a, double[] b) => Math.Sqrt(a.Zip(b, (x, y) => (x - y) * (x - y)).Sum());
    }
}
