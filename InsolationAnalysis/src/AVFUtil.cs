using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;

namespace InsolationAnalysis
{
    /// <summary>
    /// Helpers for the analysis visualisation: the display styles the panel offers by name.
    /// </summary>
    public static class AVFUtil
    {
        /// <summary>
        /// Creates the add-in's analysis display styles that the document lacks: coloured surfaces
        /// from blue (low) through yellow to red (high), with a legend. Runs inside the caller's
        /// transaction.
        /// </summary>
        public static void CreateAnalysisDisplayStyles(Document doc)
        {
            string[] names =
            {
                Properties.Resources.AVFStyle_SolarAnalysisDefault,
                Properties.Resources.AVFStyle_SolarAnalysisPVDefault,
                Properties.Resources.AVFStyle_SolarAnalysisPVEnergy,
                Properties.Resources.AVFStyle_SolarAnalysisPVPayback,
            };

            HashSet<string> existing = new HashSet<string>(new FilteredElementCollector(doc)
                .OfCategory(BuiltInCategory.OST_AnalysisDisplayStyle).Select(e => e.Name));

            foreach (string name in names.Where(n => !existing.Contains(n)))
            {
                bool payback = name == Properties.Resources.AVFStyle_SolarAnalysisPVPayback;
                AnalysisDisplayColoredSurfaceSettings surfaceSettings = new AnalysisDisplayColoredSurfaceSettings();
                surfaceSettings.ShowGridLines = false;

                AnalysisDisplayColorSettings colorSettings = new AnalysisDisplayColorSettings();
                // A short payback is good, so its scale runs the other way.
                colorSettings.MinColor = payback ? new Color(255, 0, 0) : new Color(0, 0, 255);
                colorSettings.MaxColor = payback ? new Color(0, 0, 255) : new Color(255, 0, 0);
                colorSettings.SetIntermediateColors(new List<AnalysisDisplayColorEntry> { new AnalysisDisplayColorEntry(new Color(255, 255, 0)) });

                AnalysisDisplayLegendSettings legendSettings = new AnalysisDisplayLegendSettings();
                legendSettings.ShowLegend = true;
                legendSettings.NumberOfSteps = 10;

                AnalysisDisplayStyle.CreateAnalysisDisplayStyle(doc, name, surfaceSettings, colorSettings, legendSettings);
            }
        }
    }
}
