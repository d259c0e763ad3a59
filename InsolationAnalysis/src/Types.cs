/*
 * Declares the enumerations used for input defaults, analysis run state, legend and resolution
 * choices, view support checks, PV result accumulation and external-event task kinds. Every member
 * carries an explicit integer value, so a field left at its default holds the member numbered 0.
 */
using System.Windows;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Analytical;
using Autodesk.Revit.ApplicationServices;

#region Defaults

namespace InsolationAnalysis
{    
    /// <summary>
    /// As in every enum here, default(...) or a newly created field holds the member valued 0, here
    /// UserEntered.
    /// </summary>
    public enum EBuildingArea
    {
        UserEntered = 0,
        UseRoomArea = 1,
    }

    public enum EBuildingEnergy
    {
        UserEntered = 0,
        EUI = 1,
    }

    public enum ESurfaceSelection
    {
        User = 0,
        RoofExterior = 1,
        Mass = 2,
    }

    public enum EAnalysisPeriod
    {
        FromSunSettings = 0,
        FullAnnual = 1,
    }

}

#endregion

#region Runtime

namespace InsolationAnalysis
{    
    /// <summary>
    /// Calculating and Busy share InProgress's value 0, so comparing either with InProgress is
    /// true, and a switch can list only one of the three, since duplicate constant case labels do
    /// not compile.
    /// </summary>
    public enum EnumAnalysisStatus
    {
        InProgress = 0,
        Paused = 1,
        Stopped = 2,
        Completed = 3,
        Calculating = InProgress,
        Busy = InProgress,
    }

    public enum EAnalysisType
    {
        InsolationAnalysis = 0,
        PVEnergy = 1,
    }

    public enum EnumLegend
    {
        Relative = 0,
        Absolute = 1,
    }

    public enum EnumResolution
    {
        Screen = 0,
        Printer = 1,
    }

    /// <summary>
    /// With Valid at 0, a default-initialized value reads as Valid until another member is
    /// assigned.
    /// </summary>
    public enum EnumViewSupported
    {
        Valid = 0,
        Not3D = 1,
        Template = 2,
        Perspective = 3,
        FamilyDocument = 4,
    }

}

#endregion

#region PV Payback Calculator

namespace InsolationAnalysis
{
    public enum EnumPVResultAccumulator
    {
        Cumulative = 0,
        PVEnergy = 1,
        Payback = 2,
    }

}

#endregion



#region External Event Tasks

namespace InsolationAnalysis
{
    /// <summary>
    /// Values run 0 through 32 without gaps, so any int in that range casts to a named member; C#
    /// does not check enum casts, so an int outside it still casts to an unnamed value.
    /// </summary>
    public enum ExternalEventTaskType
    {
        SelectAllMassFaces = 0,
        SelectSurfacesToAnalyze = 1,
        SetFaceMap = 2,
        PersistCalculationSettingToView = 3,
        SaveCalculationSettingToLastSupportedView = 4,
        CheckToSaveImageToProject = 5,
        SaveImageToProject = 6,
        ResetSpatialFieldManager = 7,
        SetElementAsParam = 8,
        Analyze = 9,
        ChangeUnit = 10,
        ChangeData = 11,
        InitializeDisplay = 12,
        UpdateDisplay = 13,
        UpdateInsolationDialog = 14,
        SetDefaultDisplayStyle = 15,
        SelectDisplayStyle = 16,
        CheckAndInvokeAnalysis = 17,
        CheckBoxValueChanged = 18,
        MassDynamicUpdate = 19,
        ShowSunSettingDialog = 20,
        ChangeSolarCalculationMethod = 21,
        UpdateAnalysisResultsIfRequired = 22,
        ExportResultsToCSV = 23,
        LegendShowHide = 24,
        LegendRemove = 25,
        HideDialog = 26,
        SelectSurfaces = 27,
        SelectRoofSurfaces = 28,
        CheckAndChangeSunSettings = 29,
        UserSettingChanged = 30,
        UpdateAnalysisResults = 31,
        InvokeStudySettings = 32,
    }

}

#endregion
