/*
 * Writes the insolation results of one view to a CSV file in three blocks separated by blank
 * lines. The first block is a study summary: date and time range, site longitude and latitude, and
 * display unit. The second has one row per analysed face with its average, area and total, and the
 * third has one row per calculation point with its value, position and normal. The constructor
 * opens the file and picks a field separator that cannot clash with the culture's decimal
 * separator. Export then fills the study totals, calls the writers in that order and calls
 * CloseFile in a finally block; each writer looks up the view's current result schema and builds
 * its rows with the nested CSVTableRow.
 */
using System;
using System.IO;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Ecotect.EcotectServices;
using Autodesk.Revit.DB.Analysis;
using System.Windows.Forms;

namespace InsolationAnalysis
{
    /// <summary>
    /// This class is used to export the analysis related report to a specified CSV file. 
    /// </summary>
    public class ExportResultsToCSVMgr
    {
        /// <summary>
        /// Shared singleton model that supplies the analysed faces, their averages, the calculation
        /// points and the visualization manager used to find the result schema.
        /// </summary>
        private InsolationAnalysisModel m_model;

        private Autodesk.Revit.DB.View m_activeView = null;

        /// <summary>
        /// Sun settings read once from the view at construction; WriteSettingInfo takes the study
        /// type, start/end times and the sunrise-to-sunset flag from it.
        /// </summary>
        private SunAndShadowSettings m_currentSaSS = null;

        /// <summary>
        /// Opened by the constructor, written by every Write method and closed only by CloseFile at
        /// the end of Export.
        /// </summary>
        private StreamWriter m_sw;

        /// <summary>
        /// Filled by Export from ResultsUtil.CalculateAverageFaceValues before WriteSettingInfo
        /// writes it, together with the next two fields.
        /// </summary>
        private double studyAverage;

        private double studyTotalArea;

        private double studyTotal;

        /// <summary>
        /// Replaced in the constructor by "," or ";" depending on the current culture, and passed
        /// to every CSVTableRow.
        /// </summary>
        private string m_CSVFieldSeparator = ",";

