using System;

using Autodesk.Revit.DB;
using System.Globalization;

namespace InsolationAnalysis
{
    static class MathUtility
    {
        /// <summary>
        /// Implement the method to adjust the built-up days for display.
        /// For example - adjust the imput Days = 7, to the closest 2-digit display item,
        /// the result should be 10
        /// </summary>
        /// <param name="d">double value</param>
        /// <param name="digits"> remain digits </param>
        public static double SetSigFigs(this double d, int digits)
        {
            // Values at or below 0.001, including all negatives, return 0.
            if (d > 0.001 )
            {
                // Keeps the given number of significant figures. Example: d = 1234, digits = 2
                // gives multiplier 10000; 0.1234 rounds to 0.12, so the result is 1200.
                double multiplier = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(d))) + 1);
                return multiplier * Math.Round(d / multiplier, digits);
            }
            else
                return 0;
        }

        /// <summary>
        /// Get Distance value with its unit 
        /// </summary>
        /// <param name="distance">Distance</param>
        /// <param name="unitSystem">Length unit</param>
        public static string GetValueWithUnitString(this double distance,
                                                    DisplayUnit unitSystem)
        {
            string unitString;
            if(unitSystem == DisplayUnit.METRIC)
            {
                // Input is in feet, and 0.3048 converts it to metres. The en-US culture fixes the
                // dot as decimal separator, so 10 ft gives "3.05" followed by the metre label.
                distance = distance * 0.3048;
                unitString = Properties.Resources.Meter;
            }
            else
            {
                unitString = Properties.Resources.Foot;
            }

            return String.Format(CultureInfo.CreateSpecificCulture("en-US"),
                                            "{0:F2} {1}", distance, unitString);
        }

    }
}
