/*
 * Builds shading geometry from the elements of a view. Update clears the input package, then walks
 * every non-type element in the view. It skips invisible geometry and rejected elements, gathers
 * solids from nested geometry and instances, and feeds each of their triangles to
 * InputPackageUtil. Meshes found inside instances are added during that walk, with their instance
 * transform. Only after all triangles are added does it inflate the bounding box and generate the
 * spatial tree.
 */
using Autodesk.Ecotect.EcotectServices;
using Autodesk.Revit.DB;

using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace InsolationAnalysis
{
    public class ShadingMaskMgr
    {
        public ShadingMaskMgr()
        {
        }

        /// <summary>
        /// A null view returns before the reset, so this call leaves any earlier package untouched.
        /// </summary>
        public void Update(Document doc, View view)
        {
            // no view no shadings
            if (null == view)
            {
                return;
            }

            // This must run before any triangle is added, or triangles from an earlier update
            // would mix with this one.
            InputPackageUtil.ResetInputPackage();//clear all analysis caches 

            InsolationAnalysisModel.GetInstance();

            // Scoping the collector to the view's id limits the pass to that view's elements, and
            // WhereElementIsNotElementType drops type elements.
            FilteredElementCollector collector = new FilteredElementCollector(doc, view.Id);

            DateTime now = DateTime.Now;

            // The same default Options are used to read every element's geometry.
            Options op = new Options();
            foreach (Element elem in collector.WhereElementIsNotElementType())
            {

                GeometryObject geomObject = elem.get_Geometry(op);
                if (null != geomObject)
                {
                    if (geomObject.Visibility == Visibility.Invisible)
                    {
                        continue;
                    }

                    if ( !IsValidShadowElement(elem, view) )
                    {
                        continue;
                    }

                    IList<Solid> solids = new List<Solid>();
                    // Collects the solids of the whole geometry tree. Meshes found inside
                    // instances go to the mask during this call, not into this list.
                    GetSolids(geomObject, ref solids);

                    foreach (Solid solid in solids)
                    {
                        foreach (Face face in solid.Faces)
                        {
                            // Each face is triangulated. These solids are already in model
                            // coordinates, so no transform is passed.
                            Mesh mesh = face.Triangulate();
                            if (null != (object)mesh)
                            {
                                AddMeshToMask(mesh, null);
                            }
                        }
                    }
                }
            }

            // Timing output goes only to the debug listeners.
            Debug.WriteLine("Triangulate: " + (DateTime.Now - now).TotalMilliseconds.ToString() + " milliseconds.");

            now = DateTime.Now;

            // Both steps run after every triangle is added, with the box inflated before the tree
            // is generated.
            InputPackageUtil.InflateBoundingBox();

            SpatialTreeUtil.GenerateSpatialTree();

            Debug.WriteLine("GenerateSpatialTree : " + (DateTime.Now - now).TotalMilliseconds.ToString() + " milliseconds.");
        }

        /// <summary>
        /// An element counts as shade only if it has a category, is not hidden in the view, and its
        /// category id is not in the list below. An element with no category returns false before
        /// IsHidden is called.
        /// </summary>
        public Boolean IsValidShadowElement(Element elem, View view)
        {
            if (elem.Category == null)
                return false;

            Boolean bValid = false;

            if (elem.IsHidden(view))   //we don't add visible element is hidden in view. 
            {
                return false;
            }

            // category ids of elements that are not added as shade geometry
            switch (elem.Category.Id.IntegerValue)
            {
                // Every listed id falls through to the same false result.
                case -2009620:
                case -2009619:
                case -2009612:
                case -2009611:
                case -2009610:
                case -2009609:
                case -2003417:
                case -2003412:
                case -2003411:
                case -2003403:
                case -2000500:
                case -2000304:
                case -2000303:
                case -2000240:
                case -2000117:
                    bValid = false;
                    break;
                // Any category id not listed is accepted.
                default:
                    bValid = true;
                    break;
            }

            return bValid;
        }

        /// <summary>
        /// Recursive walk. A Solid is collected, a GeometryElement is descended item by item, and a
        /// GeometryInstance has its symbol geometry walked with the instance transform. Other
        /// geometry types add nothing.
        /// </summary>
        private void GetSolids(GeometryObject geomObj, ref IList<Solid> solids)
        {
            Solid solid = geomObj as Solid;

            if (null != (object)solid)
            {
                // Solids with no faces or no edges are dropped, so empty solids never reach
                // triangulation.
                if (solid.Faces.Size > 0 && solid.Edges.Size > 0)
                {
                    solids.Add(solid);
                }
                return;
            }

            GeometryElement geomElem = geomObj as GeometryElement;
            if (null != (object)geomElem)
            {
                System.Collections.IEnumerator ite = geomElem.GetEnumerator();
                // Reset places the enumerator before the first item, so MoveNext begins at the
                // start.
                ite.Reset();
                while (ite.MoveNext())
                {
                    GeometryObject geomItemObj = ite.Current as GeometryObject;
                    if (null != geomItemObj)
                    {
                        GetSolids(geomItemObj, ref solids);
                    }
                }
                return;
            }

            GeometryInstance geomInstance = geomObj as GeometryInstance;
            if (null != (object)geomInstance)
            {
                // Symbol geometry is in the symbol's own coordinates, so each item needs the
                // instance transform.
                GeometryElement geomElemTrans = geomInstance.SymbolGeometry;
                System.Collections.IEnumerator ite = geomElemTrans.GetEnumerator();
                ite.Reset();
                while (ite.MoveNext())
                {
                    GeometryObject geomItemObj = ite.Current as GeometryObject;
                    if (null != geomItemObj)
                    {
                        Transform transform = geomInstance.Transform;
                        // Only Solid and Mesh items are handled here. Other item kinds in the
                        // symbol geometry are not descended.
                        Solid solidInstance = geomItemObj as Solid;
                        if (null != (object)solidInstance)
                        {
                            // Solids here are moved into model coordinates by the instance
                            // transform before they are collected.
                            GetSolids(SolidUtils.CreateTransformed(solidInstance, transform), ref solids);    // instance solid geometry -> solid
                        }
                        Mesh mesh = geomItemObj as Mesh;
                        if (null != (object)mesh)
                        {
                            // Meshes bypass the solid list and go straight to the mask, with the
                            // transform applied to each vertex.
                            AddMeshToMask(mesh, transform);  // mesh geometry -> mesh
                        }
                    }

                }
                return;
            }

        }

        /// <summary>
        /// Adds each triangle as nine coordinates. With a non-null transform, the three vertices
        /// are mapped first. With null, as for face meshes already in model coordinates, they are
        /// used as given.
        /// </summary>
        private void AddMeshToMask(Mesh mesh, Transform trans)
        {
            for (int i = 0; i < mesh.NumTriangles; ++i)
            {
                MeshTriangle triangle = mesh.get_Triangle(i);
                XYZ pt0 = triangle.get_Vertex(0);
                XYZ pt1 = triangle.get_Vertex(1);
                XYZ pt2 = triangle.get_Vertex(2);
                if (null != trans)
                {
                    pt0 = trans.OfPoint(pt0);
                    pt1 = trans.OfPoint(pt1);
                    pt2 = trans.OfPoint(pt2);
                }
                InputPackageUtil.AddTriangle(pt0.X, pt0.Y, pt0.Z, pt1.X, pt1.Y, pt1.Z, pt2.X, pt2.Y, pt2.Z);

            }
        }
    }
}
