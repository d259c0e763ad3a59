// The local energy service's start: EnergyService.exe [prefix] [seconds per run step]
using System;
using System.Globalization;
using System.Threading;

namespace EnergyService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : Service.DefaultPrefix;
            // The seconds per run step is a setting of this stub alone and defaults to 2, so a run
            // reaches Finished about 6 seconds after it is created.
            var step = TimeSpan.FromSeconds(args.Length > 1 ? double.Parse(args[1], CultureInfo.InvariantCulture) : 2);
            new Service(prefix, step).Start();
            Console.WriteLine("Energy service listening on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
