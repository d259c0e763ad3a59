/*
 * Keeps, for each view's UniqueId, the spatial field each analysed face was given, the registered
 * schema index, and the analysis type those fields were filled for. Initialize clears the view's
 * spatial field manager and rebuilds the schema and the fields. Update re-initialises when the
 * view has no record or its analysis type differs, then writes each face's values and selects the
 * measurement and units. ChangeVizData and ChangeVizUnit only switch what is displayed, except
 * that a change of analysis type goes back through Update. The record and the view's manager are
 * kept apart, so IsInitialized and GetSchemaIndex check that both still exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Ecotect.EcotectServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;

namespace InsolationAnalysis
{
    /// <summary>
    /// Draws the analysis results on the analysed faces through the view's spatial field manager: one
    /// field per face at the calculation points' UVs, one measurement per EnumResultAccumulator (or per
    /// EnumPVResultAccumulator for the PV analysis), in the units of DisplayEnumUtility.
    /// </summary>
    public class VisualizationMgr
    {
        /// <summary>
        /// Given only to a manager this class creates; an existing manager keeps its name.
        /// </summary>
        private const string SpatialFieldManagerName = "Solar Analysis Results";

        /// <summary>What a view shows: the field index of each face, the registered result index and the analysis type.</summary>
        private class ViewResults
        {
            public Dictionary<Reference, int> FaceFields;
            public int SchemaIndex;
            public int AnalysisType;
        }

        // Per view UniqueId.
        private readonly Dictionary<string, ViewResults> m_views = new Dictionary<string, ViewResults>();

        /// <summary>
        /// Sets up the view's spatial field manager for the faces: a result schema in the setting's units
        /// and a field per face. False when the view is not valid.
        /// </summary>
        public bool Initialize(View view, IList<Reference> faceRefs, CalculationSetting calcSetting)
        {
            // A null face list fails; an empty list succeeds with no fields.
            if (!ViewUtility.IsViewValid(view) || null == faceRefs)
                return false;

            SpatialFieldManager sfm = GetOrCreateManager(view);
            // Clearing drops the earlier fields and results, so the view's old record is stale
            // until it is replaced below.
            sfm.Clear();

            // Every analysis type other than insolation is treated as PV.
            bool isPV = calcSetting.AnalysisType != (int)EAnalysisType.InsolationAnalysis;
            AnalysisResultSchema schema = new AnalysisResultSchema(
                isPV ? Properties.Resources.PVAVFSchemaName : Properties.Resources.AVFCustomSchemaName,
                isPV ? Properties.Resources.PVEnergyAVFType : Properties.Resources.CumulativeInsolationLabel);
            // Units are set before RegisterResult, so the schema is registered with its unit list
            // and current unit.
            SetUnits(schema, calcSetting.ResultUnits);

            Dictionary<Reference, int> fields = new Dictionary<Reference, int>();
            foreach (Reference faceRef in faceRefs)
            {
                // Skips null references, repeated references, and references whose element is gone
                // or does not resolve to a Face.
                if (null != faceRef && !fields.ContainsKey(faceRef) && GetFace(view.Document, faceRef) != null)
                    fields[faceRef] = sfm.AddSpatialField(faceRef);
            }

            // The result is registered after the fields are added, and the view's record is
            // replaced as a whole.
            m_views[view.UniqueId] = new ViewResults { SchemaIndex = sfm.RegisterResult(schema), FaceFields = fields, AnalysisType = calcSetting.AnalysisType };
            return true;
        }

        public bool IsInitialized(View view)
        {
            // A record alone is not enough; the view must still have a spatial field manager.
            return ViewUtility.IsViewValid(view) && m_views.ContainsKey(view.UniqueId)
                && null != SpatialFieldManager.GetSpatialFieldManager(view);
        }

        /// <summary>
        /// Pushes the calculated values of every analysed face into its field and shows the setting's
        /// measurement in its units.
        /// </summary>
        public bool Update(View view, CalculationPointMgr cpMgr, CalculationSetting calcSetting)
        {
            if (!ViewUtility.IsViewValid(view))
                return false;

            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();
            // A missing record or a different analysis type rebuilds the fields from the faces
            // AnalyzeFacesMgr holds for the view.
            if (!IsInitialized(view) || m_views[view.UniqueId].AnalysisType != calcSetting.AnalysisType)
            {
                if (!Initialize(view, model.AnalyzeFacesMgr.GetViewAnalyzeFaces(view.UniqueId), calcSetting))
                    return false;
            }

            SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(view);
            int schemaIndex = m_views[view.UniqueId].SchemaIndex;
            bool isPV = calcSetting.AnalysisType != (int)EAnalysisType.InsolationAnalysis;
            // The manager was created with one measurement per EnumResultAccumulator value (see
            // GetOrCreateManager), so this sizes each point's array.
            int measurements = sfm.NumberOfMeasurements;

            foreach (KeyValuePair<Reference, int> field in m_views[view.UniqueId].FaceFields)
            {
                List<UV> uvs = cpMgr.GetCalculationPointUVs(field.Key, calcSetting.Complexity);
                List<CalculationPoint> cps = cpMgr.GetCalculationPoints(field.Key, calcSetting.Complexity);
                // A face is skipped when it has no points, when the UV and point counts differ
                // (values pair with UVs by index), or when no point has a valid value; its field
                // then keeps what it held.
                if (uvs.Count == 0 || uvs.Count != cps.Count || !cps.Any(cp => cp.hasValidValue()))
                    continue;

                List<ValueAtPoint> values = new List<ValueAtPoint>(cps.Count);
                foreach (CalculationPoint cp in cps)
                {
                    // For PV only the three PV slots are filled and the other measurements stay 0;
                    // the EnumPVResultAccumulator indexes must lie below this count.
                    double[] pointValues = new double[measurements];
                    if (isPV)
                    {
                        PVCalculationPoint pvCp = new PVCalculationPoint(cp, calcSetting);
                        pointValues[(int)EnumPVResultAccumulator.Cumulative] = pvCp.getValue(EnumResultAccumulator.Sum);
                        pointValues[(int)EnumPVResultAccumulator.PVEnergy] = pvCp.getPVEnergy();
                        pointValues[(int)EnumPVResultAccumulator.Payback] = pvCp.getPaybackYears();
                    }
                    else
                    {
                        for (int i = 0; i < measurements; i++)
                            pointValues[i] = cp.getValue((EnumResultAccumulator)i);
                    }
                    values.Add(new ValueAtPoint(pointValues));
                }

                sfm.UpdateSpatialFieldPrimitive(field.Value, new FieldDomainPointsByUV(uvs), new FieldValues(values), schemaIndex);
            }

            // The accumulator's integer value selects the measurement shown.
            sfm.CurrentMeasurement = (int)calcSetting.ResultAccumulator;
            // Units are applied through ChangeVizUnit, which does nothing if the schema index is
            // no longer registered.
            ChangeVizUnit(view, calcSetting.ResultUnits);
            sfm.ResultsVisibleInView = true;
            return true;
        }

        public void ResetSpatialFieldManager(View view)
        {
            if (!ViewUtility.IsViewValid(view))
                return;

            SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(view);
            if (null != sfm)
                sfm.Clear();
            // Dropping the record makes the next Update initialise the view again.
            ClearFaceRef(view.UniqueId);
        }

        public void ClearFaceRef(string viewUniqueId)
        {
            m_views.Remove(viewUniqueId);
        }

        /// <summary>The index of the view's registered result, or -1 when the view shows no results.</summary>
        public int GetSchemaIndex(View view)
        {
            if (!ViewUtility.IsViewValid(view) || !m_views.ContainsKey(view.UniqueId))
                return -1;

            SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(view);
            int index = m_views[view.UniqueId].SchemaIndex;
            // The stored index counts only while the manager still lists it among its registered
            // results.
            if (null == sfm || !sfm.GetRegisteredResults().Contains(index))
                return -1;
            return index;
        }

        public void ChangeVizData(View view, EnumResultAccumulator accumulator, int analysisType, EnumResultUnits unit)
        {
            if (!IsInitialized(view))
                return;

            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();
            UIMemoryModel memoryModel = model.UIMemoryModelMgr.GetMemoryModelForView(view);
            // Another analysis type needs other values in the fields.
            if (m_views[view.UniqueId].AnalysisType != analysisType && null != memoryModel)
            {
                // The other options come from the view's stored setting; the analysis type,
                // accumulator and units are overridden on the new instance. Without a stored
                // setting the code falls through and only switches the measurement.
                CalculationSetting setting = new CalculationSetting(memoryModel.CalcSetting);
                setting.AnalysisType = analysisType;
                setting.ResultAccumulator = accumulator;
                setting.ResultUnits = unit;
                Update(view, model.CalculationPointMgr, setting);
                return;
            }

            SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(view);
            // An accumulator past the measurement count is ignored and leaves the measurement
            // unchanged, but the units still change.
            if ((int)accumulator < sfm.NumberOfMeasurements)
                sfm.CurrentMeasurement = (int)accumulator;
            ChangeVizUnit(view, unit);
        }

        public void ChangeVizUnit(View view, EnumResultUnits unit)
        {
            int index = GetSchemaIndex(view);
            if (index < 0)
                return;

            SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(view);
            AnalysisResultSchema schema = sfm.GetResultSchema(index);
            // The schema is read, changed and written back with SetResultSchema.
            schema.CurrentUnits = (int)unit;
            sfm.SetResultSchema(index, schema);
        }

        public void ChangeDisplayStyle(View view, ElementId styleId)
        {
            if (ViewUtility.IsViewValid(view))
                view.AnalysisDisplayStyleId = styleId;
        }

        private static SpatialFieldManager GetOrCreateManager(View view)
        {
            SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(view);
            if (null == sfm)
            {
                // The measurement count is always the EnumResultAccumulator count, PV analyses
                // included.
                sfm = SpatialFieldManager.CreateSpatialFieldManager(view, Enum.GetValues(typeof(EnumResultAccumulator)).GetLength(0));
                sfm.Name = SpatialFieldManagerName;
            }
            return sfm;
        }

        private static void SetUnits(AnalysisResultSchema schema, EnumResultUnits current)
        {
            // CurrentUnits is a position in this list (WHperM2 0, KWHperM2 1, BTUperft2 2), so the
            // (int) casts of EnumResultUnits here and in ChangeVizUnit must match these positions.
            EnumResultUnits[] units = { EnumResultUnits.WHperM2, EnumResultUnits.KWHperM2, EnumResultUnits.BTUperft2 };
            schema.SetUnits(units.Select(u => DisplayEnumUtility.UnitEnumToStringMap[u]).ToList(),
                            units.Select(u => DisplayEnumUtility.UnitEnumToMultiplierMap[u]).ToList());
            schema.CurrentUnits = (int)current;
        }

        private static Face GetFace(Document doc, Reference faceRef)
        {
            Element element = doc.GetElement(faceRef.ElementId);
            // Null when the element is missing or the referenced geometry is not a Face.
            return null == element ? null : element.GetGeometryObjectFromReference(faceRef) as Face;
        }
    }
}
