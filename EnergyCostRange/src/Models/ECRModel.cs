/*
 * Holds the state of one insight request as GenerateInsight360 fills it: project name, exported
 * gbXML, tokens, and the project and run ids the service returns.
 */
using System;
using System.Xml;

namespace EnergyCostRange.Models
{
    /// <summary>
    ///     ECRModel
    /// </summary>
    public class ECRModel
    {
        public Autodesk.Revit.DB.Document RevitDocument { get; set; }
        public XmlDocument GbxmlDocument { get; set; }
        public Guid DashboardToken { get; set; }
        public Guid SimulationClientToken { get; set; }
        public string ProjectName { get; set; }

        public int ProjectId { get; set; }

        public int RunId { get; set; }
    }
}
