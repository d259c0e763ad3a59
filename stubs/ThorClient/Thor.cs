// Stand-in for the weather-file download client. No network: a station's file is the climate data
// stand-in's hourly file of the station, Weather/<usaf>.txt beside this assembly, which is also in the
// solar engine's plain text weather format (one file serves both stand-ins). A station with no file
// there fails as the offline service does.
using System;
using System.IO;

namespace ThorClient
{
    public enum EnumWeatherFileFormat { MRA, WEA }

    public class Thor
    {
        private static readonly string DataFolder = Path.Combine(Path.GetDirectoryName(typeof(Thor).Assembly.Location), "Weather");

        public Thor(string key, string secret, string serialNumber) { }

        public byte[] GetWeatherFileData(int usaf, int wban, EnumWeatherFileFormat format)
        {
            var path = Path.Combine(DataFolder, usaf + ".txt");
            if (!File.Exists(path)) throw new IOException("The weather service is not reachable and has no local file for station " + usaf + "_" + wban + ".");
            return File.ReadAllBytes(path);
        }
    }
}
