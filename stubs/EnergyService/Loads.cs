// Part of the local energy service stand-in: design heating and cooling loads per space, worked out from
// an uploaded gbXML (feet) by a steady-state balance, in place of the service's simulation:
//   envelope  UA = sum over the space's surfaces of area x U (wall 0.35, roof 0.25, floor 0.30 W/m2K)
//   air       0.5 air changes per hour: volume x 0.5 x 1.2 kg/m3 x 1005 J/kgK / 3600 s
//   heating   (UA + air) x (21 - (-10)) K
//   cooling   (UA + air) x (32 - 24) K + 30 W/m2 of floor for people, lights and equipment
// The loads gbXML is the uploaded one with DesignHeatLoad and DesignCoolLoad (watts) added to each Space.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Xml.Linq;

namespace EnergyService
{
    public class SpaceLoad
    {
        public string Id, Name;
        public double FloorArea, Heating, Cooling;
    }

    public class Loads
    {
        private const double SquareMetre = 0.09290304, CubicMetre = 0.028316846592;
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public List<SpaceLoad> Spaces { get; } = new List<SpaceLoad>();

        /// <summary>The loads of a gbXML's spaces, or null when it has none.</summary>
        public static Loads Of(XDocument gbxml)
        {
            var ns = gbxml.Root.Name.Namespace;
            var loads = new Loads();
            foreach (var space in gbxml.Descendants(ns + "Space"))
            {
                var id = (string)space.Attribute("id");
                var ua = gbxml.Descendants(ns + "Surface")
                    .Where(s => s.Elements(ns + "AdjacentSpaceId").Any(a => (string)a.Attribute("spaceIdRef") == id))
                    .Sum(s => Area(s.Descendants(ns + "PolyLoop").First(), ns) * SquareMetre * U((string)s.Attribute("surfaceType")));
                var air = (double)space.Element(ns + "Volume") * CubicMetre * 0.5 * 1.2 * 1005 / 3600;
                var floor = (double)space.Element(ns + "Area") * SquareMetre;
                loads.Spaces.Add(new SpaceLoad
                {
                    Id = id, Name = (string)space.Element(ns + "Name"), FloorArea = floor,
                    Heating = Math.Round((ua + air) * 31, 1), Cooling = Math.Round((ua + air) * 8 + 30 * floor, 1),
                });
            }
            return loads.Spaces.Count == 0 ? null : loads;
        }

        private static double U(string surfaceType) =>
            surfaceType == "Roof" ? 0.25 : surfaceType == "ExteriorWall" ? 0.35 : 0.30;

        /// <summary>The area of a planar polygon: half the length of the sum of its edges' cross products.</summary>
        private static double Area(XElement loop, XNamespace ns)
        {
            var p = loop.Elements(ns + "CartesianPoint").Select(c => c.Elements(ns + "Coordinate").Select(x => (double)x).ToArray()).ToList();
            double x = 0, y = 0, z = 0;
            for (int i = 0; i < p.Count; i++)
            {
                var a = p[i]; var b = p[(i + 1) % p.Count];
                x += a[1] * b[2] - a[2] * b[1];
                y += a[2] * b[0] - a[0] * b[2];
                z += a[0] * b[1] - a[1] * b[0];
            }
            return Math.Sqrt(x * x + y * y + z * z) / 2;
        }

        public XDocument Gbxml(XDocument uploaded)
        {
            var copy = new XDocument(uploaded);
            var ns = copy.Root.Name.Namespace;
            foreach (var space in copy.Descendants(ns + "Space"))
            {
                var load = Spaces.First(s => s.Id == (string)space.Attribute("id"));
                space.Add(new XElement(ns + "DesignHeatLoad", new XAttribute("unit", "Watt"), load.Heating.ToString("R", Inv)),
                    new XElement(ns + "DesignCoolLoad", new XAttribute("unit", "Watt"), load.Cooling.ToString("R", Inv)));
            }
            return copy;
        }

        public string Html(string runTitle) => Service.Html("Heating and cooling loads: " + runTitle,
            "<p>Design conditions: heating 21 °C inside, -10 °C outside; cooling 24 °C inside, 32 °C outside, 30 W/m² internal gains; 0.5 air changes per hour.</p>" +
            "<table><tr><th>Space</th><th>Floor area (m²)</th><th>Heating load (kW)</th><th>Cooling load (kW)</th></tr>" +
            string.Concat(Spaces.Select(s => "<tr><td>" + HttpUtility.HtmlEncode(s.Name) + "</td><td>" + s.FloorArea.ToString("0.0", Inv) + "</td><td>" +
                (s.Heating / 1000).ToString("0.00", Inv) + "</td><td>" + (s.Cooling / 1000).ToString("0.00", Inv) + "</td></tr>")) +
            "<tr><th>Total</th><th>" + Spaces.Sum(s => s.FloorArea).ToString("0.0", Inv) + "</th><th>" + (Spaces.Sum(s => s.Heating) / 1000).ToString("0.00", Inv) +
            "</th><th>" + (Spaces.Sum(s => s.Cooling) / 1000).ToString("0.00", Inv) + "</th></tr></table>");
    }
}
