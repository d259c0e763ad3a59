/*
 * Prepares a dedicated 3D view for light analysis and later puts it back.
 * GetOrCreateViewForAnalysis finds the view by name, renaming one found under the older name, or
 * creates an isometric one. If any option enabled in User.Default finds a mismatch, it switches
 * the view to sun-only lighting, no background, no section box, hidden furniture, furniture
 * systems, entourage and planting, a phase filter and no view template. The prior lighting,
 * background, section box and category states are stored in the AnalysisJobInfo, and
 * ResetDaylightingViewProperties reads them back when that job's ResetViewSettings flag is set.
 * Each method that edits the document starts and commits its own transaction, so they are called
 * while no other transaction is open.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace LightThresholds
{
    public class AnalysisViewManager
    {
        public AnalysisViewManager()
        {
        }

        /// <summary>
        /// Returns the analysis view, or null when it can neither be found nor created. ViewExists
        /// records whether the view was found and is passed on as resetSettings. A found view
        /// therefore has its changes undone after the analysis, while a newly created view is left
        /// as the analysis set it.
        /// </summary>
        public View3D GetOrCreateViewForAnalysis(Document revitDocument, AnalysisJobInfo analysisJobInfo)
        {
            ThresholdResults.RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);
            bool ViewExists = true;
            View3D Result = GetDaylighting3DView(revitDocument);
            if (Result == null)
            {
                Result = CreateDaylighting3DView(revitDocument);
                ViewExists = false;
            }

            if (Result != null)
            {
                SetDaylightingViewPropertiesForAnalysis(revitDocument, analysisJobInfo, Result, ViewExists);
            }

            return Result;
        }

        /// <summary>
        /// Creates an isometric view from the first 3D ViewFamilyType in the document and names it
        /// LARViewName, all in one transaction. If the document has no 3D view family type, First
        /// throws; the exception is logged, the transaction rolled back and null returned.
        /// </summary>
        public View3D CreateDaylighting3DView(Document revitDocument)
        {
            View3D Result = null;
            ThresholdResults.RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);
            Transaction t = new Transaction(revitDocument, Resources.Create3DRDAView);
            t.Start();
            try
            {
                // Keeps only view family types of the ThreeDimensional family, the kind
                // CreateIsometric takes.
                var viewFamilyTypes = new FilteredElementCollector(revitDocument)
                       .OfClass(typeof(ViewFamilyType))
                       .Select(elem => new { elem, type = elem as ViewFamilyType })
                       .Where(e => e.type.ViewFamily == ViewFamily.ThreeDimensional)
                       .Select(e => e.type);

                Result = View3D.CreateIsometric(revitDocument, viewFamilyTypes.First().Id);

                if (Result != null)
                {
                    Result.ViewName = LightThresholds.Resources.LARViewName;
                }

                t.Commit();
            }
            catch
            {
                ThresholdResults.RDALogger.LogMessage("Exception in " + MethodBase.GetCurrentMethod().Name);
                if (t.HasStarted()) { t.RollBack(); }
            }

            return Result;
        }

        /// <summary>
        /// Undoes the analysis changes only when the job's ResetViewSettings flag is true.
        /// SetDaylightingViewPropertiesForAnalysis sets that flag to true for a view that already
        /// existed and needed changes. Each setting is restored only if its User.Default option is
        /// on, which matches the options that caused it to be saved.
        /// </summary>
        public void ResetDaylightingViewProperties(Document revitDocument, AnalysisJobInfo analysisJobInfo)
        {
            ThresholdResults.RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);
            if (analysisJobInfo.ResetViewSettings)
            {
                View3D view3D = GetDaylighting3DView(revitDocument);
                Transaction t = new Transaction(revitDocument, LightThresholds.Resources.Reset3DView);
                t.Start();
                RenderingSettings renderingSettings = view3D.GetRenderingSettings();
                if (User.Default.OverrideLightingScheme)
                {
                    renderingSettings.LightingSource = analysisJobInfo.GetSavedLightingSource();
                }

                if (User.Default.OverrideBackgroundStyle)
                {
                    renderingSettings.BackgroundStyle = analysisJobInfo.GetSavedBackgroundStyle();
                }

                // GetRenderingSettings hands back a settings object whose edits reach the view
                // only when it is written back here. The write is skipped when neither option is
                // on, leaving the view's rendering untouched.
                if (User.Default.OverrideLightingScheme || User.Default.OverrideBackgroundStyle)
                {
                    view3D.SetRenderingSettings(renderingSettings);
                }

                if (User.Default.DisableSectionBox)
                {
                    view3D.IsSectionBoxActive = analysisJobInfo.GetSavedIsSectionBoxActive();
                }

                // Restores the four category visibilities saved before the analysis; categories
                // missing from the document are skipped.
                if (User.Default.TurnOffVisibility)
                {
                    ResetVisibilitySettings(revitDocument, view3D, analysisJobInfo);
                }

                t.Commit();
            }
        }

        /// <summary>
        /// Applies analysis settings inside one transaction, but only when
        /// DoViewSettingsNeedToBeChanged finds at least one enabled setting that differs. With
        /// resetSettings false (a newly created view), each block below runs whatever its
        /// User.Default option says, so once any difference is found every setting is applied. With
        /// resetSettings true, only the enabled options apply. Example: an existing view not lit
        /// SunOnly, with only OverrideLightingScheme on. The check returns true and the flag
        /// becomes true. The current lighting and background are saved and lighting becomes
        /// SunOnly. The background, section box, categories, phase filter and template are left
        /// alone.
        /// </summary>
        private void SetDaylightingViewPropertiesForAnalysis(Document revitDocument, AnalysisJobInfo analysisJobInfo, View3D view3D, bool resetSettings = true)
        {
            ThresholdResults.RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);
            RenderingSettings renderingSettings = view3D.GetRenderingSettings();
            if (DoViewSettingsNeedToBeChanged(revitDocument, view3D))
            {
                Transaction t = new Transaction(revitDocument, LightThresholds.Resources.Update3DView);
                t.Start();
                try
                {
                    // Recorded before any change so ResetDaylightingViewProperties knows whether
                    // to undo; a created view gets false and is never reset.
                    analysisJobInfo.ResetViewSettings = resetSettings;

                    if (!resetSettings || User.Default.OverrideLightingScheme || User.Default.OverrideBackgroundStyle)
                    {
                        // Lighting and background are saved together even when only one of them
                        // will change; the reset restores each one only under its own option.
                        analysisJobInfo.SaveRenderingSettings(renderingSettings.LightingSource, renderingSettings.BackgroundStyle);
                        SetRenderingSettings(view3D, resetSettings);
                    }

                    if (!resetSettings || User.Default.DisableSectionBox)
                    {
                        // The prior section box state is saved before the box is turned off.
                        analysisJobInfo.SaveViewSettings(view3D.IsSectionBoxActive);
                        view3D.IsSectionBoxActive = false;
                    }

                    if (!resetSettings || User.Default.TurnOffVisibility)
                    {
                        // Saves the current visibility of the four categories, then hides them
                        // all.
                        SaveVisibilitySettings(revitDocument, view3D, analysisJobInfo);
                        SetVisibilityNonPermanentCategories(revitDocument, view3D, false);
                    }

                    if (!resetSettings || User.Default.SetPhaseFilterComplete)
                    {
                        // The phase filter change is not saved, so the reset does not undo it.
                        ThresholdResults.ViewUtil.SetPhaseFilter(revitDocument, view3D);
                    }

                    if (!resetSettings || User.Default.OverrideViewTemplate)
                    {
                        // A positive id means a template is assigned; setting InvalidElementId
                        // detaches it. This change is not recorded and is not undone by the reset.
                        if (view3D.ViewTemplateId.IntegerValue > 0)
                        {
                            view3D.ViewTemplateId = ElementId.InvalidElementId;
                        }
                    }
                    
                    t.Commit();
                }
                catch
                {
                    // On an exception, the started transaction is committed rather than rolled
                    // back, so changes made before the failure stay in the document.
                    if (t.HasStarted())
                    {
                        t.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Finds a 3D view still carrying the older DaylightingViewName and returns the first
        /// match. It returns null when there is no match or the lookup throws.
        /// </summary>
        public View3D GetOldDaylighting3DView(Document revitDocument)
        {
            View3D existingView = null;
            ThresholdResults.RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);
            try
            {
                ElementClassFilter elemFilter = new ElementClassFilter(typeof(View3D));
                FilteredElementCollector collector = new FilteredElementCollector(revitDocument);
                // WherePasses narrows the collector itself; the query below enumerates the
                // collector, not the returned element list.
                collector.WherePasses(elemFilter).ToElements();
                // Matching is by exact Name against the resource string, so a view renamed by the
                // user is not found.
                IEnumerable<View3D> views = from element in collector where element.Name == LightThresholds.Resources.DaylightingViewName select element as View3D;
                List<View3D> viewList = views.Cast<View3D>().ToList();
                if (viewList.Count > 0)
                {
                    existingView = viewList.First();
                }
            }
            catch
            {
                ThresholdResults.RDALogger.LogMessage("Exception in " + MethodBase.GetCurrentMethod().Name);
                existingView = null;
            }

            return existingView;
        }

        /// <summary>
        /// Returns the analysis view and prefers one under the older name. That view is renamed to
        /// LARViewName in its own committed transaction, so later lookups find it by the current
        /// name. Otherwise it searches for LARViewName directly, and the first view collected under
        /// that name is used. Any exception, including a failed rename, yields null.
        /// </summary>
        public View3D GetDaylighting3DView(Document revitDocument)
        {
            View3D existingView = null;
            ThresholdResults.RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);
            try
            {
                existingView = GetOldDaylighting3DView(revitDocument);
                if (existingView != null)
                {
                    using (Transaction t = new Transaction(revitDocument, Resources.Create3DRDAView))
                    {
                        t.Start();
                        existingView.ViewName = Resources.LARViewName;
                        t.Commit();
                    }
                }
                else
                {
                    ElementClassFilter elemFilter = new ElementClassFilter(typeof(View3D));
                    FilteredElementCollector collector = new FilteredElementCollector(revitDocument);
                    collector.WherePasses(elemFilter).ToElements();
                    IEnumerable<View3D> views = from element in collector where element.Name == LightThresholds.Resources.LARViewName select element as View3D;
                    List<View3D> viewList = views.Cast<View3D>().ToList();
                    if (viewList.Count > 0)
                    {
                        existingView = viewList.First();
                    }
                }
            }
            catch
            {
                ThresholdResults.RDALogger.LogMessage("Exception in " + MethodBase.GetCurrentMethod().Name);
                existingView = null;
            }

            return existingView;
        }

        private void SaveVisibilitySettings(Document revitDocument, View3D view3D, AnalysisJobInfo analysisJobInfo)
        {
            // Captures the four category states in the order the job info's parameters expect:
            // furniture, furniture systems, entourage, planting.
            analysisJobInfo.SaveViewVisibilitySettings(GetVisibilityCategory(revitDocument, view3D, BuiltInCategory.OST_Furniture), GetVisibilityCategory(revitDocument, view3D, BuiltInCategory.OST_FurnitureSystems), GetVisibilityCategory(revitDocument, view3D, BuiltInCategory.OST_Entourage), GetVisibilityCategory(revitDocument, view3D, BuiltInCategory.OST_Planting));
        }

        private void ResetVisibilitySettings(Document revitDocument, View3D view3D, AnalysisJobInfo analysisJobInfo)
        {
            SetVisibilityCategory(revitDocument, view3D, analysisJobInfo.GetSavedFurnitureVisibility(), BuiltInCategory.OST_Furniture);
            SetVisibilityCategory(revitDocument, view3D, analysisJobInfo.GetSavedFurnitureSystemVisibility(), BuiltInCategory.OST_FurnitureSystems);
            SetVisibilityCategory(revitDocument, view3D, analysisJobInfo.GetSavedEntourageVisibility(), BuiltInCategory.OST_Entourage);
            SetVisibilityCategory(revitDocument, view3D, analysisJobInfo.GetSavedPlantingVisibility(), BuiltInCategory.OST_Planting);
        }

        /// <summary>
        /// Reports true when the category does not exist in the document, so a missing category
        /// reads as visible.
        /// </summary>
        private bool GetVisibilityCategory(Document revitDocument, View3D view3D, BuiltInCategory category)
        {
            bool visible = true;
            Category thisCategory = revitDocument.Settings.Categories.get_Item(category);
            if (thisCategory != null)
            {
                visible = view3D.GetVisibility(thisCategory);
            }

            return visible;
        }

        /// <summary>
        /// Writes the lighting and background chosen for analysis under the same resetSettings rule
        /// as the caller. Any exception is swallowed without logging.
        /// </summary>
        private void SetRenderingSettings(View3D view3D, bool resetSettings = true)
        {
            ThresholdResults.RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);
            try
            {
                RenderingSettings renderingSettings = view3D.GetRenderingSettings();
                if (!resetSettings || User.Default.OverrideLightingScheme)
                {
                    renderingSettings.LightingSource = LightingSource.SunOnly;
                }

                if (!resetSettings || User.Default.OverrideBackgroundStyle)
                {
                    renderingSettings.BackgroundStyle = BackgroundStyle.None;
                }
                view3D.SetRenderingSettings(renderingSettings);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows or hides furniture, furniture systems, entourage and planting in that order. An
        /// exception stops the remaining categories from being set and is swallowed.
        /// </summary>
        private void SetVisibilityNonPermanentCategories(Document revitDocument, View3D view3D, bool visibility)
        {
            try
            {
                SetVisibilityCategory(revitDocument, view3D, visibility, BuiltInCategory.OST_Furniture);
                SetVisibilityCategory(revitDocument, view3D, visibility, BuiltInCategory.OST_FurnitureSystems);
                SetVisibilityCategory(revitDocument, view3D, visibility, BuiltInCategory.OST_Entourage);
                SetVisibilityCategory(revitDocument, view3D, visibility, BuiltInCategory.OST_Planting);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Categories absent from the document are skipped without error.
        /// </summary>
        private void SetVisibilityCategory(Document revitDocument, View3D view3D, bool visibility, BuiltInCategory category)
        {
            Category thisCategory = revitDocument.Settings.Categories.get_Item(category);
            if (thisCategory != null)
            {
                view3D.SetVisibility(thisCategory, visibility);
            }
        }

        /// <summary>
        /// Returns true at the first enabled User.Default option whose target the view does not yet
        /// match. With every option off it returns false, and the view is left untouched even if
        /// newly created.
        /// </summary>
        private bool DoViewSettingsNeedToBeChanged(Document revitDocument, View3D view3D)
        {
            ThresholdResults.RDALogger.LogMessage(MethodBase.GetCurrentMethod().Name);
            var settings = view3D.GetRenderingSettings();
            if (User.Default.OverrideLightingScheme && (settings.LightingSource != LightingSource.SunOnly))
            {
                return true;
            }

            if (User.Default.OverrideBackgroundStyle && (settings.BackgroundStyle != BackgroundStyle.None))
            {
                return true;
            }

            if (User.Default.DisableSectionBox && view3D.IsSectionBoxActive)
            {
                return true;
            }

            if (DoVisibilitySettingsNeedToBeChanged(revitDocument, view3D))
            {
                return true;
            }

            if (User.Default.SetPhaseFilterComplete && (ThresholdResults.ViewUtil.DoesPhaseFilterSettingNeedToBeChanged(revitDocument, view3D)))
            {
                return true;
            }

            if (User.Default.OverrideViewTemplate && (view3D.ViewTemplateId.IntegerValue > 0))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// GetVisibilityCategory treats a missing category as visible. So while TurnOffVisibility
        /// is on, a document lacking any of the four categories always reports a needed change.
        /// </summary>
        private bool DoVisibilitySettingsNeedToBeChanged(Document revitDocument, View3D view3D)
        {
            bool visibilityNeedsToBeChanged = false;
            if (User.Default.TurnOffVisibility)
            {
                if (GetVisibilityCategory(revitDocument, view3D, BuiltInCategory.OST_Furniture) || GetVisibilityCategory(revitDocument, view3D, BuiltInCategory.OST_FurnitureSystems) || GetVisibilityCategory(revitDocument, view3D, BuiltInCategory.OST_Entourage) || GetVisibilityCategory(revitDocument, view3D, BuiltInCategory.OST_Planting))
                {
                    visibilityNeedsToBeChanged = true;
                }
            }

            return visibilityNeedsToBeChanged;
        }

      
    } //End class
}
