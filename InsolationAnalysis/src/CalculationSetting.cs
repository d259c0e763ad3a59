/*
 * Holds every parameter of one insolation calculation: the date range and daily time window, the
 * complexity of the calculation point grid, and how results are accumulated, shown and exported.
 * It also holds the building area, energy, cost and panel inputs. A new instance gets its values
 * from setDefaultSettings or copies them field by field from another instance. PersistToXMLString
 * writes most settings as attributes of one CalculationSetting element. ParseFromXMLString reads
 * them back onto a default instance, so attributes it treats as optional keep their defaults when
 * absent. Dates, times and AutoExportResults are not written to that XML.
 */
using System;
using System.Xml;
using Autodesk.Ecotect.EcotectServices; //Front Ecotect DLL.

namespace InsolationAnalysis
{
  /// <summary>
  /// Settings about our calculation process.
  /// </summary>
  public class CalculationSetting
  {
    #region Fields

    /// <summary>The preset that the saved presets file gives; it is always the first.</summary>
    public const int ESAVED_PRESET_FILE_ID = 0;

    /// <summary>
    /// The index of analysis types, which could be one of the predifined calc preset.
    /// </summary>
    int m_nAnalysisType;

    /// <summary>
    /// Store the date
    /// </summary>
    DateTime m_StartDate;

    /// <summary>
    /// Store the time
    /// </summary>
    DateTime m_StartTime;

    /// <summary>
    /// Store the date
    /// </summary>
    DateTime m_EndDate;

    /// <summary>
    /// Store the time
    /// </summary>
    DateTime m_EndTime;

    //The increment time to analyze insolation.
    const float m_TimeIncrement = 0.1f; //That means it will calculate every 0.1 h.

    /// <summary>
    /// The euqivalent weather data path of current model, used for GBXML weather data
    /// </summary>
    string m_WeatherDataFilePath;

    /// <summary>
    /// Complexity defines the smart filtration of calculation pts.
    /// It could be 1-100. 1 is the most guess points, 100 will generate most calculation points.
    /// </summary>
    const int m_nMinComplexity = 1; //min complexity.
    /// <summary>
    /// Upper bound checked by the Complexity setter and last key of the point spacing table;
    /// setDefaultSettings also uses it as the default Coverage of 100.
    /// </summary>
    const int m_nMaxComplexity = 100; //max complexity.
    /// <summary>
    /// Both constructors write this field directly, bypassing the range check in the Complexity
    /// setter.
    /// </summary>
    int m_nComplexity;

    /// <summary>
    /// The data type for accumulating the results. Average, Range or Total
    /// </summary>
    EnumResultAccumulator m_EnumResultAccumulator;

    /// <summary>
    /// The units for gathering results. Currently W/sqm or kW/sqm
    /// </summary>
    EnumResultUnits m_EnumResultUnit;

    /// <summary>
    /// Auto update results without user clicking Run button. This is when the setting
    /// changes.
    /// </summary>
    bool m_bAutoUpdateResults;

    /// <summary>
    /// auto export results without user int the assigned position. This is when the setting
    /// changes.
    /// </summary>
    bool m_bAutoExportResults;

    /// <summary>
    /// Static, so one value is shared by every instance; it is not copied, persisted or parsed in
    /// this class.
    /// </summary>
    public static string m_bAutoExportLocationString;

    /// <summary>
    /// Absolute or relative
    /// </summary>
    EnumLegend m_EnumLegend;

    /// <summary>
    /// Screen or presentation quality. 
    /// It could control the length depth of our elements in insoalation analysis view.
    /// </summary>
    EnumResolution m_EnumResolution;

    /// <summary>
    /// search degree or complete another different method 
    /// </summary>
    EnumCalculationMethod m_EnumCalculationMethod;

    // surfaceSelection
    ESurfaceSelection m_SurfaceSelection;

    // buildingAreaSelection
    EBuildingArea m_BuildingAreaSelection;

    // analysisPeriod
    EAnalysisPeriod m_analysisPeriod;

    // buildingArea
 	  double	m_BuildingArea;

    // buildingEnergySelection
    EBuildingEnergy m_BuildingEnergySelection;
 
    // buildingEnergy
    double      m_BuildingEnergy;

    // energyCost
    double      m_EnergyCost;

    // escalation
    double      m_Escalation;

    // panel Type
    string	  m_PanelType;

