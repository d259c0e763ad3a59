// Stand-in for the solar engine (sun positions, cumulative sky, shading masks, insolation per point).
// A small working replacement written from the add-in's calls:
// - the sky is 72 azimuth x 18 altitude patches of 5 degrees, azimuth clockwise from the model's +Y
//   (true north turned by the north offset), altitude from the horizon;
// - the cumulative sky sums, for each day of the time span in steps of the time increment, the direct
//   normal energy (Wh/m2) into the patch that holds the sun and the diffuse energy over the patches as
//   an isotropic sky, from the hourly weather data;
// - a shading mask holds, per patch, whether a ray from the point towards the patch centre escapes the
//   scene triangles (1) or hits one (0);
// - the insolation of a point is the sum over the patches of sky energy x cos(incidence) x mask,
//   per day; Cumulative is the total, Average the mean per day and Peak the largest day (Wh/m2).
using System;
using System.Collections.Generic;

namespace Autodesk.Ecotect.EcotectServices
{
    public enum EnumResultAccumulator { Average = 0, Peak = 1, Cumulative = 2, Sum = 2 }

    public enum EnumResultUnits
    {
        WHperM2 = 0, KWHperM2 = 1, BTUperft2 = 2, Watt_Hour = 3, Unit_Count = 4,
        WattsPerSquareMeter = WHperM2, kWh_PerArea = KWHperM2, FtSq_HrPerArea = BTUperft2,
    }

    public enum EnumCalculationMethod
    {
        SearchDegree, SmartFast, Detailed, EnumCalculationMethod_Bucket, EnumCalculationMethod_Exact, Custom,
        PerezCumulativeSky, PerezInsolation, CIECumulativeSky,
    }

    public class Point3D
    {
        public Point3D(float x, float y, float z) { X = x; Y = y; Z = z; }
        public float X { get; }
        public float Y { get; }
        public float Z { get; }
    }

    internal static class Sky
    {
        public const int Azi = 72, Alt = 18, Patches = Azi * Alt;
        public static readonly double[] DirX = new double[Patches], DirY = new double[Patches], DirZ = new double[Patches];
        /// <summary>Solid angle of each patch (sr).</summary>
        public static readonly double[] Omega = new double[Patches];

        static Sky()
        {
            double step = 5 * Math.PI / 180;
            for (int a = 0; a < Azi; a++)
                for (int h = 0; h < Alt; h++)
                {
                    int p = Index(a, h);
                    double az = (a + 0.5) * step, alt = (h + 0.5) * step;
                    DirX[p] = Math.Sin(az) * Math.Cos(alt);
                    DirY[p] = Math.Cos(az) * Math.Cos(alt);
                    DirZ[p] = Math.Sin(alt);
                    Omega[p] = step * (Math.Sin((h + 1) * step) - Math.Sin(h * step));
                }
        }

        public static int Index(int azi, int alt) => azi * Alt + alt;
    }

    public class SolarPositionNew
    {
        private double latitude, longitude;

        public void setLocation(double latitudeRad, double longitudeRad)
        {
            latitude = latitudeRad;
            longitude = longitudeRad;
        }

        /// <summary>Great-circle distance in metres to another place (radians).</summary>
        public double calculateDistanceFrom(double latitudeRad, double longitudeRad)
        {
            double dLat = latitudeRad - latitude, dLon = longitudeRad - longitude;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(latitude) * Math.Cos(latitudeRad) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * 6371000.0 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }

