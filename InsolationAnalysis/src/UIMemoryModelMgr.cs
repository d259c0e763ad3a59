/*
 * Indexes each view's UIMemoryModel by the view's UniqueId and remembers the last view that
 * supported insolation analysis. Lookups return null for unknown views, while the selection
 * helpers index the dictionary directly and so need an entry for the view.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    public class UIMemoryModelMgr
    {
        /// <summary>
        /// Keyed by View.UniqueId; InsolationAnalysisModel.ClearViewRelatedCache disposes and
        /// removes entries.
        /// </summary>
        public Dictionary<String, UIMemoryModel> View_UIMemoryModel_Dict = new Dictionary<String, UIMemoryModel>();
        private InsolationAnalysisModel m_Model;
        private View m_LastInsolationSupportedView = null;

        public UIMemoryModel GetMemoryModelForView(View view)
        {
            if (!View_UIMemoryModel_Dict.ContainsKey(view.UniqueId))
                return null;
            else
                return View_UIMemoryModel_Dict[view.UniqueId];
        }

        /// <summary>
        /// Collect the ids of views that have been deleted.
        /// </summary>
        public IList<String> CheckForDeletedView()
        {
            IList<String> viewIdsToRemove = new List<String>();
            // Ids are only collected; removing them here would change the dictionary while its
            // keys are enumerated, which throws.
            foreach (String viewId in View_UIMemoryModel_Dict.Keys)
            {
                UIMemoryModel ummTemp = View_UIMemoryModel_Dict[viewId];

                if (ummTemp.View == null)
                {
                    viewIdsToRemove.Add(viewId);
                }
                else
                {
                    try
                    {
                        // Reading UniqueId throws once the view's element has been deleted, which
                        // marks the entry for removal.
                        String sUniqueId = ummTemp.View.UniqueId;
                    }
                    catch
                    {
                        viewIdsToRemove.Add(viewId);
                    }
                }
            }

            return viewIdsToRemove;
        }

        /// <summary>
        /// Discard the faces selected last time.
        /// </summary>
        public void DiscardRecentSelectFaces()
        {
            // The model is fetched from the singleton on first use, since nothing in this class
            // sets it.
            if (null == m_Model)
            {
                m_Model = Singleton<InsolationAnalysisModel>.GetInstance();
            }

            if (null != m_LastInsolationSupportedView)
            {
                // Replaces the pending selection with the faces AnalyzeFacesMgr last stored for
                // the view, and marks the selection as changed.
                this.View_UIMemoryModel_Dict[m_LastInsolationSupportedView.UniqueId].SetSelectedFacesMap(m_Model.AnalyzeFacesMgr.GetViewAnalyzeFaces(m_LastInsolationSupportedView.UniqueId));
            }
        }

        public void UpdateLastSelectedFacesMap(String viewId, IList<Reference> selectedFaceRefs)
        {
            View_UIMemoryModel_Dict[viewId].SetSelectedFacesMap(selectedFaceRefs);
        }

        public View LastInsolationSupportedView
        {
            get
            {
                return m_LastInsolationSupportedView;
            }
            set
            {
                m_LastInsolationSupportedView = value;
            }
        }
    }
}