    // coverage
    int			  m_Coverage ;

    // paybackLimit
    int			  m_PaybackLimit;

    #endregion

    #region Constructors

    /// <summary>
    /// Start and end times of 9:00 and 12:00, so FloatStartTime is 9 and FloatEndTime is 12; the
    /// date fields cover one month of a fixed year.
    /// </summary>
    public CalculationSetting()
    {
      this.m_StartDate = new DateTime(2009, 1, 1, 1, 0, 0);
      this.m_StartTime = new DateTime(2009, 1, 1, 9, 0, 0);

      this.m_EndDate  = new DateTime(2009, 1, 31, 1, 0, 0);
      this.m_EndTime  = new DateTime(2009, 1, 1, 12, 0, 0);

      setDefaultSettings();
    }

    /// <summary>
    /// Copies each listed field directly and does not call setDefaultSettings, so a field not
    /// listed here keeps its type default.
    /// </summary>
    public CalculationSetting(CalculationSetting calcSetting)
    {
      this.m_nAnalysisType    = calcSetting.m_nAnalysisType;
      this.m_StartDate        = calcSetting.m_StartDate;
      this.m_EndDate          = calcSetting.m_EndDate;
      this.m_StartTime        = calcSetting.m_StartTime;
      this.m_EndTime          = calcSetting.m_EndTime;
      this.m_nComplexity      = calcSetting.m_nComplexity;
      this.m_EnumCalculationMethod  = calcSetting.m_EnumCalculationMethod;
      this.m_EnumResultAccumulator  = calcSetting.m_EnumResultAccumulator;
      this.m_EnumResultUnit         = calcSetting.m_EnumResultUnit;
      this.m_EnumLegend             = calcSetting.m_EnumLegend;
      this.m_EnumResolution            = calcSetting.m_EnumResolution;

      this.m_SurfaceSelection         = calcSetting.m_SurfaceSelection;
      this.m_BuildingAreaSelection    = calcSetting.m_BuildingAreaSelection;
      this.m_analysisPeriod           = calcSetting.m_analysisPeriod;
      this.m_BuildingArea             = calcSetting.m_BuildingArea;
      this.m_BuildingEnergySelection   = calcSetting.m_BuildingEnergySelection;
      this.m_BuildingEnergy           = calcSetting.m_BuildingEnergy;
      this.m_EnergyCost               = calcSetting.m_EnergyCost;
      this.m_Escalation               = calcSetting.m_Escalation;
      this.m_PanelType                = calcSetting.m_PanelType;
      this.m_Coverage                 = calcSetting.m_Coverage;
      this.m_PaybackLimit             = calcSetting.m_PaybackLimit;
      this.m_WeatherDataFilePath      = calcSetting.m_WeatherDataFilePath;
    }

    /// <summary>
    /// Keeps the given dates and times as passed; every other field comes from setDefaultSettings.
    /// </summary>
    public CalculationSetting(DateTime startDate, DateTime endDate, DateTime startTime,
      DateTime endTime)
    {
      this.m_StartDate = startDate;
      this.m_EndDate = endDate;
      this.m_StartTime = startTime;
      this.m_EndTime = endTime;
      setDefaultSettings();
    }
    #endregion

