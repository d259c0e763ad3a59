// Stand-in for the weather-data client. No network: a station's hourly data is read from
// Weather/<station id>.txt beside this assembly. Each line of that file is
// "month day hour dni dhi ghi" (hour 0-23 in local standard time, irradiance in W/m2);
// lines starting with '#' are comments, lines starting with a keyword (the solar engine's LOCATION,
// LATITUDE, ... header, so that the weather-file client serves the same file) are passed over, and
// hours not listed are dark (all zero).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ClimateData
{
    public class WeatherDataHour
    {
        public DateTime Time;
        public double dni, dhi, ghi;
    }

    public class ClimateServerUtil
    {
        /// <summary>The year the hours are dated in; the data is a typical year.</summary>
        private const int Year = 2010;

        private readonly Dictionary<DateTime, WeatherDataHour> hours = new Dictionary<DateTime, WeatherDataHour>();

        public static string DataFolder = Path.Combine(Path.GetDirectoryName(new Uri(typeof(ClimateServerUtil).Assembly.CodeBase).LocalPath), "Weather");

        /// <summary>Reads the station's hourly data; false when the station has no data file.</summary>
        public bool LoadWeatherData(string stationId)
        {
            var path = Path.Combine(DataFolder, stationId + ".txt");
            if (string.IsNullOrEmpty(stationId) || !File.Exists(path)) return false;
            hours.Clear();
            foreach (var line in File.ReadLines(path))
            {
                if (line.StartsWith("#") || line.Trim().Length == 0 || char.IsLetter(line.Trim()[0])) continue;
                var f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                var time = new DateTime(Year, (int)f[0], (int)f[1], (int)f[2], 0, 0);
                hours[time] = new WeatherDataHour { Time = time, dni = f[3], dhi = f[4], ghi = f[5] };
            }
            WeatherDataByDays = new Dictionary<int, IList<WeatherDataHour>>();
            for (int day = 1; day <= 365; day++)
            {
                var date = new DateTime(Year, 1, 1).AddDays(day - 1);
                WeatherDataByDays[day] = Enumerable.Range(0, 24).Select(h => At(date.AddHours(h))).ToList();
            }
            return hours.Count > 0;
        }

        /// <summary>The last loaded station's hours by day of the year (1-365), 24 a day.</summary>
        public static Dictionary<int, IList<WeatherDataHour>> WeatherDataByDays { get; private set; }

        private WeatherDataHour At(DateTime time)
        {
            var t = new DateTime(Year, time.Month, time.Day, time.Hour, 0, 0);
            WeatherDataHour h;
            return hours.TryGetValue(t, out h) ? h : new WeatherDataHour { Time = t };
        }

        /// <summary>
        /// The clearest day (most direct irradiance) within two weeks either side of the date, and
        /// its 9:00 and 15:00 hours.
        /// </summary>
        public bool GetBestDay(DateTime date, ref WeatherDataHour am, ref WeatherDataHour pm)
        {
            if (hours.Count == 0) return false;
            var center = new DateTime(Year, date.Month, date.Day);
            var best = Enumerable.Range(-14, 29).Select(i => center.AddDays(i))
                .OrderByDescending(d => Enumerable.Range(0, 24).Sum(h => At(d.AddHours(h)).dni)).ThenBy(d => Math.Abs((d - center).Days)).First();
            am = At(best.AddHours(9));
            pm = At(best.AddHours(15));
            return am.dni > 0 && pm.dni > 0;
        }

        public string GetDateTimeString(WeatherDataHour hour) => hour.Time.ToString("yyyy-MM-dd H:mm:ss", CultureInfo.InvariantCulture);

        /// <summary>The hours from 8:00 to 17:00 of every day of the year.</summary>
        public IList<WeatherDataHour> GetDaylightingAutomationHours()
        {
            if (hours.Count == 0) return null;
            var list = new List<WeatherDataHour>();
            for (var day = new DateTime(Year, 1, 1); day.Year == Year; day = day.AddDays(1))
                for (int h = 8; h < 18; h++) list.Add(At(day.AddHours(h)));
            return list;
        }

        public double GetDirectNormalIrradiance(DateTime time) => At(time).dni;
    }
}
