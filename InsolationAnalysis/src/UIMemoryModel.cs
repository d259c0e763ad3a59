/*
 * Holds the UI state of one view for insolation analysis: its calculation setting, its status and
 * progress, the last face selection, and the last display style and sun settings ids it saw. The
 * constructor subscribes to the model's sun settings, display style and active view events. Each
 * handler ignores events for other views and pushes updates into the singleton Form_Insolation.
 * The selection is kept as two parallel lists, references and their element ids;
 * SetSelectedFacesMap writes them and GetValidSelectedFaces prunes them. Dispose removes the
 * subscriptions; ClearViewRelatedCache calls it before dropping the entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace InsolationAnalysis
{
    /// <summary>
    /// Each insolation analysable view will have its own UIMemoryModel.
    /// </summary>
    public class UIMemoryModel : IDisposable
    {
        private View m_View;
        private ElementId m_ViewId;
        private InsolationAnalysisModel m_Model;
        private int m_CalculationProgress;
        private bool m_IsInSelectFacesMode;
        private bool m_IsSavingSettingsToView;
        /// <summary>
        /// Both ids start invalid, so the first ActiveViewChanged for this view finds a mismatch
        /// and records the view's real ids; for sun settings, that mismatch also updates the form.
        /// </summary>
        private ElementId m_LastDisplayStyleId = ElementId.InvalidElementId;
        private ElementId m_LastSunSettingsId = ElementId.InvalidElementId;
        private CalculationSetting m_CalcSetting = new CalculationSetting();
        private EnumAnalysisStatus m_CalculationStatus = EnumAnalysisStatus.Stopped;
        /// <summary>
        /// Kept index-aligned with m_LastSelectedFacesRelatedElementIds: entry i of each list
        /// describes the same face.
        /// </summary>
        private IList<Reference> m_LastSelectedFaces = new List<Reference>();
        private IList<ElementId> m_LastSelectedFacesRelatedElementIds = new List<ElementId>();
        /// <summary>
        /// Set by SetSelectedFacesMap; AnalyzeView reads it to decide whether to ask before
        /// analyzing more than 1000 faces.
        /// </summary>
        private bool m_SelectionChanged;

        /// <summary>
        /// Initializes a new instance of a UIMemoryModel object.
        /// </summary>
        /// <param name="calcSetting"></param>
        public UIMemoryModel(InsolationAnalysisModel model, View view, CalculationSetting calcSetting)
        {
            m_Model = model;
            m_View = view;
            m_ViewId = view.Id;
            // A null setting keeps the default CalculationSetting made by the field initializer.
            if (null != calcSetting)
                m_CalcSetting = calcSetting;
            // Every UIMemoryModel subscribes to the same model events, so each handler below
            // filters by view id.
            m_Model.SunSettingsChanged += SunSettingsChanged;
            m_Model.DisplayStyleChanged += DisplayStyleChanged;
            m_Model.ActiveViewChanged += ActiveViewChanged;
        }

        /// <summary>
        /// Unsubscribes from the model events.
        /// </summary>
        public void Dispose()
        {
            // Without these removals, the model's events would keep this object reachable and its
            // handlers would keep running after the view's cache is cleared.
            m_Model.SunSettingsChanged -= SunSettingsChanged;
            m_Model.DisplayStyleChanged -= DisplayStyleChanged;
            m_Model.ActiveViewChanged -= ActiveViewChanged;
        }

        public void SetSelectedFacesMap(IList<Reference> selectedFaces)
        {
            IList<Reference> validReferences = new List<Reference>();
            m_LastSelectedFacesRelatedElementIds.Clear();
            // Reading ElementId may throw for a reference that can no longer be resolved, and such
            // faces are skipped; when it throws, nothing has been added yet, so both lists stay
            // aligned.
            foreach (Reference faceRef in selectedFaces)
            {
                try
                {
                    m_LastSelectedFacesRelatedElementIds.Add(faceRef.ElementId);
                    validReferences.Add(faceRef);
                }
                catch
                {
                }
            }

            m_LastSelectedFaces = validReferences;
            // Any call counts as a change, even if the same faces are passed again.
            m_SelectionChanged = true;
        }

        /// <summary>
        /// Drops each entry whose element is gone from the document or whose face is not visible in
        /// the view, and rebuilds both lists together. For example, with three faces where the
        /// second element was deleted, both lists shrink to entries 0 and 2, and two references are
        /// returned.
        /// </summary>
        public IList<Reference> GetValidSelectedFaces()
        {
            IList<ElementId> tmpLastSelectedFacesRelatedElementIds = new List<ElementId>();
            // List of valid references (references that can found in the document.)
            IList<Reference> validFaces = new List<Reference>();
            for (int index = 0; index < m_LastSelectedFacesRelatedElementIds.Count; index++)
            {
                if (m_View.Document.GetElement(m_LastSelectedFacesRelatedElementIds[index]) != null &&
                    FaceUtility.IsReferenceVisibleInView(m_View, m_LastSelectedFaces[index]))
                {
                    tmpLastSelectedFacesRelatedElementIds.Add(m_LastSelectedFacesRelatedElementIds[index]);
                    validFaces.Add(m_LastSelectedFaces[index]);
                }
            }
            m_LastSelectedFacesRelatedElementIds = tmpLastSelectedFacesRelatedElementIds;

            m_LastSelectedFaces = validFaces;
            return m_LastSelectedFaces;
        }

        public bool HasValidFaces()
        {
            // This also prunes the stored selection.
            return GetValidSelectedFaces().Count > 0;
        }

        public void AnalysisPackage_StateChanged(Object sender, AnalysisStateChangedEventArgs args)
        {
            // Repeated notifications with the same status do nothing, so the form refreshes only
            // on real transitions; entering Stopped also resets progress to 0.
            if (args.status != m_CalculationStatus)
            {
                m_CalculationStatus = args.status;

                if (EnumAnalysisStatus.Stopped == m_CalculationStatus)
                {
                    m_CalculationProgress = 0;
                }

                Form_Insolation form = Singleton<Form_Insolation>.GetInstance();

                form.UpdateInsolationDialog(true);
                form.Refresh();
            }
        }

        private void SunSettingsChanged(Object sender, SunSettingsChangedEventArgs args)
        {
            // Compares ElementIds, not the UniqueIds that UIMemoryModelMgr uses as keys.
            if (args.view.Id == m_ViewId)
            {
                Form_Insolation form = Singleton<Form_Insolation>.GetInstance();
            
                form.UpdateSunSettings();
                // With AutoUpdateResults off in this view's setting, this resets the view's
                // spatial field manager.
                m_Model.UpdateAnalysisResultsIfRequired(m_View, false);
            }
        }

        private void DisplayStyleChanged(Object sender, DisplayStyleChangedEventArgs args)
        {
            if (args.view.Id == m_ViewId)
            {
                Form_Insolation form = Singleton<Form_Insolation>.GetInstance();

                form.UpdateAnalysisDisplayStyles();
            }
        }

        /// <summary>
        /// Respond to the event raised when the active view changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void ActiveViewChanged(Object sender, ActiveViewChangedEventArgs args)
        {
            if (args.view.Id == m_ViewId)
            {
                Form_Insolation form = Singleton<Form_Insolation>.GetInstance();

                // The display style id is only recorded here; unlike sun settings, it does not
                // update the form.
                if (m_LastDisplayStyleId != m_View.AnalysisDisplayStyleId)
                {
                    m_LastDisplayStyleId = m_View.AnalysisDisplayStyleId;
                }

                if (m_LastSunSettingsId != m_View.SunAndShadowSettings.Id)
                {
                    form.UpdateSunSettings();
                    m_LastSunSettingsId = m_View.SunAndShadowSettings.Id;
                }

                // Runs on every activation of this view, whether or not either id changed.
                form.CheckViewStyle();
            }
        }

        public ElementId LastDisplayStyleId
        {
            get
            {
                return m_LastDisplayStyleId;
            }
            set
            {
                m_LastDisplayStyleId = value;
            }
        }

        public ElementId LastSunSettingsId
        {
            get
            {
                return m_LastSunSettingsId;
            }
            set
            {
                m_LastSunSettingsId = value;
            }
        }

        public View View
        {
            get
            {
                return m_View;
            }
        }

        public EnumAnalysisStatus CalculationStatus
        {
            get
            {
                return m_CalculationStatus;
            }
        }

        public CalculationSetting CalcSetting
        {
            get
            {
                return m_CalcSetting;
            }
            set
            {
                m_CalcSetting = value;
            }
        }

        public int CalculationProgress
        {
            get
            {
                return m_CalculationProgress;
            }
            set
            {
                m_CalculationProgress = value;
            }
        }

        public bool IsInSelectFacesMode
        {
            get
            {
                return m_IsInSelectFacesMode;
            }
            set
            {
                m_IsInSelectFacesMode = value;
            }
        }

        public bool IsSavingSettingsToView
        {
            get
            {
                return m_IsSavingSettingsToView;
            }
            set
            {
                m_IsSavingSettingsToView = value;
            }
        }

        /// <summary>
        /// Returns the stored list itself; GetValidSelectedFaces and SetSelectedFacesMap replace it
        /// rather than modify it.
        /// </summary>
        public IList<Reference> LastSelectedFaces
        {
            get
            {
                return m_LastSelectedFaces;
            }
        }

        /// <summary>
        /// Gets a boolean flag representing if the selection has changed from last selection.
        /// </summary>
        public bool SelectionChanged
        {
            get { return m_SelectionChanged; }
            set { m_SelectionChanged = value; }
        }
    }
}