    #region Persist CalcSetting
    /// <summary>
    /// Enum values are written by name and numbers with ToString under the current culture, which
    /// matches how ParseFromXMLString reads them back. The preset index is stored under the
    /// attribute name PresetIndex.
    /// </summary>
    public static string PersistToXMLString(CalculationSetting calcSetting)
    {
      string strInitalXml = 
        @"<?xml version=""1.0"" encoding=""utf-8""?><CalculationSetting />";

      XmlDocument xmlDoc = new XmlDocument();
      // Starts from an empty root element, so each setting becomes one attribute on it.
      xmlDoc.LoadXml(strInitalXml);

      xmlDoc.DocumentElement.SetAttribute(
        "PresetIndex", calcSetting.AnalysisType.ToString());
      xmlDoc.DocumentElement.SetAttribute(
        "Complexity", calcSetting.Complexity.ToString());
      xmlDoc.DocumentElement.SetAttribute(
        "EnumResultAccumulator", calcSetting.ResultAccumulator.ToString());
      xmlDoc.DocumentElement.SetAttribute(
        "EnumResultUnits", calcSetting.ResultUnits.ToString());
      xmlDoc.DocumentElement.SetAttribute(
        "EnumLegend", calcSetting.EnumLegend.ToString());
      xmlDoc.DocumentElement.SetAttribute(
        "AutoUpdateResults", calcSetting.AutoUpdateResults.ToString());
      xmlDoc.DocumentElement.SetAttribute(
        "EnumResolution", calcSetting.EnumResolution.ToString());
      // WeatherDataFilePath must be non-null here, since ToString is called on it.
      xmlDoc.DocumentElement.SetAttribute(
        "WeatherFilePath", calcSetting.WeatherDataFilePath.ToString());
      xmlDoc.DocumentElement.SetAttribute(
        "EnumCalculationMethod", calcSetting.EnumCalculationMethod.ToString());

      xmlDoc.DocumentElement.SetAttribute(
        "SurfaceSelection", calcSetting.SurfaceSelection.ToString());

      xmlDoc.DocumentElement.SetAttribute(
        "BuildingAreaSelection", calcSetting.BuildingAreaSelection.ToString());

      xmlDoc.DocumentElement.SetAttribute(
        "AnalysisPeriod", calcSetting.AnalysisPeriod.ToString());

      xmlDoc.DocumentElement.SetAttribute(
        "BuildingArea", calcSetting.BuildingArea.ToString());

      xmlDoc.DocumentElement.SetAttribute(
        "BuildingEnergySelection", calcSetting.BuildingEnergySelection.ToString());

      xmlDoc.DocumentElement.SetAttribute(
        "BuildingEnergy", calcSetting.BuildingEnergy.ToString());

      xmlDoc.DocumentElement.SetAttribute(
        "EnergyCost", calcSetting.EnergyCost.ToString());

      xmlDoc.DocumentElement.SetAttribute(
        "Escalation", calcSetting.Escalation.ToString());

      xmlDoc.DocumentElement.SetAttribute(
        "PanelType", calcSetting.PanelType);

      xmlDoc.DocumentElement.SetAttribute(
        "Coverage", calcSetting.Coverage.ToString());

      xmlDoc.DocumentElement.SetAttribute(
        "PaybackLimit", calcSetting.PaybackLimit.ToString());

      return xmlDoc.OuterXml; // We can store this string as our data to certain element.
    }