        /// <summary>
        /// Sun altitude and azimuth (radians; azimuth clockwise from north) at a day of the year (1-365)
        /// and a local standard time (hours), with the time zone in hours from UTC.
        /// </summary>
        public static void Calculate(double latitudeRad, double longitudeRad, double timeZoneHours, int dayOfYear, double hour, out double altitude, out double azimuth)
        {
            double g = 2 * Math.PI / 365 * (dayOfYear - 1 + (hour - 12) / 24);
            double eqTime = 229.18 * (0.000075 + 0.001868 * Math.Cos(g) - 0.032077 * Math.Sin(g) - 0.014615 * Math.Cos(2 * g) - 0.040849 * Math.Sin(2 * g));
            double decl = 0.006918 - 0.399912 * Math.Cos(g) + 0.070257 * Math.Sin(g) - 0.006758 * Math.Cos(2 * g) + 0.000907 * Math.Sin(2 * g)
                - 0.002697 * Math.Cos(3 * g) + 0.00148 * Math.Sin(3 * g);
            double trueSolarMinutes = hour * 60 + eqTime + 4 * longitudeRad * 180 / Math.PI - 60 * timeZoneHours;
            double ha = (trueSolarMinutes / 4 - 180) * Math.PI / 180;
            double sinAlt = Math.Sin(latitudeRad) * Math.Sin(decl) + Math.Cos(latitudeRad) * Math.Cos(decl) * Math.Cos(ha);
            altitude = Math.Asin(Math.Max(-1, Math.Min(1, sinAlt)));
            azimuth = Math.Atan2(Math.Sin(ha), Math.Cos(ha) * Math.Sin(latitudeRad) - Math.Tan(decl) * Math.Cos(latitudeRad)) + Math.PI;
        }
    }

    public class CumulativeSky
    {
        private double latitude, longitude, timeZoneHours, northOffset;
        private bool daylightSaving;
        private readonly double[] direct = new double[Sky.Patches], diffuse = new double[Sky.Patches];
        /// <summary>Per day of the span: the direct energy per patch it reached, and the diffuse horizontal energy.</summary>
        internal readonly List<Dictionary<int, double>> DayDirect = new List<Dictionary<int, double>>();
        internal readonly List<double> DayDiffuse = new List<double>();

        public void setLocation(float latitudeRad, float longitudeRad, float timeZoneRad)
        {
            latitude = latitudeRad;
            longitude = longitudeRad;
            timeZoneHours = timeZoneRad * 180 / Math.PI / 15;
        }

        public void setNorthOffset(float angle) { northOffset = angle; }
        public void setDaylightSavingTime(bool uses) { daylightSaving = uses; }

        /// <summary>Cumulative direct energy (Wh/m2, normal to the patch) from a patch.</summary>
        public double getDirect(int azi, int alt) => direct[Sky.Index(azi, alt)];
        /// <summary>Cumulative diffuse energy (Wh/m2, normal to the patch) from a patch.</summary>
        public double getDiffuse(int azi, int alt) => diffuse[Sky.Index(azi, alt)];

        internal void Build(WeatherData weather, float startHour, float endHour, float step, int startDay, int endDay)
        {
            DayDirect.Clear();
            DayDiffuse.Clear();
            Array.Clear(direct, 0, direct.Length);
            Array.Clear(diffuse, 0, diffuse.Length);
            int days = ((endDay - startDay) % 365 + 365) % 365 + 1;
            for (int i = 0; i < days; i++)
            {
                int doy = (startDay - 1 + i) % 365 + 1;
                // Clock times in summer are an hour ahead of standard time when daylight saving is used.
                double shift = daylightSaving && doy >= 69 && doy < 307 ? 1 : 0;
                var dayDirect = new Dictionary<int, double>();
                double dayDiffuse = 0;
                for (double t = startHour; t <= endHour + 1e-4; t += step)
                {
                    double standard = t + step / 2 - shift;
                    if (standard < 0 || standard >= 24) continue;
                    int hour = (int)standard;
                    dayDiffuse += weather.getHourlyDiffuseRad(doy - 1, hour) * step;
                    double dni = weather.getHourlyDirectRad(doy - 1, hour);
                    if (dni <= 0) continue;
                    double alt, azi;
                    SolarPositionNew.Calculate(latitude, longitude, timeZoneHours, doy, standard, out alt, out azi);
                    if (alt <= 0) continue;
                    double modelAzi = ((azi - northOffset) % (2 * Math.PI) + 2 * Math.PI) % (2 * Math.PI);
                    int a = Math.Min(Sky.Azi - 1, (int)(modelAzi * 180 / Math.PI / 5));
                    int h = Math.Min(Sky.Alt - 1, (int)(alt * 180 / Math.PI / 5));
                    int p = Sky.Index(a, h);
                    double e;
                    dayDirect.TryGetValue(p, out e);
                    dayDirect[p] = e + dni * step;
                    direct[p] += dni * step;
                }
                DayDirect.Add(dayDirect);
                DayDiffuse.Add(dayDiffuse);
                // Isotropic sky: radiance DHI/pi over each patch's solid angle.
                for (int p = 0; p < Sky.Patches; p++) diffuse[p] += dayDiffuse / Math.PI * Sky.Omega[p];
            }
        }
    }

