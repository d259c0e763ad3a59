using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using Autodesk.Ecotect.EcotectServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;

namespace InsolationAnalysis
{
    public partial class DriveCurtainPanelGeometry
    {
        #region member variables

        // A reference to the InsolationAnalysisModel.

        private readonly InsolationAnalysisModel m_model;

        // The current view that is being analyzed.

        private readonly View m_activeView;

        // The current Sun and Shadow settings.

        private readonly SunAndShadowSettings m_currentSaSS;

        /// <summary>
        /// The delimiter character for distinct fields in the CSV file output.
        /// </summary>
        private string m_CSVFieldSeparator = ",";

        // Need a static member variable to store the document where we are creating the panel type

        private static Document famToLoadDoc;

        // Every family document edited in the latest preparation, loaded back in order

        private static readonly List<Document> famToLoadDocs = new List<Document>();

        #endregion

        public DriveCurtainPanelGeometry(View activeView)
        {
            m_model = Singleton<InsolationAnalysisModel>.GetInstance();
            m_activeView = activeView;
            m_currentSaSS = m_activeView.SunAndShadowSettings;
            // Cached culture data is cleared first so the separator reflects the current regional
            // settings rather than a stale copy.
            CultureInfo.CurrentCulture.ClearCachedData();
            // When the culture's decimal separator is a comma, fields are split by semicolons so
            // numbers like "1,5" stay in one field.
            m_CSVFieldSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Trim().Equals(",")
                ? ";"
                : ",";
        }

        //This should be called once each time a result is added in order to modify geometry of curtain panels if any