    /// <summary>
    /// Returns null for null or empty input; otherwise it starts from a default instance and
    /// overwrites it from the root element's attributes. LoadXml throws on malformed XML, and parse
    /// errors in the required attributes propagate to the caller.
    /// </summary>
    public static CalculationSetting ParseFromXMLString(string xmlStr)
    {
      if (xmlStr == null || xmlStr == string.Empty)
      {
        return null;
      }
      CalculationSetting calcSetting = new CalculationSetting();

      XmlDocument xmlDoc = new XmlDocument();
      // With no resolver, LoadXml does not fetch external entities or DTDs.
      xmlDoc.XmlResolver = null;
      xmlDoc.LoadXml(xmlStr);

      // Complexity and the four enum attributes after it are read with no presence check, so a
      // missing attribute makes the parse throw; a complexity outside 1 to 100 throws from the
      // setter.
      calcSetting.Complexity = Int32.Parse(xmlDoc.DocumentElement.GetAttribute("Complexity"));
      // Names are matched ignoring case, so "average" reads as Average.
      calcSetting.ResultAccumulator = (EnumResultAccumulator) 
        System.Enum.Parse(typeof(EnumResultAccumulator),
        xmlDoc.DocumentElement.GetAttribute("EnumResultAccumulator"),true);
      calcSetting.ResultUnits = (EnumResultUnits)
        System.Enum.Parse(typeof(EnumResultUnits),
        xmlDoc.DocumentElement.GetAttribute("EnumResultUnits"), true);
      calcSetting.EnumLegend = (EnumLegend)
        System.Enum.Parse(typeof(EnumLegend),
        xmlDoc.DocumentElement.GetAttribute("EnumLegend"),true);
      calcSetting.EnumResolution = (EnumResolution)
        System.Enum.Parse(typeof(EnumResolution), 
        xmlDoc.DocumentElement.GetAttribute("EnumResolution"), true);

      // Read with no presence check, so a missing attribute replaces the default weather path.
      calcSetting.WeatherDataFilePath = xmlDoc.DocumentElement.GetAttribute("WeatherFilePath");

      string calcMethodString = xmlDoc.DocumentElement.GetAttribute("EnumCalculationMethod");

      // From here on, enum and bool attributes are optional: blank or missing text keeps the value
      // set by setDefaultSettings.
      if (!string.IsNullOrWhiteSpace(calcMethodString))
      {
        calcSetting.EnumCalculationMethod = (EnumCalculationMethod)
        System.Enum.Parse(typeof(EnumCalculationMethod),
        calcMethodString, true);
      }
      
      calcMethodString = xmlDoc.DocumentElement.GetAttribute("AutoUpdateResults");
      if (!string.IsNullOrWhiteSpace(calcMethodString))
      {
        // Boolean.Parse accepts "True" or "False" in any case, as written by bool.ToString; any
        // other text throws.
        calcSetting.AutoUpdateResults = Boolean.Parse(calcMethodString);
      }

      calcMethodString = xmlDoc.DocumentElement.GetAttribute("SurfaceSelection");
      if (!string.IsNullOrWhiteSpace(calcMethodString))
      {
        calcSetting.SurfaceSelection = (ESurfaceSelection)
          System.Enum.Parse(typeof(ESurfaceSelection), calcMethodString, true);
      }

      calcMethodString = xmlDoc.DocumentElement.GetAttribute("BuildingAreaSelection");
      if (!string.IsNullOrWhiteSpace(calcMethodString))
      {
        calcSetting.BuildingAreaSelection = (EBuildingArea)
          System.Enum.Parse(typeof(EBuildingArea), calcMethodString, true);
      }
      
      calcMethodString = xmlDoc.DocumentElement.GetAttribute("AnalysisPeriod");
      if (!string.IsNullOrWhiteSpace(calcMethodString))
      {
        calcSetting.AnalysisPeriod = (EAnalysisPeriod)
          System.Enum.Parse(typeof(EAnalysisPeriod), calcMethodString, true);
      }

      // Numeric attributes go through helpers that give 0 when missing or unparseable, not the
      // default; XML without EnergyCost sets EnergyCost to 0 instead of 0.15.
      calcSetting.BuildingArea = GetValueFromAttribute("BuildingArea", xmlDoc);

      calcMethodString = xmlDoc.DocumentElement.GetAttribute("BuildingEnergySelection");
      if (!string.IsNullOrWhiteSpace(calcMethodString))
      {
        calcSetting.BuildingEnergySelection = (EBuildingEnergy)
          System.Enum.Parse(typeof(EBuildingEnergy), calcMethodString, true);
      }

      calcSetting.BuildingEnergy = GetValueFromAttribute("BuildingEnergy", xmlDoc);

      calcSetting.EnergyCost = GetValueFromAttribute("EnergyCost", xmlDoc);

      calcSetting.Escalation = GetValueFromAttribute("Escalation", xmlDoc);
      
      // Read directly like WeatherFilePath, so a missing attribute does not keep the default panel
      // type.
      calcSetting.PanelType = xmlDoc.DocumentElement.GetAttribute("PanelType");

      // A missing Coverage gives 0 rather than the default of 100.
      calcSetting.Coverage = GetIntValueFromAttribute("Coverage", xmlDoc);

      calcSetting.PaybackLimit = GetIntValueFromAttribute("PaybackLimit", xmlDoc);

      // A missing or unparseable PresetIndex gives 0, the same value as ESAVED_PRESET_FILE_ID.
      calcSetting.AnalysisType = GetIntValueFromAttribute("PresetIndex", xmlDoc);

      return calcSetting;
    }
    #endregion
    #region Get & Set Methods
    /// <summary>
    /// Index of the preset this setting came from; CalculationPresets sets it to the preset's
    /// position, and the XML stores it as PresetIndex.
    /// </summary>
    public int AnalysisType
    {
      get
      {
        return m_nAnalysisType;
      }
      set
      {
        m_nAnalysisType = value;
      }
    }

    public DateTime StartDate
    { //Only retrieve date information
      get
      {
        return m_StartDate;
      }
      set
      {
        m_StartDate = value;
      }
    }

    public DateTime EndDate
    { //Only retrieve date information
      get
      {
        return m_EndDate;
      }
      set
      {
        m_EndDate = value;
      }
    }

    public DateTime StartTime
    { //Only retrieve StartTime information
      get
      {
        return m_StartTime;
      }
      set
      {
        m_StartTime = value;
      }
    }