    public class SolarAnalysisController : IDisposable
    {
        private readonly CumulativeSky sky = new CumulativeSky();
        private WeatherData weather;

        public CumulativeSky getCumulativeSky() => sky;
        public WeatherData getWeatherData() => weather;
        public void setSolarCalculationMethod(EnumCalculationMethod method) { }

        public bool setWeatherFile(string path, ref EnumResultLoadWeatherData result)
        {
            var data = new WeatherData();
            if (!data.loadFile_WEA(path, 0, ref result)) return false;
            weather = data;
            return true;
        }

        /// <summary>Sets the hours of each day and the days (1-365) of the study and builds the cumulative sky.</summary>
        public void setTimeSpec(float startHour, float endHour, float step, int startDay, int endDay)
        {
            sky.Build(weather ?? new WeatherData(), startHour, endHour, step, Math.Min(startDay, 365), Math.Min(endDay, 365));
        }

        public void Dispose() { }
    }

    public class ShadingMask
    {
        internal readonly float[] Modifier = new float[Sky.Patches];

        /// <summary>1 when the patch is seen from the point, 0 when scene geometry hides it.</summary>
        public float getExposure(int azi, int alt) => Modifier[Sky.Index(azi, alt)];
        public double getModifier(int azi, int alt) => Modifier[Sky.Index(azi, alt)];
    }

    public class CalculationPoint : IDisposable
    {
        private readonly Point3D position, normal;
        private ShadingMask mask;
        private double cumulative, average, peak;
        private bool valid;

        public CalculationPoint(Point3D position, Point3D normal)
        {
            this.position = position;
            this.normal = normal;
        }

        public Point3D getNormal() => normal;
        public ShadingMask getShadingMask() => mask;
        public bool hasShadingMask() => mask != null;
        public bool hasValidValue() => valid;

        /// <summary>Casts a ray towards each sky patch against the scene triangles.</summary>
        public void updateShadingMask(int threadIndex, int pointIndex)
        {
            var m = new ShadingMask();
            for (int p = 0; p < Sky.Patches; p++)
                m.Modifier[p] = Scene.Hits(position.X, position.Y, position.Z, Sky.DirX[p], Sky.DirY[p], Sky.DirZ[p]) ? 0f : 1f;
            mask = m;
        }

        public void calculateInsolation(SolarAnalysisController controller)
        {
            var sky = controller.getCumulativeSky();
            var weight = new double[Sky.Patches];
            double diffuseFactor = 0;
            for (int p = 0; p < Sky.Patches; p++)
            {
                double cos = normal.X * Sky.DirX[p] + normal.Y * Sky.DirY[p] + normal.Z * Sky.DirZ[p];
                weight[p] = cos <= 0 ? 0 : cos * (mask == null ? 1 : mask.Modifier[p]);
                diffuseFactor += weight[p] * Sky.Omega[p] / Math.PI;
            }
            double total = 0, best = 0;
            int days = sky.DayDirect.Count;
            for (int d = 0; d < days; d++)
            {
                double day = sky.DayDiffuse[d] * diffuseFactor;
                foreach (var kv in sky.DayDirect[d]) day += kv.Value * weight[kv.Key];
                total += day;
                best = Math.Max(best, day);
            }
            cumulative = total;
            average = days == 0 ? 0 : total / days;
            peak = best;
            valid = true;
        }

        public double getValue(EnumResultAccumulator accumulator)
        {
            switch (accumulator)
            {
                case EnumResultAccumulator.Average: return average;
                case EnumResultAccumulator.Peak: return peak;
                default: return cumulative;
            }
        }

