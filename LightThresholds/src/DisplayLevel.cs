using System;

namespace LightThresholds
{
    /// <summary>
    /// A level as the analysis dialog lists it. Levels order by elevation, so that a sorted list of
    /// them runs from the lowest up and two levels at one elevation count as one.
    /// </summary>
    public class DisplayLevel : IComparable<DisplayLevel>
    {
        public DisplayLevel(string name, double elevation, int id)
        {
            Name = name;
            Elevation = elevation;
            ID = id;
        }

        public string Name { get; }
        public double Elevation { get; }
        public int ID { get; }

        public int CompareTo(DisplayLevel other)
        {
            return Elevation.CompareTo(other.Elevation);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>What the user chose in the dialog shown while an analysis is pending.</summary>
    public enum PendingAnalysisResponse { waitForAnalysis }

    /// <summary>What the user chose when the finished analysis asked about its charge.</summary>
    public enum AnalysisCompleteResponse { freeAnalsis, cancelAnalysis, payForAnalysis, unpaidAnalysis }
}