        /// <summary>
        /// Constructor with initialization and file check.
        /// </summary>
        /// <param name="activeView">The current view.</param>
        /// <param name="csvFileName">The CSV file name.</param>
        public ExportResultsToCSVMgr(Autodesk.Revit.DB.View activeView, string csvFileName)
        {
            m_model = Singleton<InsolationAnalysisModel>.GetInstance();
            m_activeView = activeView;
            m_currentSaSS = m_activeView.SunAndShadowSettings;

            // Cached culture data is cleared so the decimal separator read on the next line
            // reflects the current regional settings.
            CultureInfo.CurrentCulture.ClearCachedData();
            // With a culture whose decimal separator is "," (a value written as 3,5) the fields
            // are split with ";" so a number is not cut into two columns; otherwise "," is used.
            m_CSVFieldSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Trim().Equals(",") ? ";" : ",";
            try
            {
                m_sw = File.CreateText(csvFileName);
            }
            catch
            {
                // If the file can't be created, a message names the path and asks for a valid
                // location; no exception leaves the constructor.
                MessageBox.Show(Properties.Resources.MSG_Cannot_Create_CSV + " " + csvFileName + "," + Properties.Resources.MSG_Please_Specify_A_Valid_File_location, Properties.Resources.FileDialog_Export_Title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Output the analysis settings to the CSV file.
        /// </summary>
        private void WriteSettingInfo()
        {
            CSVTableRow row = new CSVTableRow(m_CSVFieldSeparator);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Source);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Date);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Time);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Model);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Type);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Study_Average_Insolation);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Study_Surface_Area);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Study_Total_Insolation);
            row.AddColumn(Properties.Resources.Export_CSV_Title_DateRange);
            row.AddColumn(Properties.Resources.Export_CSV_Title_TimeRange);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Longitude);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Latitude);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Unit);
            // Header row for the summary block; its column order must match the values added to
            // row2 below.
            m_sw.WriteLine(row.ToString());

            DateTime localTime = DateTime.Now;
            DateTime startDateTime = m_currentSaSS.StartDateAndTime;
            // A still image has no time range, so the start time is reused as the end.
            DateTime endDateTime = (m_currentSaSS.SunAndShadowType == SunAndShadowType.StillImage) ? m_currentSaSS.StartDateAndTime : m_currentSaSS.EndDateAndTime;
            // TimeZone.ToLocalTime treats a time that is not already marked local as UTC and
            // converts it to the machine's zone.
            startDateTime = TimeZone.CurrentTimeZone.ToLocalTime(startDateTime);
            endDateTime = TimeZone.CurrentTimeZone.ToLocalTime(endDateTime);

            // After conversion the end of a one-day study can land on another calendar date; it is
            // then rebuilt on the start date keeping its clock time, so an end at 01:00 on the
            // next day becomes 01:00 on the start day.
            if ((m_currentSaSS.SunAndShadowType == SunAndShadowType.OneDayStudy) && (startDateTime.Date != endDateTime.Date))
            {
                endDateTime = new DateTime(startDateTime.Year, startDateTime.Month, startDateTime.Day, endDateTime.Hour, endDateTime.Minute, endDateTime.Second, endDateTime.Kind);
            }

            string startDate = startDateTime.ToShortDateString();
            string endDate = endDateTime.ToShortDateString();

            string startTime = startDateTime.ToShortTimeString();
            string endTime = endDateTime.ToShortTimeString();

            // For studies that run from sunrise to sunset, the time range shows the Sunrise and
            // Sunset labels instead of clock times.
            if (m_currentSaSS.SunAndShadowType != SunAndShadowType.StillImage && m_currentSaSS.SunriseToSunset)
            {
                startTime = Properties.Resources.Sunrise;
                endTime = Properties.Resources.Sunset;
            }
            CSVTableRow row2 = new CSVTableRow(m_CSVFieldSeparator);
            row2.AddColumn(Properties.Resources.Export_CSV_Title_ProductName);
            // The Date and Time columns hold the moment of export, not the study time.
            row2.AddColumn(localTime.Date.ToShortDateString());
            row2.AddColumn(localTime.ToShortTimeString());
            row2.AddColumn(m_activeView.Document.Title);
            SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(m_activeView);
            // The measurement that is currently displayed is cast to the add-in enum, and its enum
            // name becomes the Type column.
            EnumResultAccumulator currentMeasurement = (EnumResultAccumulator)sfm.CurrentMeasurement;
            row2.AddColumn(currentMeasurement.ToString());
            row2.AddColumn(studyAverage.ToString());
            row2.AddColumn(studyTotalArea.ToString());
            row2.AddColumn(studyTotal.ToString());
            const double radianToAngle = 57.29577951308232;
            // The range is wrapped in double quotes so the comma between start and end stays
            // inside one CSV field.
            row2.AddColumn("\"" + startDate + "," + endDate + "\"");
            row2.AddColumn("\"" + startTime + "," + endTime + "\"");
            // Site longitude and latitude are converted from radians to degrees by the constant
            // above; for example 0.5 rad becomes about 28.65.
            row2.AddColumn((radianToAngle * m_activeView.Document.SiteLocation.Longitude).ToString());
            row2.AddColumn((radianToAngle * m_activeView.Document.SiteLocation.Latitude).ToString());

            AnalysisResultSchema curResult = null;
            try
            {
                // The visualization manager returns the index of the view's active result schema;
                // the same lookup is repeated in WriteSurfaceInfo and WriteAnalysisResult.
                int index = m_model.AnalysisPackage.Model.VisualizationMgr.GetSchemaIndex(m_activeView);
                curResult = sfm.GetResultSchema(index);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            EnumResultUnits resultUnit = (EnumResultUnits)curResult.CurrentUnits;
            // The unit label is the last column, so no separator is appended after it.
            row2.AddColumn(DisplayEnumUtility.UnitEnumToStringMap[resultUnit], true);
            m_sw.WriteLine(row2.ToString());
        }

        /// <summary>
        ///  Output the analysis surface info to the CSV file.
        /// </summary>
        private void WriteSurfaceInfo()
        {
            CSVTableRow row = new CSVTableRow(m_CSVFieldSeparator);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Analysis_Surface);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Parent_Object_Type);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Parent_Object_Category);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Parent_Object_ID);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Analysis_Surface_Avg_Insolation);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Analysis_Surface_Area);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Analysis_Surface_Total_Insolation);
            // Header row for the per-surface block; its column order matches row1 below.
            m_sw.WriteLine(row.ToString());

            SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(m_activeView);

            AnalysisResultSchema curResult = null;
            try
            {
                int index = m_model.AnalysisPackage.Model.VisualizationMgr.GetSchemaIndex(m_activeView);
                curResult = sfm.GetResultSchema(index);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            EnumResultAccumulator currentMeasurement = (EnumResultAccumulator)sfm.CurrentMeasurement;
            // Scale factor for the current display unit, looked up from the schema's current
            // units.
            double multiplier = DisplayEnumUtility.UnitEnumToMultiplierMap[(EnumResultUnits)curResult.CurrentUnits];
            // Face.Area is in the host's internal square feet; the per-m² units take the area in m².
            double areaUnit = (EnumResultUnits)curResult.CurrentUnits == EnumResultUnits.FtSq_HrPerArea ? 1 : DisplayEnumUtility.Ft2ToM2;
            // The face references and their averages are parallel lists for the same view; the
            // average for face i is read at index i, so the averages list must be at least as
            // long.
            IList<Reference> reffaces = m_model.AnalyzeFacesMgr.GetViewAnalyzeFaces(m_activeView.UniqueId);
            IList<double> faceAvgResults = m_model.AnalyzeFacesMgr.GetViewAnalyzeFaceAverages(m_activeView.UniqueId);
            for (int i = 0; i < reffaces.Count; i++)
            {
                Reference refface = reffaces[i];
                ElementId elemId = refface.ElementId;
                Element elem = m_activeView.Document.GetElement(elemId);
                Face face = elem.GetGeometryObjectFromReference(refface) as Face;

                CSVTableRow row1 = new CSVTableRow(m_CSVFieldSeparator);
                // The face's hash code serves as the surface identifier; WriteAnalysisResult
                // writes the same value in its Parent Surface column, so within one export each
                // point row can be matched to its surface row.
                row1.AddColumn(face.GetHashCode().ToString());
                string info = elem.ToString();
                int pos = info.LastIndexOf('.');
                // Only the text after the last dot of the element's type name is kept, so
                // "Autodesk.Revit.DB.Wall" becomes "Wall"; with no dot, LastIndexOf gives -1 and
                // the whole string is kept.
                info = info.Substring(pos + 1);
                row1.AddColumn(info);
                row1.AddColumn(elem.Category.Name);
                row1.AddColumn(elem.Id.ToString());
                row1.AddColumn(faceAvgResults[i].ToString());
                row1.AddColumn((face.Area * areaUnit).ToString());
                // Total insolation is average times converted area; with an average of 2, a face
                // of 10 ft² and areaUnit 1, the total is 20.
                row1.AddColumn((faceAvgResults[i] * face.Area * areaUnit).ToString());
                m_sw.WriteLine(row1.ToString());
            }
        }

        /// <summary>
        /// Output the analysis results to the CSV file.
        /// </summary>
        private void WriteAnalysisResult()
        {
            CSVTableRow row = new CSVTableRow(m_CSVFieldSeparator);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Point_Index);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Point_Value);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Parent_Surface);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Pont_X);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Point_Y);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Point_Z);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Normal_X);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Normal_Y);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Normal_Z);
            // Header row for the per-point block; its column order matches row1 below.
            m_sw.WriteLine(row.ToString());

            // Points are numbered from 1 in one sequence across all faces, not restarted for each
            // face.
            int seqNo = 0;
            foreach (Reference refface in m_model.AnalyzeFacesMgr.GetViewAnalyzeFaces(m_activeView.UniqueId))
            {
                ElementId elemId = refface.ElementId;
                Element elem = m_activeView.Document.GetElement(elemId);
                Face face = elem.GetGeometryObjectFromReference(refface) as Face;

                // Points and their UV positions are fetched for the same face and complexity
                // setting and are read as parallel lists by index i.
                List<CalculationPoint> calcPoints = m_model.CalculationPointMgr.GetCalculationPoints(refface, m_model.AnalysisPackage.CalcSetting.Complexity);
                List<UV> calcPointUVs = m_model.CalculationPointMgr.GetCalculationPointUVs(refface, m_model.AnalysisPackage.CalcSetting.Complexity);
                // A face is skipped when either list is empty.
                if (calcPoints.Count != 0 && calcPointUVs.Count != 0)
                {
                    SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(m_activeView);
                    AnalysisResultSchema curResult = null;
                    double multiplier;
                    try
                    {
                        int index = m_model.AnalysisPackage.Model.VisualizationMgr.GetSchemaIndex(m_activeView);
                        curResult = sfm.GetResultSchema(index);
                    }
                    catch (System.Exception ex)
                    {
                        throw ex;
                    }
                    multiplier = DisplayEnumUtility.UnitEnumToMultiplierMap[(EnumResultUnits)curResult.CurrentUnits];

                    for (int i = 0; i < calcPoints.Count; i++)
                    {
                        seqNo++;
                        CalculationPoint calcPoint = calcPoints[i];
                        Point3D normal = calcPoint.getNormal();
                        // The point's position is evaluated on the face from its UV, while the
                        // normal comes from the calculation point itself.
                        XYZ evalPoint = face.Evaluate(calcPointUVs[i]);

                        CSVTableRow row1 = new CSVTableRow(m_CSVFieldSeparator);
                        row1.AddColumn(seqNo.ToString());
                        EnumResultAccumulator currentMeasurement = (EnumResultAccumulator)sfm.CurrentMeasurement;
                        // The stored value for the displayed measurement is scaled by the unit
                        // multiplier, so point values are in the same unit as the summary.
                        row1.AddColumn((multiplier * calcPoint.getValue(currentMeasurement)).ToString());
                        row1.AddColumn(face.GetHashCode().ToString());
                        row1.AddColumn(evalPoint.X.ToString());
                        row1.AddColumn(evalPoint.Y.ToString());
                        row1.AddColumn(evalPoint.Z.ToString());
                        row1.AddColumn(normal.X.ToString());
                        row1.AddColumn(normal.Y.ToString());
                        row1.AddColumn(normal.Z.ToString(), true);
                        m_sw.WriteLine(row1.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Output a blank row.
        /// </summary>
        private void WriteBlankRow()
        {
            // An empty row turns into an empty string, so this writes an empty line between
            // blocks.
            m_sw.WriteLine((new CSVTableRow(m_CSVFieldSeparator)).ToString());
        }

        /// <summary>
        /// Close the CSV file.
        /// </summary>
        private void CloseFile()
        {
            try
            {
                m_sw.Close();
            }
            catch (System.Exception)
            {
                // A failure while closing is reported in a message box rather than thrown.
                MessageBox.Show(Properties.Resources.MSG_Cannot_Close_CSV, Properties.Resources.FileDialog_Export_Title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Export the analysis results to the specified CSV file.
        /// </summary>
        public void Export()
        {
            try
            {
                // The study average, area and total must be computed first because
                // WriteSettingInfo writes them into the summary row.
                ResultsUtil.CalculateAverageFaceValues(m_activeView, out studyAverage, out studyTotalArea, out studyTotal);

                WriteSettingInfo();

                WriteBlankRow();

                WriteSurfaceInfo();

                WriteBlankRow();

                WriteAnalysisResult();
            }
            catch (System.Exception)
            {
                // Any exception from the steps above stops the export and shows one generic
                // message; rows written before it stay in the file.
                MessageBox.Show(Properties.Resources.MSG_Cannot_Export_CSV, Properties.Resources.FileDialog_Export_Title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                // Runs on success and on failure, so the stream is closed in both cases.
                CloseFile();
            }
        }

        /// <summary>
        /// Class representing a CSV row.
        /// </summary>
        private class CSVTableRow
        {
            /// <summary>
            /// Accumulates the row text; each AddColumn call appends to it.
            /// </summary>
            private string rowStr = "";
            private string m_CSVFieldSeparator = ",";
            public CSVTableRow(string CSVFieldSeparator)
            {
                m_CSVFieldSeparator = CSVFieldSeparator;
            }
            /// <summary>
            /// Add a column entry to the row.
            /// </summary>
            /// <param name="ColStr">The column entry.</param>
            public void AddColumn(string ColStr)
            {
                AddColumn(ColStr, false);
            }

            /// <summary>
            /// Add a column entry to the row.
            /// </summary>
            /// <param name="ColStr">The column entry.</param>
            /// <param name="isLastColumn">True if the column entry is the last one in the current row.</param>
            public void AddColumn(string ColStr, bool isLastColumn)
            {
                if (isLastColumn)
                {
                    rowStr = rowStr + ColStr;
                }
                else
                {
                    // Every column except one flagged as last is followed by the separator;
                    // ToString later strips a trailing one.
                    rowStr = rowStr + ColStr + m_CSVFieldSeparator;
                }
            }

            /// <summary>
            /// Return a string representing the current CSV row content.
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                // Removes one trailing separator character, which is enough because the separator
                // is a single character (",", or ";"); for example "a,b," becomes "a,b". Calling
                // it again returns the same text.
                if (rowStr.EndsWith(m_CSVFieldSeparator))
                {
                    rowStr = rowStr.Substring(0, rowStr.Length - 1);
                }
                return rowStr;
            }
        }
    }
}
