// Stand-in for the host API: gbXML export and import of the model.
// Export writes <folder>/<name>.xml: gbXML (feet) with Campus/Location (StationId = the site's weather
// station, Latitude and Longitude in degrees, Name = the place), a Building whose Spaces are the energy
// analytical model's boxes ("sp-<element id>", with Area, Volume and a ShellGeometry of six PolyLoops),
// and a Surface per box face (ExteriorWall, Roof, SlabOnGrade or RaisedFloor).
// Import reads a gbXML file and puts its space loads into the model: each Space "sp-<element id>" that
// has DesignHeatLoad / DesignCoolLoad (watts) sets the parameters "Design Heating Load" and
// "Design Cooling Load" of that element. It needs an open transaction.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB.Analysis;

namespace Autodesk.Revit.DB
{
    public enum ExportEnergyModelType { SpatialElement, BuildingElement }

    public class GBXMLExportOptions
    {
        public ExportEnergyModelType ExportEnergyModelType { get; set; }
    }

    public class GBXMLImportOptions { }

    public partial class Document
    {
        private static readonly XNamespace Gb = "http://www.gbxml.org/schema";

        /// <summary>
        /// The options argument is never read here, so ExportEnergyModelType changes nothing in
        /// this stub, unlike the host API, which uses it to choose between a spatial-element and a
        /// building-element energy model.
        /// </summary>
        public bool Export(string folder, string name, GBXMLExportOptions options)
        {
            var model = EnergyAnalysisDetailModel.GetMainEnergyAnalysisDetailModel(this);
            if (model == null) throw new Exceptions.InvalidOperationException("The document has no energy analytical model.");
            if (model.Spaces.Count == 0) throw new Exceptions.InvalidOperationException("The energy analytical model has no spaces: add masses or rooms.");
            var site = SiteLocation;
            var campus = new XElement(Gb + "Campus", new XAttribute("id", "campus"),
                new XElement(Gb + "Location",
                    new XElement(Gb + "StationId", new XAttribute("IDType", "WMO"), site?.WeatherStationName ?? ""),
                    new XElement(Gb + "Longitude", Num((site?.Longitude ?? 0) * 180 / Math.PI)),
                    new XElement(Gb + "Latitude", Num((site?.Latitude ?? 0) * 180 / Math.PI)),
                    new XElement(Gb + "Name", site?.PlaceName ?? "")));
            var building = new XElement(Gb + "Building", new XAttribute("id", "building"), new XAttribute("buildingType", "Office"),
                new XElement(Gb + "Area", Num(model.Spaces.Sum(FloorArea))));
            campus.Add(building);
            foreach (var e in model.Spaces)
            {
                var faces = ((Solid)e.get_Geometry(new Options()).First()).Faces.Cast<PlanarFace>().ToList();
                building.Add(new XElement(Gb + "Space", new XAttribute("id", "sp-" + e.Id.IntegerValue),
                    new XElement(Gb + "Name", e.Name),
                    new XElement(Gb + "Area", Num(FloorArea(e))),
                    new XElement(Gb + "Volume", Num(FloorArea(e) * (e.Box.Max.Z - e.Box.Min.Z))),
                    new XElement(Gb + "ShellGeometry", new XAttribute("id", "sh-" + e.Id.IntegerValue),
                        new XElement(Gb + "ClosedShell", faces.Select(Loop)))));
                foreach (var f in faces)
                    campus.Add(new XElement(Gb + "Surface", new XAttribute("id", "su-" + e.Id.IntegerValue + "-" + faces.IndexOf(f)),
                        new XAttribute("surfaceType", f.FaceNormal.Z > 0.5 ? "Roof" : f.FaceNormal.Z < -0.5 ? (f.Origin.Z <= 0 ? "SlabOnGrade" : "RaisedFloor") : "ExteriorWall"),
                        new XElement(Gb + "AdjacentSpaceId", new XAttribute("spaceIdRef", "sp-" + e.Id.IntegerValue)),
                        new XElement(Gb + "PlanarGeometry", Loop(f))));
            }
            new XDocument(new XElement(Gb + "gbXML", new XAttribute("version", "0.37"), new XAttribute("temperatureUnit", "C"),
                new XAttribute("lengthUnit", "Feet"), new XAttribute("areaUnit", "SquareFeet"), new XAttribute("volumeUnit", "CubicFeet"),
                new XAttribute("useSIUnitsForResults", "true"), campus)).Save(Path.Combine(folder, name + ".xml"));
            return true;
        }

        public bool Import(string file, GBXMLImportOptions options)
        {
            RequireTransaction();
            var root = XDocument.Load(file).Root;
            if (root == null || root.Name.LocalName != "gbXML") throw new Exceptions.ArgumentException("The file is not gbXML.");
            foreach (var space in root.Descendants(root.Name.Namespace + "Space"))
            {
                int id;
                var ref_ = ((string)space.Attribute("id") ?? "").Replace("sp-", "");
                var element = int.TryParse(ref_, NumberStyles.Integer, CultureInfo.InvariantCulture, out id) ? GetElement(new ElementId(id)) : null;
                if (element == null) continue;
                foreach (var load in new[] { Tuple.Create("DesignHeatLoad", "Design Heating Load"), Tuple.Create("DesignCoolLoad", "Design Cooling Load") })
                {
                    var value = space.Element(root.Name.Namespace + load.Item1);
                    if (value != null) element.AddParameter(load.Item2, StorageType.Double).Set(double.Parse(value.Value, CultureInfo.InvariantCulture));
                }
            }
            return true;
        }

        private static double FloorArea(Element e) => (e.Box.Max.X - e.Box.Min.X) * (e.Box.Max.Y - e.Box.Min.Y);

        private static XElement Loop(PlanarFace f)
        {
            var b = f.GetBoundingBox();
            var corners = new[] { new UV(0, 0), new UV(b.Max.U, 0), new UV(b.Max.U, b.Max.V), new UV(0, b.Max.V) }.Select(f.Evaluate);
            return new XElement(Gb + "PolyLoop", corners.Select(p => new XElement(Gb + "CartesianPoint",
                new XElement(Gb + "Coordinate", Num(p.X)), new XElement(Gb + "Coordinate", Num(p.Y)), new XElement(Gb + "Coordinate", Num(p.Z)))));
        }

        private static string Num(double d) => d.ToString("R", CultureInfo.InvariantCulture);
    }
}