        public void PrepareToModifyCurtainPanelGeom()
        {
            // Initiate a random number generator

            Random Rand = new Random();

            // The suffix is a number from 0 to 999 and is shared by the "Insolation" and "ID"
            // names, so each panel's pair of parameters carries the same number, e.g.
            // "Insolation42" and "ID42".
            int PINum = (Rand.Next(1000));

            // Test
            double testVal = 1;

            Document familyDoc = null;

            famToLoadDocs.Clear();
          
            // Analyzes form surfaces

            foreach (FamilyInstance famInst in new FilteredElementCollector(m_activeView.Document).
                OfClass(typeof(FamilyInstance))
                .OfCategory(BuiltInCategory.OST_Mass)
                .Select(elem => new { elem, type = elem as FamilyInstance })
                .Select(d => d.type))
            {
                Family m_selectedFamily = famInst.Symbol.Family;

                // In-place families are skipped; only loadable mass families are opened for
                // editing.
                if (!m_selectedFamily.IsInPlace)
                {
                    if (m_selectedFamily.OwnerViewId != m_activeView.Id)
                    {
                        // EditFamily opens a separate family document; changes here reach the
                        // project only after LoadFamily later.
                        familyDoc = m_activeView.Document.EditFamily(m_selectedFamily);

                        using (Transaction t = new Transaction(familyDoc, "Document"))
                        {
                            
                            t.Start();
                            
                            // Find the form in the family
                            
                            foreach (Form f in new FilteredElementCollector(familyDoc).
                                OfClass(typeof(Form))
                                .Select(elem => new { elem, type = elem as Form })
                                .Select(d => d.type))
                            {
                                // Find the divided surface belonging to the form
                                
                                foreach (var thisReference in DividedSurface.GetReferencesWithDividedSurfaces(f))
                                {
                                    DividedSurface thisDS = DividedSurface.GetDividedSurfaceForReference(familyDoc, thisReference);

                                    // Find curtain panel (rules based)
                                    
                                    if (thisDS != null)
                                    {
                                        // Number of U-V Grids on divided surface plus initial values
                                        
                                        GridNode thisGridNode = new GridNode();
                                        
                                        // Find the tile family instance - tile composed of GridNodes and we get the center tile
                                        
                                        for (int nUNdx = 0; nUNdx < thisDS.NumberOfUGridlines; nUNdx++)
                                        {
                                            thisGridNode.UIndex = nUNdx;

                                            for (int vUNdx = 0; vUNdx < thisDS.NumberOfVGridlines; vUNdx++)
                                            {
                                                thisGridNode.VIndex = vUNdx;

                                                // Only seed nodes are visited, which picks one tile
                                                // per pattern position at index 0 instead of every
                                                // repeated tile.
                                                if (thisDS.IsSeedNode(thisGridNode))
                                                {
                                                    // The Revit Family distributed/placed within a curtain grid tile                                           
                                                  
                                                    FamilyInstance thisFamInst = thisDS.GetTileFamilyInstance(thisGridNode, 0);

                                                    if ((thisFamInst != null))
                                                    {
                                                        // Need to assign the add the parameter to the revit host and update the parameter value 
                                                        Parameter instaInSys1 = thisFamInst.LookupParameter("insolationData");

                                                        Parameter instaInPan = thisFamInst.LookupParameter("panelID");

                                                        if (instaInSys1 != null)
                                                        {
                                                            // Transfer the family document within the scope of the function so that the fam value is not set before the fam doc is closed
                                                            famToLoadDoc = familyDoc;
                                                            if (!famToLoadDocs.Contains(familyDoc))
                                                            {
                                                                famToLoadDocs.Add(familyDoc);
                                                            }

                                                            FamilyParameter famPar = null;

                                                            if (familyDoc.FamilyManager.get_Parameter("Insolation" + PINum.ToString()) == null)
                                                            {

                                                                famPar = familyDoc.FamilyManager.AddParameter(
                                                                     "Insolation" + PINum.ToString()
                                                                     , BuiltInParameterGroup.INVALID
                                                                     , ParameterType.Number
                                                                     , false);
                                                            }
                                                            else
                                                            {
                                                                famPar = familyDoc.FamilyManager.get_Parameter("Insolation" + PINum.ToString());
                                                            }
                                                            // A family with no types is given one before Set is
                                                            // called, since a value is stored per family type.
                                                            if (familyDoc.FamilyManager.Types.Size == 0)
                                                            {
                                                                familyDoc.FamilyManager.NewType("Type 1");
                                                            }

                                                            familyDoc.FamilyManager.AssociateElementParameterToFamilyParameter(instaInSys1, famPar);

                                                            familyDoc.FamilyManager.Set(famPar, testVal);

                                                            // Made an instance parameter so each placed panel
                                                            // can carry its own value instead of one shared by
                                                            // the type.
                                                            familyDoc.FamilyManager.MakeInstance(famPar);

                                                            //Create another parameter of Identifier - align to Revit ID param (mark)

                                                            if (instaInPan != null)
                                                            {
                                                                FamilyParameter famParM = null;

                                                                if (familyDoc.FamilyManager.get_Parameter("ID" + PINum.ToString()) == null)
                                                                {

                                                                    famParM = familyDoc.FamilyManager.AddParameter(
                                                                         "ID" + PINum.ToString()
                                                                         , BuiltInParameterGroup.INVALID
                                                                         , ParameterType.Text
                                                                         , false);
                                                                }
                                                                else
                                                                {
                                                                    famParM = familyDoc.FamilyManager.get_Parameter("ID" + PINum.ToString());
                                                                }
                                                                // Same type guard as above, repeated in case this
                                                                // branch runs for a family that still has no types.
                                                                if (familyDoc.FamilyManager.Types.Size == 0)
                                                                {
                                                                    familyDoc.FamilyManager.NewType("Type 1");
                                                                }

                                                                familyDoc.FamilyManager.AssociateElementParameterToFamilyParameter(instaInPan, famParM);

                                                                // The identifier parameter holds the name of its
                                                                // matching insolation parameter; SetParamVal later
                                                                // looks up a parameter by this text to write the
                                                                // average.
                                                                familyDoc.FamilyManager.Set(famParM, "Insolation" + PINum.ToString());

                                                                familyDoc.FamilyManager.MakeInstance(famParM);
                                                            }

                                                            // Incrementing after each panel gives the next panel
                                                            // a fresh pair of names, so two panels never share a
                                                            // family parameter within one run.
                                                            PINum++;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Any changes to doc needs to be committed by invoking this function below

                            t.Commit();
                        }

                    }
                }
            }
        }

        public void DriveResultsToModifyCurtainPanelGeom()
        {

            List<UV> uvValList = null;

            List<CalculationPoint> cpL1 = null;

            SpatialFieldManager sFM1 = null;

            double uMult1 = 0d;

            using (Transaction t = new Transaction(m_activeView.Document, "Document1"))
            {               
                t.Start();
               
                //Load the family document again into the active document

                if (famToLoadDocs.Count > 0)
                {
                    // Loading the edited families back into the project brings the new instance
                    // parameters onto the placed panels.
                    foreach (Document famDoc in famToLoadDocs)
                    {
                        famDoc.LoadFamily(m_activeView.Document);
                    }
                }
                else if (famToLoadDoc != null)
                {
                    famToLoadDoc.LoadFamily(m_activeView.Document);
                }
                
                //This is required for the uv parameter to go through changes
                m_activeView.Document.Regenerate();

                // A list of FamilyInstances that were drived from panels and families at the time of setting up analytical surfaces  

                List<FamilyInstance> famInstances = GetElements<FamilyInstance>();

                // Is a list of the panels (could be embedded within the Families) as FamilyInstances also overridden ToString

                List<FamilyInstance> allPanelsWithin = new List<FamilyInstance>();

                //Extract the Panels
                foreach (FamilyInstance fi in famInstances)
                {
                    if (fi is Panel)
                    {
                        allPanelsWithin.Add(fi);
                    }
                }

                // This being calculated at multiple levels for every panel so the max edge length can be derived  

                double lEdgeMaybe = 0.00;

                List<double> lEdgeListMax = new List<double>();

                foreach (FamilyInstance fi in allPanelsWithin)
                {                   
                    Panel p = fi as Panel;

                    foreach (EdgeArray edge_array in GetEdges(p))
                    {
                        if (edge_array.Size >= 3)
                        {
                            lEdgeMaybe = GetLargestEdgeLength(edge_array);

                        }

                        // A panel whose loop has fewer than three edges still adds the previous
                        // length, so the list gets one entry per edge loop.
                        lEdgeListMax.Add(lEdgeMaybe);                      
                    }
                }

                // Compare the length and get the maximum edge length

                double maxL = lEdgeListMax.Count > 0 ? lEdgeListMax.Max() : 0.0;
                List<Face> faceListMaybe = new List<Face>();
                
                // Iterate through the Face refs calculated from the CalcFaces generated by Ecotect (which is the collection of all Panels from the Family Instances)

                double avgInsolVal = 0.0;

                Dictionary<ElementId, List<double>> panID_InsolValsL = new Dictionary<ElementId, List<double>>();

                foreach (Reference thisRef in m_model.AnalyzeFacesMgr.GetViewAnalyzeFaces(m_activeView.UniqueId))
                {

                    if (null != thisRef)
                    {
                        ElementId eId = thisRef.ElementId;

                        // Need to convert the references of Ecotect analysis faces ( which is a collection of all panels from FamilyInstances) to Face

                        Face thisFace = m_activeView.Document.GetElement(eId).GetGeometryObjectFromReference(thisRef) as Face; //face3d

                        cpL1 = m_model.CalculationPointMgr.GetCalculationPoints(thisRef,
                                     m_model.AnalysisPackage.CalcSetting.Complexity);

                        uvValList = m_model.CalculationPointMgr.GetCalculationPointUVs(thisRef,
                                                   m_model.AnalysisPackage.CalcSetting.Complexity);

                        // Points and UVs are read with the same reference and complexity, so index
                        // i refers to the same point in both lists.
                        if (cpL1.Count > 0 && uvValList.Count > 0)
                        {
                            sFM1 = SpatialFieldManager.GetSpatialFieldManager(m_activeView);

                            AnalysisResultSchema ar1 = null;
                            try
                            {
                                int sIndex = m_model.AnalysisPackage.Model.VisualizationMgr.GetSchemaIndex(m_activeView);
                                ar1 = sFM1.GetResultSchema(sIndex);
                            }
                            catch (Exception ex)
                            {
                                throw ex;
                            }

                            // The multiplier converts the stored value into the units the result
                            // schema currently displays.
                            uMult1 = DisplayEnumUtility.UnitEnumToMultiplierMap[(EnumResultUnits)ar1.CurrentUnits];

                            XYZ valueInRevitUV = new XYZ();

                            // Half the longest edge is doubled again below, so the test radius
                            // equals the longest panel edge, e.g. maxL 4 gives a 4-unit radius.
                            var val2 = maxL / 2;

                            // Gather the face points of all panels and calculate the nearest face point of XYZ to the Panel

                            if (thisFace != null)
                            {
                                foreach (FamilyInstance fami in allPanelsWithin)
                                {
                                    Panel p1 = fami as Panel;

                                    for (int i = 0; i < uvValList.Count; i++)
                                    {
                                        //Can use this information to move the origin of panels for movable panels

                                        LocationPoint lp1 = p1.Location as LocationPoint;

                                        XYZ calcPXYZ2 = thisFace.Evaluate(uvValList[i]);
                                      
                                        /* Mathematics intro
                                        
                                         * dist = (sqrt((x2 - x1)^2 + (y2 - y1)^2 + (z2 - z1)^2))
                                         
                                         * midpoint coordinates =(x2+x1)/2,(y2+y1)/2,(z2+z1)/2

                                         * Radius = Math.Sqrt(x^2+y^2)
                                                                         
                                         * sqrt of(a2 - a1)^2 + (b2 - b1)^2 + (c2 - c1)^2 <= radius ^2
                                         */
                              
                                        double distance = Math.Sqrt( Math.Pow(calcPXYZ2.X - lp1.Point.X,2) +

                                            Math.Pow((calcPXYZ2.Y - lp1.Point.Y),2) 
                                                                    + (Math.Pow((calcPXYZ2.Z - lp1.Point.Z),2)));
               
                                        // A calculation point counts for every panel whose
                                        // location lies within the radius, so one point may feed
                                        // several panels' averages.
                                        if (distance <= val2 * 2)
                                        {
                                            CalculationPoint calcPt1 = cpL1[i];
                                            // The reading uses the measurement currently shown by
                                            // the spatial field manager, scaled by the unit
                                            // multiplier of the active schema.
                                            EnumResultAccumulator enres = (EnumResultAccumulator)(sFM1.CurrentMeasurement);
                                            avgInsolVal = uMult1 * calcPt1.getValue(enres);
                                            //find the panel id for this calc point
                                            if (!panID_InsolValsL.ContainsKey(fami.Id))
                                            {
                                                panID_InsolValsL[fami.Id] = new List<double>();
                                                panID_InsolValsL[fami.Id].Add(avgInsolVal);
                                            }
                                            else
                                            {                                              
                                                    panID_InsolValsL[fami.Id].Add(avgInsolVal);                                                          
                                            }                                         
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Loop through the calculated panel LocationPoint and find the average intensity. The Revit family - type approach
                // involves multiple locations needing a single average of the InsolationData
                    
                foreach (FamilyInstance fi in allPanelsWithin)
                {
                    foreach (KeyValuePair<ElementId, List<double>> itemDct in panID_InsolValsL)
                    {
                        if (itemDct.Key == fi.Id)
                        {
                            List<double> lstDbl = itemDct.Value;

                            double sumVal1 = 0.00;

                            for (int k = 0; k < lstDbl.Count; k++)
                            {
                                sumVal1 += lstDbl[k];
                            }

                            // The list is never empty because an entry is created only together
                            // with its first value, so the division has a nonzero count.
                            double avgInsolValu = sumVal1 / lstDbl.Count;

                            // The panel's identifier text names the parameter that SetParamVal
                            // will write on the mass instances.
                            Parameter pnlIDParam = fi.LookupParameter("panelID");
                            if (pnlIDParam == null)
                            {
                                continue;
                            }
                            string pnlID1 = pnlIDParam.AsString();

                            SetParamVal(pnlID1, avgInsolValu);
                        }
                    }
                }

                t.Commit();
            }
         
        }
        
        /// <summary>
        /// Set insolation parameter of the objects with same name parameter
        /// </summary>

        private void SetParamVal(string name, double avgInsolation)
        {
            // Every mass instance is searched, and each one that has a parameter with this name
            // gets the value.
            foreach (FamilyInstance fi in new FilteredElementCollector(m_activeView.Document).
                         OfClass(typeof(FamilyInstance))
                         .OfCategory(BuiltInCategory.OST_Mass)
                         .Select(elem => new { elem, type = elem as FamilyInstance })
                         .Select(d => d.type))
            {
                if (fi.LookupParameter(name) != null)
                {
                    fi.LookupParameter(name).Set(avgInsolation);
                }
            }
        }

        /// <summary>
        /// Gets a list of EdgeArray information for each panel of a FamilyInstance
        /// </summary>
        /// <param name="familyInstance">The Revit FamilyInstance panel from the family</param>
        /// <returns>A list of geometry elements of the Revit panel</returns>
        private List<EdgeArray> GetEdges(FamilyInstance familyInstance)
        {
            // Instantiate a collection to hold our list of EdgeArray information
            List<EdgeArray> edgesInFamInst = new List<EdgeArray>();

            // Instantiate a options reference for our results

            Options geomOptions = m_activeView.Document.Application.Create.NewGeometryOptions();

            // References are computed so the faces and edges returned can be tied back to the
            // panel.
            geomOptions.ComputeReferences = true;

            IEnumerator geomObjs = familyInstance.get_Geometry(geomOptions).GetEnumerator();

            geomObjs.Reset();

            // Loop through the iterator returned and find all edges of the panel, even adapting to any possible embedded family

            while (geomObjs.MoveNext())
            {
                GeometryObject tempGeomObj = geomObjs.Current as GeometryObject; // reference the next object in the iterator

                Solid solidObj = null;

                if (tempGeomObj is Solid)   // found a Solid, lucky us!
                {
                    solidObj = (Solid)tempGeomObj;
                }
                else    // does not contain a Solid ... it has to be hiding somewhere!
                {
                    // Geometry of a family instance often sits inside a GeometryInstance, so its
                    // symbol geometry is searched for the first solid.
                    if (tempGeomObj is GeometryInstance)    // let's look at the nested geometry
                    {
                        IEnumerator geomObjsInsts = (tempGeomObj as GeometryInstance).SymbolGeometry.GetEnumerator();

                        geomObjsInsts.Reset();

                        while (geomObjsInsts.MoveNext())
                        {
                            solidObj = geomObjsInsts.Current as Solid;

                            if (null != solidObj)
                            {
                                break;
                            }
                        }
                    }
                }

                // Solids with no faces or no edge loops on the first face are skipped to avoid
                // reading empty geometry.
                if (null == solidObj || null == solidObj.Faces || solidObj.Faces.Size == 0 || null == solidObj.Faces.get_Item(0)
                    || null == solidObj.Faces.get_Item(0).EdgeLoops || solidObj.Faces.get_Item(0).EdgeLoops.Size == 0)
                {
                    continue;
                }

                foreach (Face tempFace in solidObj.Faces)    // loop through each Face of the solid geometry
                {
                    for (int edgeLoopsIndex = 0; edgeLoopsIndex < tempFace.EdgeLoops.Size; edgeLoopsIndex++)
                    {
                        edgesInFamInst.Add(tempFace.EdgeLoops[edgeLoopsIndex]);
                    }
                }
            }

            return edgesInFamInst;  // returns the list of EdgeLoops for the solid

        }
      
        /// <summary>
        /// Gets the length of the longest edge
        /// </summary>
        /// <param name="edge_ar">Edge ref for the Revit panel</param>
        /// <returns></returns>
        private double GetLargestEdgeLength(EdgeArray edge_ar)
        {
            double currMaxLength = 0.00;

            double[] lenMax1 = new double[edge_ar.Size];

            // The running maximum starts at zero because a new array holds zeros, and edge lengths
            // are never negative.
            double lLen1 = lenMax1[0];

            //Get the 4 points required for a rectangular panel, but this needs to change for extension to non-simple (rectangular approach) panel shapes

            Edge e1 = edge_ar.get_Item(0);

            // At least three edges are required here; callers check Size >= 3 before calling.
            Edge e2 = edge_ar.get_Item(1);

            Edge e3 = edge_ar.get_Item(2);

            double e1V = e1.ApproximateLength;

            lenMax1[0] = e1V;

            double e2V = e2.ApproximateLength;

            lenMax1[1] = e2V;

            double e3V = e3.ApproximateLength;

            lenMax1[2] = e3V;
  
            if (edge_ar.Size != 3 && edge_ar.Size > 3)
            {
                currMaxLength = edge_ar.get_Item(3).ApproximateLength;

                lenMax1[3] = currMaxLength;
            }

            // Entries past index 3 are never filled and stay zero, so they cannot raise the
            // maximum.
            for (int i = 0; i < edge_ar.Size; i++)
            {
                if (lenMax1[i] > lLen1)
                {
                    lLen1 = lenMax1[i];
                }
            }

            return lLen1;
        }
    }
}
