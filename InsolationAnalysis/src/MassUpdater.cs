#region Namespaces
using System;
using System.Diagnostics;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
#endregion

namespace InsolationAnalysis
{
    /// <summary>
    /// An updater to handle the revit model change after the analysis is displayed
    /// </summary>
    public class MassUpdater : IUpdater
    {

        /// <summary>
        /// Static, so it is shared by every updater instance and stays set until ClearMassUpdated
        /// is called.
        /// </summary>
        private static bool m_massUpdated = false;

        #region Class Members
        UpdaterId   m_UpdateId = null;
        #endregion

        private Form_Insolation m_InsolationForm;

        #region Class Implementation

        /// <summary>
        /// Construct IUpdater object
        /// </summary>
        public MassUpdater(AddInId addInId)
        {
            // Revit identifies this updater by the add-in id plus this GUID; changing the GUID
            // makes it a different updater to Revit.
            m_UpdateId = new UpdaterId(addInId, new Guid("C9D4A62E-87A9-4D88-B84F-6E1E5D066E69"));
        }

        /// <summary>
        /// The actual function to execute when the update is triggered
        /// </summary>
        /// <param name="data">Data object that contains environment information</param>
        public void Execute(UpdaterData data)
        {
            // The form singleton is looked up on the first call and cached.
            if (m_InsolationForm == null)
            {
                m_InsolationForm = Singleton<Form_Insolation>.GetInstance();
            }
            // Model changes are ignored while the insolation form is hidden, and the flag is not
            // set.
            if (!m_InsolationForm.Visible)
            {
                return;
            }

            // Set before the family document check, so edits in a family document also raise the
            // flag.
            m_massUpdated = true;

            Debug.WriteLine("Call UpdateMass");

            if (data.GetDocument().IsFamilyDocument)
                return;

            UpdateUtility.UpdateRevitModel(data.GetDocument(), data.GetAddedElementIds(), data.GetDeletedElementIds(), data.GetModifiedElementIds());
        }

        public static void ClearMassUpdated()
        {
            m_massUpdated = false;
        }
        /// <summary>
        /// The description of the updater, and it will be used while Revit user 
        /// pop up the failure message
        /// </summary>
        /// <returns>An updater Name</returns>
        public string GetAdditionalInformation()
        {
            return String.Empty;
        }

        /// <summary>
        /// Get the priority of the IUpdater when care about the order to call IUpdaters
        /// </summary>
        /// <returns>Priority of the updater</returns>
        public ChangePriority GetChangePriority()
        {
            // Sets where this updater runs relative to other updaters triggered by the same
            // change.
            return ChangePriority.FloorsRoofsStructuralWalls;
        }

        /// <summary>
        /// The updater identity
        /// </summary>
        /// <returns>The identity of the updater</returns>
        public UpdaterId GetUpdaterId()
        {
            return m_UpdateId;
        }
        
        public string GetUpdaterName()
        {
            return String.Empty;
        }

        public static bool MassUpdated
        {
            get { return m_massUpdated; }
        }

        #endregion
    }
}
