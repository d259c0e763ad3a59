namespace InsolationAnalysis
{
    /// <summary>
    /// this delegate is used when the active view changes, certain sections of the application should be notified
    /// </summary>
    public delegate void ActiveViewChangedEventHandler(object sender, ActiveViewChangedEventArgs args);

    /// <summary>
    /// this delegate is used when the analysis state changes, to allow updates of the view or running controls
    /// </summary>
    public delegate void AnalysisStateChangedEventHandler(object sender, AnalysisStateChangedEventArgs args);

    /// <summary>
    /// this delegate is used when the current display style changes, to allow updates of the view or legend controls
    /// </summary>
    public delegate void DisplayStyleChangedEventHandler(object sender, DisplayStyleChangedEventArgs args);

    /// <summary>
    /// this delegate is used when the sun settings change
    /// </summary>
    public delegate void SunSettingsChangedEventHandler(object sender, SunSettingsChangedEventArgs args);
}
