using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Globalization;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;

using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.ApplicationServices;

using IaUi = InsolationAnalysis.UI;
using IaUs = InsolationAnalysis.Properties;
using Ecotect.Services.API;
using InsolationAnalysis;

namespace InsolationAnalysis
{
    // Declare the support for the automatic mode of the external command.
    [Transaction(TransactionMode.Automatic)]
    [Regeneration(RegenerationOption.Automatic)]
	public class ExtComCall: IExternalCommand, IExternalApplication
	{
        
        private static string m_AssemblyName = System.Reflection.Assembly.GetExecutingAssembly().Location;
        private static string m_AssemblyDirectory = Path.GetDirectoryName(m_AssemblyName);
        
        private static Autodesk.Revit.ApplicationServices.Application m_RevitApp = null;
        private static Autodesk.Revit.UI.UIApplication m_UIApp = null;

        // Saved parameters for revit's analysis mode mass doc
        private UpdaterId m_massUpdaterId;
        private MassDisplayTemporaryOverrideType m_lastKnownMode;

        public static Autodesk.Revit.DB.Document ActiveDocument
        {
            get
            {
                if (m_UIApp == null)
                {
                    return null;
                }
                
                if (m_UIApp.ActiveUIDocument == null)
                {
                    return null;
                }
                
                return m_UIApp.ActiveUIDocument.Document;
            }
        }

        public static Autodesk.Revit.ApplicationServices.Application Application
        {
            get
            {
                return m_RevitApp;
            }
        }

        /// <summary>
        /// The culture is set once per AppDomain, before the first use of the type; a missing
        /// setting or an unknown language name leaves Culture null, which makes resource lookups
        /// use the thread's UI culture.
        /// </summary>
        static ExtComCall()
        {
            /* Load the language specific setting from application settings */
            AppSettings settings = AppSettings.DeSerialize();
            CultureInfo localizedCulture = null;
            if (settings != null)
            {
                try
                {
                    localizedCulture = new CultureInfo(settings.m_language);
                }
                catch (System.ArgumentException exception)
                {
                    System.Diagnostics.Debug.WriteLine(exception.Message);
                    localizedCulture = null;
                }
                catch (System.Exception exception)
                {
                    System.Diagnostics.Debug.WriteLine(exception.Message);
                    localizedCulture = null;
                }
            }

            /* Load the language specific resources */
            IaUs.Resources.Culture = localizedCulture;
        }

        /// <summary>
        /// Main function to show insolation tool
        /// </summary>
        /// <param name="app"></param>
        /// <param name="doc"></param>
        /// <param name="view"></param>
        /// <returns></returns>
        public Autodesk.Revit.UI.Result DoExecute(Autodesk.Revit.UI.UIApplication app, Document doc, Autodesk.Revit.DB.View view)
        {
            Form_Insolation form = Singleton<Form_Insolation>.GetInstance();

            InsolationAnalysisModel analysisModel = Singleton<InsolationAnalysisModel>.GetInstance();

            // Once the panel is visible, running the command again only brings it to the front; a
            // new view or application is never attached to an open panel.
            if (false == form.Visible)
            {
                form.UIApplication = app;
                m_RevitApp = form.UIApplication.Application;
                m_UIApp = app;
                // Check Valid State for analysis
                if (false == CheckValidStateForAnalysis(view))
                {
                    return Autodesk.Revit.UI.Result.Cancelled;
                }

                // The panel is only shown when CheckViewStyle fails; a view that already passes it
                // falls through to Cancelled without opening the panel.
                if (false == form.CheckViewStyle(view))
                {
                    try
                    {
                        // A failed switch is reported, but the panel still opens, so the user can
                        // pick another view from it.
                        form.SwitchToView(view);
                    }
                    catch (System.Exception exception)
                    {
                        TaskDialog.Show(IaUs.Resources.Title, exception.Message);
                    }

                    IntPtr mainWindowHwnd = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
                    // The panel is given Revit's main window as owner, so it stays on top of Revit
                    // and is minimised with it.
                    // Where the process has no main window handle (Mono), the panel is shown without an owner.
                    form.Show(mainWindowHwnd != IntPtr.Zero ? new JtWindowHandle(mainWindowHwnd) : null);

                    form.UpdateInsolationDialog(true);

                    IaUi.LegendWindow window = Singleton<IaUi.LegendWindow>.GetInstance();
                    if (null != window)
                    {
                        window.UIApplication = app;
                        window.AnalysisModel = analysisModel;
                    }

                    form.Focus();

                    return Autodesk.Revit.UI.Result.Succeeded;
                }
            }
            else
            {
                form.Focus();
            }
            return Autodesk.Revit.UI.Result.Cancelled;
        }