    public DateTime EndTime
    { //Only retrieve StartTime information
      get
      {
        return m_EndTime;
      }
      set
      {
        m_EndTime = value;
      }
    }

    /// <summary>
    /// Hour plus minutes as a fraction of an hour, with seconds ignored: 9:30 gives 9.5.
    /// </summary>
    public float FloatStartTime
    {
      get
      {
        return (float) (m_StartTime.Hour + m_StartTime.Minute / 60.0);
      }
    }

    /// <summary>
    /// Same conversion for the end time: 12:45 gives 12.75.
    /// </summary>
    public float FloatEndTime
    {
      get
      {
        return (float) (m_EndTime.Hour + m_EndTime.Minute / 60.0);
      }
    }

    /// <summary>
    /// A step of 0.1 hours, which is six minutes, shared by all instances.
    /// </summary>
    public static float TimeIncrement
    {
      get
      {
        return CalculationSetting.m_TimeIncrement;
      }
    }

    /// <summary>
    /// Lower bound for Complexity and first key of the calculation point spacing table.
    /// </summary>
    public static int MinComplexity
    {
      get
      {
        return CalculationSetting.m_nMinComplexity;
      }
    }

    public static int MaxComplexity
    {
      get
      {
        return CalculationSetting.m_nMaxComplexity;
      }
    }

    /// <summary>
    /// The setter throws IndexOutOfRangeException when the new value is outside 1 to 100, and
    /// keeps the value held before.
    /// </summary>
    public int Complexity
    {
      get
      {
        return m_nComplexity;
      }
      set
      {
        // Both bounds are inclusive: 1 and 100 are accepted, 0 and 101 throw.
        if (value < m_nMinComplexity || value > m_nMaxComplexity)
        {
          throw new IndexOutOfRangeException("Calculation complexity is out of range");
        }
        m_nComplexity = value;
      }
    }

    public EnumResultAccumulator ResultAccumulator
    {
      get
      {
        return m_EnumResultAccumulator;
      }
      set
      { 
        m_EnumResultAccumulator = value; 
      }
    }

    public EnumResultUnits ResultUnits
    {
      get
      {
        return m_EnumResultUnit;
      }
      set
      {
        m_EnumResultUnit = value;
      }
    }

    public string WeatherDataFilePath
    {
      get
      {
        return m_WeatherDataFilePath;
      }
      set
      {
        m_WeatherDataFilePath = value;
      }
    }

    /// <summary>
    /// Written to and read from the XML, unlike AutoExportResults.
    /// </summary>
    public bool AutoUpdateResults
    {
      get
      {
        return m_bAutoUpdateResults;
      }
      set
      {
        m_bAutoUpdateResults = value;
      }
    }

    public bool AutoExportResults
    {
      get
      {
        return m_bAutoExportResults;
      }
      set
      {
        m_bAutoExportResults = value;
      }
    }

    public EnumLegend EnumLegend
    {
      get
      {
        return m_EnumLegend;
      }
      set
      {
        m_EnumLegend = value;
      }
    }

    public EnumResolution EnumResolution
    {
      get
      {
        return m_EnumResolution;
      }
      set
      {
        m_EnumResolution = value;
      }
    }

    public EnumCalculationMethod EnumCalculationMethod
    {
      get
      {
        return m_EnumCalculationMethod;
      }
      set
      {
        m_EnumCalculationMethod = value;
      }
    }

    public ESurfaceSelection SurfaceSelection
    {
      get
      {
        return this.m_SurfaceSelection;
      }
      set
      {
        this.m_SurfaceSelection = value;
      }
    }

    public EBuildingArea BuildingAreaSelection
    {
      get
      {
        return this.m_BuildingAreaSelection;
      }
      set
      {
        this.m_BuildingAreaSelection = value;
      }
    }

    public EAnalysisPeriod AnalysisPeriod
    {
      get
      {
        return this.m_analysisPeriod;
      }
      set
      {
        this.m_analysisPeriod = value;
      }
    }

    public double BuildingArea
    {
      get
      {
        return this.m_BuildingArea;
      }
      set
      {
        this.m_BuildingArea = value;
      }
    }

    public EBuildingEnergy BuildingEnergySelection
    {
      get
      {
        return this.m_BuildingEnergySelection;
      }
      set
      {
        this.m_BuildingEnergySelection = value;
      }
    }

