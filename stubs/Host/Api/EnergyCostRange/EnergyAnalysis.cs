// Stand-in for the host API: a document's energy settings and its energy analytical model. The
// analytical model is the set of spaces that an energy export writes: the boxes of the masses and/or
// rooms, as the analysis mode says, taken when the model is created.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Analysis
{
    public enum AnalysisMode { ConceptualMasses, BuildingElements, ConceptualMassesAndBuildingElements }

    public enum EnergyModelType { SpatialElement, BuildingElement }

    public class EnergyDataSettings
    {
        private readonly Document document;
        private AnalysisMode analysisType = AnalysisMode.BuildingElements;

        private EnergyDataSettings(Document document) { this.document = document; }

        public static EnergyDataSettings GetFromDocument(Document document) =>
            document.energyDataSettings ?? (document.energyDataSettings = new EnergyDataSettings(document));

        public AnalysisMode AnalysisType
        {
            get { return analysisType; }
            set
            {
                document.RequireTransaction();
                var old = analysisType;
                analysisType = value;
                document.Record(() => analysisType = old);
            }
        }
    }

    public class EnergyAnalysisDetailModelOptions
    {
        public EnergyModelType EnergyModelType { get; set; }
    }

    /// <summary>Lives only inside the transaction that creates it (it is not written to the model file).</summary>
    public class EnergyAnalysisDetailModel : Element
    {
        /// <summary>The model elements whose boxes are the analytical spaces.</summary>
        internal List<Element> Spaces { get; private set; }

        public static EnergyAnalysisDetailModel GetMainEnergyAnalysisDetailModel(Document document) =>
            document.AllElements.OfType<EnergyAnalysisDetailModel>().FirstOrDefault();

        public static EnergyAnalysisDetailModel Create(Document document, EnergyAnalysisDetailModelOptions options)
        {
            document.RequireTransaction();
            var mode = EnergyDataSettings.GetFromDocument(document).AnalysisType;
            var masses = mode != AnalysisMode.BuildingElements;
            var rooms = mode != AnalysisMode.ConceptualMasses;
            var spaces = document.AllElements.Where(e => e.Box != null && e.Category != null &&
                ((masses && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Mass) ||
                 (rooms && e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Rooms))).OrderBy(e => e.Id.IntegerValue).ToList();
            return document.Add(new EnergyAnalysisDetailModel { Name = "Energy analytical model", Spaces = spaces });
        }
    }
}

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        internal Analysis.EnergyDataSettings energyDataSettings;
    }
}
