/*
 * Opens the Insight 360 form from a ribbon command, first showing a login prompt if the user is
 * not signed in.
 */
using System;
using Autodesk.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace EnergyCostRange
{
    /// <summary>
    ///     Show On Demand (Insight360)
    ///     This class shows 'Show Insight360' form when clicked on the Autodesk Insight button
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ShowInsight360 : IExternalCommand
    {
        private readonly AdWebServicesBaseUI adServiceUI = AdWebServicesBaseUI.GetInstance();

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // The login outcome is not checked, so the form is shown whether or not sign-in
                // succeeded.
                if (AdWebServicesBase.GetInstance().IsLoggedIn().Equals(false))
                {
                    adServiceUI.Login();
                }

                // Uses the running Application instance when ThisApp is set, otherwise a new one.
                var app = Application.ThisApp ?? new Application();
                app.ShowInsight360Form(commandData.Application);
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                message = e.Message;
                return Result.Failed;
            }
        }
    }
}
