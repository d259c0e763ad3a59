using System;

namespace InsolationAnalysis
{
    /// <summary>
    /// The PVPanel object.
    /// </summary>
    public class PVPanel
    {
        /// <summary>
        /// Cost figures derived from efficiency, panel area and a cost per watt. All are read-only
        /// after construction.
        /// </summary>
        private String m_Name;
        private double m_PercentEfficiency;
        private double m_Area;
        private double m_CostPerWatt;
        /// <summary>
        /// The same installation cost per watt is added for every panel.
        /// </summary>
        private const double InstallationCostPerWatt = 2.1;

        /// <summary>
        /// Constructor that creates a new instance of the PVPanel class.
        /// </summary>
        /// <param name="name">PV Panel Name.</param>
        /// <param name="percEff">Percentage of Efficiency.</param>
        /// <param name="area">Panel Area.</param>
        /// <param name="cost">Panel Costs Parameter.</param>
        public PVPanel(String name, double percEff, double area, double cost)
        {
            m_Name = name;
            m_PercentEfficiency = percEff;
            m_Area = area;
            m_CostPerWatt = cost;
        }

        /// <summary>
        /// The Name of the current PV Panel.
        /// </summary>
        public String Name
        {
            get { return m_Name; }
        }

        /// <summary>
        /// Percentage of efficiency.
        /// </summary>
        public double PercentEfficiency
        {
            get { return m_PercentEfficiency; }
        }

        /// <summary>
        /// Panel Area
        /// </summary>
        public double Area
        {
            get { return m_Area; }
        }

        /// <summary>
        /// The panel cost per watt
        /// </summary>
        public double CostPerWatt
        {
            get { return m_CostPerWatt; }
        }

        /// <summary>
        /// Installated cost per watt, combining panel cost with installation cost.
        /// </summary>
        public double InstalledCostPerWatt
        {
            get { return m_CostPerWatt + InstallationCostPerWatt; }
        }

        /// <summary>
        /// Panel costs relative to square meter
        /// </summary>
        public double PanelCostPerSquareMeter
        {
            // Efficiency is used as given, so 0.15 and 15 give results 100 times apart. With 0.15
            // and 3.0 per watt: 0.15 × 3.0 × 1000 = 450.
            get { return m_PercentEfficiency * m_CostPerWatt * 1000; }
        }

        /// <summary>
        /// Panel cost per panel
        /// </summary>
        public double PanelCostPerPanel
        {
            get { return m_Area * PanelCostPerSquareMeter; }
        }

        /// <summary>
        /// Installation cost per square meter
        /// </summary>
        public double InstalledCostPerSquareMeter
        {
            // Installation part only. With 0.15: 0.15 × 2.1 × 1000 = 315.
            get { return m_PercentEfficiency * InstallationCostPerWatt * 1000; }
        }

        /// <summary>
        /// Installed panel cost per square meter.
        /// </summary>
        public double InstalledCostPerAreaSquareMeter
        {
            // Equals panel plus installation per square meter. With 0.15 and 3.0: (3.0 + 2.1) ×
            // 0.15 × 1000 = 765 = 450 + 315.
            get { return InstalledCostPerWatt * m_PercentEfficiency * 1000;}
        }

        /// <summary>
        /// Installed cost per panel
        /// </summary>
        public double InstalledCostPerPanel
        {
            // With 765 per square meter and area 1.6: 765 × 1.6 = 1224.
            get { return InstalledCostPerAreaSquareMeter * m_Area; }
        }
    }
}