        public void Dispose() { mask = null; }
    }

    /// <summary>The scene the shading masks are cast against: triangles in model coordinates.</summary>
    internal static class Scene
    {
        internal static readonly List<double[]> Triangles = new List<double[]>();
        private static double[][] prepared = new double[0][];

        internal static void Prepare()
        {
            lock (Triangles)
            {
                var list = new List<double[]>();
                foreach (var t in Triangles)
                {
                    // origin, edge1, edge2, and the triangle's box
                    list.Add(new[]
                    {
                        t[0], t[1], t[2], t[3] - t[0], t[4] - t[1], t[5] - t[2], t[6] - t[0], t[7] - t[1], t[8] - t[2],
                        Math.Min(t[0], Math.Min(t[3], t[6])), Math.Min(t[1], Math.Min(t[4], t[7])), Math.Min(t[2], Math.Min(t[5], t[8])),
                        Math.Max(t[0], Math.Max(t[3], t[6])), Math.Max(t[1], Math.Max(t[4], t[7])), Math.Max(t[2], Math.Max(t[5], t[8])),
                    });
                }
                prepared = list.ToArray();
            }
        }

        /// <summary>Whether a ray from o along d hits any triangle (Möller-Trumbore).</summary>
        internal static bool Hits(double ox, double oy, double oz, double dx, double dy, double dz)
        {
            var tris = prepared;
            double[] o = { ox, oy, oz }, d = { dx, dy, dz };
            foreach (var t in tris)
            {
                if (!RayBox(o, d, t)) continue;
                double px = dy * t[8] - dz * t[7], py = dz * t[6] - dx * t[8], pz = dx * t[7] - dy * t[6];
                double det = t[3] * px + t[4] * py + t[5] * pz;
                if (Math.Abs(det) < 1e-12) continue;
                double inv = 1 / det;
                double sx = ox - t[0], sy = oy - t[1], sz = oz - t[2];
                double u = (sx * px + sy * py + sz * pz) * inv;
                if (u < 0 || u > 1) continue;
                double qx = sy * t[5] - sz * t[4], qy = sz * t[3] - sx * t[5], qz = sx * t[4] - sy * t[3];
                double v = (dx * qx + dy * qy + dz * qz) * inv;
                if (v < 0 || u + v > 1) continue;
                double dist = (t[6] * qx + t[7] * qy + t[8] * qz) * inv;
                if (dist > 1e-6) return true;
            }
            return false;
        }

        private static bool RayBox(double[] o, double[] d, double[] t)
        {
            double tmin = 0, tmax = double.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                double lo = t[9 + i] - 1e-9, hi = t[12 + i] + 1e-9;
                if (Math.Abs(d[i]) < 1e-12)
                {
                    if (o[i] < lo || o[i] > hi) return false;
                    continue;
                }
                double a = (lo - o[i]) / d[i], b = (hi - o[i]) / d[i];
                if (a > b) { var s = a; a = b; b = s; }
                tmin = Math.Max(tmin, a);
                tmax = Math.Min(tmax, b);
                if (tmin > tmax) return false;
            }
            return true;
        }
    }

    public static class InputPackageUtil
    {
        public static void ResetInputPackage()
        {
            lock (Scene.Triangles) Scene.Triangles.Clear();
            Scene.Prepare();
        }

        public static void AddTriangle(double x0, double y0, double z0, double x1, double y1, double z1, double x2, double y2, double z2)
        {
            lock (Scene.Triangles) Scene.Triangles.Add(new[] { x0, y0, z0, x1, y1, z1, x2, y2, z2 });
        }

        /// <summary>The ray casts test each triangle's own box (made in Scene.Prepare), so the scene keeps no box of its own.</summary>
        public static void InflateBoundingBox() { }
    }

    public static class SpatialTreeUtil
    {
        /// <summary>Makes the scene's triangles ready for ray casts.</summary>
        public static void GenerateSpatialTree() => Scene.Prepare();
    }
}

namespace Ecotect.Services.API
{
    /// <summary>The namespace the add-in imports; nothing in it is called.</summary>
    internal static class NamespaceMarker { }
}
