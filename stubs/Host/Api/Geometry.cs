// Stand-in for the host API: geometry. Every model element with geometry is an axis-aligned box (feet),
// given as a Solid of six planar faces whose references stay the same for the element's life.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public static readonly XYZ Zero = new XYZ(0, 0, 0);
        public static readonly XYZ BasisX = new XYZ(1, 0, 0);
        public static readonly XYZ BasisY = new XYZ(0, 1, 0);
        public static readonly XYZ BasisZ = new XYZ(0, 0, 1);

        public XYZ() { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public double this[int i] => i == 0 ? X : i == 1 ? Y : Z;

        public double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);
        public double DistanceTo(XYZ p) => (this - p).GetLength();
        public XYZ CrossProduct(XYZ p) => new XYZ(Y * p.Z - Z * p.Y, Z * p.X - X * p.Z, X * p.Y - Y * p.X);

        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator *(XYZ a, double d) => new XYZ(a.X * d, a.Y * d, a.Z * d);
        public static XYZ operator *(double d, XYZ a) => a * d;

        public override string ToString() => FormattableString.Invariant($"({X:0.000000000}, {Y:0.000000000}, {Z:0.000000000})");
    }

    public class UV
    {
        public UV(double u, double v) { U = u; V = v; }
        public double U { get; }
        public double V { get; }
        public override string ToString() => FormattableString.Invariant($"({U}, {V})");
    }

    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; }
        public XYZ Max { get; set; }
    }

    public class BoundingBoxUV
    {
        public BoundingBoxUV(double minU, double minV, double maxU, double maxV)
        {
            Min = new UV(minU, minV);
            Max = new UV(maxU, maxV);
        }
        public UV Min { get; }
        public UV Max { get; }
    }

    public class Options
    {
        /// <summary>
        /// This stub never reads ComputeReferences, because get_Geometry ignores its options. Faces
        /// here always carry a Reference, while the host API gives faces a null Reference unless
        /// this flag is set.
        /// </summary>
        public bool ComputeReferences { get; set; }
    }

    public enum Visibility { Visible, Invisible }

    public abstract class GeometryObject
    {
        /// <summary>
        /// This stub always reports Visible, unlike the host API, where the value follows the
        /// geometry object's actual visibility.
        /// </summary>
        public Visibility Visibility => Visibility.Visible;
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> items;
        internal GeometryElement(IEnumerable<GeometryObject> items) { this.items = items.ToList(); }

        public BoundingBoxXYZ GetBoundingBox()
        {
            var solids = items.OfType<Solid>().ToList();
            if (solids.Count == 0) return null;
            return new BoundingBoxXYZ
            {
                Min = new XYZ(solids.Min(s => s.Min.X), solids.Min(s => s.Min.Y), solids.Min(s => s.Min.Z)),
                Max = new XYZ(solids.Max(s => s.Max.X), solids.Max(s => s.Max.Y), solids.Max(s => s.Max.Z)),
            };
        }

        public IEnumerator<GeometryObject> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class Solid : GeometryObject
    {
        internal Solid(Element owner, XYZ min, XYZ max)
        {
            Owner = owner;
            Min = min;
            Max = max;
            var dx = max.X - min.X; var dy = max.Y - min.Y; var dz = max.Z - min.Z;
            // Six faces, each parameterised along two box axes so that its normal points outwards.
            var faces = new[]
            {
                new PlanarFace(owner, 0, new XYZ(min.X, min.Y, max.Z), XYZ.BasisX, XYZ.BasisY, dx, dy),  // top
                new PlanarFace(owner, 1, new XYZ(min.X, max.Y, min.Z), XYZ.BasisX, -1 * XYZ.BasisY, dx, dy), // bottom
                new PlanarFace(owner, 2, new XYZ(min.X, min.Y, min.Z), XYZ.BasisX, XYZ.BasisZ, dx, dz),  // south (-Y)
                new PlanarFace(owner, 3, new XYZ(max.X, max.Y, min.Z), -1 * XYZ.BasisX, XYZ.BasisZ, dx, dz), // north (+Y)
                new PlanarFace(owner, 4, new XYZ(max.X, min.Y, min.Z), XYZ.BasisY, XYZ.BasisZ, dy, dz),  // east (+X)
                new PlanarFace(owner, 5, new XYZ(min.X, max.Y, min.Z), -1 * XYZ.BasisY, XYZ.BasisZ, dy, dz), // west (-X)
            };
            Faces = new FaceArray(faces);
            Volume = dx * dy * dz;
        }

        internal Element Owner { get; }
        internal XYZ Min { get; }
        internal XYZ Max { get; }
        public FaceArray Faces { get; }
        public double Volume { get; }
    }

    public class FaceArray : IEnumerable
    {
        private readonly List<Face> faces;
        internal FaceArray(IEnumerable<Face> faces) { this.faces = faces.ToList(); }
        public int Size => faces.Count;
        public Face get_Item(int index) => faces[index];
        [System.Runtime.CompilerServices.IndexerName("ItemOf")]
        public Face this[int index] => faces[index];
        public IEnumerator GetEnumerator() => faces.GetEnumerator();
    }

    /// <summary>Points at one face of one element; equal references name the same face.</summary>
    public class Reference
    {
        internal Reference(ElementId id, int faceIndex)
        {
            ElementId = id;
            FaceIndex = faceIndex;
        }

        public ElementId ElementId { get; }
        internal int FaceIndex { get; }
        public override bool Equals(object obj) => obj is Reference r && r.ElementId == ElementId && r.FaceIndex == FaceIndex;
        public override int GetHashCode() => ElementId.IntegerValue * 8 + FaceIndex;
    }

    public abstract partial class Face : GeometryObject
    {
        public abstract double Area { get; }
        public abstract Reference Reference { get; }
        public abstract BoundingBoxUV GetBoundingBox();
        public abstract XYZ Evaluate(UV point);
        public abstract XYZ ComputeNormal(UV point);
        public abstract Mesh Triangulate();

        public bool IsInside(UV point)
        {
            var b = GetBoundingBox();
            return point.U >= b.Min.U && point.U <= b.Max.U && point.V >= b.Min.V && point.V <= b.Max.V;
        }
    }

    /// <summary>A rectangle: origin + u*XVector + v*YVector, 0≤u≤width, 0≤v≤height.</summary>
    public class PlanarFace : Face
    {
        private readonly double width, height;
        private readonly Reference reference;

        internal PlanarFace(Element owner, int index, XYZ origin, XYZ xAxis, XYZ yAxis, double width, double height)
        {
            Origin = origin;
            XVector = xAxis;
            YVector = yAxis;
            this.width = width;
            this.height = height;
            FaceNormal = xAxis.CrossProduct(yAxis);
            reference = new Reference(owner.Id, index);
        }

        public XYZ Origin { get; }
        public XYZ XVector { get; }
        public XYZ YVector { get; }
        public XYZ FaceNormal { get; }
        public override double Area => width * height;
        public override Reference Reference => reference;
        public override BoundingBoxUV GetBoundingBox() => new BoundingBoxUV(0, 0, width, height);
        public override XYZ Evaluate(UV p) => Origin + XVector * p.U + YVector * p.V;
        public override XYZ ComputeNormal(UV p) => FaceNormal;

        public override Mesh Triangulate()
        {
            var a = Origin; var b = Evaluate(new UV(width, 0)); var c = Evaluate(new UV(width, height)); var d = Evaluate(new UV(0, height));
            return new Mesh(new[] { new MeshTriangle(a, b, c), new MeshTriangle(a, c, d) });
        }
    }

    public class Mesh : GeometryObject
    {
        private readonly List<MeshTriangle> triangles;
        internal Mesh(IEnumerable<MeshTriangle> triangles) { this.triangles = triangles.ToList(); }
        public int NumTriangles => triangles.Count;
        public MeshTriangle get_Triangle(int index) => triangles[index];
    }

    public class MeshTriangle
    {
        internal MeshTriangle(params XYZ[] points) { Points = points; }
        internal XYZ[] Points { get; }
        public XYZ get_Vertex(int index) => Points[index];
    }

    public class Transform
    {
        public XYZ Origin { get; set; } = XYZ.Zero;
        /// <summary>
        /// This stub applies only the translation, because it has no basis vectors. The host
        /// Transform also maps the point through its BasisX, BasisY and BasisZ before adding the
        /// origin.
        /// </summary>
        public XYZ OfPoint(XYZ p) => p + Origin;
    }

    public partial class Element
    {
        private Solid solid;

        /// <summary>The element's box in model coordinates (feet), or null when it has no geometry.</summary>
        internal BoundingBoxXYZ Box { get; set; }

        public GeometryElement get_Geometry(Options options)
        {
            if (Box == null) return null;
            if (solid == null) solid = new Solid(this, Box.Min, Box.Max);
            return new GeometryElement(new GeometryObject[] { solid });
        }

        public BoundingBoxXYZ get_BoundingBox(View view) => Box == null ? null : new BoundingBoxXYZ { Min = Box.Min, Max = Box.Max };

        public GeometryObject GetGeometryObjectFromReference(Reference reference)
        {
            if (reference == null || reference.ElementId != Id) return null;
            var geometry = get_Geometry(new Options());
            return reference.FaceIndex < 0 ? (GeometryObject)solid : solid?.Faces[reference.FaceIndex];
        }
    }

    /// <summary>Model elements that are boxes: masses and other family instances, floors, roofs.</summary>
    public partial class FamilyInstance : Element { }
    public partial class HostObject : Element { }
    public partial class Floor : HostObject { }
    public partial class RoofBase : HostObject { }
    public partial class FootPrintRoof : RoofBase { }
}

namespace Autodesk.Revit.DB.Architecture
{
    public partial class Room : Element
    {
        public double Area => Box == null ? 0 : (Box.Max.X - Box.Min.X) * (Box.Max.Y - Box.Min.Y);
    }
}
