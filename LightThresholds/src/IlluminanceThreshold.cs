/*
 * Pairs an integer foot-candle ceiling with display text; the constructor sets both, and the
 * properties let callers read or replace them.
 */
namespace LightThresholds
{
    public class IlluminanceThreshold
    {
        int maxFootCandles;
        public int MaxFootCandles
        {
            get { return maxFootCandles; }
            set { maxFootCandles = value; }
        }
        string displayText;
        public string DisplayText
        {
            get { return displayText; }
            set { displayText = value; }
        }

        /// <summary>
        /// Stores both arguments unchecked, so negative values or null text are kept as given.
        /// </summary>
        public IlluminanceThreshold(int footCandles, string text)
        {
            maxFootCandles = footCandles;
            displayText = text;
        }
    }
}