        /// <summary>
        /// Entry function
        /// </summary>
        /// <param name="commandData"></param>
        /// <param name="message"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public Autodesk.Revit.UI.Result Execute(
                ExternalCommandData commandData,
                ref string message,
                ElementSet elements)
        {
            Autodesk.Revit.UI.Result ret = Autodesk.Revit.UI.Result.Succeeded;
            try
            {
                UIApplication app = null;
                Document doc = null;
                Autodesk.Revit.DB.View view = null;

                if (null != commandData)
                {
                    app = commandData.Application;
                    view = commandData.View;
                    if (null != view)
                    {
                        doc = view.Document;
                    }
                }

                // DoExecute accepts a null application or view only up to
                // CheckValidStateForAnalysis; any exception in it becomes Failed in the catch
                // below, with no message passed back to Revit.
                ret = DoExecute(app, doc, view);
            }
            catch
            {
                ret = Autodesk.Revit.UI.Result.Failed;
            }
            return ret;
        }

        /// <summary>
        /// IApplication OnShutdown
        /// </summary>
        /// <param name="application"></param>
        /// <returns></returns>
        public Autodesk.Revit.UI.Result OnShutdown(UIControlledApplication application)
        {
            // The triggers and updater are removed using the id saved at startup, so OnShutdown
            // must run on the same instance on which OnStartup ran.
            UpdaterRegistry.RemoveAllTriggers(m_massUpdaterId);
            UpdaterRegistry.UnregisterUpdater(m_massUpdaterId);
            application.ControlledApplication.DocumentCreated -= new EventHandler<Autodesk.Revit.DB.Events.DocumentCreatedEventArgs>(ControlledApplication_DocumentCreated);
            application.ControlledApplication.DocumentOpened -= new EventHandler<Autodesk.Revit.DB.Events.DocumentOpenedEventArgs>(ControlledApplication_DocumentOpened);
            application.ControlledApplication.DocumentClosed -= new EventHandler<Autodesk.Revit.DB.Events.DocumentClosedEventArgs>(ControlledApplication_DocumentClosed);
            application.ControlledApplication.DocumentClosing -= new EventHandler<Autodesk.Revit.DB.Events.DocumentClosingEventArgs>(ControlledApplication_Documentclosing);
            application.ViewActivated -= new EventHandler<Autodesk.Revit.UI.Events.ViewActivatedEventArgs>(Application_ViewActivated);
            application.ControlledApplication.DocumentChanged -= new EventHandler<Autodesk.Revit.DB.Events.DocumentChangedEventArgs>(ControlledApplication_DocumentChanged);
            

            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// IApplication OnStartup
        /// </summary>
        /// <param name="application"></param>
        /// <returns></returns>
        public Autodesk.Revit.UI.Result OnStartup(UIControlledApplication application)
        {
            //Set up mass update
            MassUpdater updater = new MassUpdater(application.ActiveAddInId);
            // Geometry changes, additions and deletions are combined, so the mass updater fires
            // for any mass edit that changes the surfaces being analysed.
            ChangeType type = ChangeType.ConcatenateChangeTypes(
                Element.GetChangeTypeGeometry(),
                Element.GetChangeTypeElementAddition()
            );
            type = ChangeType.ConcatenateChangeTypes(
                type, Element.GetChangeTypeElementDeletion());
            m_massUpdaterId = updater.GetUpdaterId();
            UpdaterRegistry.RegisterUpdater(updater, true);
            // The trigger is limited to the Mass category; edits to other elements reach the
            // analysis only through the DocumentChanged handler.
            UpdaterRegistry.AddTrigger(m_massUpdaterId, new ElementCategoryFilter(BuiltInCategory.OST_Mass), type);

            application.ControlledApplication.DocumentCreated += new EventHandler<Autodesk.Revit.DB.Events.DocumentCreatedEventArgs>(ControlledApplication_DocumentCreated);
            application.ControlledApplication.DocumentOpened += new EventHandler<Autodesk.Revit.DB.Events.DocumentOpenedEventArgs>(ControlledApplication_DocumentOpened);
            application.ControlledApplication.DocumentClosed += new EventHandler<Autodesk.Revit.DB.Events.DocumentClosedEventArgs>(ControlledApplication_DocumentClosed);
            application.ControlledApplication.DocumentClosing += new EventHandler<Autodesk.Revit.DB.Events.DocumentClosingEventArgs>(ControlledApplication_Documentclosing);
            application.ViewActivated += new EventHandler<Autodesk.Revit.UI.Events.ViewActivatedEventArgs>(Application_ViewActivated);
            application.ControlledApplication.DocumentChanged += new EventHandler<Autodesk.Revit.DB.Events.DocumentChangedEventArgs>(ControlledApplication_DocumentChanged);
            

            Singleton<InsolationAnalysisModel>.GetInstance().UIControlledApplication = application;
            // ActiveDocument is read through the static UI application, which is still null at
            // startup, so null is passed here.
            m_lastKnownMode = MassVisualizationModeUtility.GetCurrentMode(ActiveDocument);
            return Autodesk.Revit.UI.Result.Succeeded;

        }

        /// <summary>
        /// Replace the button "Solar Radiation" in Analysis tab with our own one
        /// </summary>
        /// <param name="application">The Revit application object.</param>
        /// <returns>True if button was created, false otherwise.</returns>
        protected bool ReplaceRibbonButton(UIControlledApplication application)
        {
            // Find RevitCommandId for the button.
            RevitCommandId solarCmd = RevitCommandId.LookupCommandId("ID_SOLAR_SOLARRADIATION");
            // The solar radiation command id is looked up by name and may not exist in a given
            // Revit build; in that case nothing is bound.
            if (null == solarCmd)
            {
                return false;
            }
            AddInCommandBinding solarCmdBinding = application.CreateAddInCommandBinding(solarCmd);
            solarCmdBinding.Executed += new EventHandler<Autodesk.Revit.UI.Events.ExecutedEventArgs>(Binding_Executed);
            solarCmdBinding.CanExecute += new EventHandler<Autodesk.Revit.UI.Events.CanExecuteEventArgs>(Binding_CanExecute);
            return true;
        }

        /// <summary>
        /// Called when the global button was clicked.
        /// </summary>
        /// <param name="sender">Sender object, not used.</param>
        /// <param name="e">Event arguments that contains the information about the button which called this method.</param>
        public void Binding_Executed(object sender, Autodesk.Revit.UI.Events.ExecutedEventArgs e)
        {
            UIApplication app = sender as UIApplication;
            // Both the sender cast and ActiveUIDocument are used without null checks, so this
            // handler relies on CanExecute having already allowed the command only with an active
            // view.
            DoExecute(app, e.ActiveDocument, app.ActiveUIDocument.ActiveView);
        }

        /// <summary>
        /// Called when the external application is idle and the button state needs to be updated.
        /// </summary>
        /// <param name="sender">Sender object, not used.</param>
        /// <param name="e">Event arguments that contains the information about the button which called this method.</param>
        public void Binding_CanExecute(object sender, Autodesk.Revit.UI.Events.CanExecuteEventArgs e)
        {
            // The command starts disabled and is only enabled for a non-family document that has
            // an active view.
            e.CanExecute = false;
            UIApplication app = sender as UIApplication;
            if (app != null && app.ActiveUIDocument != null && app.ActiveUIDocument.ActiveView != null)
            {
                Document document = app.ActiveUIDocument.Document;
                if (document != null && !document.IsFamilyDocument) // we allow insolation in family designs
                    e.CanExecute = true;
            }
        }

        private void ControlledApplication_DocumentCreated(object sender, Autodesk.Revit.DB.Events.DocumentCreatedEventArgs e)
        {
            BindSharedParametersForInsolation(e.Document);
            // A legend image saved with the document is removed on open or create, so no stale
            // legend is shown before any analysis has run.
            LegendUtility.RemoveLegend(e.Document.ActiveView);
        }

        private void ControlledApplication_DocumentOpened(object sender, Autodesk.Revit.DB.Events.DocumentOpenedEventArgs e)
        {
            BindSharedParametersForInsolation(e.Document);
            LegendUtility.RemoveLegend(e.Document.ActiveView);
        }

        private void ControlledApplication_Documentclosing(object sender, Autodesk.Revit.DB.Events.DocumentClosingEventArgs e)
        {
            // Get memory data model for selected view
            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();
            
            // Ignore Analysis model document
            Autodesk.Revit.DB.Document doc = e.Document;
            if (doc.IsFamilyDocument)
            {
                return;
            }
            // Analysis is stopped before the caches are cleared, so a running calculation cannot
            // write back into cache entries that were just removed.
            model.StopAnalysisOnDocument(DocumentUtility.GetDocumentIdentifier(doc));
            model.ClearDocumentRelatedCache(DocumentUtility.GetDocumentIdentifier(doc));
            // needs to remove every view that the document has
            foreach (Autodesk.Revit.DB.View view in new Autodesk.Revit.DB.FilteredElementCollector(doc)
                                         .WhereElementIsNotElementType()
                                         .OfClass(typeof(Autodesk.Revit.DB.View)).Cast<Autodesk.Revit.DB.View>())
            {
                // Only views the plug-in supports ever get cache entries, so the rest are skipped.
                if (EnumViewSupported.Valid != ViewUtility.DoesViewSupportPlugin(view))
                {
                    continue;
                }

                model.ClearViewRelatedCache(view.UniqueId);
            }
            LegendUtility.RemoveLegend(e.Document.ActiveView);
        }

        private void ControlledApplication_DocumentClosed(object sender, Autodesk.Revit.DB.Events.DocumentClosedEventArgs e)
        {
            // Last doc, close panel
            Form_Insolation form = Singleton<Form_Insolation>.GetInstance();
            // first query application to check the document count, but there could be some delay
            // so if the document is opened during the process, the document closed eventhandler
            // would be triggered later
            if (form.Visible && form.UIApplication.Application.Documents.Size == 0)
            {
                form.HideDialog();
            }

            // The legend is always a global instance, therefore it needs to be hiden whenever
            // the last document is closed, in the case, where the another document is opened
            // but the Application_ViewActivaed event is not triggered, it would again be triggred
            // because of the "RefreshActiveView" triggers the event again
            // Hide legend
            IaUi.LegendWindow window = Singleton<IaUi.LegendWindow>.GetInstance();
            if (null != window)
            {
                window.Hide();
            }
        }

        /// <summary>
        /// ViewActivated event handler, this event is triggered often, need to note:
        /// - after the insolation analysis was opened, it would still be opening modal dialog for temp plane,
        /// - when the temp axis plane is drawn for selection, it would idle for a reasonable time before being updated; this is because the wall axis to the r.c.s of the view
        /// - there was some heavy logic in updating the memory model. e.g ReloadAnalysisIfDirectionChange
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">arguments</param>
        private void Application_ViewActivated(object sender, Autodesk.Revit.UI.Events.ViewActivatedEventArgs e)
        {
            var view = e.CurrentActiveView;
            Form_Insolation panel = Singleton<Form_Insolation>.GetInstance();
            panel.Application = view.Document.Application;
            InsolationAnalysisModel analysisModel = Singleton<InsolationAnalysisModel>.GetInstance();
            // Each view switch marks the document dirty, because the shading mask depends on the
            // view, so results for the new view are computed again before they are reused.
            analysisModel.SetShadingMaskChangedSinceAnalysis(DocumentUtility.GetDocumentIdentifier(view.Document), true);

            #region Handle selection mode when switching view
            // Whenever, we are doing selection, stop it
            if (panel.SelectionMode)
            {
                TaskDialog info = new TaskDialog(IaUs.Resources.SelectionError);
                info.TitleAutoPrefix = false;
                info.AllowCancellation = false;
                info.MainInstruction = IaUs.Resources.SelectionErrorMessage;
                info.Show();

                UIMemoryModel model = analysisModel.UIMemoryModelMgr.GetMemoryModelForView(e.PreviousActiveView);

                // cancel selection mode
                if (null != model)
                {
                    model.IsInSelectFacesMode = false;
                }

            }
            #endregion

            #region Handle the situation when new view is switch in without an analysis
            if (panel.Visible)
            {
                // SwitchToView returns false for views the plug-in cannot analyse; the panel stays
                // open but is disabled instead of being closed.
                if (panel.SwitchToView(view))
                {
                    panel.UpdateInsolationDialog(false);
                    panel.EnableInsolationDialog(true);
                }
                else
                {
                    panel.EnableInsolationDialog(false);
                }
            }
            #endregion
        }

        /// <summary>
        /// If there's any change in the document's active mode, update the analysis asap
        /// There are corner situations (Bug Fixes)
        /// - If the document is closed without closing plugin, then the cache needs to be cleared
        /// - In the family library, there could be views without insolation data and therefore need to be skipped
        /// - Once the plugin has started, it does not mean the layout would be updated
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void ControlledApplication_DocumentChanged(object sender, Autodesk.Revit.DB.Events.DocumentChangedEventArgs e)
        {
            // When zoomming on mysterious "Document Changed Event" is triggered which causes locking failure
            // One of the possible causes that <code>Document</code> might be null; do nothing if null
            var doc = e.GetDocument();
            if (doc == null)
            {
                return;
            }

            // ignore Analysis model document
            if (doc.IsFamilyDocument)
            {
                return;
            }
            
            Form_Insolation panel = Singleton<Form_Insolation>.GetInstance();
            // It is unlikely this event would be triggered while creating a general view view, but
            // just to protect it anyhow
            if (panel == null)
            {
                return;
            }

            // getting active view could lead to an NPE
            Autodesk.Revit.DB.View view = doc.ActiveView;
            if (view == null)
            {
                return;
            }

            // get the data model
            InsolationAnalysisModel analysisModel = Singleton<InsolationAnalysisModel>.GetInstance();
            if (analysisModel == null)
            {
                return;
            }

            if (e.GetDeletedElementIds().Count > 0)
            {
                // Make sure that all memory models are deleted from memory. Do not cache memory models.
                IList<string> deletedViewUniqueIds = analysisModel.UIMemoryModelMgr.CheckForDeletedView();
                foreach (string deletedViewUniqueId in deletedViewUniqueIds)
                {
                    analysisModel.ClearViewRelatedCache(deletedViewUniqueId);
                }
            }

            // panel visible is more frequent than the panel not visible
            if (panel.Visible)
            {
                IList<string> transactionNames = e.GetTransactionNames();
                // problem:
                // 1. After start analysis, irrespective of legacy mode, the bottom-right margin is completed changed, there is a possibility that
                // the plugin would be re-run
                // 2. The quickest solution is to set in memory model use analysisVersion to disable the rerun (not a smart one strictly speaking)
                if (transactionNames != null && transactionNames.Count == 1 && transactionNames[0] == "Start Editing Option")
                {
                    analysisModel.SetShadingMaskChangedSinceAnalysis(DocumentUtility.GetDocumentIdentifier(doc), true);
                    var memoryModel = analysisModel.UIMemoryModelMgr.GetMemoryModelForView(doc.ActiveView);
                    if (memoryModel != null)
                    {
                        memoryModel.SelectionChanged = true;
                    }
                    ExternalEventHelpers.ResetAnalysisResults(doc.ActiveView);
                }

                var elementIds = new List<Autodesk.Revit.DB.ElementId>();
                foreach (ElementId id in e.GetAddedElementIds())
                {
                    elementIds.Add(id);
                }
                foreach (ElementId id in e.GetModifiedElementIds())
                {
                    elementIds.Add(id);
                }
                foreach (Autodesk.Revit.DB.ElementId id in e.GetDeletedElementIds())
                {
                    elementIds.Add(id);
                }

#region Active View Triggers
                bool settingsUpdated = false;
                bool analysisViewUpdated = false;
                bool displayStyleChanged = false;
                bool settingsSavedToView = false;
                bool shadingMaskUpdated = false;
                foreach (Autodesk.Revit.DB.ElementId id in elementIds)
                {
                    // Deleted ids no longer resolve to an element, so deletions skip every check
                    // in this loop and are handled by the separate deleted-id branches below.
                    Autodesk.Revit.DB.Element elem = doc.GetElement(id);
                    if (elem == null)
                    {
                        continue;
                    }

                    /* Sun Settings changed */
                    if (settingsUpdated == false && elem is Autodesk.Revit.DB.SunAndShadowSettings && elem.OwnerViewId == view.Id)
                    {
                        analysisModel.OnSunSettingsChanged(view, elem.Id);
                        settingsUpdated = true;
                    }

                    /* Site Location State Change */
                    else if (analysisViewUpdated == false && elem is Autodesk.Revit.DB.SiteLocation)
                    {
                        analysisModel.UpdateWeatherFile(doc);
                        analysisViewUpdated = true;
                    }

                    /* 3D view changed */
                    else if (elem is View3D)
                    {
                        /* Display Style Changed */
                        Autodesk.Revit.DB.ElementId elemId = (elem as Autodesk.Revit.DB.View3D).AnalysisDisplayStyleId;
                        if (elemId != null && elemId != Autodesk.Revit.DB.ElementId.InvalidElementId)
                        {
                            // get the memory model of the element
                            var memoryModel = analysisModel.UIMemoryModelMgr.GetMemoryModelForView(doc.ActiveView);
                            if (memoryModel != null)
                            {
                                // The last display style id is kept per view in the memory model,
                                // so OnDisplayStyleChanged only fires when the style really
                                // changes and not on every edit to the 3D view.
                                if (elemId != memoryModel.LastDisplayStyleId)
                                {
                                    memoryModel.LastDisplayStyleId = elemId;
                                    analysisModel.OnDisplayStyleChanged(view, elem.Id);
                                    displayStyleChanged = true;
                                }

                                /* The user has just saved the settings */
                                if (memoryModel.IsSavingSettingsToView)
                                {
                                    memoryModel.IsSavingSettingsToView = false;
                                    settingsSavedToView = true;
                                }
                            }
                        }

                        // Any other edit to a 3D view, such as camera or section box, marks the
                        // shading mask as changed, because the set of elements that cast shadows
                        // may now differ.
                        if (!displayStyleChanged && !settingsSavedToView)
                        {
                            analysisModel.SetShadingMaskChangedSinceAnalysis(DocumentUtility.GetDocumentIdentifier(view.Document), true);
                        }
                    }

                    /* Another view is changed, and view3d has some facades in its range */
                    /* Limitation: The changes to the elements do not have any regular pattern, so we are just interested */
                    else
                    {
                        // analyze only on undo and redo
                        if (e.Operation == Autodesk.Revit.DB.Events.UndoOperation.TransactionRedone ||
                            e.Operation == Autodesk.Revit.DB.Events.UndoOperation.TransactionUndone)
                        {
                            GeometryObject geoObj = elem.get_Geometry(new Options());
                            if (null != geoObj)
                            {
                                // certain corner geometries visibility are undefined
                                if (geoObj.Visibility != Visibility.Invisible && analysisModel.ShadingMaskMgr.IsValidShadowElement(elem, view))
                                {
                                    // Set shading mask status
                                    analysisModel.SetShadingMaskChangedSinceAnalysis(DocumentUtility.GetDocumentIdentifier(doc), true);
                                    // Category is read without a null check here, so this relies
                                    // on IsValidShadowElement only accepting elements that have a
                                    // category.
                                    if (elem.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Mass)
                                    {
                                        IList<ElementId> modifiedElementList = new List<ElementId>();
                                        foreach (ElementId modifiedId in e.GetModifiedElementIds())
                                        {
                                            modifiedElementList.Add(modifiedId);
                                        }
                                        IList<ElementId> deletedElementList = new List<ElementId>();
                                        foreach (ElementId deletedId in e.GetDeletedElementIds())
                                        {
                                            deletedElementList.Add(deletedId);
                                        }
                                        // rely on original ICountourUpdater to trigger displaystyle change and edits
                                        ExternalEventHelpers.ResetAnalysisResults(doc.ActiveView);
                                        analysisModel.AnalyzeFacesMgr.UpdateAnalyzeFaces(deletedElementList, modifiedElementList);
                                    }
                                    shadingMaskUpdated = true;
                                    // One valid shading element is enough to mark the document
                                    // dirty, so the loop stops at the first one found.
                                    break;
                                }
                            }
                        }
                    }
                }
#endregion

                // The updater sets this flag while the transaction is running, which is before
                // this event is raised; clearing it here gives each mass change exactly one effect
                // on this handler.
                bool massUpdated = MassUpdater.MassUpdated;
                if (massUpdated)
                {
                    MassUpdater.ClearMassUpdated();
                }
                /* Final goal here is to go through whatever changed and determine if some facades dependent change */
                if (!massUpdated && !settingsUpdated && !displayStyleChanged && !(shadingMaskUpdated) && !settingsSavedToView)
                {
                    foreach (Autodesk.Revit.DB.ElementId id in elementIds)
                    {
                        Autodesk.Revit.DB.Element elem = doc.GetElement(id);
                        if (elem != null)
                        {
                            if (elem is Autodesk.Revit.DB.View)
                            {
                                var tmpView = elem as Autodesk.Revit.DB.View;
                                if (tmpView.UniqueId == view.UniqueId)
                                {
                                    analysisModel.OnActiveViewChanged(view);
                                }
                            }
                            else if (elem.Category == null || elem.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Mass)
                            {
                                GeometryObject geoObj = elem.get_Geometry(new Options());
                                if (null != geoObj)
                                {
                                    // certain corner geometries visibility are undefined
                                    if (geoObj.Visibility != Visibility.Invisible && analysisModel.ShadingMaskMgr.IsValidShadowElement(elem, view))
                                    {
                                        analysisModel.SetShadingMaskChangedSinceAnalysis(DocumentUtility.GetDocumentIdentifier(doc), true);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                if (e.GetDeletedElementIds().Count > 0)
                {
                    analysisModel.SetShadingMaskChangedSinceAnalysis(DocumentUtility.GetDocumentIdentifier(e.GetDocument()), true);
                    analysisModel.StopAnalysisIfViewDeleted(e.GetDeletedElementIds());
                }

                /* Update */
                if (analysisModel.GetShadingMaskChangedSinceAnalysis(DocumentUtility.GetDocumentIdentifier(e.GetDocument()))
                && EnumAnalysisStatus.Completed == analysisModel.AnalysisMgr.GetCalculationStatus(view.UniqueId))
                {
                    analysisModel.UpdateAnalysisResultsIfRequired(doc.ActiveView, false);
                }
            }

            /* When the inso dialog is not loaded, the user can still mess up with fields */
            else
            {
                string identifier = DocumentUtility.GetDocumentIdentifier(doc);
                if (identifier == null || !analysisModel.IsDocumentAnalyzed(identifier))
                {
                    return;
                }

                // Once the document is marked dirty, the next analysis has to run again anyway, so
                // the scan below is skipped to keep edits cheap while the panel is closed.
                if (analysisModel.GetShadingMaskChangedSinceAnalysis(identifier) )
                {
                    // no need to check anymore
                    return;
                }

                bool shouldScan = false;
                IList<string> transactionNames = e.GetTransactionNames();
                if (transactionNames.Count == 1 && transactionNames[0] == "Start Editing Option")
                {
                    shouldScan = true;
                }
                else if (e.GetDeletedElementIds().Count > 0)
                {
                    shouldScan = true;
                }
                else
                {
                    var elementIds = new List<Autodesk.Revit.DB.ElementId>();
                    foreach (ElementId id in e.GetAddedElementIds())
                    {
                        elementIds.Add(id);
                    }
                    foreach (ElementId id in e.GetModifiedElementIds())
                    {
                        elementIds.Add(id);
                    }

                    foreach (Autodesk.Revit.DB.ElementId id in elementIds)
                    {
                        Autodesk.Revit.DB.Element elem = doc.GetElement(id);
                        if (elem != null)
                        {
                            GeometryObject geoObj = elem.get_Geometry(new Options());
                            if (null != geoObj)
                            {
                                if (geoObj.Visibility != Visibility.Invisible && analysisModel.ShadingMaskMgr.IsValidShadowElement(elem, doc.ActiveView))
                                {
                                    shouldScan = true;
                                    break;
                                }
                            }
                        }
                    }

                }

                // Results are reset straight away while the panel is hidden, and selection is
                // marked as changed so the faces get picked again the next time the panel
                // opens.
                if (shouldScan)
                {
                    analysisModel.SetShadingMaskChangedSinceAnalysis(identifier, true);
                    ExternalEventHelpers.ResetAnalysisResults(doc.ActiveView);
                    var memoryModel = analysisModel.UIMemoryModelMgr.GetMemoryModelForView(doc.ActiveView);
                    if (memoryModel != null)
                    {
                        memoryModel.SelectionChanged = true;
                    }
                    return;
                }

                // This point is reached only when nothing above marked the document dirty, so at
                // most a sun settings change on the active view clears the results shown on
                // screen.
                SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(doc.ActiveView);
                if (sfm != null && analysisModel.AnalysisPackage.Model.VisualizationMgr.IsInitialized(doc.ActiveView))
                {
                    /* Sun Settings changed */
                    foreach (ElementId id in e.GetModifiedElementIds())
                    {
                        Autodesk.Revit.DB.Element elem = doc.GetElement(id);
                        if (elem != null && elem is Autodesk.Revit.DB.SunAndShadowSettings && elem.OwnerViewId == doc.ActiveView.Id)
                        {
                            ExternalEventHelpers.ClearSpatialFieldManager(doc.ActiveView);
                        }
                    }
                }
            }
        }

        private void ControlledApplication_AppViewPrinting(object sender, Autodesk.Revit.DB.Events.ViewPrintingEventArgs e)
        {
            IaUi.LegendWindow legendWindow = Singleton<IaUi.LegendWindow>.GetInstance();
            if (null != legendWindow)
            {
                // Save the legend window snapshot and import it
                legendWindow.SaveBitmapFromWindow();
                legendWindow.Import();
            }
        }

        private void ControlledApplication_AppViewPrinted(object sender, Autodesk.Revit.DB.Events.ViewPrintedEventArgs e)
        {
            Autodesk.Revit.DB.View view = e.View;
            if (null == view)
            {
                return;
            }

            // start a transaction for cleanup the imported imgs
            using (Autodesk.Revit.DB.Transaction trans = new Transaction(e.View.Document))
            {
                trans.SetName("Printed");
                trans.Start();
                ElementCategoryFilter filter = new ElementCategoryFilter(BuiltInCategory.OST_RasterImages);
                FilteredElementCollector instances = new FilteredElementCollector(view.Document, view.Id);
                foreach (Element element in instances.WherePasses(filter).WhereElementIsNotElementType().ToElements())
                {
                    view.Document.Delete(element.Id);
                }

                trans.Commit();
            }
        }

        /// <summary>
        /// Bind shared parameters for insolation.
        /// </summary>
        private void BindSharedParametersForInsolation(Autodesk.Revit.DB.Document doc)
        {
            // We cannot define binding for family documents.
            // Luckily, we aren't interested in binding params for family documents.
            if (doc == null || doc.ProjectInformation == null || doc.IsFamilyDocument)
            {
                return;
            }

            string tempFilesPath;

            Autodesk.Revit.ApplicationServices.Application app;
            string sharedFilepath;
            string tempFilename;

            DefinitionFile defFile;
            Autodesk.Revit.DB.DefinitionGroup defGroup;

            foreach (Parameter param in doc.ProjectInformation.Parameters)
            {
                // The lookup is by display name, so a project parameter with the same name but
                // another origin also stops the binding below; finding it means the bindings
                // already exist and only an empty value is filled in.
                if (param.Definition.Name == "SR Document GUID")
                {
                    if (param.AsString() == null || param.AsString().Trim() == String.Empty)
                    {
                        using (Transaction t = new Transaction(doc))
                        {
                            t.Start(IaUs.Resources.TransactionBindParameters);
                            param.Set(Guid.NewGuid().ToString());
                            t.Commit();
                        }
                    }
                    // Returns before the binding below; an empty value is filled in within its own
                    // transaction, since none is open during open or create.
                    return;
                }
            }

            // Create temp shared parameters file.
            tempFilesPath = Path.GetTempPath() + "\\MRA\\";
            try
            {
                if (!Directory.Exists(tempFilesPath))
                {
                    Directory.CreateDirectory(tempFilesPath);
                }
            }
            catch (System.UnauthorizedAccessException)
            {
                // do nothing
            }
            catch (System.Exception)
            {
                // do nothing
            }

            // Path.GetDirectoryName on a path ending in a separator returns the folder itself, so
            // with a temp path of C:\Temp\ the file becomes
            // C:\Temp\\MRA\InsolationSharedParameters.txt.
            tempFilename = Path.GetDirectoryName(tempFilesPath) + "\\InsolationSharedParameters.txt";
            if (!File.Exists(tempFilename))
            {
                File.CreateText(tempFilename).Close();
            }

            app = doc.Application;
            sharedFilepath = app.SharedParametersFilename;
            // The shared parameter file path is an application-wide setting, so it is pointed at
            // the temporary file only long enough to open it and is restored straight after,
            // leaving the user's own file selected.
            app.SharedParametersFilename = tempFilename;

            // If the temporary folder could not be created, the text file cannot exist either and
            // File.CreateText above throws before this point, so that failure surfaces as an
            // exception from the event handler.
            defFile = app.OpenSharedParameterFile();

            app.SharedParametersFilename = sharedFilepath;

            // Groups are looked up by name, so repeated runs reuse one "Insolation" group in the
            // temporary file instead of adding duplicates.
            defGroup = defFile.Groups["Insolation"];

            if (defGroup == null)
            {
                defGroup = defFile.Groups.Create("Insolation");
            }

            // Insert binding.
            using (Transaction t = new Transaction(doc))
            {
                t.Start(IaUs.Resources.TransactionBindParameters);

                Autodesk.Revit.DB.Definition definition = defGroup.Definitions["SR View Calculation Settings"];
                
                if (definition == null)
                {
                    ExternalDefinitionCreationOptions options = new ExternalDefinitionCreationOptions("SR View Calculation Settings", ParameterType.Text);
                    options.Visible = false;
                    definition = defGroup.Definitions.Create(options);
                }
                
                CategorySet categories = app.Create.NewCategorySet();
                categories.Insert(doc.Settings.Categories[BuiltInCategory.OST_Views]);
                InstanceBinding bind = app.Create.NewInstanceBinding(categories);

                // Inserting a definition that is already bound returns false rather than throwing,
                // so opening the same project again keeps the existing binding.
                doc.ParameterBindings.Insert(definition, bind);

                // Create binding for `SR Document GUID` shared parameter
                definition = defGroup.Definitions["SR Document GUID"];
                if (definition == null)
                {
                    ExternalDefinitionCreationOptions docGuidOptions = new ExternalDefinitionCreationOptions("SR Document GUID", ParameterType.Text);
                    docGuidOptions.Visible = false;
                    definition = defGroup.Definitions.Create(docGuidOptions);
                }
                categories = app.Create.NewCategorySet();
                categories.Insert(doc.Settings.Categories[BuiltInCategory.OST_ProjectInformation]);
                bind = app.Create.NewInstanceBinding(categories);
                doc.ParameterBindings.Insert(definition, bind);

                // The new parameter only appears on ProjectInformation after the binding above is
                // inserted, so the GUID has to be written inside the same transaction, after the
                // Insert and before Commit.
                foreach (Parameter param in doc.ProjectInformation.Parameters)
                {
                    if (param.Definition.Name == "SR Document GUID")
                    {
                        // An existing non-blank GUID is kept, so a document keeps one identifier
                        // across sessions; only a null or whitespace value gets a fresh one.
                        if (param.AsString() != null && param.AsString().Trim() != String.Empty)
                        {
                            break;
                        }
                        param.Set(Guid.NewGuid().ToString());
                        break;
                    }
                }

                t.Commit();
            }
        }

        /// <summary>
        /// Check the state in which current view is.
        /// 1. For 3D view:
        /// Currently, for 3D views, do not support stated: normal.
        /// </summary>
        /// <param name="activeView">ActiveView of current document</param>
        /// <returns></returns>
        private bool CheckValidStateForAnalysis(Autodesk.Revit.DB.View activeView)
        {
            bool valid = false;
            string msg = "";
            // Perspective views use the same message as 2D views, and values this switch does not
            // list count as valid.
            switch(ViewUtility.DoesViewSupportPlugin(activeView))
            {
                case EnumViewSupported.Valid:
                    valid = true;
                    break;
                case EnumViewSupported.FamilyDocument:
                    valid = false;
                    msg = IaUs.Resources.ViewNotValidFamilyEditor;
                    break;
                case EnumViewSupported.Not3D:
                case EnumViewSupported.Template:
                    valid = false;
                    msg = IaUs.Resources.ViewNotValid2DView;
                    break;
                case EnumViewSupported.Perspective:
                    valid = false;
                    msg = IaUs.Resources.ViewNotValid2DView;
                    break;
                default:
                    valid = true;
                    break;
            }
            if (!valid)
            {
                TaskDialog info = new TaskDialog(IaUs.Resources.InvalidState);
                info.TitleAutoPrefix = false;
                info.AllowCancellation = false;
                info.MainInstruction = msg;
                info.Show();
            }

            return valid;
        }
        #region private helper class

        /// <summary>
        /// Wraps a raw window handle so it can be given to Windows Forms as an owner window.
        /// </summary>
        private class WindowWrapper : System.Windows.Forms.IWin32Window
        {
            private IntPtr m_hwnd;
            public WindowWrapper(IntPtr handle)
            {
                m_hwnd = handle;
            }

            #region IWin32Window Members
            public IntPtr Handle
            {
                get { return m_hwnd; }
            }

            #endregion
        }
        #endregion
    }
    
}