    public double BuildingEnergy
    {
      get
      {
        return this.m_BuildingEnergy;
      }
      set
      {
        this.m_BuildingEnergy = value;
      }
    }

    public double EnergyCost
    {
      get
      {
        return this.m_EnergyCost;
      }
      set
      {
        this.m_EnergyCost = value;
      }
    }

    public double Escalation
    {
      get
      {
        return this.m_Escalation;
      }
      set
      {
        this.m_Escalation = value;
      }
    }

    public string PanelType
    {
      get
      {
        return this.m_PanelType;
      }
      set
      {
        this.m_PanelType = value;
      }
    }

    public int Coverage
    {
      get
      {
        return this.m_Coverage;
      }
      set
      {
        this.m_Coverage = value;
      }
    }

    public int PaybackLimit
    {
      get
      {
        return this.m_PaybackLimit;
      }
      set
      {
        this.m_PaybackLimit = value;
      }
    }

    #endregion

    #region Private Methods, and utility methods

    /// <summary>
    /// Called by the default and date constructors; it sets every field except the four date and
    /// time fields.
    /// </summary>
    private void setDefaultSettings()
    {
      this.m_nAnalysisType    = 0;
      this.m_nComplexity      = 50; //medium
      m_EnumResultAccumulator = EnumResultAccumulator.Average;
      m_EnumResultUnit        = EnumResultUnits.WattsPerSquareMeter ;
      m_EnumLegend            = EnumLegend.Relative;
      m_bAutoUpdateResults    = false; //no auto update at default.
      m_bAutoExportResults    = false; // no auto export at default.
      m_EnumResolution        = EnumResolution.Screen;
      m_EnumCalculationMethod = EnumCalculationMethod.SearchDegree;

      // The user setting IncludeDetailSurfaces picks the default surface selection: RoofExterior
      // when it is set, Mass otherwise.
      if (InsolationAnalysis.Properties.User.Default.IncludeDetailSurfaces) 
      {
        this.m_SurfaceSelection = ESurfaceSelection.RoofExterior;
      }
      else
      {
        this.m_SurfaceSelection = ESurfaceSelection.Mass;
      }
      
      this.m_BuildingAreaSelection = EBuildingArea.UserEntered;

      this.m_analysisPeriod = EAnalysisPeriod.FromSunSettings;

      this.m_BuildingArea = 0;

      this.m_BuildingEnergySelection = EBuildingEnergy.EUI;

      this.m_BuildingEnergy = 0;

      this.m_EnergyCost = 0.15;

      this.m_Escalation = 0;

      this.m_PanelType = Properties.Resources.PanelType16Percent;

      // The default coverage is 100, taken from the complexity maximum.
      this.m_Coverage = m_nMaxComplexity;

      this.m_PaybackLimit = 50;

      this.m_WeatherDataFilePath = @"\Weather Data\USA_Boston_Ma.wea";
      
    }

    /// <summary>
    /// This is one of utility function to obatin the value of attribute.
    /// 0 will be default value, in the case that the string can't be parsed.
    /// </summary>
    private static double GetValueFromAttribute(string attributeName, XmlDocument xmlDoc)
    {
      // Blank, missing and unparseable text all give 0, so "2.5" gives 2.5 and "abc" gives 0.
      // Double.Parse uses the current culture, like ToString in PersistToXMLString.
      double value = 0;
      string valueString = xmlDoc.DocumentElement.GetAttribute(attributeName);
      if (!string.IsNullOrWhiteSpace(valueString))
      {
        try
        {
          value = Double.Parse(valueString);
        }
        catch
        {
          value = 0;
        }
      }

      return value;
    }

    /// <summary>
    /// This is one of utility function to obatin the value of attribute.
    /// 0 will be default value, in the case that the string can't be parsed.
    /// </summary>
    private static int GetIntValueFromAttribute(string attributeName, XmlDocument xmlDoc)
    {
      // Same fallback for integers: "12" gives 12, while "12.5" does not parse as int and gives 0.
      int value = 0;
      string valueString = xmlDoc.DocumentElement.GetAttribute(attributeName);
      if (!string.IsNullOrWhiteSpace(valueString))
      {
        try
        {
          value = int.Parse(valueString);
        }
        catch
        {
          value = 0;
        }
      }

      return value;
    }
    #endregion
  }
}
