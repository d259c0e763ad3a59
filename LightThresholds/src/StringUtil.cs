/*
 * Formats doubles with the en-US culture, so 0.5 gives "0.5", never "0,5".
 */
using System.Globalization;

namespace LightThresholds
{
    public class StringUtil
    {
        public static string GetDecimalString(double value)
        {
            return value.ToString(CultureInfo.CreateSpecificCulture("en-US"));  // always use period
        }

    }
}
