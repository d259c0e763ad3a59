/*
 * Computes summary figures for the insolation results shown in a view, and holds a fixed catalog
 * of photovoltaic panel types. Results are reached through the singleton InsolationAnalysisModel.
 * Its visualization manager's schema index shows whether the view has results. Its face manager
 * supplies the analyzed face references and a per-face averages list that both calculation methods
 * fill. Its calculation point manager supplies the sample points for each face. The panel catalog
 * is static state that is built on the first GetPanelList call and then shared by every caller.
 * CalculateAverageFaceValues reads the analysis package and the view's result schema directly, so
 * it expects AreResultsAvailable to have returned true for the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Ecotect.EcotectServices;

namespace InsolationAnalysis
{
    public class ResultsUtil
    {
        /// <summary>
        /// Null until the first GetPanelList call; afterwards the same list instance is returned to
        /// every caller, so any change a caller makes is seen by all.
        /// </summary>
        private static List<PVPanel> m_PanelList;

        private static void InitPanelList()
        {
            m_PanelList = new List<PVPanel>();
            m_PanelList.Clear();
            // Three panel types in a fixed order; the first entry is the default that GetPanel
            // returns for an unknown name.
            m_PanelList.Add(new PVPanel(Properties.Resources.PanelType16Percent, 0.16, 1.94, 0.76));
            m_PanelList.Add(new PVPanel(Properties.Resources.PanelType18_6Percent, 0.186, 1.67, 0.96));
            m_PanelList.Add(new PVPanel(Properties.Resources.PanelType20_4Percent, 0.204, 1.6, 1.37));
        }

        public static List<PVPanel> GetPanelList()
        {
            // The catalog is built lazily, once; later calls reuse the stored list.
            if (m_PanelList == null)
            {
                InitPanelList();
            }
            return m_PanelList;
        }


        public static PVPanel GetPanel(string panelName)
        {
            // Searches in catalog order with string.CompareTo, which is case- and
            // culture-sensitive; a name with no match, including null, yields the first entry
            // rather than null.
            List<PVPanel> panelList = GetPanelList();
            PVPanel retPanel = panelList[0];
            foreach (PVPanel p in panelList)
            {
                if (p.Name.CompareTo(panelName) == 0)
                {
                    retPanel = p;
                    break;
                }
            }
            return retPanel;
        }


        public static bool AreResultsAvailable(View activeView)
        {
            Boolean retBool = false;
            InsolationAnalysisModel mdl = Singleton<InsolationAnalysisModel>.GetInstance();

            // Results count as available only when all three hold: a package exists, it has a
            // visualization manager, and that manager has a schema for the view. A negative index
            // means no schema is registered for the view.
            if (mdl.AnalysisPackage != null)
            {
                if (mdl.AnalysisPackage.Model.VisualizationMgr != null)
                {
                    if (mdl.AnalysisPackage.Model.VisualizationMgr.GetSchemaIndex(activeView) >= 0)
                    {
                        retBool = true;
                    }
                }
            }

            return retBool;
        }


        //calculations performed on average of face calc points
        public static Boolean CalculateAverageFaceValues(
            View activeView, 
            out double studyAverage,
            out double studyTotalArea,
            out double studyTotal)
        {
            // The study average is weighted by point, not by face: all point values are summed
            // across faces and divided by the total point count. For example, one face with points
            // 1 and 3 and another with four points of 2 give a sum of 12 over 6 points, an average
            // of 2.
            Boolean calcAnalysisSucceeded = true;
            studyAverage = studyTotalArea = studyTotal = 0;
            double studySum = 0;
            int studyNumPoints = 0;

            //get visualization and results settings
            InsolationAnalysisModel mdl = Singleton<InsolationAnalysisModel>.GetInstance();
            SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(activeView);
            AnalysisResultSchema resultSchema = null;

            try
            {
                // Any failure here is rethrown, so the method has no result when the view lacks a
                // schema.
                int schemaIndex = mdl.AnalysisPackage.Model.VisualizationMgr.GetSchemaIndex(activeView);
                resultSchema = sfm.GetResultSchema(schemaIndex);
            }
            catch (Exception e)
            { 
                throw e;
            }

            // The view's current measurement picks which accumulated value each calculation point
            // reports.
            EnumResultAccumulator accumulator = (EnumResultAccumulator)sfm.CurrentMeasurement;
            double unitConverter = 1;
            double areaUnitConverter = 1;
            // A unit code outside the enum's range leaves both multipliers at 1, so values stay
            // raw and the area stays in square feet.
            if (resultSchema.CurrentUnits < (int)EnumResultUnits.Unit_Count)
            {
                EnumResultUnits unit = (EnumResultUnits)resultSchema.CurrentUnits;
                unitConverter = DisplayEnumUtility.UnitEnumToMultiplierMap[unit];
                // Watt-hour and per-ft² results keep the area in Revit's internal square feet. All
                // other units convert the area to square metres.
                if (unit != EnumResultUnits.Watt_Hour && unit != EnumResultUnits.FtSq_HrPerArea)
                {
                    areaUnitConverter = DisplayEnumUtility.Ft2ToM2;
                }
            }

            //iterate through the calculation points
            IList<Reference> faceReferences = mdl.AnalyzeFacesMgr.GetViewAnalyzeFaces(activeView.UniqueId);
            IList<double> faceAveragesList = mdl.AnalyzeFacesMgr.GetViewAnalyzeFaceAverages(activeView.UniqueId);
            for (int i = 0; i < faceReferences.Count; ++i)
            {
                Reference faceReference = faceReferences[i];
                if (faceReference != null)
                {
                    double faceSum = 0;
                    ElementId id = faceReference.ElementId;
                    Element element = activeView.Document.GetElement(id);
                    Face currentFace = element.GetGeometryObjectFromReference(faceReference) as Face;
                    // The area is summed in internal square feet and is converted only once, after
                    // the loop.
                    studyTotalArea += currentFace.Area;

                    List<CalculationPoint> cpList = mdl.CalculationPointMgr.GetCalculationPoints(
                        faceReference,
                        mdl.AnalysisPackage.CalcSetting.Complexity);

                    foreach (CalculationPoint cp in cpList)
                    {
                        faceSum += cp.getValue(accumulator);
                    }
                    // The face average uses this face's own point count. It is stored at position
                    // i in the view's face averages list, which the face manager keeps for the
                    // view.
                    double faceAverage = faceSum / cpList.Count;
                    faceAverage *= unitConverter;
                    faceAveragesList.Insert(i, faceAverage);

                    studySum += faceSum;
                    studyNumPoints += cpList.Count;
                }
            }

            // When points exist but their values sum to almost nothing, the method reports failure
            // but still fills in the outputs.
            if (studyNumPoints > 0 && studySum < 0.001)
            {
                calcAnalysisSucceeded = false;
            }

            studyAverage = studySum / studyNumPoints;
            studyAverage *= unitConverter;
            studyTotalArea *= areaUnitConverter;
            // The study total is the average times the total area; an average of 2 over 10 m²
            // gives 20.
            studyTotal = studyAverage * studyTotalArea;
            return calcAnalysisSucceeded;
        }



        //calcs performed on avg of pts per face
        public static Boolean CalculatePVAverageFaceValues(
            View activeView,
            EnumResultUnits resultsUnit,
            out double studyTotal,
            out double systemPaybackPeriod,
            out double studyPanelArea)
        {
            // Each face keeps only the points whose payback is below the view's limit. It then
            // counts earnings on a panel area set by the coverage percentage, or by the share of
            // qualifying points when that share is smaller. The payback period returned is the
            // mean payback in years over every point used, across all faces.
            Boolean calcAnalysisSucceeded = true;
            studyTotal = 0;
            systemPaybackPeriod = 0;
            studyPanelArea = 0;
            double systemSum = 0;
            int systemNumPoints = 0;
            int systemTotalPointsPlusMaxPayback = 0;
            //get visualization and results settings
            InsolationAnalysisModel mdl = Singleton<InsolationAnalysisModel>.GetInstance();
            SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(activeView);
            EnumResultAccumulator accumulator = (EnumResultAccumulator)sfm.CurrentMeasurement;

            //get the converter
            double unitConverter = 1;
            double areaUnitConverter = 1;
            unitConverter = DisplayEnumUtility.UnitEnumToMultiplierMap[resultsUnit];
            // Unlike CalculateAverageFaceValues, only Watt_Hour keeps square feet here; every
            // other unit, FtSq_HrPerArea included, converts the area to square metres.
            if (resultsUnit != EnumResultUnits.Watt_Hour)
            {
                areaUnitConverter = DisplayEnumUtility.Ft2ToM2;
            }

            UIMemoryModel mem = mdl.UIMemoryModelMgr.GetMemoryModelForView(activeView);
            // The payback limit and coverage come from the UI memory model saved for this view,
            // not from the analysis package.
            int maxPaybackYears = mem.CalcSetting.PaybackLimit;

            //iterate through the calculation points
            IList<Reference> faceReferences = mdl.AnalyzeFacesMgr.GetViewAnalyzeFaces(activeView.UniqueId);
            IList<double> faceAveragesList = mdl.AnalyzeFacesMgr.GetViewAnalyzeFaceAverages(activeView.UniqueId);

            for (int i = 0; i < faceReferences.Count; ++i)
            {
                Reference faceReference = faceReferences[i];

                if (faceReference != null)
                {
                    IList<PVCalculationPoint> goodPaybackPoints = new List<PVCalculationPoint>();
                    double faceSum = 0;
                    ElementId id = faceReference.ElementId;
                    Element element = activeView.Document.GetElement(id);
                    Face currentFace = element.GetGeometryObjectFromReference(faceReference) as Face;

                    List<PVCalculationPoint> pvCpList = mdl.CalculationPointMgr.GetPVCalculationPoints(
                        faceReference,
                        mdl.AnalysisPackage.CalcSetting.Complexity,
                        mem.CalcSetting); 

                    int totalPoints = pvCpList.Count;
                    systemTotalPointsPlusMaxPayback += totalPoints;

                    //first eliminate the max years pts
                    foreach (PVCalculationPoint ppcp in pvCpList)
                    {
                        // The comparison is strict, so a point whose payback equals the limit is
                        // dropped.
                        if (ppcp.getPaybackYears() < maxPaybackYears)
                        {
                            goodPaybackPoints.Add(ppcp);
                        }
                    }

                    if (goodPaybackPoints.Count > 0)
                    {
                        //take the top n percent of the calculation points
                        int goodPointsCount = goodPaybackPoints.Count();
                        double percentFace = (double)goodPointsCount /
                            (double)totalPoints;
                        // Worked case: with 50 points and 30% coverage, 20 qualifying points give
                        // a share of 0.4 ≥ 0.3. The 15 points with the highest Sum (ceil of 50 ×
                        // 0.3) are then used, and the panel area is 0.3 × face area. With only 10
                        // qualifying points the share is 0.2, so the else branch uses all 10
                        // points and 0.2 × face area.
                        double coverageSetting = (double)mem.CalcSetting.Coverage / 100;
                        if (percentFace >= coverageSetting)
                        {
                            //sort to get
                            int percentRangeCount = (int)Math.Ceiling(totalPoints * coverageSetting);
                            // Capping at the qualifying count keeps the loop below inside
                            // sortedCpList.
                            if (percentRangeCount > goodPointsCount)
                            {
                                percentRangeCount = goodPointsCount;
                            }

                            IList<PVCalculationPoint> sortedCpList =
                                    goodPaybackPoints.OrderByDescending(cp => cp.getValue(EnumResultAccumulator.Sum)).ToList();

                            for (int j = 0; j < percentRangeCount; ++j)
                            {
                                faceSum += sortedCpList[j].getValue(EnumResultAccumulator.Sum);
                                // systemSum collects payback years, not energy; it feeds the
                                // payback mean, while energy goes into faceSum.
                                systemSum += sortedCpList[j].getPaybackYears();
                            }

                            systemNumPoints += percentRangeCount;
                            double faceAverage = faceSum / percentRangeCount;
                            faceAverage *= unitConverter;
                            faceAveragesList.Insert(i, faceAverage);
                            double faceArea = currentFace.Area;
                            faceArea *= areaUnitConverter;
                            double pvArea = coverageSetting * faceArea;
                            studyPanelArea += pvArea;
                            // Earnings are the converted face average times the panel area in the
                            // chosen area units.
                            double facePvEarnings = faceAverage * pvArea;
                            studyTotal += facePvEarnings; 
                        }
                        else
                        {
                            //not big enough area for a pv panel... use points
                            for (int j = 0; j < goodPointsCount; j++)
                            {
                                faceSum += goodPaybackPoints[j].getValue(EnumResultAccumulator.Sum);
                                systemSum += goodPaybackPoints[j].getPaybackYears();
                            }

                            systemNumPoints += goodPointsCount;
                            double faceAverage = faceSum / goodPointsCount;
                            faceAverage *= unitConverter;
                            faceAveragesList.Insert(i, faceAverage);
                            double faceArea = currentFace.Area;
                            faceArea *= areaUnitConverter;
                            double pvArea = percentFace * faceArea;
                            studyPanelArea += pvArea;
                            double facePvEarnings = faceAverage * pvArea;
                            studyTotal += facePvEarnings;
                        }
                    }
                    else //face has no good pts
                    {
                        // A face with no qualifying points still gets an entry of 0 in the
                        // averages list.
                        faceAveragesList.Insert(i, 0);
                    }
                }
            }

            if (systemNumPoints > 0)
            {
                // Failure needs both a near-zero payback sum and near-zero total earnings.
                if (systemSum < 0.001 && studyTotal < 0.001)
                {
                    calcAnalysisSucceeded = false;
                }
                systemPaybackPeriod = systemSum / systemNumPoints;
            }
            else
            {
                // -1 marks that no face had any point below the payback limit, so there is no
                // payback period.
                systemPaybackPeriod = -1;
            }
            return calcAnalysisSucceeded;
        }

    }
}
