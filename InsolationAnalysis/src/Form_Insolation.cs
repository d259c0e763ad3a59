/*
 * Runs the modeless dialog for a solar insolation or PV energy analysis of the active Revit view.
 * Many handlers do not change the Revit document themselves; they raise tasks through
 * m_Model.ExternalEventMgr, and public methods here (SelectRoofSurfaces, CheckAndInvokeAnalysis,
 * UpdateInsolationDialog, InvokeStudySettings and others) do the work when those tasks run.
 * Settings for each view are kept in a UIMemoryModel looked up by view. The private setting fields
 * mirror the current view's CalculationSetting: SetLocalVariablesForView fills them and
 * GetCalculationSetting writes them back. SwitchToView is the only place that sets the active
 * view, so it has to run before methods that read ActiveView. Combo-box handlers are detached
 * around programmatic changes, so that refreshing the display does not raise tasks of its own.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Ecotect.EcotectServices;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.UI;
using Form = System.Windows.Forms.Form;
using View = Autodesk.Revit.DB.View;
using Point = System.Drawing.Point;
using Control = System.Windows.Forms.Control;
using ToolTip = System.Windows.Forms.ToolTip;
using Path = System.IO.Path;


namespace InsolationAnalysis
{
  public partial class Form_Insolation : Form
  {
    // Global variables;

    // Variables that are viewpot specific (stored in the UIMemoryModel (class that holds all the UI info for a specific view))
    private string dataTypeSelection;
    /// <summary>
    /// Holds the display string of the chosen unit. GetCalculationSetting turns it back into an
    /// enum through UnitStringToEnumMap, so it must be one of that map's keys.
    /// </summary>
    private string unitSelection;
    /// <summary>
    /// Sampling complexity handed to the study settings dialog. It defaults to 50 when a view has
    /// no saved setting and is replaced by the dialog's GetComplexity after a study change.
    /// </summary>
    private int complexityValue;
    /// <summary>
    /// Copied to and from CalculationSetting only. Nothing in this form reads it to decide
    /// anything.
    /// </summary>
    private EBuildingArea buildingAreaSelection;
    private EAnalysisPeriod analysisPeriod;
    /// <summary>
    /// Floor area used for the energy offset only when buildingEnergySelection is EUI. A value at
    /// or below 0.001 counts as not entered.
    /// </summary>
    private double buildingArea;
    /// <summary>
    /// Chooses how buildingEnergy is read in SetPVBuildingOffsetResults: as a total when
    /// UserEntered, or as a per-area intensity multiplied by buildingArea when EUI.
    /// </summary>
    private EBuildingEnergy buildingEnergySelection;
    private double buildingEnergy;
    /// <summary>
    /// Cost per energy unit used to turn PV energy into savings. It defaults to 0.15 and is also
    /// shown in the info tooltip.
    /// </summary>
    private double energyCost;
    private double escalation;
    /// <summary>
    /// Key passed to ResultsUtil.GetPanel, whose panel efficiency scales the PV energy result. It
    /// defaults to the PanelType16Percent resource string.
    /// </summary>
    private string panelType;
    /// <summary>
    /// Shown in the PV info tooltip and passed to the study settings dialog. It defaults to 100.
    /// </summary>
    private int coverage;
    /// <summary>
    /// Shown in the PV info tooltip and passed to the study settings dialog. It defaults to 50.
    /// </summary>
    private int paybackLimit;

    //special condition - not saved in calc settings, saved separately
    bool m_bIsInSelectionMode = false;

    // Variables that are global among the different viewpoints
    private Autodesk.Revit.ApplicationServices.Application m_App = null;
    /// <summary>
    /// Supplies the active document for element lookups, style collection and selection. It is set
    /// through the UIApplication property before use.
    /// </summary>
    private Autodesk.Revit.UI.UIApplication m_UIApp = null;
    /// <summary>
    /// The shared singleton model. It owns the external event manager, the memory models for each
    /// view and the running analysis package.
    /// </summary>
    private InsolationAnalysisModel m_Model = null;
    /// <summary>
    /// Read through ActiveView almost everywhere. It is set only in SwitchToView, even for views
    /// the plugin does not support.
    /// </summary>
    private Autodesk.Revit.DB.View m_ActiveView = null;
    /// <summary>
    /// Stored by SetCalculationPtDistTable. Its only use here is to be handed to the study settings
    /// dialog for grid selection.
    /// </summary>
    private Dictionary<int, double> m_calculationPtDistTable;

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button button_Close;
    private System.Windows.Forms.Button button_Analyze;
    private System.Windows.Forms.Button button_SpecifySunPosition;
    private System.Windows.Forms.Label label_CalculationTimeEstimate;
    private System.Windows.Forms.Label analysisTypeLabel;
    private System.Windows.Forms.ComboBox comboBox_AnalysisType;
    private System.Windows.Forms.GroupBox groupBox_AnalysisSettings;
    private System.Windows.Forms.Label label_Surfaces;
    private System.Windows.Forms.ProgressBar progressBar_Analysis;
    private System.Windows.Forms.Button button_AnalysisGrid;
    private System.Windows.Forms.Button button_SurfaceSelection;
    private System.Windows.Forms.ComboBox selectionSet_comboBox;
    private System.Windows.Forms.Button button_StudySettings;
    private System.Windows.Forms.PictureBox resultsMetrics_pictureBox;
    private System.Windows.Forms.GroupBox groupBox_ResultsSettings;
    private System.Windows.Forms.PictureBox pictureBox_Export;
    private System.Windows.Forms.ComboBox comboBox_ExportType;
    private System.Windows.Forms.Label label_Export;
    private System.Windows.Forms.ComboBox comboBox_Data;
    private System.Windows.Forms.Label label_Data;
    private System.Windows.Forms.ComboBox comboBox_Units;
    private System.Windows.Forms.Button button_SpecifyPresentationStyle;
    private System.Windows.Forms.Label label_Style;
    private System.Windows.Forms.ComboBox comboBox_Style;
    private System.Windows.Forms.Label label_UpdateForResults2;
    private System.Windows.Forms.Label label_Title2;
    private System.Windows.Forms.Label label_UpdateForResults;
    private System.Windows.Forms.Label label_Title_1;
    private System.Windows.Forms.Label label_CustomSunSettings;
    private System.Windows.Forms.Label label_CustomAreaSelected;
    private System.Windows.Forms.Label label_Results2;
    private System.Windows.Forms.Label label_Results1_Main;
    private System.Windows.Forms.Label label_Results1_SubText;
    private System.Windows.Forms.Label label_Results1_SubTextSupplemental;
    private System.Windows.Forms.Label label_Results1_MainSupplemental;
    private System.Windows.Forms.Label versionLabel;
    private System.Windows.Forms.PictureBox pictureBox_Info;

    /// <summary>
    /// Pixels of margin added below the lowest visible element when ShrinkForm or GrowForm sets the
    /// form height.
    /// </summary>
    private static int dialogBuffer = 45;
    /// <summary>
    /// Read by the analysis-type handler to decide whether to reset the view's results.
    /// UpdateInsolationDialog sets it from its argument just before it changes the analysis type
    /// index.
    /// </summary>
    private bool clearViewResults = true;
    /// <summary>
    /// One-shot flag. After the warn-only sun-settings dialog has been shown once it becomes false,
    /// and nothing in this form sets it back, so later warn-only checks stay silent.
    /// </summary>
    private bool warnSunSettings = true;

    /// <summary>
    /// Builds the controls, fills the selection and data lists, centres the form on the primary
    /// screen and fetches the shared model. The view and settings are applied later, through
    /// SwitchToView and Load.
    /// </summary>
    public Form_Insolation()
    {
      // Required for designer support  
      InitializeComponent();
      // The item order must match the ESurfaceSelection values (User, RoofExterior, Mass), because
      // SetSelectionSet casts the enum straight to an index and GetCalculationSetting maps indexes
      // 0, 1 and 2 back the same way.
      this.selectionSet_comboBox.Items.Add(Properties.Resources.SurfaceSelection_UserDefined);
      this.selectionSet_comboBox.Items.Add(Properties.Resources.SurfaceSelection_RoofExterior);
      this.selectionSet_comboBox.Items.Add(Properties.Resources.SurfaceSelection_AllMassFaces);

      // Initialize the data selection combo box
      this.comboBox_Data.SelectedIndexChanged -= new EventHandler(this.comboBox_Data_SelectedIndexChanged);
      // Assigning a DataSource selects the first item and fires SelectedIndexChanged. The handler
      // is removed around the assignment so that no ChangeData task is raised while the form is
      // built. Removing a new delegate instance works because delegates with the same target and
      // method compare equal.
      this.comboBox_Data.DataSource = DisplayEnumUtility.GetDataEnumStrings();
      this.comboBox_Data.SelectedIndexChanged += new EventHandler(this.comboBox_Data_SelectedIndexChanged);


      // Initialize the unit selection combo box
      this.comboBox_Units.SelectedIndexChanged -= new EventHandler(this.comboBox_Units_SelectedIndexChanged);
      // Same detach and reattach as for the data list, so that filling the units list raises no
      // ChangeUnit task.
      this.comboBox_Units.DataSource = DisplayEnumUtility.GetUnitEnumStrings();
      this.comboBox_Units.SelectedIndexChanged += new EventHandler(this.comboBox_Units_SelectedIndexChanged);

      this.ShowInTaskbar = true;
      this.StartPosition = FormStartPosition.Manual;
      // With a manual start position this places the form at the centre of the primary screen. For
      // example, a 1920-wide screen and a 400-wide form give a left edge of 760.
      this.Location = new Point((Screen.PrimaryScreen.Bounds.Width - this.Width) / 2,
                                (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2);

      // Every instance reaches the same model through the singleton, so the state of each view
      // survives hiding and reshowing the form.
      m_Model = Singleton<InsolationAnalysisModel>.GetInstance();
    }


    /// <summary>
    /// Runs once on first show. Settings must be copied into the fields before InitResultSettings
    /// and SetResultsSummaryText, because both read dataTypeSelection and the unit selection.
    /// </summary>
    private void FormInsolation_Load(Object sender, EventArgs e)
    {
      // Get the version information from the Assembly.
      SetVersionInfo();

      // Get the UI Model for the current view
      UIMemoryModel uiMemoryModel = m_Model.UIMemoryModelMgr.GetMemoryModelForView(this.m_ActiveView);
      // A null CalcSetting takes the default branch, which also raises a task to select roof or
      // mass faces.
      SetLocalVariablesForView(uiMemoryModel.CalcSetting);

      //the style is changed to default here so that when invoke external is raised, the view will be updated.
      this.m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SetDefaultDisplayStyle, this.ActiveView);

      // Starts collapsed, with the results settings group hidden and the down-arrow image showing.
      ShrinkForm();

      InitResultSettings();

      SetResultsSummaryText();

      // The first assignment changes the index from -1, so the analysis-type handler runs and
      // fills the data list, the summary, the units state and possibly a reset of the results.
      this.comboBox_AnalysisType.SelectedIndex = 0;

      this.comboBox_ExportType.SelectedIndex = 0;

      // Queued last so that the dialog refresh runs after the defaults above are in place.
      m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.UpdateInsolationDialog);
    }

    /// <summary>
    /// Copies a CalculationSetting into the form's fields, or loads defaults when it is null. The
    /// map lookups throw if the stored accumulator or unit has no display string, so saved values
    /// must belong to those maps.
    /// </summary>
    private void SetLocalVariablesForView(CalculationSetting CalcSetting)
    {
      if (CalcSetting != null)
      {
        this.dataTypeSelection = DisplayEnumUtility.DataEnumToStringMap[CalcSetting.ResultAccumulator];
        this.unitSelection = DisplayEnumUtility.UnitEnumToStringMap[CalcSetting.ResultUnits];
        this.complexityValue = CalcSetting.Complexity;
        this.buildingAreaSelection = CalcSetting.BuildingAreaSelection;
        this.analysisPeriod = CalcSetting.AnalysisPeriod;
        this.buildingArea = CalcSetting.BuildingArea;
        this.buildingEnergySelection = CalcSetting.BuildingEnergySelection;
        this.buildingEnergy = CalcSetting.BuildingEnergy;
        this.energyCost = CalcSetting.EnergyCost;
        this.escalation = CalcSetting.Escalation;
        this.panelType = CalcSetting.PanelType;
        this.coverage = CalcSetting.Coverage;
        this.paybackLimit = CalcSetting.PaybackLimit;

        // Sets the selection combo with its handler detached, so that restoring a saved choice
        // does not start a new selection.
        SetSelectionSet(CalcSetting.SurfaceSelection);
      }
      else
      {
        // The first entries of the data and unit lists become the defaults, matching what the
        // combos show after construction.
        this.dataTypeSelection = DisplayEnumUtility.GetDataEnumStrings()[0];
        this.unitSelection = DisplayEnumUtility.GetUnitEnumStrings()[0];

        // With detailed surfaces enabled, the default selection is roof exteriors. Otherwise it is
        // all mass faces of the view, and the matching selection task is queued right away.
        if (Properties.User.Default.IncludeDetailSurfaces)
        {
          SetSelectionSet(ESurfaceSelection.RoofExterior);
          m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SelectRoofSurfaces);
        }
        else
        {
          SetSelectionSet(ESurfaceSelection.Mass);
          m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SelectAllMassFaces, this.ActiveView);
        }

        // Defaults for a view with no saved setting: energy and area zero (so no offset is
        // computed), cost 0.15, full coverage and a payback limit of 50.
        this.complexityValue = 50;
        this.buildingAreaSelection = EBuildingArea.UserEntered;
        this.analysisPeriod = EAnalysisPeriod.FromSunSettings;
        this.buildingArea = 0.0;
        this.buildingEnergySelection = EBuildingEnergy.EUI;
        this.buildingEnergy = 0.0;
        this.energyCost = 0.15;
        this.escalation = 0.0;
        this.panelType = Properties.Resources.PanelType16Percent;
        this.coverage = 100;
        this.paybackLimit = 50;
      }
    }

    /// <summary>
    /// Runs on every show and hide but acts only on show, so each reopening resets the view to the
    /// default display style.
    /// </summary>
    private void FormInsolation_VisibilityChanged(Object sender, EventArgs e)
    {
      if (this.Visible)
      {
        //the style is changed to default here so that when invoke external is raised, the view will be updated.
        this.m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SetDefaultDisplayStyle, this.ActiveView);
      }
    }

    internal void CheckBoxValueChanged(Int32 checkBoxId, bool value)
    {
    }

    /// <summary>
    /// Cancelling stops WinForms from entering its context-help cursor mode; the help topic is
    /// opened instead.
    /// </summary>
    private void FormInsolation_HelpButtonClicked(Object sender, CancelEventArgs e)
    {
      e.Cancel = true;
      OpenInsolationHelpTopic();
    }

    private void FormInsolation_HelpRequested(Object sender, HelpEventArgs hlpevent)
    {
      OpenInsolationHelpTopic();
    }

    /// <summary>
    /// Warns instead of analysing when the sun button is disabled while the Analyze button shows
    /// its idle text. UpdateInsolationDialog produces that state when the controls are disabled
    /// outside a calculation.
    /// </summary>
    private void button_Analyze_Click(Object sender, EventArgs e)
    {
      if (!this.button_SpecifySunPosition.Enabled &&
          this.button_Analyze.Text.CompareTo(Properties.Resources.AnalyzeButtonText2) == 0)
      {
        TaskDialog taskDialog = new TaskDialog(Properties.Resources.Title);
        taskDialog.TitleAutoPrefix = false;
        taskDialog.MainIcon = TaskDialogIcon.TaskDialogIconWarning;

        // Tell the user that the active view cannot be analyzed and which view to switch to.
        taskDialog.MainInstruction = Properties.Resources.AnalyzeInDifferentView;
        taskDialog.Show();
      }
      else
      {
        // The display style is adjusted to the chosen data type before the analysis task is
        // queued, so the results appear in a matching style.
        AutoChangeAnalysisDisplayStyle();
        m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.CheckAndInvokeAnalysis);
      }
    }

    /// <summary>
    /// Lets the user pick a weather data file, starting in a "Weather Data" folder beside the
    /// add-in's folder. For an assembly in X\Addin, the search starts at X\Weather Data\.
    /// </summary>
    private void button_SpecifyPresetSettingFile_Click(Object sender, EventArgs e)
    {
      // Determine the initial directory from the current assembly's location.
      String currentAssemblyLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
      String WEATHER_DATA_FOLDER_NAME = @"\Weather Data\";
      String initialDir = currentAssemblyLocation.Substring(0, currentAssemblyLocation.LastIndexOf('\\')) +
                          WEATHER_DATA_FOLDER_NAME;

      // Show an Open File dialog
      OpenFileDialog openFileDialog = new OpenFileDialog();
      openFileDialog.InitialDirectory = initialDir;
      openFileDialog.Title = Properties.Resources.SpecifyFile;
      openFileDialog.Filter = Properties.Resources.WeaFilter;
      // Only a confirmed choice changes m_Model.WeatherDataFile; cancelling leaves the previous
      // file.
      if (openFileDialog.ShowDialog() == DialogResult.OK)
      {
        // Store the preset settings file path in the weather data file
        m_Model.WeatherDataFile = openFileDialog.FileName;
      }
    }

    private void button_SpecifyPresentationStyle_Click(Object sender, EventArgs e)
    {
      m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.LegendShowHide, this.ActiveView);
    }

    /// <summary>
    /// Any exception thrown while raising the task is caught and dropped, so the click then has no
    /// visible effect.
    /// </summary>
    private void button_SpecifySunPosition_Click(Object sender, EventArgs e)
    {
      try
      {
        m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.ShowSunSettingDialog, this.ActiveView);
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// A close is always cancelled, so the form instance and its state are kept. When closing is
    /// allowed and no running analysis is kept, the form is hidden through the HideDialog task.
    /// Unlike the Close button, this path does not save the settings.
    /// </summary>
    private void FormInsolation_FormClosing(System.Object sender, System.Windows.Forms.FormClosingEventArgs e)
    {
      e.Cancel = true;

      if (IsOKToClose())
      {
        // A false result means the user chose to keep the running analysis, so the form stays
        // open.
        if (!StopIfAnalyzing())
        {
          return;
        }

        m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.HideDialog);
      }
    }


    /// <summary>
    /// Same checks as the window close, but the settings are saved to the last supported view
    /// before hiding. Both tasks are raised in that order.
    /// </summary>
    private void button_Close_Click(Object sender, EventArgs e)
    {
      if (IsOKToClose())
      {
        if (!StopIfAnalyzing())
        {
          return;
        }

        m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SaveCalculationSettingToLastSupportedView, true);
        m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.HideDialog);
      }
    }

    /// <summary>
    /// Refuses only for a perspective 3D view. The cast to View3D runs only after the ViewType
    /// check, so it cannot fail for other view types.
    /// </summary>
    private bool IsOKToClose()
    {
      bool bOk2Close = true;

      if (ActiveView.ViewType == ViewType.ThreeD && ((View3D)ActiveView).IsPerspective)
      {
        // Not allowed to analyze a perspective 3D view.
        new TaskDialog(Properties.Resources.Title)
        {
          TitleAutoPrefix = false,
          MainIcon = TaskDialogIcon.TaskDialogIconWarning,
          MainInstruction = Properties.Resources.InactiveInView
        }.Show();

        bOk2Close = false;
      }

      return bOk2Close;
    }

    /// <summary>
    /// Reacts only when the scroll ends, so dragging the thumb queues a single results update
    /// instead of one for each step.
    /// </summary>
    private void trackBar_Precision_Scroll(System.Object sender, System.Windows.Forms.ScrollEventArgs e)
    {
      if (e.Type == ScrollEventType.EndScroll)
      {
        this.m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.UpdateAnalysisResultsIfRequired, this.ActiveView, false);
      }
    }

    private void tabControl_Main_SelectedIndexChanged(System.Object sender, System.EventArgs e)
    {
    }

    private void button_SaveImageToProject_Click(System.Object sender, System.EventArgs e)
    {
      m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.CheckToSaveImageToProject);
    }

    /// <summary>
    /// Calls UpdateSaveImageOptions, then saves through SaveImageToProjectMgr into the active
    /// document. It is reached through the CheckToSaveImageToProject task.
    /// </summary>
    internal void CheckToSaveImageToProject()
    {
      UpdateSaveImageOptions();
      m_Model.SaveImageToProjectMgr.SaveToProject(m_UIApp.ActiveUIDocument.Document);
    }

    /// <summary>
    /// Asks for a CSV path and queues the export for the active view. An empty or blank name, which
    /// is what a cancelled dialog returns, does nothing.
    /// </summary>
    private void button_Export_Click(Object sender, EventArgs e)
    {
      string exportFileName = GetExportFileName();
      if (!String.IsNullOrWhiteSpace(exportFileName))
      {
        // Save CSV
        this.m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.ExportResultsToCSV, this.ActiveView,exportFileName);

        // The static location becomes the default file name the next time GetExportFileName opens
        // its dialog.
        CalculationSetting.m_bAutoExportLocationString = exportFileName;
      }
    }

    /// <summary>
    /// Runs DriveCurtainPanelGeometry for the active view directly, not through an external event.
    /// </summary>
    private void button_DriveGeom_Click(object sender, System.EventArgs e)
    {
      new DriveCurtainPanelGeometry(this.ActiveView).DriveResultsToModifyCurtainPanelGeom();
    }

    private void button_Setup_Click(object sender, System.EventArgs e)
    {
      new DriveCurtainPanelGeometry(this.ActiveView).PrepareToModifyCurtainPanelGeom();
    }

    private void FormInsolation_Activated(System.Object sender, System.EventArgs e)
    {
    }

    private void AutoExport_VisibleChanged(System.Object sender, System.EventArgs e)
    {
    }

    /// <summary>
    /// Setter and getter for m_App. UpdateAnalysisDisplayStyles checks it for null before
    /// refreshing.
    /// </summary>
    public Autodesk.Revit.ApplicationServices.Application Application
    {
      get { return m_App; }
      set { m_App = value; }
    }

    public Autodesk.Revit.UI.UIApplication UIApplication
    {
      get { return m_UIApp; }
      set { m_UIApp = value; }
    }

    /// <summary>
    /// Read-only. The only way to change the view is SwitchToView.
    /// </summary>
    public Autodesk.Revit.DB.View ActiveView
    {
      get { return m_ActiveView; }
    }

    /// <summary>
    /// A right-button double click on the form shows the singleton debug form, or brings it to the
    /// front if it is already visible.
    /// </summary>
    private void Form_Insolation_MouseDoubleClick(System.Object sender, System.Windows.Forms.MouseEventArgs e)
    {
      if (e.Button == System.Windows.Forms.MouseButtons.Right)
      {
        InsolationAnalysis.DebugUI.Form_Debug debugFrm = Singleton<InsolationAnalysis.DebugUI.Form_Debug>.GetInstance();
        debugFrm.Activate();
        if (debugFrm.Visible)
        {
          debugFrm.BringToFront();
        }
        else
        {
          debugFrm.Show(this);
        }
      }
    }

    /// <summary>
    /// Starts a mailto URI built from the address and subject resources, which hands it to the
    /// shell's default mail handler.
    /// </summary>
    private void mailPictureBox_Click(Object sender, EventArgs e)
    {
      Process process = new Process();
      process.StartInfo.FileName = String.Format("mailto:{0}?subject={1}", Properties.Resources.MailTo,
                                                 Properties.Resources.MailSubject);
      process.Start();
    }

    private void mailPictureBox_MouseEnter(Object sender, EventArgs e)
    {
      SetCursor(true);
    }

    private void mailPictureBox_MouseLeave(Object sender, EventArgs e)
    {
      SetCursor(false);
    }

    /// <summary>
    /// Switches between the hand and default cursor over the whole form. The picture boxes call it
    /// on enter and leave to mark themselves as clickable.
    /// </summary>
    private void SetCursor(bool clickable)
    {
      if (clickable)
      {
        this.Cursor = Cursors.Hand;
      }
      else
      {
        this.Cursor = Cursors.Default;
      }
    }

    /// <summary>
    /// Same behaviour as button_Export_Click: it queues the CSV export and remembers the chosen
    /// path.
    /// </summary>
    private void pictureBox_Export_Click(System.Object sender, System.EventArgs e)
    {
      string exportFileName = GetExportFileName();
      if (!String.IsNullOrWhiteSpace(exportFileName))
      {
        // Save CSV
        this.m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.ExportResultsToCSV, m_ActiveView,exportFileName);
        
        CalculationSetting.m_bAutoExportLocationString = exportFileName;
      }
    }

    private void pictureBox_Export_MouseEnter(System.Object sender, System.EventArgs e)
    {
      SetCursor(true);
    }

    private void pictureBox_Export_MouseLeave(System.Object sender, System.EventArgs e)
    {
      SetCursor(false);
    }

    /// <summary>
    /// Toggles the results settings group. SetBackgroundImage runs afterwards because the
    /// background depends on the group's new visibility.
    /// </summary>
    private void resultsMetrics_pictureBox_Click(System.Object sender, System.EventArgs e)
    {
      if (this.groupBox_ResultsSettings.Visible)
      {
        ShrinkForm();
      }
      else
      {
        GrowForm();
      }
      SetBackgroundImage();
    }

    /// <summary>
    /// Collapses the form. For example, a picture box bottom of 300 gives a height of 300 + 45 =
    /// 345.
    /// </summary>
    private void ShrinkForm()
    {
      this.groupBox_ResultsSettings.Visible = false;

      this.Height = resultsMetrics_pictureBox.Bottom + dialogBuffer;
      this.resultsMetrics_pictureBox.Image = InsolationAnalysis.Properties.Resources.DownArrow;
    }

    /// <summary>
    /// Expands the form by the group's height. With a bottom of 300 and a group height of 200 the
    /// height becomes 545.
    /// </summary>
    private void GrowForm()
    {
      this.groupBox_ResultsSettings.Visible = true;

      this.Height = resultsMetrics_pictureBox.Bottom + groupBox_ResultsSettings.Height + dialogBuffer;
      this.resultsMetrics_pictureBox.Image = InsolationAnalysis.Properties.Resources.UpArrow;
    }

    private void resultsMetrics_pictureBox_MouseEnter(System.Object sender, System.EventArgs e)
    {
      SetCursor(true);
    }

    private void resultsMetrics_pictureBox_MouseLeave(System.Object sender, System.EventArgs e)
    {
      SetCursor(false);
    }

    /// <summary>
    /// Copies the data and unit combo text into the fields and rebuilds the summary labels from
    /// them.
    /// </summary>
    public void UpdateResultsMetricsSummary()
    {
      // Set up the unit summary
      this.dataTypeSelection = this.comboBox_Data.Text;
      this.unitSelection = this.comboBox_Units.Text;

      SetResultsSummaryText();
    }

    /// <summary>
    /// Units stay enabled for analysis type 0. For the other type they are disabled only while the
    /// data type is PV payback.
    /// </summary>
    public void EnableUnitsSelection()
    {
      if (this.comboBox_AnalysisType.SelectedIndex == 0)
      {
        this.comboBox_Units.Enabled = true;
      }
      else
      {
        if (this.comboBox_Data.Text == Properties.Resources.PaybackAVFType)
        {
          this.comboBox_Units.Enabled = false;
        }
        else
        {
          this.comboBox_Units.Enabled = true;
        }
      }
    }

    /// <summary>
    /// Picks a display style that suits the data type. PV payback and PV energy each have their own
    /// style, and cumulative insolation under type 1 uses the PV default. Otherwise the general
    /// default is applied only if the current style is one of those PV styles or None, so a custom
    /// style the user chose is kept.
    /// </summary>
    public void AutoChangeAnalysisDisplayStyle()
    {
      //Payback for PV
      if (this.comboBox_Data.Text == Properties.Resources.PaybackAVFType)
      {
        SetAnalysisDisplayStyle(Properties.Resources.AVFStyle_SolarAnalysisPVPayback);
      }
      //Energy for PV
      else
        if (this.comboBox_Data.Text == Properties.Resources.PVEnergyAVFType)
        {
          SetAnalysisDisplayStyle(Properties.Resources.AVFStyle_SolarAnalysisPVEnergy);
        }
        else if (this.comboBox_Data.Text == Properties.Resources.CumulativeInsolationLabel
                 && this.comboBox_AnalysisType.SelectedIndex == 1)
        {
          SetAnalysisDisplayStyle(Properties.Resources.AVFStyle_SolarAnalysisPVDefault);
        }
        //display style is changed by user
        else
          if (this.comboBox_Style.Text == Properties.Resources.AVFStyle_SolarAnalysisPVPayback
              || this.comboBox_Style.Text == Properties.Resources.AVFStyle_SolarAnalysisPVEnergy
              || this.comboBox_Style.Text == Properties.Resources.AVFStyle_SolarAnalysisPVDefault
              || this.comboBox_Style.Text == Properties.Resources.StyleNone)
          {
            SetAnalysisDisplayStyle(Properties.Resources.AVFStyle_SolarAnalysisDefault);
          }
    }


    /// <summary>
    /// Puts the stored data type, unit and the document's analysis display styles into the results
    /// combos. All three handlers are detached while this runs, so the refresh raises no
    /// ChangeData, ChangeUnit or SelectDisplayStyle tasks.
    /// </summary>
    public void UpdateResultsSettingsData(InsolationAnalysisModel model)
    {
      // Get the UI Memory Model that corresponds to the current view
      UIMemoryModel uiMemoryModel = m_Model.UIMemoryModelMgr.GetMemoryModelForView(this.m_ActiveView);
      if (uiMemoryModel != null)
      {
        // Update the UI with the data from the model

        // Insolation data
        this.comboBox_Data.SelectedIndexChanged -= new EventHandler(this.comboBox_Data_SelectedIndexChanged);

        // The round trip from string to enum to string puts the canonical display text into the
        // combo. dataTypeSelection must be a key of the map for the current analysis type, or the
        // lookup throws.
        if (this.comboBox_AnalysisType.SelectedIndex == 0)
        {
          this.comboBox_Data.Text =
            DisplayEnumUtility.DataEnumToStringMap[DisplayEnumUtility.DataStringToEnumMap[this.dataTypeSelection]];
        }
        else
        {
          this.comboBox_Data.Text =
            DisplayEnumUtility.PVDataEnumToStringMap[DisplayEnumUtility.PVDataStringToEnumMap[this.dataTypeSelection]];
        }
        this.comboBox_Data.SelectedIndexChanged += new EventHandler(this.comboBox_Data_SelectedIndexChanged);

        // Update current unit
        this.comboBox_Units.SelectedIndexChanged -= new EventHandler(this.comboBox_Units_SelectedIndexChanged);
        // The unit comes from the memory model's CalcSetting, not from unitSelection.
        this.comboBox_Units.Text = DisplayEnumUtility.UnitEnumToStringMap[uiMemoryModel.CalcSetting.ResultUnits];
        this.comboBox_Units.SelectedIndexChanged += new EventHandler(this.comboBox_Units_SelectedIndexChanged);
      }

      // Display style 
      this.comboBox_Style.SelectedIndexChanged -= new EventHandler(this.comboBox_Style_SelectedIndexChanged);

      // Initialize the style. None is supported by default. Valid "Analysis Display Style"s from the host
      // are added to the list below.
      this.comboBox_Style.Items.Clear();
      // The list is rebuilt on every call. None is always the first entry, followed by each
      // analysis display style element in the document.
      this.comboBox_Style.Items.Add(Properties.Resources.StyleNone);

      // Obtain the collection of styles
      FilteredElementCollector curViewStyles = new FilteredElementCollector(m_UIApp.ActiveUIDocument.Document);
      curViewStyles.OfCategory(BuiltInCategory.OST_AnalysisDisplayStyle);
      foreach (Autodesk.Revit.DB.Element curStyle in curViewStyles)
      {
        this.comboBox_Style.Items.Add(curStyle.Name);
      }

      // Update the UI with the current setting
      String curStyleString = Properties.Resources.StyleNone;
      // When no element is found for the view's style id, the combo shows None.
      ElementId styleElementId = m_ActiveView.AnalysisDisplayStyleId;
      Autodesk.Revit.DB.Element curCombo = m_UIApp.ActiveUIDocument.Document.GetElement(styleElementId);
      if (curCombo != null)
      {
        curStyleString = curCombo.Name;
      }
      this.comboBox_Style.Text = curStyleString;
      this.comboBox_Style.SelectedIndexChanged += new EventHandler(this.comboBox_Style_SelectedIndexChanged);
    }

    /// <summary>
    /// Rebuilds the two summary blocks. Type 0 shows the study settings plus insolation results
    /// when they exist. Type 1 shows PV energy and the building offset when results exist, and
    /// otherwise the study settings.
    /// </summary>
    public void SetResultsSummaryText()
    {
      bool resultsAvailable = ResultsUtil.AreResultsAvailable(this.m_ActiveView);
      if (this.comboBox_AnalysisType.SelectedIndex == 0)
      {
        this.label_Title2.Text = Properties.Resources.StudySettingsLabel;
        // Sets label_Title2 again to the same value, then fills the area and sun-settings lines.
        SetCustomStudySettings();
        if (resultsAvailable)
        {
          SetCustomResultsData();
        }
        else
        {
          SetNoCustomResults();
        }
      }
      else if (this.comboBox_AnalysisType.SelectedIndex == 1)
      {
        this.label_Title_1.Text = Properties.Resources.PVEnergyProductionLabel;
        if (resultsAvailable)
        {
          this.label_Title2.Text = Properties.Resources.BuildingEnergyOffsetLabel;
          SetPVEnergyResults();
        }
        else
        {
          SetPVEnergyProductionNoResults();
          SetCustomStudySettings();
        }
      }
    }

    private void SetCustomStudySettings()
    {
      this.label_Title2.Text = Properties.Resources.StudySettingsLabel;
      SetAreaSelectedText();
      SetSunSettingsText();
    }

    /// <summary>
    /// With a negative area, the default, it sums the selected faces and labels the value as
    /// selected. A non-negative area is labelled as PV panel area. forceM2 keeps square metres
    /// whatever the units combo shows.
    /// </summary>
    private void SetAreaSelectedText(double area = -1.0, bool forceM2 = false)
    {
      this.label_UpdateForResults2.Visible = false;
      this.label_Results2.Visible = true;
      this.label_CustomAreaSelected.Visible = true;

      UIMemoryModel uiMemoryModel = m_Model.UIMemoryModelMgr.GetMemoryModelForView(this.m_ActiveView);
      if (uiMemoryModel != null)
      {
        //Selection is either for PV Panels or generic
        String areaLabel = Properties.Resources.PVPanelAreaLabel;
        if (area < 0)
        {
          area = GetSelectedFaceArea(uiMemoryModel);
          areaLabel = Properties.Resources.SelectedLabel;
        }

        // N0 rounds to a whole number with group separators, so 1234.6 shows as "1,235" under a
        // culture that uses commas.
        this.label_Results2.Text = String.Format(@"{0:N0}", area);
        // Moves the unit label to start where the number's label ends, because the number's width
        // changes with its value.
        this.label_CustomAreaSelected.Left = this.label_Results2.Right;

        if (!forceM2)
        {
          // Only the square-foot unit index gives a square-foot label; every other unit index
          // shows square metres.
          if (this.comboBox_Units.SelectedIndex == (int) EnumResultUnits.FtSq_HrPerArea)
          {
            this.label_CustomAreaSelected.Text = Properties.Resources.FeetSquared;
          }
          else
          {
            this.label_CustomAreaSelected.Text = Properties.Resources.MetersSquared;
          }
        }
        else
        {
          this.label_CustomAreaSelected.Text = Properties.Resources.MetersSquared;
        }

        this.label_CustomAreaSelected.Text += areaLabel;
      }
    }

    private void SetSunSettingsText()
    {
      this.label_CustomSunSettings.Visible = true;

      UIMemoryModel uiMemoryModel = m_Model.UIMemoryModelMgr.GetMemoryModelForView(this.m_ActiveView);
      if (uiMemoryModel != null)
      {
        // The text is built by GetDateTimeString from the view's sun settings, or from the stored
        // setting when the view has none.
        this.label_CustomSunSettings.Text = GetDateTimeString(uiMemoryModel.CalcSetting);
      }
    }

    /// <summary>
    /// Changes the style combo only if the style is listed and differs from the current text.
    /// Changing the text this way can select an item and so fire the style handler, which queues
    /// SelectDisplayStyle.
    /// </summary>
    private void SetAnalysisDisplayStyle(String style)
    {
      if ((this.comboBox_Style.Text.CompareTo(style) != 0)
          && (this.comboBox_Style.Items.Contains(style)))
      {
        this.comboBox_Style.Text = style;
      }
    }

    /// <summary>
    /// Shows the average and minimum over the view's face results. If ResultsUtil cannot compute
    /// them, it falls back to the no-results state.
    /// </summary>
    private void SetCustomResultsData()
    {
      this.label_UpdateForResults.Visible = false;

      double minInsol, maxInsol, avgInsol;

      if (ResultsUtil.CalculateAverageFaceValues(this.m_ActiveView, out minInsol, out maxInsol, out avgInsol))
      {
        SetLabelVisibilityForResults1(true);

        String format = @"{0:N0}";
        // Small values get two decimals so they do not round to 0. For example, 7.456 shows as
        // "7.46" and 1234.6 as "1,235".
        if (avgInsol < 10)
        {
          format = @"{0:N2}";
        }

        this.label_Results1_Main.Text = String.Format(format, avgInsol);
        String insolationUnitString;
        String absoluteInsolationUnitString;
        // The main value uses the part of the unit before the slash, and the minimum uses the full
        // unit text.
        GetDisplayUnits(out insolationUnitString, out absoluteInsolationUnitString);
        this.label_Results1_MainSupplemental.Text = insolationUnitString;
        this.label_Results1_MainSupplemental.Left = this.label_Results1_Main.Right;

        // Format Title Text accordingly
        SpatialFieldManager sfm =
          Autodesk.Revit.DB.Analysis.SpatialFieldManager.GetSpatialFieldManager(this.m_ActiveView);
        if (sfm != null)
        {
          // The spatial field manager's current measurement index is cast to EnumResultAccumulator
          // to pick the title. Any other value leaves the title unchanged.
          switch ((EnumResultAccumulator) sfm.CurrentMeasurement)
          {
            case EnumResultAccumulator.Average:
              this.label_Title_1.Text = Properties.Resources.AverageInsolationLabel;
              break;
            case EnumResultAccumulator.Sum:
              this.label_Title_1.Text = Properties.Resources.CumulativeInsolationLabel;
              break;
            case EnumResultAccumulator.Peak:
              this.label_Title_1.Text = Properties.Resources.PeakInsolationLabel;
              break;
          }
        }

        format = @"{0:N0}";
        // The same small-value rule is applied to the minimum, separately from the average.
        if (minInsol < 10)
        {
          format = @"{0:N2}";
        }

        this.label_Results1_SubText.Text = String.Format(format, minInsol);
        this.label_Results1_SubTextSupplemental.Text = absoluteInsolationUnitString;
        this.label_Results1_SubTextSupplemental.Left = this.label_Results1_SubText.Right;
      }
      else
      {
        SetNoCustomResults();
      }
    }

    private void SetNoCustomResults()
    {
      SetLabelVisibilityForResults1(false);
      this.label_Title_1.Text = Properties.Resources.Insolation;
    }

    private void SetPVEnergyProductionNoResults()
    {
      //same as when no results, for now.
      SetLabelVisibilityForResults1(false);
    }

    /// <summary>
    /// Fills the PV summary: energy adjusted by panel efficiency, savings, building offset and
    /// payback. When ResultsUtil finds no PV values, it shows the no-results state and the study
    /// settings instead.
    /// </summary>
    private void SetPVEnergyResults()
    {
      SetLabelVisibilityForResults1(true);

      double pvEnergy, payback, panelArea;
      // The panel is resolved from panelType before the results, because its efficiency scales the
      // energy below.
      PVPanel pvPanel = ResultsUtil.GetPanel(panelType);

      if (ResultsUtil.CalculatePVAverageFaceValues(this.m_ActiveView, EnumResultUnits.kWh_PerArea, out pvEnergy,
                                                   out payback, out panelArea))
      {
        SetLabelVisibilityForResults1(true);


        //PV Energy production results are adjusted according to panel efficiency
        pvEnergy = pvEnergy*pvPanel.PercentEfficiency;

        String format = @"{0:N0}";
        if (pvEnergy < 10)
        {
          format = @"{0:N2}";
        }

        this.label_Results1_Main.Text = String.Format(format, pvEnergy);
        String kWhString = Properties.Resources.UnitsKWH;
        String kWhPerAreaString = Properties.Resources.EnumUnitsKWhperM2;

        this.label_Results1_MainSupplemental.Text = kWhString + Properties.Resources.PerYear;
        this.label_Results1_MainSupplemental.Left = this.label_Results1_Main.Right;
        double cost = this.energyCost;

        // Savings are the adjusted energy times the cost. With 10,000 raw energy and an efficiency
        // factor of 0.5, the energy becomes 5,000, and at the default cost of 0.15 the savings are
        // 750.
        double energySavings = pvEnergy*cost;

        this.label_Results1_SubText.Text = String.Format(Properties.Resources.EnergySavings, energySavings);

        // In PV mode the savings string stands alone, so the sub-text unit label is hidden.
        this.label_Results1_SubTextSupplemental.Visible = false;
        SetPVBuildingOffsetResults(pvEnergy, panelArea);
        SetSystemPaybackResults(payback);
      }
      else
      {
        SetPVEnergyProductionNoResults();
        SetCustomStudySettings();
      }
    }

    /// <summary>
    /// Shows the PV energy as a percentage of the building's energy use when that use can be
    /// derived. Otherwise it shows the panel area in the same place.
    /// </summary>
    private void SetPVBuildingOffsetResults(double totalPVEnergy, double panelArea)
    {
      double energyUsed = 0;
      // A user-entered total is used as is. With EUI it is multiplied by the area, for example 50
      // per unit area times 400 gives 20,000. Any value at or below 0.001 counts as missing and
      // leaves energyUsed at 0.
      if (buildingEnergySelection == EBuildingEnergy.UserEntered && buildingEnergy > 0.001)
      {
        energyUsed = buildingEnergy;
      }
      else
      {
        //area and building EUI is specified
        if (buildingEnergySelection == EBuildingEnergy.EUI && buildingEnergy > 0.001 && buildingArea > 0.001)
        {
          energyUsed = buildingEnergy*buildingArea;
        }
      }

      if (energyUsed > 0)
      {
        this.label_UpdateForResults2.Visible = false;
        this.label_Results2.Visible = true;
        this.label_CustomAreaSelected.Visible = true;

        // For example, 5,000 of PV energy against 20,000 used gives 25 percent.
        double percent = (totalPVEnergy/energyUsed)*100;
        this.label_Results2.Text = String.Format(Properties.Resources.RoundedPercentage, percent);
        this.label_CustomAreaSelected.Left = this.label_Results2.Right;
        this.label_CustomAreaSelected.Text = String.Format(Properties.Resources.EnergyOffsetLabel, energyUsed,
                                                           Properties.Resources.KiloWattsPerYearLabel);
      }
      else
      {
        //the panel area comes in square metres: convert to square feet if necessary.
        if (this.comboBox_Units.SelectedIndex == (int)EnumResultUnits.FtSq_HrPerArea)
        {
          // Dividing by Ft2ToM2 turns the square-metre panel area into square feet, so it matches
          // the square-foot label that SetAreaSelectedText picks for that unit.
          panelArea /= DisplayEnumUtility.Ft2ToM2;
        }

        SetAreaSelectedText(panelArea, false);
      }
    }

    private void SetSystemPaybackResults(double payback)
    {
      this.label_CustomSunSettings.Visible = true;

      // A negative payback means that no point passed the payback filter, so a message replaces
      // the years.
      if (payback >= 0)
      {
        this.label_CustomSunSettings.Text = String.Format(Properties.Resources.YearsToPaybackSystemCostsLabel, payback);
      }
      else
      {
        this.label_CustomSunSettings.Text = Properties.Resources.NoPointsMeetPaybackFilterMessage;
      }
    }

    /// <summary>
    /// Switches between the placeholder that asks for an update and the four result labels. The
    /// sub-text unit label appears only for analysis type 0, because PV mode has no unit for
    /// savings.
    /// </summary>
    private void SetLabelVisibilityForResults1(bool resultsExist)
    {
      this.label_UpdateForResults.Visible = (!resultsExist);
      this.label_Results1_Main.Visible = resultsExist;
      this.label_Results1_MainSupplemental.Visible = resultsExist;
      this.label_Results1_SubText.Visible = resultsExist;
      this.label_Results1_SubTextSupplemental.Visible = resultsExist && (this.comboBox_AnalysisType.SelectedIndex == 0);
    }

    /// <summary>
    /// Same switch for the second block, which also covers the sun-settings line.
    /// </summary>
    private void SetLabelVisibilityForResults2(bool visible)
    {
      this.label_UpdateForResults2.Visible = !visible;
      this.label_Results2.Visible = visible;
      this.label_CustomAreaSelected.Visible = visible;
      this.label_CustomSunSettings.Visible = visible;
    }

    /// <summary>
    /// Splits the selected unit text at the first slash. An item such as "Wh/m²" gives "Wh" for the
    /// main value and the full text for the minimum. The selected item must contain a slash.
    /// </summary>
    private void GetDisplayUnits(out String insolationUnitString, out String absoluteInsolationUnitString)
    {
      insolationUnitString = "";
      absoluteInsolationUnitString = "";

      absoluteInsolationUnitString = comboBox_Units.SelectedItem.ToString();
      int slashIndex = absoluteInsolationUnitString.IndexOf('/');
      insolationUnitString = absoluteInsolationUnitString.Substring(0, slashIndex);
    }

    private void InitResultSettings()
    {
      UpdateResultsSettingsData(m_Model);
    }

    private void button_SurfaceSelection_Click(Object sender, EventArgs e)
    {
      m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SelectSurfaces);
    }

    /// <summary>
    /// Shows the singleton surface-selection form without blocking, owned by this form, and only
    /// when its GetShowDialog allows it.
    /// </summary>
    public void InvokeSurfaceSelectionDialog()
    {
      FormSurfaceSelection fss = Singleton<FormSurfaceSelection>.GetInstance();
      if (fss.GetShowDialog())
      {
        fss.Owner = this;
        fss.Show();
      }
    }

    private void resultsMetrics_pictureBox_MouseHover(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// The user changed the surface set. Index 0 queues interactive selection, 1 selects roof
    /// exteriors, and 2 selects all mass faces.
    /// </summary>
    private void selectionSet_comboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (this.selectionSet_comboBox.SelectedIndex == 0)
      {
        m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SelectSurfaces);
      }
      else if (this.selectionSet_comboBox.SelectedIndex == 1)
      {
        // Roof exteriors need detailed surfaces. Without them the user is told so and the combo
        // returns to a choice based on the stored selection.
        if (!Properties.User.Default.IncludeDetailSurfaces)
        {
          new TaskDialog(Properties.Resources.Title)
          {
            TitleAutoPrefix = false,
            MainInstruction = Properties.Resources.RoofSurfacesIfNoDetailedGeom
          }.Show();

          // Update based on the current memory model
          UIMemoryModel uiMemoryModel = m_Model.UIMemoryModelMgr.GetMemoryModelForView(this.ActiveView);
          if (uiMemoryModel != null)
          {
            // Both User and RoofExterior fall back to index 0. The handler is still attached, so
            // this assignment runs it again: index 0 queues SelectSurfaces and index 2 queues
            // SelectAllMassFaces.
            switch (uiMemoryModel.CalcSetting.SurfaceSelection)
            {
              case ESurfaceSelection.User:
                this.selectionSet_comboBox.SelectedIndex = 0;
                break;
              case ESurfaceSelection.RoofExterior:
                this.selectionSet_comboBox.SelectedIndex = 0;
                break;
              case ESurfaceSelection.Mass:
                this.selectionSet_comboBox.SelectedIndex = 2;
                break;
              default:
                this.selectionSet_comboBox.SelectedIndex = 0;
                break;
            }
          }
        }
        else
        {
          m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SelectRoofSurfaces);
        }
      }
      else if (this.selectionSet_comboBox.SelectedIndex == 2)
      {
        m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SelectAllMassFaces, this.ActiveView);
      }
    }
    
    private void button_StudySettings_Click(object sender, EventArgs e)
    {
      m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.InvokeStudySettings);
    }

    private void SetVersionInfo()
    {
      // Set the version lable based on the assembly's version info.
      AssemblyName mainAssemblyName = Assembly.GetExecutingAssembly().GetName();
      this.versionLabel.Text = @"v" + mainAssemblyName.Version.ToString();
    }

    /// <summary>
    /// The order matters. The background and summary follow the new type, then the data list is
    /// swapped for that type, and then the units are enabled or disabled against the new data text.
    /// </summary>
    private void comboBox_AnalysisType_SelectedIndexChanged(object sender, EventArgs e)
    {
      SetBackgroundImage();

      // Clear the test in the results tab
      SetResultsSummaryText();

      SetResultsTypes();

      EnableUnitsSelection();

      // When UpdateInsolationDialog restores a view's saved type with clearResults false, the
      // view's results are kept. Otherwise the model resets them directly, without queuing a task.
      if (clearViewResults)
      {
        //resets the set of results
        m_Model.UpdateAnalysisResultsIfRequired(this.ActiveView, false);
      }
    }

    /// <summary>
    /// Chooses one of four backgrounds from the analysis type and whether the results group is
    /// expanded. The info picture appears only for the PV type.
    /// </summary>
    private void SetBackgroundImage()
    {
      if (this.comboBox_AnalysisType.SelectedIndex == 0)
      {
        this.pictureBox_Info.Visible = false;
        if (!this.groupBox_ResultsSettings.Visible)
        {
          this.BackgroundImage = InsolationAnalysis.Properties.Resources.BackgroundF2_CustomCol;
        }
        else
        {
          this.BackgroundImage = InsolationAnalysis.Properties.Resources.BackgroundF2_CustomExp;
        }
      }
      else
      {
        this.pictureBox_Info.Visible = true;
        if (!this.groupBox_ResultsSettings.Visible)
        {
          this.BackgroundImage = InsolationAnalysis.Properties.Resources.BackgroundF2_PVEnergyCol;
        }
        else
        {
          this.BackgroundImage = InsolationAnalysis.Properties.Resources.BackgroundF2_PVEnergyExp;
        }
      }
    }

    /// <summary>
    /// Swaps the data list between the insolation and PV entries. The handler is detached so that
    /// the swap raises no ChangeData task, and dataTypeSelection takes the newly selected entry.
    /// </summary>
    private void SetResultsTypes()
    {
      this.comboBox_Data.SelectedIndexChanged -= new EventHandler(this.comboBox_Data_SelectedIndexChanged);

      if (this.comboBox_AnalysisType.SelectedIndex == 0)
      {
        this.comboBox_Data.DataSource = DisplayEnumUtility.GetDataEnumStrings();
      }
      else
      {
        this.comboBox_Data.DataSource = DisplayEnumUtility.GetPVDataEnumStrings();
      }

      this.dataTypeSelection = this.comboBox_Data.Text;
      this.comboBox_Data.SelectedIndexChanged += new EventHandler(this.comboBox_Data_SelectedIndexChanged);
    }

    private void comboBox_Units_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Queues the unit change with the combo's text. The conversion happens when the task runs.
      m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.ChangeUnit, comboBox_Units.Text);
    }

    private void comboBox_Style_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Passes both the index and the text. Index 0 is always None, because
      // UpdateResultsSettingsData adds it first.
      m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SelectDisplayStyle, comboBox_Style.SelectedIndex,
                                     comboBox_Style.Text);
    }

    private void pictureBox_Export_MouseHover(object sender, EventArgs e)
    {
      // A new ToolTip is created on each hover to set the text.
      ToolTip tt = new ToolTip();
      tt.SetToolTip(pictureBox_Export, Properties.Resources.TooltipExport);
    }

    private void comboBox_Data_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Records the data type before queuing ChangeData, so that GetCalculationSetting sees the
      // new value even before the task runs.
      dataTypeSelection = this.comboBox_Data.Text;
      this.m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.ChangeData, this.comboBox_Data.Text, this.comboBox_Units.Text);
    }

    private void pictureBox_Info_MouseHover(object sender, EventArgs e)
    {
      ToolTip tt = new ToolTip();
      // The info tooltip is filled from paybackLimit, coverage, energyCost and escalation in that
      // order, to match the resource format.
      String message = String.Format(Properties.Resources.TooltipPVSummaryInfo, paybackLimit, coverage, energyCost,
                                     escalation);

      tt.SetToolTip(pictureBox_Info, message);
    }

    private void label_Results1_Main_MouseHover(object sender, EventArgs e)
    {
      ShowPVTooltip(label_Results1_Main, Properties.Resources.TooltipPVEnergyProduction);
    }

    private void label_Results1_SubText_MouseHover(object sender, EventArgs e)
    {
      ShowPVTooltip(label_Results1_SubText, Properties.Resources.TooltipPVEnergySavings);
    }

    private void label_Results2_MouseHover(object sender, EventArgs e)
    {
      ShowPVTooltip(label_Results2, Properties.Resources.TooltipPVBuildingEnergy);
    }

    private void label_CustomSunSettings_MouseHover(object sender, EventArgs e)
    {
      ShowPVTooltip(label_CustomSunSettings, Properties.Resources.TooltipPVSystemPayback);
    }

    /// <summary>
    /// Tooltips on the result labels are set only under the PV analysis type. Under type 0,
    /// hovering adds nothing.
    /// </summary>
    private void ShowPVTooltip(Control control, string tooltip)
    {
      if (this.comboBox_AnalysisType.SelectedIndex == 1)
      {
        ToolTip tt = new ToolTip();
        tt.SetToolTip(control, tooltip);
      }
    }


    /// <summary>
    /// Standard designer disposal. It releases the components container when disposing and then
    /// lets the base form dispose.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer-generated layout. It creates the controls, applies localized resources and attaches
    /// the event handlers used throughout this form.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (Form_Insolation));
      this.button_Close = new System.Windows.Forms.Button();
      this.button_Analyze = new System.Windows.Forms.Button();
      this.button_SpecifySunPosition = new System.Windows.Forms.Button();
      this.label_CalculationTimeEstimate = new System.Windows.Forms.Label();
      this.analysisTypeLabel = new System.Windows.Forms.Label();
      this.comboBox_AnalysisType = new System.Windows.Forms.ComboBox();
      this.groupBox_AnalysisSettings = new System.Windows.Forms.GroupBox();
      this.pictureBox_Info = new System.Windows.Forms.PictureBox();
      this.label_Results1_SubTextSupplemental = new System.Windows.Forms.Label();
      this.label_Results1_MainSupplemental = new System.Windows.Forms.Label();
      this.label_Results1_SubText = new System.Windows.Forms.Label();
      this.label_UpdateForResults = new System.Windows.Forms.Label();
      this.label_Results1_Main = new System.Windows.Forms.Label();
      this.label_CustomSunSettings = new System.Windows.Forms.Label();
      this.label_UpdateForResults2 = new System.Windows.Forms.Label();
      this.label_CustomAreaSelected = new System.Windows.Forms.Label();
      this.label_Results2 = new System.Windows.Forms.Label();
      this.label_Title2 = new System.Windows.Forms.Label();
      this.label_Title_1 = new System.Windows.Forms.Label();
      this.button_AnalysisGrid = new System.Windows.Forms.Button();
      this.resultsMetrics_pictureBox = new System.Windows.Forms.PictureBox();
      this.progressBar_Analysis = new System.Windows.Forms.ProgressBar();
      this.selectionSet_comboBox = new System.Windows.Forms.ComboBox();
      this.button_SurfaceSelection = new System.Windows.Forms.Button();
      this.label_Surfaces = new System.Windows.Forms.Label();
      this.button_StudySettings = new System.Windows.Forms.Button();
      this.groupBox_ResultsSettings = new System.Windows.Forms.GroupBox();
      this.pictureBox_Export = new System.Windows.Forms.PictureBox();
      this.comboBox_ExportType = new System.Windows.Forms.ComboBox();
      this.label_Export = new System.Windows.Forms.Label();
      this.comboBox_Data = new System.Windows.Forms.ComboBox();
      this.label_Data = new System.Windows.Forms.Label();
      this.comboBox_Units = new System.Windows.Forms.ComboBox();
      this.button_SpecifyPresentationStyle = new System.Windows.Forms.Button();
      this.label_Style = new System.Windows.Forms.Label();
      this.comboBox_Style = new System.Windows.Forms.ComboBox();
      this.versionLabel = new System.Windows.Forms.Label();
      this.groupBox_AnalysisSettings.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Info)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.resultsMetrics_pictureBox)).BeginInit();
      this.groupBox_ResultsSettings.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Export)).BeginInit();
      this.SuspendLayout();
      // 
      // button_Close
      // 
      resources.ApplyResources(this.button_Close, "button_Close");
      this.button_Close.Name = "button_Close";
      this.button_Close.UseVisualStyleBackColor = true;
      this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
      // 
      // button_Analyze
      // 
      resources.ApplyResources(this.button_Analyze, "button_Analyze");
      this.button_Analyze.Name = "button_Analyze";
      this.button_Analyze.UseVisualStyleBackColor = true;
      this.button_Analyze.Click += new System.EventHandler(this.button_Analyze_Click);
      // 
      // button_SpecifySunPosition
      // 
      resources.ApplyResources(this.button_SpecifySunPosition, "button_SpecifySunPosition");
      this.button_SpecifySunPosition.Name = "button_SpecifySunPosition";
      this.button_SpecifySunPosition.UseVisualStyleBackColor = true;
      this.button_SpecifySunPosition.Click += new System.EventHandler(this.button_SpecifySunPosition_Click);
      // 
      // label_CalculationTimeEstimate
      // 
      resources.ApplyResources(this.label_CalculationTimeEstimate, "label_CalculationTimeEstimate");
      this.label_CalculationTimeEstimate.Name = "label_CalculationTimeEstimate";
      // 
      // analysisTypeLabel
      // 
      resources.ApplyResources(this.analysisTypeLabel, "analysisTypeLabel");
      this.analysisTypeLabel.Name = "analysisTypeLabel";
      // 
      // comboBox_AnalysisType
      // 
      this.comboBox_AnalysisType.FormattingEnabled = true;
      this.comboBox_AnalysisType.Items.AddRange(new object[] {
            resources.GetString("comboBox_AnalysisType.Items"),
            resources.GetString("comboBox_AnalysisType.Items1")});
      resources.ApplyResources(this.comboBox_AnalysisType, "comboBox_AnalysisType");
      this.comboBox_AnalysisType.Name = "comboBox_AnalysisType";
      this.comboBox_AnalysisType.SelectedIndexChanged += new System.EventHandler(this.comboBox_AnalysisType_SelectedIndexChanged);
      // 
      // groupBox_AnalysisSettings
      // 
      this.groupBox_AnalysisSettings.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this.groupBox_AnalysisSettings, "groupBox_AnalysisSettings");
      this.groupBox_AnalysisSettings.Controls.Add(this.pictureBox_Info);
      this.groupBox_AnalysisSettings.Controls.Add(this.label_Results1_SubTextSupplemental);
      this.groupBox_AnalysisSettings.Controls.Add(this.label_Results1_MainSupplemental);
      this.groupBox_AnalysisSettings.Controls.Add(this.label_Results1_SubText);
      this.groupBox_AnalysisSettings.Controls.Add(this.label_UpdateForResults);
      this.groupBox_AnalysisSettings.Controls.Add(this.label_Results1_Main);
      this.groupBox_AnalysisSettings.Controls.Add(this.label_CustomSunSettings);
      this.groupBox_AnalysisSettings.Controls.Add(this.label_UpdateForResults2);
      this.groupBox_AnalysisSettings.Controls.Add(this.label_CustomAreaSelected);
      this.groupBox_AnalysisSettings.Controls.Add(this.label_Results2);
      this.groupBox_AnalysisSettings.Controls.Add(this.label_Title2);
      this.groupBox_AnalysisSettings.Controls.Add(this.label_Title_1);
      this.groupBox_AnalysisSettings.Controls.Add(this.button_SpecifySunPosition);
      this.groupBox_AnalysisSettings.Controls.Add(this.button_AnalysisGrid);
      this.groupBox_AnalysisSettings.Name = "groupBox_AnalysisSettings";
      this.groupBox_AnalysisSettings.TabStop = false;
      // 
      // pictureBox_Info
      // 
      resources.ApplyResources(this.pictureBox_Info, "pictureBox_Info");
      this.pictureBox_Info.Image = InsolationAnalysis.Properties.Resources.InfoButton;
      this.pictureBox_Info.Name = "pictureBox_Info";
      this.pictureBox_Info.TabStop = false;
      this.pictureBox_Info.MouseHover += new System.EventHandler(this.pictureBox_Info_MouseHover);
      // 
      // label_Results1_SubTextSupplemental
      // 
      resources.ApplyResources(this.label_Results1_SubTextSupplemental, "label_Results1_SubTextSupplemental");
      this.label_Results1_SubTextSupplemental.Name = "label_Results1_SubTextSupplemental";
      // 
      // label_Results1_MainSupplemental
      // 
      resources.ApplyResources(this.label_Results1_MainSupplemental, "label_Results1_MainSupplemental");
      this.label_Results1_MainSupplemental.Name = "label_Results1_MainSupplemental";
      // 
      // label_Results1_SubText
      // 
      resources.ApplyResources(this.label_Results1_SubText, "label_Results1_SubText");
      this.label_Results1_SubText.Name = "label_Results1_SubText";
      this.label_Results1_SubText.MouseHover += new System.EventHandler(this.label_Results1_SubText_MouseHover);
      // 
      // label_UpdateForResults
      // 
      resources.ApplyResources(this.label_UpdateForResults, "label_UpdateForResults");
      this.label_UpdateForResults.Name = "label_UpdateForResults";
      // 
      // label_Results1_Main
      // 
      resources.ApplyResources(this.label_Results1_Main, "label_Results1_Main");
      this.label_Results1_Main.Name = "label_Results1_Main";
      this.label_Results1_Main.MouseHover += new System.EventHandler(this.label_Results1_Main_MouseHover);
      // 
      // label_CustomSunSettings
      // 
      resources.ApplyResources(this.label_CustomSunSettings, "label_CustomSunSettings");
      this.label_CustomSunSettings.Name = "label_CustomSunSettings";
      this.label_CustomSunSettings.MouseHover += new System.EventHandler(this.label_CustomSunSettings_MouseHover);
      // 
      // label_UpdateForResults2
      // 
      resources.ApplyResources(this.label_UpdateForResults2, "label_UpdateForResults2");
      this.label_UpdateForResults2.Name = "label_UpdateForResults2";
      // 
      // label_CustomAreaSelected
      // 
      resources.ApplyResources(this.label_CustomAreaSelected, "label_CustomAreaSelected");
      this.label_CustomAreaSelected.Name = "label_CustomAreaSelected";
      // 
      // label_Results2
      // 
      resources.ApplyResources(this.label_Results2, "label_Results2");
      this.label_Results2.Name = "label_Results2";
      this.label_Results2.MouseHover += new System.EventHandler(this.label_Results2_MouseHover);
      // 
      // label_Title2
      // 
      resources.ApplyResources(this.label_Title2, "label_Title2");
      this.label_Title2.Name = "label_Title2";
      // 
      // label_Title_1
      // 
      resources.ApplyResources(this.label_Title_1, "label_Title_1");
      this.label_Title_1.Name = "label_Title_1";
      // 
      // button_AnalysisGrid
      // 
      resources.ApplyResources(this.button_AnalysisGrid, "button_AnalysisGrid");
      this.button_AnalysisGrid.Name = "button_AnalysisGrid";
      this.button_AnalysisGrid.UseVisualStyleBackColor = true;
      // 
      // resultsMetrics_pictureBox
      // 
      resources.ApplyResources(this.resultsMetrics_pictureBox, "resultsMetrics_pictureBox");
      this.resultsMetrics_pictureBox.Image = InsolationAnalysis.Properties.Resources.DownArrow;
      this.resultsMetrics_pictureBox.Name = "resultsMetrics_pictureBox";
      this.resultsMetrics_pictureBox.TabStop = false;
      this.resultsMetrics_pictureBox.Click += new System.EventHandler(this.resultsMetrics_pictureBox_Click);
      this.resultsMetrics_pictureBox.MouseEnter += new System.EventHandler(this.resultsMetrics_pictureBox_MouseEnter);
      this.resultsMetrics_pictureBox.MouseLeave += new System.EventHandler(this.resultsMetrics_pictureBox_MouseLeave);
      this.resultsMetrics_pictureBox.MouseHover += new System.EventHandler(this.resultsMetrics_pictureBox_MouseHover);
      // 
      // progressBar_Analysis
      // 
      resources.ApplyResources(this.progressBar_Analysis, "progressBar_Analysis");
      this.progressBar_Analysis.Name = "progressBar_Analysis";
      // 
      // selectionSet_comboBox
      // 
      this.selectionSet_comboBox.FormattingEnabled = true;
      resources.ApplyResources(this.selectionSet_comboBox, "selectionSet_comboBox");
      this.selectionSet_comboBox.Name = "selectionSet_comboBox";
      this.selectionSet_comboBox.SelectedIndexChanged += new System.EventHandler(this.selectionSet_comboBox_SelectedIndexChanged);
      // 
      // button_SurfaceSelection
      // 
      this.button_SurfaceSelection.BackgroundImage = InsolationAnalysis.Properties.Resources.BlackArrow;
      resources.ApplyResources(this.button_SurfaceSelection, "button_SurfaceSelection");
      this.button_SurfaceSelection.Name = "button_SurfaceSelection";
      this.button_SurfaceSelection.UseVisualStyleBackColor = true;
      this.button_SurfaceSelection.Click += new System.EventHandler(this.button_SurfaceSelection_Click);
      // 
      // label_Surfaces
      // 
      resources.ApplyResources(this.label_Surfaces, "label_Surfaces");
      this.label_Surfaces.Name = "label_Surfaces";
      // 
      // button_StudySettings
      // 
      this.button_StudySettings.BackgroundImage = InsolationAnalysis.Properties.Resources.gears;
      resources.ApplyResources(this.button_StudySettings, "button_StudySettings");
      this.button_StudySettings.Name = "button_StudySettings";
      this.button_StudySettings.UseVisualStyleBackColor = true;
      this.button_StudySettings.Click += new System.EventHandler(this.button_StudySettings_Click);
      // 
      // groupBox_ResultsSettings
      // 
      resources.ApplyResources(this.groupBox_ResultsSettings, "groupBox_ResultsSettings");
      this.groupBox_ResultsSettings.BackColor = System.Drawing.Color.Transparent;
      this.groupBox_ResultsSettings.Controls.Add(this.pictureBox_Export);
      this.groupBox_ResultsSettings.Controls.Add(this.comboBox_ExportType);
      this.groupBox_ResultsSettings.Controls.Add(this.label_Export);
      this.groupBox_ResultsSettings.Controls.Add(this.comboBox_Data);
      this.groupBox_ResultsSettings.Controls.Add(this.label_Data);
      this.groupBox_ResultsSettings.Controls.Add(this.comboBox_Units);
      this.groupBox_ResultsSettings.Controls.Add(this.button_SpecifyPresentationStyle);
      this.groupBox_ResultsSettings.Controls.Add(this.label_Style);
      this.groupBox_ResultsSettings.Controls.Add(this.comboBox_Style);
      this.groupBox_ResultsSettings.Name = "groupBox_ResultsSettings";
      this.groupBox_ResultsSettings.TabStop = false;
      // 
      // pictureBox_Export
      // 
      this.pictureBox_Export.Cursor = System.Windows.Forms.Cursors.Hand;
      this.pictureBox_Export.Image = InsolationAnalysis.Properties.Resources.Export;
      resources.ApplyResources(this.pictureBox_Export, "pictureBox_Export");
      this.pictureBox_Export.Name = "pictureBox_Export";
      this.pictureBox_Export.TabStop = false;
      this.pictureBox_Export.Click += new System.EventHandler(this.pictureBox_Export_Click);
      this.pictureBox_Export.MouseEnter += new System.EventHandler(this.pictureBox_Export_MouseEnter);
      this.pictureBox_Export.MouseLeave += new System.EventHandler(this.pictureBox_Export_MouseLeave);
      this.pictureBox_Export.MouseHover += new System.EventHandler(this.pictureBox_Export_MouseHover);
      // 
      // comboBox_ExportType
      // 
      this.comboBox_ExportType.FormattingEnabled = true;
      this.comboBox_ExportType.Items.AddRange(new object[] {
            resources.GetString("comboBox_ExportType.Items")});
      resources.ApplyResources(this.comboBox_ExportType, "comboBox_ExportType");
      this.comboBox_ExportType.Name = "comboBox_ExportType";
      // 
      // label_Export
      // 
      resources.ApplyResources(this.label_Export, "label_Export");
      this.label_Export.Name = "label_Export";
      // 
      // comboBox_Data
      // 
      this.comboBox_Data.FormattingEnabled = true;
      resources.ApplyResources(this.comboBox_Data, "comboBox_Data");
      this.comboBox_Data.Name = "comboBox_Data";
      this.comboBox_Data.SelectedIndexChanged += new System.EventHandler(this.comboBox_Data_SelectedIndexChanged);
      // 
      // label_Data
      // 
      resources.ApplyResources(this.label_Data, "label_Data");
      this.label_Data.Name = "label_Data";
      // 
      // comboBox_Units
      // 
      this.comboBox_Units.FormattingEnabled = true;
      resources.ApplyResources(this.comboBox_Units, "comboBox_Units");
      this.comboBox_Units.Name = "comboBox_Units";
      this.comboBox_Units.SelectedIndexChanged += new System.EventHandler(this.comboBox_Units_SelectedIndexChanged);
      // 
      // button_SpecifyPresentationStyle
      // 
      resources.ApplyResources(this.button_SpecifyPresentationStyle, "button_SpecifyPresentationStyle");
      this.button_SpecifyPresentationStyle.Name = "button_SpecifyPresentationStyle";
      this.button_SpecifyPresentationStyle.UseVisualStyleBackColor = true;
      this.button_SpecifyPresentationStyle.Click += new System.EventHandler(this.button_SpecifyPresentationStyle_Click);
      // 
      // label_Style
      // 
      resources.ApplyResources(this.label_Style, "label_Style");
      this.label_Style.Name = "label_Style";
      // 
      // comboBox_Style
      // 
      this.comboBox_Style.FormattingEnabled = true;
      resources.ApplyResources(this.comboBox_Style, "comboBox_Style");
      this.comboBox_Style.Name = "comboBox_Style";
      this.comboBox_Style.SelectedIndexChanged += new System.EventHandler(this.comboBox_Style_SelectedIndexChanged);
      // 
      // versionLabel
      // 
      resources.ApplyResources(this.versionLabel, "versionLabel");
      this.versionLabel.BackColor = System.Drawing.Color.Transparent;
      this.versionLabel.Name = "versionLabel";
      // 
      // Form_Insolation
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.BackgroundImage = InsolationAnalysis.Properties.Resources.BackgroundF2_CustomCol;
      this.Controls.Add(this.versionLabel);
      this.Controls.Add(this.groupBox_ResultsSettings);
      this.Controls.Add(this.button_StudySettings);
      this.Controls.Add(this.selectionSet_comboBox);
      this.Controls.Add(this.button_SurfaceSelection);
      this.Controls.Add(this.button_Analyze);
      this.Controls.Add(this.comboBox_AnalysisType);
      this.Controls.Add(this.analysisTypeLabel);
      this.Controls.Add(this.label_Surfaces);
      this.Controls.Add(this.button_Close);
      this.Controls.Add(this.groupBox_AnalysisSettings);
      this.Controls.Add(this.resultsMetrics_pictureBox);
      this.Controls.Add(this.progressBar_Analysis);
      this.Controls.Add(this.label_CalculationTimeEstimate);
      this.DoubleBuffered = true;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.HelpButton = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "Form_Insolation";
      this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.FormInsolation_HelpButtonClicked);
      this.Activated += new System.EventHandler(this.FormInsolation_Activated);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormInsolation_FormClosing);
      this.Load += new System.EventHandler(this.FormInsolation_Load);
      this.VisibleChanged += new System.EventHandler(this.FormInsolation_VisibilityChanged);
      this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.FormInsolation_HelpRequested);
      this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.Form_Insolation_MouseDoubleClick);
      this.groupBox_AnalysisSettings.ResumeLayout(false);
      this.groupBox_AnalysisSettings.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Info)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.resultsMetrics_pictureBox)).EndInit();
      this.groupBox_ResultsSettings.ResumeLayout(false);
      this.groupBox_ResultsSettings.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Export)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #region Calculation functions

    /// <summary>
    /// Leaves face-selection mode for the active view by clearing both the memory model's flag and
    /// the form's own flag. It does nothing without a view or when the view is not in that mode.
    /// </summary>
    private void CancelMassFaceSelection()
    {
      View activeView = this.ActiveView;
      if (activeView == null)
      {
        return;
      }

      // Get the UI Memory Model that corresponds to the current view
      UIMemoryModel uiMemoryModel = m_Model.UIMemoryModelMgr.GetMemoryModelForView(activeView);
      if ((uiMemoryModel != null) && uiMemoryModel.IsInSelectFacesMode)
      {
        uiMemoryModel.IsInSelectFacesMode = false;
        m_bIsInSelectionMode = false;
      }
    }

    /// <summary>
    /// Returns true when there is no analysis, when PauseAnalysis returns false, or when the user
    /// confirms stopping. Otherwise the paused analysis resumes and the method returns false, which
    /// callers use to abort closing or starting.
    /// </summary>
    private bool StopIfAnalyzing()
    {
      AnalysisPackage analysisPackage = m_Model.AnalysisPackage;
      if (analysisPackage != null)
      {
        if (analysisPackage.PauseAnalysis())
        {
          TaskDialogResult taskDialogResult = ShowAnalysisStoppingTaskDialog();

          if (taskDialogResult == TaskDialogResult.CommandLink1)
          {
            m_Model.StopAnalysis(false);
          }
          else
          {
            analysisPackage.ContinueAnalysis();
            return false;
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Builds the setting to save or analyse with. The saved preset comes first, then the setting
    /// stored in the view, and then a new default one. The form's current fields and combos are
    /// then written into whichever object was found.
    /// </summary>
    public CalculationSetting GetCalculationSetting(Autodesk.Revit.DB.View view)
    {
      //This functions is called by a non-main thread.
      // Read the current view setting
      CalculationSetting calcSetting = m_Model.CalculationPresets.GetCalculationSetting(CalculationSetting.ESAVED_PRESET_FILE_ID); // first index is always from the Saved Presets file
        
      if (calcSetting == null)
      {
        if ((calcSetting = PersistenceUtility.GetCalculationSettingFromView(view)) == null)
        {
          calcSetting = new CalculationSetting();
        }
      }

      // Update local UI info (not stored in the Revit Model (API accessible))
      calcSetting.AnalysisType = this.comboBox_AnalysisType.SelectedIndex;
      // Store the data type in the data model (performed here to decouple it from the unit which can be changed without changing the data type)
      this.dataTypeSelection = this.comboBox_Data.Text;

      // Study and PV values come from the fields, which the study settings dialog and
      // SetLocalVariablesForView keep up to date.
      calcSetting.Complexity = this.complexityValue;
      calcSetting.BuildingAreaSelection = this.buildingAreaSelection;
      calcSetting.AnalysisPeriod = this.analysisPeriod;
      calcSetting.BuildingArea = this.buildingArea;
      calcSetting.BuildingEnergySelection = this.buildingEnergySelection;
      calcSetting.BuildingEnergy = this.buildingEnergy;
      calcSetting.EnergyCost = this.energyCost;
      calcSetting.Escalation = this.escalation;
      calcSetting.PanelType = this.panelType;
      calcSetting.Coverage = this.coverage;
      calcSetting.PaybackLimit = this.paybackLimit;

      // The combo indexes map to the enum in the same order the constructor added the items. Any
      // other index, such as -1, leaves SurfaceSelection as it was.
      if (this.selectionSet_comboBox.SelectedIndex == 0) calcSetting.SurfaceSelection = ESurfaceSelection.User;
      else if (this.selectionSet_comboBox.SelectedIndex == 1) calcSetting.SurfaceSelection = ESurfaceSelection.RoofExterior;
      else if (this.selectionSet_comboBox.SelectedIndex == 2) calcSetting.SurfaceSelection = ESurfaceSelection.Mass;

      // The data string is looked up in the map for the chosen analysis type, so dataTypeSelection
      // must belong to that map.
      if (calcSetting.AnalysisType == (int) EAnalysisType.InsolationAnalysis)
      {
        calcSetting.ResultAccumulator = DisplayEnumUtility.DataStringToEnumMap[this.dataTypeSelection];
      }
      else
      {
        calcSetting.ResultAccumulator = (EnumResultAccumulator)DisplayEnumUtility.PVDataStringToEnumMap[this.dataTypeSelection];
      }

      calcSetting.ResultUnits = DisplayEnumUtility.UnitStringToEnumMap[this.unitSelection];

      // The calculation method follows the SmartFastCalc user setting. The resolution is always
      // Screen.
      if (InsolationAnalysis.Properties.User.Default.SmartFastCalc)
      {
        calcSetting.EnumCalculationMethod = EnumCalculationMethod.SmartFast;
      }
      else
      {
        calcSetting.EnumCalculationMethod = EnumCalculationMethod.Detailed;
      }

      calcSetting.EnumResolution = EnumResolution.Screen;

      return calcSetting;
    }

    private void UpdateSaveImageOptions()
    {
    }

    private void UpdateUnCompressedImageSize()
    {
    }

    private void UpdateExportButtonStatus()
    {
    }

    /// <summary>
    /// Shows a CSV save dialog that starts from the last export path. It returns the chosen path,
    /// or an empty string when the user cancels.
    /// </summary>
    private String GetExportFileName()
    {
      SaveFileDialog saveFileDialog = new SaveFileDialog();
      saveFileDialog.Filter = Properties.Resources.CSVFilter;
      saveFileDialog.FilterIndex = 0;
      saveFileDialog.Title = Properties.Resources.FileDialog_Export_Title;
      saveFileDialog.FileName = CalculationSetting.m_bAutoExportLocationString;
      if (saveFileDialog.ShowDialog() == DialogResult.OK)
      {
        return saveFileDialog.FileName;
      }
      return "";
    }

    /// <summary>
    /// Enables or disables the analysis-side controls and the export picture. Unlike
    /// EnableInsolationDialog it leaves the results combos alone and clears nothing.
    /// </summary>
    private void EnableControlsAndDependentForms(bool enable)
    {
      this.button_Analyze.Enabled = enable;
      this.button_SpecifySunPosition.Enabled = enable;
      this.button_SurfaceSelection.Enabled = enable;
      this.button_AnalysisGrid.Enabled = enable;
      this.resultsMetrics_pictureBox.Enabled = enable;
      this.comboBox_AnalysisType.Enabled = enable;

      EnableExport(enable);
    }

    /// <summary>
    /// Sums the areas of the selected faces that still resolve to an element and a face. For
    /// example, faces of 100 and 50 give 150, which is multiplied by Ft2ToM2 unless the units combo
    /// is on the square-foot unit.
    /// </summary>
    private double GetSelectedFaceArea(UIMemoryModel memoryModel)
    {
      double area = 0;
      double areaUnit = 1;
      if (this.comboBox_Units.SelectedIndex != (int) EnumResultUnits.FtSq_HrPerArea)
      {
        areaUnit = DisplayEnumUtility.Ft2ToM2;
      }

      // References whose element or geometry no longer exists are skipped, not counted as zero and
      // not reported.
      IList<Reference> faceRefList = memoryModel.GetValidSelectedFaces();
      foreach (Reference faceRef in faceRefList)
      {
        Autodesk.Revit.DB.Element element = m_UIApp.ActiveUIDocument.Document.GetElement(faceRef);
        if (element != null)
        {
          Face face = element.GetGeometryObjectFromReference(faceRef) as Face;
          if (face != null)
          {
            area += face.Area;
          }
        }
      }

      area *= areaUnit;

      return area;
    }

    /// <summary>
    /// Builds the date and time label, for example "sunrise to sunset" or a time range. Dates use
    /// the M/d pattern, and hours use htt lowercased, so 3 PM becomes something like "3pm" under a
    /// culture whose designator is PM.
    /// </summary>
    private string GetDateTimeString(CalculationSetting calcSetting)
    {
      String customText = "";
      String firstDate = "";
      String secondDate = "";
      String startTime = "";
      String endTime = "";

      Boolean bSunriseToSunset = false;

      // Get Active View SunAndShadowSettings
      SunAndShadowSettings curSaSS = ActiveView.SunAndShadowSettings;
      if (curSaSS != null)
      {
        DateTime startDateTime;
        DateTime endDateTime;
        Single startTimeFloat;
        Single endTimeFloat;

        bSunriseToSunset = curSaSS.SunriseToSunset;

        // When the window has zero length, the four strings stay empty and the format receives
        // blanks.
        if (ExtractValidSunSettingsValues(curSaSS, out startDateTime, out endDateTime, out startTimeFloat, out endTimeFloat))
        {
          firstDate = startDateTime.ToString(@"M/d");
          secondDate = endDateTime.ToString(@"M/d");

          startTime = startDateTime.ToString(@"htt").ToLower();
          endTime = endDateTime.ToString(@"htt").ToLower();
        }
      }
      else
      {
        // This is be the best indicator for when the sun setting was never set.
        firstDate = calcSetting.StartDate.ToString("M/d");
        secondDate = calcSetting.EndDate.ToString("M/d");

        startTime = calcSetting.StartTime.ToString("htt").ToLower();
        endTime = calcSetting.EndTime.ToString("htt").ToLower();
        // Without view sun settings, a stored range from hour 0 to hour 23 counts as sunrise to
        // sunset.
        if ((calcSetting.StartTime.Hour == 0) &&
            (calcSetting.EndTime.Hour == 23))
        {
          bSunriseToSunset = true;
        }
      }

      if (bSunriseToSunset)
      {
        customText = String.Format(Properties.Resources.DateTimeRangeSunriseToSunset, firstDate, secondDate);
      }
      else
      {
        customText = String.Format(Properties.Resources.DateTimeRangeLabel, firstDate, secondDate, startTime, endTime);
      }

      return customText;
    }

    /// <summary>
    /// Turns the view's sun settings into a multi-day sunrise-to-sunset study that runs from the
    /// first moment of the year to its last second, inside a single transaction.
    /// </summary>
    private void SetSunSettingsFullAnnual(View activeView, SunAndShadowSettings curSaSS)
    {
      using (Transaction t = new Transaction(activeView.Document))
      {
        t.Start(Properties.Resources.TransactionChangeSunSettings);
        // Any exception while setting the properties is caught, and the transaction is committed
        // anyway, so changes made before the failure are kept.
        try
        {
          curSaSS.SunAndShadowType = SunAndShadowType.MultiDayStudy;
          curSaSS.SunriseToSunset = true;
          DateTime startDT = new DateTime(2010, 1, 1, 0, 0, 0, DateTimeKind.Local);
          curSaSS.StartDateAndTime = startDT;
          DateTime endDT = new DateTime(2010, 12, 31, 23, 59, 59, DateTimeKind.Local);
          curSaSS.EndDateAndTime = endDT;
        }
        catch
        {
        }
        t.Commit();
      }
    }

    /// <summary>
    /// True only for a multi-day sunrise-to-sunset study that starts on 1 January and ends on 31
    /// December. The year and times of day are not checked.
    /// </summary>
    private bool IsSunSettingFullAnnual(SunAndShadowSettings curSaSS)
    {
      bool isSunSettingFullAnnual = false;

      if (curSaSS != null)
      {
        if (curSaSS.SunAndShadowType == SunAndShadowType.MultiDayStudy &&
            curSaSS.SunriseToSunset == true)
        {
          if (curSaSS.StartDateAndTime.Month == 1)
          {
            if (curSaSS.StartDateAndTime.Day == 1)
            {
              if (curSaSS.EndDateAndTime.Month == 12)
              {
                if (curSaSS.EndDateAndTime.Day == 31)
                {
                  isSunSettingFullAnnual = true;
                }
              }
            }
          }
        }
      }

      return isSunSettingFullAnnual;
    }

    public bool SelectionMode
    {
      get { return m_bIsInSelectionMode; }
      set { m_bIsInSelectionMode = value; }
    }

    /// <summary>
    /// Records the view as active even when it is unsupported. For supported views it loads that
    /// view's stored setting into the fields, marks the view as the last supported one and makes
    /// sure a memory model exists for it. The preset file is not consulted here, unlike in
    /// GetCalculationSetting.
    /// </summary>
    public bool SwitchToView(View view)
    {
      bool bIsViewSupported = ViewUtility.DoesViewSupportPlugin(view) == EnumViewSupported.Valid;

      m_ActiveView = view;

      if (bIsViewSupported)
      {
        if (this.Visible)
        {
          //the style is changed to default here so that when invoke external is raised, the view will be updated.]
          this.m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SetDefaultDisplayStyle, view);
        }

        // Read/create the UI Model of the persisted data.
        CalculationSetting calcSetting = PersistenceUtility.GetCalculationSettingFromView(view);
        // A view with no stored setting gets a new CalculationSetting, which
        // SetLocalVariablesForView copies like any saved one.
        if (calcSetting == null)
        {
          calcSetting = new CalculationSetting();
        }

        SetLocalVariablesForView(calcSetting);

        m_Model.UIMemoryModelMgr.LastInsolationSupportedView = view;

        // Check whether the UIMemoryModel already exists for the current view. If not, create a new one.
        if (m_Model.UIMemoryModelMgr.GetMemoryModelForView(view) == null)
        {
          // This shouldn't normally happen, but this is here as a guard condition
          UIMemoryModel uiMemoryModel = new UIMemoryModel(m_Model, view, calcSetting);
          // Memory models are keyed by the view's UniqueId, so a view has at most one.
          m_Model.UIMemoryModelMgr.View_UIMemoryModel_Dict[view.UniqueId] = uiMemoryModel;
        }
      }

      return bIsViewSupported;
    }

    /// <summary>
    /// Refreshes the style and results combos only when an application and an active document
    /// exist.
    /// </summary>
    public void UpdateAnalysisDisplayStyles()
    {
      if (m_App != null && m_UIApp.ActiveUIDocument != null && m_UIApp.ActiveUIDocument.Document != null)
      {
        UpdateResultsSettingsData(m_Model);
      }
    }

    /// <summary>
    /// Checks the active view with the full prompt that can open the sun settings, not the
    /// warn-only variant.
    /// </summary>
    public bool CheckSunSettingsValid()
    {
      bool activeViewInsolationValid = CheckSunSettingsValid(ActiveView, false);

      return activeViewInsolationValid;
    }

    public void SetCalculationPtDistTable(Dictionary<int, double> calculationPtDistTable)
    {
      m_calculationPtDistTable = calculationPtDistTable;
    }

    public void CheckAndChangeSunSettings(View activeView)
    {
      if (activeView != null)
      {
        SunAndShadowSettings curSaSS = activeView.SunAndShadowSettings;
        // Index 0 (insolation) over the sun settings' period only replaces settings that have no
        // time range (none, lighting, still image). Any other index (PV energy), or the Full Annual
        // period, forces a full-year sunrise-to-sunset study whenever the current settings are not
        // already one.
        if (this.comboBox_AnalysisType.SelectedIndex == 0 && this.analysisPeriod == EAnalysisPeriod.FromSunSettings)
        {
          if ((curSaSS == null) ||
            (curSaSS.SunAndShadowType == SunAndShadowType.Lighting) ||
            (curSaSS.SunAndShadowType == SunAndShadowType.StillImage))
          {
            SetSunSettingsFullAnnual(activeView, curSaSS);
          }
        }
        else
        {
          if (!IsSunSettingFullAnnual(curSaSS))
          {
            SetSunSettingsFullAnnual(activeView, curSaSS);
          }
        }
      }
    }

    /// <summary>
    /// Returns false without any dialog if the weather station is invalid. Missing, lighting and
    /// still-image sun settings are invalid. With warnOnly false the user may open the sun settings
    /// dialog. With warnOnly true a plain warning is shown once for the form's lifetime.
    /// </summary>
    public bool CheckSunSettingsValid(View activeView, bool warnOnly)
    {
      bool bViewHasValidSunSettings = false;
      if (activeView != null)
      {
        //make sure that weather station is valid.
        if (!m_Model.ValidWeatherStation(activeView.Document))
        {
          return false;
        }

        //now check sun settings
        SunAndShadowSettings curSaSS = activeView.SunAndShadowSettings;

        if (curSaSS == null ||
             curSaSS.SunAndShadowType == SunAndShadowType.Lighting ||
             curSaSS.SunAndShadowType == SunAndShadowType.StillImage)
        {
          TaskDialog td = new TaskDialog(Properties.Resources.Title);
          td.TitleAutoPrefix = false;
          td.AllowCancellation = true;
          td.MainInstruction = Properties.Resources.QuerySunSettingInvalid;
          if (curSaSS != null && curSaSS.SunAndShadowType == SunAndShadowType.Lighting)
          {
            td.MainContent = Properties.Resources.LightingStudiesInfo;
          }
          if (!warnOnly)
          {
            td.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Properties.Resources.OpenSunSettinngsPrompt, 
              Properties.Resources.ChangeSunSettingsInfo);
            td.DefaultButton = TaskDialogResult.CommandLink1;
            if (td.Show() == TaskDialogResult.CommandLink1)
            {
              //the calculation request for opening the window must be before this form is closed
              if (this.Visible)
              {
                // The request is queued only while the form is visible.
                m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.ShowSunSettingDialog, null);
              }
            }
          }
          else 
          {
            if (warnSunSettings)
            {
              td.CommonButtons = TaskDialogCommonButtons.Ok;
              td.DefaultButton = TaskDialogResult.Ok;
              td.Show();
              warnSunSettings = false;
            }
          }
        }

        // The result comes from the settings as they are now, so opening the sun settings dialog
        // above does not make this call return true.
        bViewHasValidSunSettings = (curSaSS != null) &&
                                    curSaSS.SunAndShadowType != SunAndShadowType.Lighting &&
                                    curSaSS.SunAndShadowType != SunAndShadowType.StillImage;
      }


      return (bViewHasValidSunSettings);
    }

    /// <summary>
    /// Runs the warn-only sun check and, when it passes, the zero-hour check; both can show
    /// dialogs. If the form is visible it then re-enables the controls and refreshes the
    /// selected-area text.
    /// </summary>
    public void UpdateSunSettings()
    {
      View activeView = this.ActiveView;
      if (activeView == null)
      {
        return;
      }

      // Get the active view's SunAndShadowSettings
      SunAndShadowSettings curSaSS = activeView.SunAndShadowSettings;

      // Check if setting is valid and infom user about changes
      bool bSunSettingValid = (curSaSS!=null) && CheckSunSettingsValid(activeView, true);

      //check that setting is also valid for zero-hour accumulation
      if (bSunSettingValid)
      {
        bSunSettingValid = CheckSunSettingsForZeroHourAccumulation();
      }

      Form_Insolation formInsolation = Singleton<Form_Insolation>.GetInstance();
      if (this.Visible)
      {
        EnableInsolationDialog(true);

        SetAreaSelectedText();
      }
    }

    /// <summary>
    /// Returns false when the view is missing or its sun window has zero length. In the zero-length
    /// case a dialog is shown, and either answer returns false, but the first link also queues the
    /// sun settings dialog. A view without sun settings passes.
    /// </summary>
    public bool CheckSunSettingsForZeroHourAccumulation()
    {
      View activeView = this.ActiveView;
      if (activeView == null)
      {
        return false;
      }

      // Get the active view's SunAndShadowSettings
      SunAndShadowSettings curSaSS = activeView.SunAndShadowSettings;
      // Check if sun settings only returns a single instance.
      if (curSaSS != null)
      {
        DateTime startDateTime;
        DateTime endDateTime;
        Single startTime;
        Single endTime;

        if (!ExtractValidSunSettingsValues(curSaSS, out startDateTime, out endDateTime, out startTime, out endTime))
        {
          TaskDialog td = new TaskDialog(Properties.Resources.TaskZeroHourTitle);
          td.TitleAutoPrefix = false;
          td.MainInstruction = Properties.Resources.TaskZeroHourMainInstruction;
          td.MainContent = Properties.Resources.TaskZeroHourMainContent;
          td.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Properties.Resources.OpenSunSettinngsPrompt,
              Properties.Resources.ChangeSunSettingsInfo);
          td.AllowCancellation = true;
          if ((td.Show() == TaskDialogResult.CommandLink1))
          {
            Singleton<InsolationAnalysisModel>.GetInstance().ExternalEventMgr.Raise(
              ExternalEventTaskType.ShowSunSettingDialog, null);
            return false;
          }
          else
          {
            return false;
          }
        }
        else
        {
          return true;
        }
      }

      return true;
    }

    /// <summary>
    /// Converts the sun settings into start and end times as hours, returning false when the window
    /// is shorter than 0.01 hours. Null settings return true with the defaults 0 and 23.9.
    /// </summary>
    public bool ExtractValidSunSettingsValues(SunAndShadowSettings curSaSS, out DateTime startDateTime, out DateTime endDateTime, out Single startTime, out Single endTime)
    {
      startDateTime = new DateTime();
      endDateTime = new DateTime();
      startTime = 0;
      endTime = 23.9f;

      if (curSaSS != null)
      {
        startDateTime = curSaSS.StartDateAndTime;
        // A still image has a single moment, so its end equals its start and the window is always
        // zero.
        endDateTime = curSaSS.SunAndShadowType == SunAndShadowType.StillImage
                        ? curSaSS.StartDateAndTime
                        : curSaSS.EndDateAndTime;

        // Revit does not care about the actual timezone that the values are set in
        // It always assumes the date,time values are supplied in the local timezone
        startDateTime = TimeZone.CurrentTimeZone.ToLocalTime(startDateTime);
        endDateTime = TimeZone.CurrentTimeZone.ToLocalTime(endDateTime);

        // Revit adjusts the End times to project it to the start date
        // Adjust the dates below to compensate for those changes before calculating the times
        if ((curSaSS.SunAndShadowType == SunAndShadowType.OneDayStudy) && (startDateTime.Date != endDateTime.Date))
        {
          // A one-day study whose end lands on another date is moved back to the start date,
          // keeping its time of day. A start on day D at 9:00 and an end on day D+1 at 17:00
          // becomes D 17:00.
          endDateTime = new DateTime(startDateTime.Year, startDateTime.Month, startDateTime.Day, endDateTime.Hour,
                                     endDateTime.Minute, endDateTime.Second, endDateTime.Kind);
        }

        // Minutes become a fraction of an hour, so 9:30 gives 9.5.
        startTime = startDateTime.Hour + (startDateTime.Minute/60.0f);
        endTime = endDateTime.Hour + (endDateTime.Minute/60.0f);

        // Sunrise to Sunset property overrides the start & end time
        if (curSaSS.SunAndShadowType != SunAndShadowType.StillImage)
        {
          // Sunrise to sunset replaces the clock times with 0 to 23.9 for every type except a
          // still image.
          if (curSaSS.SunriseToSunset)
          {
            startTime = 0;
            endTime = 23.9f;
          }
        }

        // For example, a one-day study from 9:00 to 9:00 gives 0 and fails, while 9:00 to 17:00
        // gives 8 and passes.
        if (Math.Abs(endTime - startTime) < 0.01f)
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Queues interactive face selection. When detailed surfaces are off, CheckMassSurfacesVisible
    /// runs first and may prompt to show masses; the selection starts only if masses end up
    /// visible.
    /// </summary>
    public void SelectSurfaces()
    {
      View activeView = this.ActiveView;
      if (activeView != null)
      {
        // Check if its the default value
        if (Properties.User.Default.IncludeDetailSurfaces || CheckMassSurfacesVisible())
        {
          m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SelectSurfacesToAnalyze, this.m_UIApp, true);
        }
      }
    }

    /// <summary>
    /// Selects the top faces of every RoofBase in the document, not just those in the view, and
    /// keeps the faces whose geometry resolves. The faces are stored in the memory model, the
    /// results are reset and the summary is rebuilt.
    /// </summary>
    public void SelectRoofSurfaces()
    {
      UIMemoryModel uiMemoryModel = m_Model.UIMemoryModelMgr.GetMemoryModelForView(this.ActiveView);
      if (uiMemoryModel == null)
      {
        return;
      }

      // Get roof surfaces as default value
      IList<Reference> sels = new List<Reference>();
      FilteredElementCollector collector = new FilteredElementCollector(this.ActiveView.Document);
      foreach (Autodesk.Revit.DB.Element element in collector.OfClass(typeof (RoofBase)).ToElements())
      {
        RoofBase roof = element as RoofBase;
        if (roof != null)
        {
          IList<Reference> refs = HostObjectUtils.GetTopFaces(roof);
          foreach (Reference faceRef in refs)
          {
            if (roof.GetGeometryObjectFromReference(faceRef) != null)
            {
              sels.Add(faceRef);
            }
          }
        }
      }

      // The faces are stored and the selection marked as roof exteriors before the reset and model
      // update, which work with this selection.
      uiMemoryModel.SetSelectedFacesMap(sels);
      uiMemoryModel.CalcSetting.SurfaceSelection = ESurfaceSelection.RoofExterior;

      //resets the set of results
      m_Model.UpdateAnalysisResultsIfRequired(this.ActiveView, false);

      m_Model.UpdateSelectedFaces(this.ActiveView, sels);
      SetResultsSummaryText();
    }

    /// <summary>
    /// Queued by the Analyze button. Without valid faces it queues a selection and does not
    /// analyse. It also ensures usable sun settings, handles an analysis already running, and
    /// starts a new one only when faces are valid.
    /// </summary>
    public void CheckAndInvokeAnalysis()
    {
      View activeView = this.ActiveView;
      if (activeView == null)
      {
        return;
      }

      // Get the UI Memory Model that corresponds to the current view
      UIMemoryModel uiMemoryModel = m_Model.UIMemoryModelMgr.GetMemoryModelForView(activeView);

      //have surfaces been checked
      if ((uiMemoryModel != null) && !uiMemoryModel.HasValidFaces())
      {
        m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SelectSurfaces);
      }

      // This can rewrite the view's sun settings, for example to a full year for the PV type,
      // before any analysis starts.
      this.CheckAndChangeSunSettings(activeView);

      AnalysisPackage analysisPackage = m_Model.AnalysisPackage;
      if (analysisPackage != null)
      {
        // When the same view is already calculating, pressing Analyze acts as a stop request and
        // never starts a second run. An analysis in a different view must be stopped first, or the
        // new run is abandoned.
        if (analysisPackage.View.UniqueId == activeView.UniqueId)
        {
          // In this view and already analyzing so cancel
          if (analysisPackage.CalculationStatus == EnumAnalysisStatus.Calculating)
          {
            // Previous outstanding analysis is stopped on OK (saved or not).
            StopIfAnalyzing();
            return;
          }
        }
        else
        {
          // Need to stop analysis in a different view
          if (!StopIfAnalyzing())
          {
            return;
          }
        }
      }

      if ((uiMemoryModel != null) && uiMemoryModel.HasValidFaces())
      {
        m_Model.AnalyzeView(activeView);
      }
    }

    /// <summary>
    /// Checks the active view's visual style.
    /// </summary>
    public bool CheckViewStyle()
    {
      return CheckViewStyle(ActiveView);
    }

    /// <summary>
    /// Looks for the "Visual Style" graphics parameter of the view. The values 7 and 1 each show a
    /// prompt naming a style and return true; any other value stops the search and returns false.
    /// </summary>
    public bool CheckViewStyle(View activeView)
    {
      if (activeView != null)
      {
        foreach (Parameter pa in activeView.Parameters)
        {
          if (pa.Definition.ParameterGroup == BuiltInParameterGroup.PG_GRAPHICS)
          {
            if (pa.Definition.Name == "Visual Style")
            {
              int visualStyle = pa.AsInteger();

              bool invoke = false;
              string message = "";
              if (visualStyle == 7)
              {
                message = String.Format(Properties.Resources.QueryViewStyle, Properties.Resources.VisualStyleConsistentColors);
                invoke = true;
              }
              else if (visualStyle == 1)
              {
                message = String.Format(Properties.Resources.QueryViewStyle, Properties.Resources.VisualStyleWireframe);
                invoke = true;
              }

              // Only the first "Visual Style" parameter is examined; a value without a prompt ends
              // the loop.
              if (!invoke)
              {
                break;
              }

              TaskDialog td = new TaskDialog(Properties.Resources.Title);
              td.TitleAutoPrefix = false;
              td.AllowCancellation = false;
              td.MainInstruction = message;
              td.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Properties.Resources.QueryViewStyleConsistentColorsLink1);
              td.DefaultButton = TaskDialogResult.CommandLink1;
              td.Show();

              return true;
            }
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Enables or disables both analysis and display controls. Disabling also hides the progress
    /// display and clears both result blocks, including the study settings.
    /// </summary>
    public void EnableInsolationDialog(bool enable)
    {
      EnableExport(enable);

      //enables both analysis and display controls

      if (!enable)
      {
        this.label_CalculationTimeEstimate.Visible = false;
        this.progressBar_Analysis.Visible = false;

        ClearResults(true);
      }

      this.comboBox_AnalysisType.Enabled = enable;
      this.button_SpecifySunPosition.Enabled = enable;
      this.button_SurfaceSelection.Enabled = enable;
      this.button_AnalysisGrid.Enabled = enable;
      this.resultsMetrics_pictureBox.Enabled = enable;
      this.comboBox_Data.Enabled = enable;
      this.comboBox_Units.Enabled = enable;
      this.comboBox_Style.Enabled = enable;
    }

    /// <summary>
    /// Hides the results. With clearStudySettings the second block is hidden too; otherwise the
    /// study settings are shown again in its place.
    /// </summary>
    public void ClearResults(bool clearStudySettings)
    {
      SetLabelVisibilityForResults1(false);

      if (clearStudySettings)
      {
        SetLabelVisibilityForResults2(false);
      }
      else
      {
        SetCustomStudySettings();
      }
    }

    /// <summary>
    /// The export picture is enabled only when enabling is requested and the active view has
    /// results; otherwise the disabled image is shown.
    /// </summary>
    private void EnableExport(bool enable)
    {
      if (enable && ResultsUtil.AreResultsAvailable(this.m_ActiveView))
      {
        pictureBox_Export.Enabled = enable;
        pictureBox_Export.Image = Properties.Resources.Export;
      }
      else
      {
        pictureBox_Export.Enabled = false;
        pictureBox_Export.Image = Properties.Resources.ExportDisabled;
      }
    }

    /// <summary>
    /// Refreshes the form from the active view's memory model, and does nothing while the form is
    /// hidden or no model exists. The order matters: the analysis type is set first, then
    /// face-selection mode may disable everything and return early, then the calculating state, the
    /// combos and the surface set are applied.
    /// </summary>
    public void UpdateInsolationDialog(bool clearResults = true)
    {
      if (!this.Visible)
      {
        return;
      }
      View activeView = this.ActiveView;
      Document activeDoc = this.ActiveView.Document;

      button_Analyze.Enabled = true;

      // Get the UI Memory Model that corresponds to the current view
      UIMemoryModel uiMemoryModel = m_Model.UIMemoryModelMgr.GetMemoryModelForView(activeView);
      if (uiMemoryModel == null)
      {
        return;
      }

      // Set before the index change so that the analysis-type handler knows whether to reset the
      // view's results.
      clearViewResults = clearResults;
      this.comboBox_AnalysisType.SelectedIndex = uiMemoryModel.CalcSetting.AnalysisType;
      
      // Check whether the current UI should be in selection mode
      if (uiMemoryModel.IsInSelectFacesMode)
      {
        // While faces are being picked, the controls stay disabled and the rest of the refresh is
        // skipped.
        EnableControlsAndDependentForms(false);
        return;
      }
      else
      {
        // Running or paused counts as busy. The controls are disabled, but Analyze is re-enabled
        // so it can serve as the stop request handled in CheckAndInvokeAnalysis.
        if ((uiMemoryModel.CalculationStatus == EnumAnalysisStatus.Calculating) ||
            (uiMemoryModel.CalculationStatus == EnumAnalysisStatus.Paused))
        {
          this.button_Analyze.Text = Properties.Resources.AnalyzeButtonText1;

          this.label_CalculationTimeEstimate.Visible = true;
          this.progressBar_Analysis.Visible = true;
          EnableControlsAndDependentForms(false);
          button_Analyze.Enabled = true;
        }
        else
        {
          this.button_Analyze.Text = Properties.Resources.AnalyzeButtonText2;

          //clear results or update
          this.label_CalculationTimeEstimate.Visible = false;
          this.progressBar_Analysis.Visible = false;
          EnableControlsAndDependentForms(true);
        }
      }

      UpdateExportButtonStatus();

      // Update the UI from the ResultsMemoryModel
      UpdateResultsSettingsData(m_Model);
      // Runs after the combos are refreshed, so the fields take the restored data and unit text.
      UpdateResultsMetricsSummary();


      // Restores the surface set for the view and reselects faces when the stored set is empty.
      // Without detailed surfaces, a stored roof choice is shown as Mass and the roof selection
      // task is queued.
      switch (uiMemoryModel.CalcSetting.SurfaceSelection)
      {
        case ESurfaceSelection.User:
          {
            SetSelectionSet(ESurfaceSelection.User);
            break;
          }
        case ESurfaceSelection.Mass:
          {
            SetSelectionSet(ESurfaceSelection.Mass);

            // Need to reselect the mass surfaces if none are selected
            if (uiMemoryModel.GetValidSelectedFaces().Count == 0)
            {
              m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SelectAllMassFaces, this.ActiveView);
            }
            break;
          }
        case ESurfaceSelection.RoofExterior:
          {
            // Check if detailed roofs possible
            if (Properties.User.Default.IncludeDetailSurfaces)
            {
              SetSelectionSet(ESurfaceSelection.RoofExterior);
              // Need to reselect the roof surfaces if none are selected
              if (uiMemoryModel.GetValidSelectedFaces().Count == 0)
              {
                SelectRoofSurfaces();
              }
            }
            else
            {
              SetSelectionSet(ESurfaceSelection.Mass);
              if (uiMemoryModel.GetValidSelectedFaces().Count == 0)
              {
                m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SelectRoofSurfaces);
              }
            }
            break;
          }
      }

      // The progress value must lie within the bar's range (0 to 100 by default), or ProgressBar
      // throws.
      SetCalculationProgress(uiMemoryModel.CalculationProgress);


      SunAndShadowSettings curSaSS = uiMemoryModel.View.SunAndShadowSettings;
      {
        // Sun settings are checked and adjusted through a task, because changing them needs a
        // transaction.
        this.m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.CheckAndChangeSunSettings, this.ActiveView);
      }
    }

    /// <summary>
    /// Sets the surface-set combo without firing its handler. The enum value is used directly as
    /// the index, which matches the item order set in the constructor.
    /// </summary>
    public void SetSelectionSet(ESurfaceSelection selection)
    {
      this.selectionSet_comboBox.SelectedIndexChanged -= new EventHandler(this.selectionSet_comboBox_SelectedIndexChanged);
      this.selectionSet_comboBox.SelectedIndex = (int)selection;
      this.selectionSet_comboBox.SelectedIndexChanged += new EventHandler(this.selectionSet_comboBox_SelectedIndexChanged);
    }

    /// <summary>
    /// Same as SetSelectionSet with ESurfaceSelection.User.
    /// </summary>
    public void SetSelectionUserDefined()
    {
      this.selectionSet_comboBox.SelectedIndexChanged -= new EventHandler(this.selectionSet_comboBox_SelectedIndexChanged);
      this.selectionSet_comboBox.SelectedIndex = (int)(ESurfaceSelection.User);
      this.selectionSet_comboBox.SelectedIndexChanged += new EventHandler(this.selectionSet_comboBox_SelectedIndexChanged);
    }

    /// <summary>
    /// Leaves selection mode, hides the form and resets the progress bar, then calls
    /// UpdateInsolationDialog.
    /// </summary>
    public void HideDialog()
    {
      CancelMassFaceSelection();
      this.Hide();

      // Reset the progress bar
      SetCalculationProgress(0);

      // Update the UI to display the appropriate tabs
      UpdateInsolationDialog();
    }

    public void SetCalculationProgress(Int32 nPercentage)
    {
      this.progressBar_Analysis.Value = nPercentage;
    }

    /// <summary>
    /// Writes the form's current state into the active view's memory model. It does nothing while
    /// the form is hidden or when the view has no model.
    /// </summary>
    public void UpdateUIMemoryModel()
    {
      if (!this.Visible)
      {
        return;
      }

      View activeView = this.ActiveView;

      // Get the UI Memory Model that corresponds to the current view
      UIMemoryModel uiMemoryModel = m_Model.UIMemoryModelMgr.GetMemoryModelForView(activeView);
      if (uiMemoryModel == null)
      {
        return;
      }

      //store ui state in memory.
      uiMemoryModel.CalcSetting = GetCalculationSetting(activeView);
      uiMemoryModel.IsInSelectFacesMode = m_bIsInSelectionMode;
    }

    private void SetSelectSurfacesState(bool enable)
    {
    }

    /// <summary>
    /// Estimates the remaining time from the average time per finished calculation point. With no
    /// finished points it shows 00:00:00. An analysis package must exist.
    /// </summary>
    public void UpdateEstimatedCalculationTime(bool bFacesUpdated)
    {
      int nTimeRemaining = 0;

      int nFinishedCPs = m_Model.AnalysisPackage.FinishCPCount;
      if(nFinishedCPs > 0)
      {
        // Elapsed milliseconds divided by finished points times 1000 give seconds per point, which
        // is multiplied by the points left. For example, 20,000 ms over 10 points gives 2 s, and
        // 30 points left give 60 s.
        nTimeRemaining = (int)((((DateTime.Now - m_Model.AnalysisMgr.StartTime).TotalMilliseconds) / (nFinishedCPs * 1000)) * (m_Model.AnalysisMgr.TotalCPs - nFinishedCPs));
      }

      // The seconds are split into hours, minutes and seconds, so 60 shows as 00:01:00 and 3725 as
      // 01:02:05.
      int nHour = nTimeRemaining / 3600;
      int nMinute = (nTimeRemaining % 3600) / 60;
      int nSec = nTimeRemaining % 60;

      label_CalculationTimeEstimate.Text = Properties.Resources.TimeEstimate + " " +
        string.Format("{0:00}", nHour) + ":" + string.Format("{0:00}", nMinute) + ":" + string.Format("{0:00}", nSec);
    }

    /// <summary>
    /// Asks whether to stop a paused analysis. The user cannot dismiss it; the second link is the
    /// default, and StopIfAnalyzing treats only the first link as stop.
    /// </summary>
    public TaskDialogResult ShowAnalysisStoppingTaskDialog()
    {
      TaskDialog taskDialog = new TaskDialog(Properties.Resources.AbortCalc);
      taskDialog.TitleAutoPrefix = false;
      taskDialog.AllowCancellation = false;

      taskDialog.MainInstruction = Properties.Resources.QueryAnalysisStopping;
      taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Properties.Resources.QueryAnalysisStoppingLink1);
      taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Properties.Resources.QueryAnalysisStoppingLink2);
      taskDialog.DefaultButton = TaskDialogResult.CommandLink2;

      return taskDialog.Show();
    }

    public void OpenInsolationHelpTopic()
    {
      // Starts the help link resource through the shell.
      Process.Start(Properties.Resources.HelpLink);
    }

    /// <summary>
    /// Returns whether masses show in the active view. If they do not, it offers to turn them on;
    /// accepting sets the mass category visible in a transaction and returns true, and declining
    /// returns false.
    /// </summary>
    public bool CheckMassSurfacesVisible()
    {
      bool visible = false;
      Category massCategory = ActiveView.Document.Settings.Categories.get_Item(BuiltInCategory.OST_Mass);

      if (massCategory != null)
      {
        visible = this.ActiveView.GetVisibility(massCategory);
      }

      if (!visible)
      {
        TaskDialog taskDialog = new TaskDialog(Properties.Resources.Title);
        taskDialog.TitleAutoPrefix = false;
        taskDialog.MainIcon = TaskDialogIcon.TaskDialogIconWarning;

        taskDialog.MainInstruction = Properties.Resources.MassSurfacesNotVisible;
        taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Properties.Resources.TurnOnMasses);
        taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2,Properties.Resources.Cancel,
          Properties.Resources.SwitchViewsForAnalysis);

        if (taskDialog.Show() == TaskDialogResult.CommandLink1)
        {
          using (Transaction t = new Transaction(this.ActiveView.Document))
          {
            t.Start(Properties.Resources.TurnOnMasses);
            ActiveView.SetVisibility(massCategory, true);
            t.Commit();
            visible = true;
          }
        }
      }

      return visible;
    }

    /// <summary>
    /// Selects the elements that own the given face references, but only when no analysis results
    /// are visible in the view. When results are registered and shown, the selection is left
    /// unchanged.
    /// </summary>
    public void AddReferencesToSelection(IList<Reference> selectedRefs)
    {
      bool AVFVisible = false;      
      SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(ActiveView);
      if (sfm != null)
      {
        IList<int> results = sfm.GetRegisteredResults();
        if (sfm.ResultsVisibleInView && (results.Count > 0))
        {
          AVFVisible = true;
        }
      }

      if (!AVFVisible)
      {
        IList<ElementId> validSel = new List<ElementId>();
        foreach (Reference faceRef in selectedRefs)
        {
          validSel.Add(faceRef.ElementId);
        }

        if (validSel.Count > 0)
        {
          using (Transaction t = new Transaction(ActiveView.Document))
          {
            t.Start(Properties.Resources.TransactionGeneric);
            m_UIApp.ActiveUIDocument.Selection.SetElementIds(validSel);
            t.Commit();
          }
        }
      }
    }
    
  
    /// <summary>
    /// After the detailed-surfaces option is turned off, any surface set other than Mass is shown
    /// as User. The handler is detached, so no selection task is queued.
    /// </summary>
    public void UserSettingChanged()
    {
      if (!Properties.User.Default.IncludeDetailSurfaces)
      {
        if (this.selectionSet_comboBox.SelectedIndex != (int)ESurfaceSelection.Mass)
        {
          SetSelectionSet(ESurfaceSelection.User);
        }
      }
    }

    public void UpdateAnalysisResults()
    {
    }


    /// <summary>
    /// Opens the modal study settings dialog filled from the form's fields. For the PV type it
    /// first ensures a full-year sun study. On OK, each changed group is copied back into the
    /// fields or queued as tasks.
    /// </summary>
    public void InvokeStudySettings()
    {
      if (comboBox_AnalysisType.SelectedIndex == 1)
      {
        this.CheckAndChangeSunSettings(m_ActiveView);
      }
      FormStudySettings fss = new FormStudySettings(comboBox_AnalysisType.SelectedIndex == (int) EAnalysisType.InsolationAnalysis);

      Document doc = this.m_UIApp.ActiveUIDocument.Document;

      // Only the part of the weather station name before the first underscore is shown, followed
      // by the site's place name.
      string[] weatherStationSplit = doc.SiteLocation.WeatherStationName.Split(new char[] {'_'});
      fss.SetLocation(String.Format(Properties.Resources.WeatherDataString, weatherStationSplit[0],
                                    doc.SiteLocation.PlaceName));

      IList<Reference> potentialFaces = null;
      UIMemoryModel uiMemoryModel = m_Model.UIMemoryModelMgr.GetMemoryModelForView(this.m_ActiveView);
      if (uiMemoryModel != null)
      {
        potentialFaces = uiMemoryModel.GetValidSelectedFaces();
      }

      fss.InitPanelTypes();
      fss.SetInfoForAnalysisGridSelection(this.m_calculationPtDistTable, potentialFaces, m_Model, complexityValue,
                                          this.m_ActiveView.Document.DisplayUnitSystem);
      fss.SetAnalysisPeriod(analysisPeriod);
      fss.SetBuildingArea(buildingArea);
      fss.SetBuildingEnergy(buildingEnergySelection, buildingEnergy);
      fss.SetEnergyCost(energyCost, escalation);
      fss.SetPanelType(panelType);
      fss.SetCoverage(coverage);
      fss.SetPaybackLimit(paybackLimit);

      if (fss.ShowDialog() == DialogResult.OK)
      {
        // A change of solar calculation settings queues a method change and a user-setting
        // refresh, in that order.
        if (fss.SolarSettingsChanged)
        {
          m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.ChangeSolarCalculationMethod);
          m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.UserSettingChanged);
        }
        // A study change resets the view's results, so the next analysis runs again with the new
        // complexity, cost, escalation, panel and period.
        if (fss.StudySettingsChanged)
        {
          //reset results to force re-analysis
          m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.UpdateAnalysisResultsIfRequired, m_ActiveView,
                                         false);
          //update model data
          complexityValue = fss.GetComplexity();
          energyCost = fss.GetEnergyCost();
          escalation = fss.GetEscalationPercent();
          panelType = fss.GetPanelType();
          analysisPeriod = fss.GetAnalysisPeriod();
        }

        // A change of results settings updates the building and PV values, saves the setting to
        // the last supported view and, in PV mode, redraws the summary, since the offset and
        // payback text depend on these values.
        if (fss.ResultsSettingsChanged)
        {
          //get last changes
          buildingArea = fss.GetBuildingArea();
          buildingEnergy = fss.GetBuildingEnergy();
          buildingEnergySelection = (EBuildingEnergy) fss.GetBuildingEnergySelection();
          coverage = fss.GetCoverage();
          paybackLimit = fss.GetPaybackLimit();
          this.m_Model.SaveCalculationSettingToLastInsolationSupportedView(true);
          if (comboBox_AnalysisType.SelectedIndex == 1)
          {
            //user may have changed PV payback results, update form
            SetResultsSummaryText();
          }
        }
      }
    }

    #endregion
  }
}
