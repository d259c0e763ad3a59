// Stand-in for the solar engine's weather data and its weather-file reader.
//
// The weather file is plain text (any extension: .wea, .mra):
//   # comment lines start with '#'
//   LOCATION <place name>
//   LATITUDE <degrees, north positive>
//   LONGITUDE <degrees, east positive>
//   TIMEZONE <hours from UTC>
//   <month> <day> <hour> <dni> <dhi> [<ghi>]
// One data line per hour: hour 0-23 in local standard time is the hour that starts then; dni is the
// direct normal and dhi the diffuse horizontal irradiance in W/m2 (ghi is read past). Hours not
// listed are dark. The year has 365 days.
using System;
using System.Globalization;
using System.IO;

namespace Autodesk.Ecotect.EcotectServices
{
    public enum EnumResultLoadWeatherData { SUCCEEDED, LoadAbortedBySaving, FileNotFound, InvalidFormat }

    public class WeatherData
    {
        private static readonly int[] MonthStart = { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334 };
        private readonly float[,] direct = new float[365, 24];
        private readonly float[,] diffuse = new float[365, 24];
        private double latitude, longitude;


        public bool loadFile_WEA(string path, int flags, ref EnumResultLoadWeatherData result)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                result = EnumResultLoadWeatherData.FileNotFound;
                return false;
            }
            bool hasLatitude = false, hasData = false;
            try
            {
                foreach (var raw in File.ReadLines(path))
                {
                    var line = raw.Trim();
                    if (line.Length == 0 || line.StartsWith("#")) continue;
                    var f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    switch (f[0].ToUpperInvariant())
                    {
                        case "LOCATION": continue;
                        case "LATITUDE": latitude = Number(f[1]); hasLatitude = true; continue;
                        case "LONGITUDE": longitude = Number(f[1]); continue;
                        case "TIMEZONE": continue;
                    }
                    int month = (int)Number(f[0]), day = (int)Number(f[1]), hour = (int)Number(f[2]);
                    int doy = MonthStart[month - 1] + day - 1;
                    direct[doy, hour] = (float)Number(f[3]);
                    diffuse[doy, hour] = (float)Number(f[4]);
                    hasData = true;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is IOException)
            {
                result = EnumResultLoadWeatherData.InvalidFormat;
                return false;
            }
            result = hasLatitude && hasData ? EnumResultLoadWeatherData.SUCCEEDED : EnumResultLoadWeatherData.InvalidFormat;
            return result == EnumResultLoadWeatherData.SUCCEEDED;
        }

        private static double Number(string s) => double.Parse(s, CultureInfo.InvariantCulture);

        public double getLatitudeInRadians() => latitude * Math.PI / 180;
        public double getLongitudeInRadians() => longitude * Math.PI / 180;

        /// <summary>Direct normal irradiance (W/m2) of the hour that starts at hour on day (0-364).</summary>
        public float getHourlyDirectRad(int day, int hour) => direct[day, hour];
        public void setHourlyDirectRad(int day, int hour, float value) { direct[day, hour] = value; }
        /// <summary>Diffuse horizontal irradiance (W/m2) of the hour that starts at hour on day (0-364).</summary>
        public float getHourlyDiffuseRad(int day, int hour) => diffuse[day, hour];
        public void setHourlyDiffuseRad(int day, int hour, float value) { diffuse[day, hour] = value; }
    }
}
