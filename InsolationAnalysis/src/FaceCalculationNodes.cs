/*
 * Builds and caches a grid of sample points on one face for a given complexity level. Initialize
 * stores the point manager and the face reference and caches the face's UV bounding box.
 * SetCalculationPtDistTable must supply the point spacing for each complexity level before
 * GetCalculationPoints is called. GetCalculationPoints lays a grid of cell centres over the UV box
 * and keeps the centres that fall inside the face. When none do, it falls back to eight points
 * near the box edges. The result is cached until the complexity changes or Reset disposes it. The
 * face is looked up again from its reference, through the dialog's active document, on every
 * access.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;

using Autodesk.Ecotect.EcotectServices;
using System.Windows.Forms;

namespace InsolationAnalysis
{
    /// <summary>
    /// Calculation Points on a face
    /// </summary>
    public class FaceCalculationNodes
    {
        /// <summary>
        ///  Calculation point manager
        /// </summary>
        private CalculationPointMgr m_CPM;

        /// <summary>
        ///  Face reference
        /// </summary>
        private Reference m_FaceRef;

        /// <summary>
        ///  Face box
        /// </summary>
        private BoundingBoxUV m_UVBox;

        /// <summary>
        /// Current complexity
        /// </summary>
        private int m_nComplexity = -1;

        /// <summary>
        /// Table
        /// </summary>
        private Dictionary<int, double> m_CalculationPtDistTable;

        /// <summary>
        /// CalculationPts for current complexity
        /// </summary>
        private List<CalculationPoint> m_CalComplexityCPs;

        /// <summary>
        /// Calculation point UVs for current complexity
        /// </summary>
        private List<UV> m_CalComplexityUVs;

        /// <summary>
        /// Default constructor
        /// </summary>
        public FaceCalculationNodes()
        {
        }


        /// <summary>
        /// Initialize face calculation nodes
        /// </summary>
        public void Initialize(CalculationPointMgr CPM, Reference faceRef)
        {
            // Both values are stored first, because the m_Face lookup on the next check resolves
            // through m_FaceRef.
            m_CPM = CPM;
            m_FaceRef = faceRef;

            // The UV box is cached only when the face resolves. It is computed once here and later
            // reused by GetCalculationPoints.
            if (null != m_Face)
            {
                // Retrieve face bounding box
                m_UVBox = m_Face.GetBoundingBox();
            }
        }

        /// <summary>
        /// Caculate distance table
        /// </summary>
        /// <param name="calculationPtDistTable">Calculation point distance table</param>
        public void SetCalculationPtDistTable(Dictionary<int, double> calculationPtDistTable)
        {
           // The table is kept by reference and maps each complexity level to a point spacing in
           // model length units. GetCalculationPoints indexes it directly, so a level without an
           // entry throws KeyNotFoundException.
           m_CalculationPtDistTable = calculationPtDistTable;
        }


        /// <summary>
        /// Return calculation points on a face
        /// </summary>
        /// <param name="nComplexity">calculation complexity</param>
        /// <returns>Calculation points</returns>
        public List<CalculationPoint> GetCalculationPoints(int nComplexity)
        {
            // Debug.Assert only runs in debug builds. In release builds an out-of-range level
            // fails later, at the dictionary lookup.
            Debug.Assert(nComplexity >= CalculationSetting.MinComplexity && nComplexity <= CalculationSetting.MaxComplexity);

            // Cache hit: asking again for the same level returns the same list instance without
            // touching the face.
            if( m_nComplexity == nComplexity )
            {
                return m_CalComplexityCPs;
            }

            // The level is recorded before the grid is built, so the cache reflects the new level
            // from here on.
            m_nComplexity = nComplexity;

            double distValue = m_CalculationPtDistTable[nComplexity];

            List<CalculationPoint> pointList = new List<CalculationPoint>();
            List<UV> uvList = new List<UV>();

            Face face = m_Face;
            // These three points sit at the start, centre and end of the UV box's horizontal
            // midline, at V midway between Min and Max.
            XYZ leftUpperCorner = face.Evaluate(new UV(m_UVBox.Min.U, (m_UVBox.Min.V+m_UVBox.Max.V)/2));
            XYZ upperCenter = face.Evaluate(new UV((m_UVBox.Min.U + m_UVBox.Max.U) / 2, (m_UVBox.Min.V + m_UVBox.Max.V) / 2));
            XYZ rightUpperCorner = face.Evaluate(new UV(m_UVBox.Max.U, (m_UVBox.Min.V + m_UVBox.Max.V) / 2));

            // These three points run down the vertical midline, at U midway, with V at Max, centre
            // and Min.
            XYZ rightLowerCorner = face.Evaluate(new UV((m_UVBox.Min.U + m_UVBox.Max.U) / 2, m_UVBox.Max.V));
            XYZ lowerCenter = face.Evaluate(new UV((m_UVBox.Min.U + m_UVBox.Max.U) / 2, (m_UVBox.Min.V + m_UVBox.Max.V) / 2));
            XYZ leftLowerCorner = face.Evaluate(new UV((m_UVBox.Min.U + m_UVBox.Max.U) / 2, m_UVBox.Min.V));

            // Each point count is the 3D length of a midline, measured as two chords, divided by
            // the spacing and rounded. For example, 10.0 / 2.0 gives 5 columns. Math.Round rounds
            // halves to even, so 3.0 / 2.0 = 1.5 gives 2 rows and 5.0 / 2.0 = 2.5 also gives 2.
            int horizontalNum = (int)Math.Round((leftUpperCorner.DistanceTo(upperCenter) + upperCenter.DistanceTo(rightUpperCorner)) / distValue);
            int verticalNum = (int)Math.Round((rightLowerCorner.DistanceTo(lowerCenter) + lowerCenter.DistanceTo(leftLowerCorner)) / distValue);         

            // Each count is held in the range 1 to 50, so a face yields at most 50 × 50 = 2500
            // grid points.
            if (horizontalNum <= 0)
                horizontalNum = 1;
            if (horizontalNum > 50)
                horizontalNum = 50;
            if (verticalNum <= 0)
                verticalNum = 1;
            if (verticalNum > 50)
                verticalNum = 50;

            for (int i = 0; i < horizontalNum; i++)
            {
                for (int j = 0; j < verticalNum; j++)
                {
                    // This is the centre of cell i: Min + (Max − Min)(2i + 1)/(2n). For example,
                    // with U from 0 to 10 and n = 5, i = 0 gives 1 and i = 4 gives 9.
                    double U = ((m_UVBox.Max.U - m_UVBox.Min.U) * (2 * i + 1)) / (2 * horizontalNum) + m_UVBox.Min.U;
                    double V = ((m_UVBox.Max.V - m_UVBox.Min.V) * (2 * j + 1)) / (2 * verticalNum) + m_UVBox.Min.V;
                    UV uvPoint = new UV(U, V);
                    // Only cell centres inside the face boundary are kept, so non-rectangular
                    // faces get fewer points. The point list and the UV list are appended together
                    // and stay index-aligned.
                    if (face.IsInside(uvPoint))
                    {
                        CalculationPoint cp = addCalculationPointByFace(face, uvPoint);

                        pointList.Add(cp);
                        uvList.Add(uvPoint);
                    }
                }                
            }		

            // This fallback runs when no cell centre lands inside the face. It tries eight UVs:
            // the four corners and four edge midpoints of the box, inset at fractions 0.001 and
            // 0.999. Each one is still filtered by IsInside, so the result may still be empty.
            if( pointList.Count <= 0 )
            {
                // Add 8 points for small faces

                double U = (m_UVBox.Max.U - m_UVBox.Min.U) * 0.001 + m_UVBox.Min.U;
                double V = (m_UVBox.Max.V - m_UVBox.Min.V) * 0.001 + m_UVBox.Min.V;
                UV uvPoint = new UV(U, V);
                if (face.IsInside(uvPoint))
                {
                    CalculationPoint cp = addCalculationPointByFace(face, uvPoint);

                    pointList.Add(cp);
                    uvList.Add(uvPoint);
                }

                U = (m_UVBox.Max.U - m_UVBox.Min.U) * 0.999 + m_UVBox.Min.U;
                V = (m_UVBox.Max.V - m_UVBox.Min.V) * 0.999 + m_UVBox.Min.V;
                uvPoint = new UV(U, V);
                if (face.IsInside(uvPoint))
                {
                    CalculationPoint cp = addCalculationPointByFace(face, uvPoint);

                    pointList.Add(cp);
                    uvList.Add(uvPoint);
                }

                U = (m_UVBox.Max.U - m_UVBox.Min.U) * 0.999 + m_UVBox.Min.U;
                V = (m_UVBox.Max.V - m_UVBox.Min.V) * 0.001 + m_UVBox.Min.V;
                uvPoint = new UV(U, V);
                if (face.IsInside(uvPoint))
                {
                    CalculationPoint cp = addCalculationPointByFace(face, uvPoint);

                    pointList.Add(cp);
                    uvList.Add(uvPoint);
                }

                U = (m_UVBox.Max.U - m_UVBox.Min.U) * 0.001 + m_UVBox.Min.U;
                V = (m_UVBox.Max.V - m_UVBox.Min.V) * 0.999 + m_UVBox.Min.V;
                uvPoint = new UV(U, V);
                if (face.IsInside(uvPoint))
                {
                    CalculationPoint cp = addCalculationPointByFace(face, uvPoint);

                    pointList.Add(cp);
                    uvList.Add(uvPoint);
                }

                // The remaining four candidates are edge midpoints: fraction 0.5 along one axis
                // and 0.001 or 0.999 along the other.
                U = (m_UVBox.Max.U - m_UVBox.Min.U) * 0.5 + m_UVBox.Min.U;
                V = (m_UVBox.Max.V - m_UVBox.Min.V) * 0.001 + m_UVBox.Min.V;
                uvPoint = new UV(U, V);
                 if (face.IsInside(uvPoint))
                {
                    CalculationPoint cp = addCalculationPointByFace(face, uvPoint);

                    pointList.Add(cp);
                    uvList.Add(uvPoint);
                }

                U = (m_UVBox.Max.U - m_UVBox.Min.U) * 0.5 + m_UVBox.Min.U;
                V = (m_UVBox.Max.V - m_UVBox.Min.V) * 0.999 + m_UVBox.Min.V;
                uvPoint = new UV(U, V);
                if (face.IsInside(uvPoint))
                {
                    CalculationPoint cp = addCalculationPointByFace(face, uvPoint);

                    pointList.Add(cp);
                    uvList.Add(uvPoint);
                }

                U = (m_UVBox.Max.U - m_UVBox.Min.U) * 0.001 + m_UVBox.Min.U;
                V = (m_UVBox.Max.V - m_UVBox.Min.V) * 0.5 + m_UVBox.Min.V;
                uvPoint = new UV(U, V);
                if(face.IsInside(uvPoint))
                {
                    CalculationPoint cp = addCalculationPointByFace(face, uvPoint);

                    pointList.Add(cp);
                    uvList.Add(uvPoint);
                }

                U = (m_UVBox.Max.U - m_UVBox.Min.U) * 0.999 + m_UVBox.Min.U;
                V = (m_UVBox.Max.V - m_UVBox.Min.V) * 0.5 + m_UVBox.Min.V;
                uvPoint = new UV(U, V);
                if (face.IsInside(uvPoint))
                {
                    CalculationPoint cp = addCalculationPointByFace(face, uvPoint);

                    pointList.Add(cp);
                    uvList.Add(uvPoint);
                }
            }

            // The cache holds the very list that is returned, so a caller that changes the
            // returned list also changes the cached points.
            m_CalComplexityCPs = pointList;
            m_CalComplexityUVs = uvList;

            return pointList;
        }


        /// <summary>
        /// Reset the exisitng calculation points and then generate a new set of calculation points
        /// </summary>
        /// <returns>Calculation points</returns>
        public List<CalculationPoint> ResetCalculationPoints()
        {
            // Setting the cached level to -1 defeats the cache check, so the grid for the same
            // level is built again from the current face.
            int complexity = m_nComplexity;
            m_nComplexity = -1;

            return GetCalculationPoints(complexity);
        }


        public List<UV> GetCalculationPointUVs(int nComplexity)
        {
            // The assert also requires that the level matches the cached one. In release builds
            // the cached UVs are returned whatever level is passed.
            Debug.Assert(nComplexity >= CalculationSetting.MinComplexity && nComplexity <= CalculationSetting.MaxComplexity && nComplexity == m_nComplexity);

            return m_CalComplexityUVs;
        }

        /// <summary>
        /// Reset 
        /// </summary>
        public void Reset()
        {
            // When no points have been built there is nothing to dispose, and the method returns
            // at once.
            if (m_nComplexity == -1 || m_CalComplexityCPs == null)
                return;

            foreach (CalculationPoint cp in m_CalComplexityCPs)
            {
                // Each point is disposed, the lists are emptied and m_nComplexity is cleared, so a
                // later request for the same level builds the points again.
                cp.Dispose();
            }
            // Both lists are cleared in place, so any caller still holding the list returned by
            // GetCalculationPoints sees it emptied.
            m_CalComplexityCPs.Clear();
            m_CalComplexityUVs.Clear();
            m_nComplexity = -1;
        }

        /// <summary>
        /// Get maximum distance
        /// </summary>
        /// <returns>distance</returns>
        public  double GetMaxCalculationPtDist()
        {
            Face face = m_Face;
            // The bounding box is read fresh from the face here, not taken from the cached
            // m_UVBox.
            BoundingBoxUV uvBox = face.GetBoundingBox();

            // Assume face is triangle (or rectangle), we need to find the longest side
            UV leftLowerCorner = uvBox.Min;
            // The four corners of the UV box are evaluated to 3D points so that both diagonals can
            // be measured.
            XYZ xyz1 = face.Evaluate(leftLowerCorner);
            UV leftUpperCorner = new UV(uvBox.Min.U, uvBox.Max.V);
            XYZ xyz2 = face.Evaluate(leftUpperCorner);
            UV rightLowerCorner = new UV(uvBox.Max.U, uvBox.Min.V);
            XYZ xyz3 = face.Evaluate(rightLowerCorner);
            UV rightUpperCorner = uvBox.Max;
            XYZ xyz4 = face.Evaluate(rightUpperCorner);
             
            double distance1 = xyz1.DistanceTo(xyz4);
            double distance2 = xyz3.DistanceTo(xyz2);

            // The longer diagonal is divided by 1.414, which is about √2. For a square of side s
            // the result is about s; for a 3 × 4 rectangle, 5 / 1.414 ≈ 3.54.
            return (distance1 > distance2 ? distance1 : distance2) / 1.414; 
        }

        #region Helpers

        /// <summary>
        /// Gets Face instance
        /// </summary>
        private Face m_Face
        {
            get
            {
                // The face is resolved on every access through the dialog's UIApplication. It is
                // null when there is no active document, the element is missing, or the referenced
                // object is not a Face.
                Form_Insolation dialog = Form_Insolation.GetInstance();
                if (dialog.UIApplication == null || dialog.UIApplication.ActiveUIDocument == null || dialog.UIApplication.ActiveUIDocument.Document == null)
                    return null;
                Document doc = dialog.UIApplication.ActiveUIDocument.Document;
                if (null == doc)
                    return null;

                Element element = doc.GetElement(m_FaceRef);
                if (null != element && null != element.GetGeometryObjectFromReference(m_FaceRef))
                {
                    return element.GetGeometryObjectFromReference(m_FaceRef) as Face;
                }

               return null;
            }
            set
            {
                // A null value is ignored. Otherwise only the face's Reference is stored, and the
                // getter resolves it again on each access.
                if (value == null)
                    return;
                m_FaceRef = value.Reference;
            }
        }

        /// <summary>
        /// Specify a calculation points based on the face and the UV on the face
        /// </summary>
        /// <param name="face">face</param>
        /// <param name="uv">UV points</param>
        /// <returns>Calculation point</returns>
        private CalculationPoint addCalculationPointByFace(Face face, UV uv)
        {
            // The normal at this UV gives both the direction stored with the point and the
            // direction of the offset below.
            XYZ normal = face.ComputeNormal(uv);
            // The normal is narrowed to float components for Point3D, and the position is narrowed
            // the same way below.
            Point3D Norm = new Point3D((float)normal[0], (float)normal[1], (float)normal[2]);
            XYZ P = face.Evaluate(uv);
            // The sample point is moved 0.1 along the normal, so it sits just in front of the
            // surface instead of on it.
            P = P + normal * 0.1;

            return new CalculationPoint(new Point3D((float)P[0], (float)P[1], (float)P[2]), Norm);
        }

        #endregion

    }
}
