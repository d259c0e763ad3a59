/*
 * Owns one Revit ExternalEvent per task type and a parameter slot for each type. Callers use Raise
 * with a task type and any arguments: the arguments are parked in that type's slot and the event
 * is queued. When Revit later calls the matching handler's Execute, the handler reads them back
 * with GetParameters. All three dictionaries are keyed by ExternalEventTaskType, so a type must be
 * registered through CreateEventHandler before Raise is called for it.
 */
using System.Collections.Generic;
using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    public class ExternalEventMgr
    {
        /// <summary>
        /// Events created from the handlers; Raise looks up the event to queue here.
        /// </summary>
        private Dictionary<ExternalEventTaskType, ExternalEvent> m_events;

        /// <summary>
        /// Handler instances kept alongside their events, keyed the same way.
        /// </summary>
        private Dictionary<ExternalEventTaskType, IExternalEventHandler> m_eventHandlers;

        /// <summary>
        /// Per-type parameter slots, created lazily on the first Raise for a type.
        /// </summary>
        private Dictionary<ExternalEventTaskType, ExternalEventParameters> m_params;

        public ExternalEventMgr()
        {
            m_events = new Dictionary<ExternalEventTaskType, ExternalEvent>();
            m_eventHandlers = new Dictionary<ExternalEventTaskType, IExternalEventHandler>();
            m_params = new Dictionary<ExternalEventTaskType, ExternalEventParameters>();

            // Every task type raised elsewhere needs an entry here, because Raise indexes m_events
            // directly, and the dictionary indexer throws for a missing key.
            CreateEventHandler(ExternalEventTaskType.Analyze, new ExternalEventAnalyze());
            CreateEventHandler(ExternalEventTaskType.ChangeData, new ExternalEventChangeData());
            CreateEventHandler(ExternalEventTaskType.ChangeUnit, new ExternalEventChangeUnit());
            CreateEventHandler(ExternalEventTaskType.InitializeDisplay, new ExternalEventInitializeDisplay());
            CreateEventHandler(ExternalEventTaskType.MassDynamicUpdate, new ExternalEventMassDynamicUpdate());
            CreateEventHandler(ExternalEventTaskType.PersistCalculationSettingToView, new ExternalEventPersistCalculationSettingToView());
            CreateEventHandler(ExternalEventTaskType.SaveCalculationSettingToLastSupportedView, new ExternalEventSaveCalculationSettingToLastSupportedView());
            CreateEventHandler(ExternalEventTaskType.ResetSpatialFieldManager, new ExternalEventResetSpatialFieldManager());
            CreateEventHandler(ExternalEventTaskType.CheckToSaveImageToProject, new ExternalEventCheckToSaveImageToProject());
            CreateEventHandler(ExternalEventTaskType.SaveImageToProject, new ExternalEventSaveImageToProject());
            CreateEventHandler(ExternalEventTaskType.SelectAllMassFaces, new ExternalEventSelectAllMassFaces());
            CreateEventHandler(ExternalEventTaskType.SelectSurfacesToAnalyze, new ExternalEventSelectSurfacesToAnalyze());
            CreateEventHandler(ExternalEventTaskType.SetDefaultDisplayStyle, new ExternalEventSetDefaultDisplayStyle());
            CreateEventHandler(ExternalEventTaskType.SelectDisplayStyle, new ExternalEventSelectDisplayStyle());
            CreateEventHandler(ExternalEventTaskType.CheckAndInvokeAnalysis, new ExternalEventCheckAndInvokeAnalysis());
            CreateEventHandler(ExternalEventTaskType.CheckBoxValueChanged, new ExternalEventCheckBoxValueChanged());
            CreateEventHandler(ExternalEventTaskType.SetElementAsParam, new ExternalEventSetElementAsParam());
            CreateEventHandler(ExternalEventTaskType.SetFaceMap, new ExternalEventSetFaceMap());
            CreateEventHandler(ExternalEventTaskType.ShowSunSettingDialog, new ExternalEventShowSunSettingDialog());
            CreateEventHandler(ExternalEventTaskType.ChangeSolarCalculationMethod, new ExternalEventChangeSolarCalculationMethod());
            CreateEventHandler(ExternalEventTaskType.ExportResultsToCSV, new ExternalEventExportResultsToCSV());
            CreateEventHandler(ExternalEventTaskType.UpdateDisplay, new ExternalEventUpdateDisplay());
            CreateEventHandler(ExternalEventTaskType.UpdateInsolationDialog, new ExternalEventUpdateInsolationDialog());
            CreateEventHandler(ExternalEventTaskType.UpdateAnalysisResultsIfRequired, new ExternalEventUpdateAnalysisResultsIfRequired());
            CreateEventHandler(ExternalEventTaskType.LegendShowHide, new ExternalEventLegendShowHide());
            CreateEventHandler(ExternalEventTaskType.LegendRemove, new ExternalEventLegendRemove());
            CreateEventHandler(ExternalEventTaskType.HideDialog, new ExternalEventHideDialog());
            CreateEventHandler(ExternalEventTaskType.SelectSurfaces, new ExternalEventSelectSurfaces());
            CreateEventHandler(ExternalEventTaskType.SelectRoofSurfaces, new ExternalEventSelectRoofSurfaces());
            CreateEventHandler(ExternalEventTaskType.CheckAndChangeSunSettings, new ExternalEventCheckAndChangeSunSettings());
            CreateEventHandler(ExternalEventTaskType.UserSettingChanged, new ExternalEventUserSettingChanged());
            CreateEventHandler(ExternalEventTaskType.UpdateAnalysisResults, new ExternalEventUpdateAnalysisResults());
            CreateEventHandler(ExternalEventTaskType.InvokeStudySettings, new ExternalEventInvokeStudySettings());
        }

        /// <summary>
        /// Registering a type again replaces both its handler and its event, so this manager no
        /// longer holds the earlier ExternalEvent.
        /// </summary>
        public void CreateEventHandler(ExternalEventTaskType evtType, IExternalEventHandler evtHandler)
        {
            m_eventHandlers[evtType] = evtHandler;
            m_events[evtType] = ExternalEvent.Create(evtHandler);
        }

        /// <summary>
        /// Returns null when the type has never been raised. Otherwise it returns the array from
        /// the latest Raise, which stays in the slot after the handler runs, so a later execution
        /// sees the same arguments until the next Raise.
        /// </summary>
        public object[] GetParameters(ExternalEventTaskType type)
        {
            if (!m_params.ContainsKey(type) || (null == m_params[type]))
            {
                return null;
            }

            return m_params[type].GetParameters();
        }

        /// <summary>
        /// The arguments are stored first and the event is queued second, so they are in place when
        /// Revit calls the handler. If the same type is raised twice before its handler runs,
        /// Execute reads only the second set. The returned ExternalEventRequest reports whether
        /// Revit accepted the request.
        /// </summary>
        public ExternalEventRequest Raise(ExternalEventTaskType type, params object[] parameters)
        {
            if (!m_params.ContainsKey(type) || (null == m_params[type]))
            {
                m_params[type] = new ExternalEventParameters();
            }

            m_params[type].SetParameters(parameters);

            return m_events[type].Raise();
        }
        
        public void RemoveAllEvents()
        {
        }
    }
}
