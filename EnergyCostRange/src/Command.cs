/*
 * Runs the generate-insight button: it checks sign-in and service entitlement, then requires a
 * saved, writable model and prompts Save As when one is missing. Only then does it hand off to
 * Application.GenerateAndShowAnalyzeForm. Static fields keep the last seen model path across
 * invocations within the session.
 */
using System;
using System.Windows;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using EnergyCostRange.Helpers;
using EnergyCostRange.DialogBox;

namespace EnergyCostRange
{
    /// <summary>
    /// In manual transaction mode Revit opens no transaction, so any model change must start its
    /// own.
    /// </summary>
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class Command : IExternalCommand
    {
        /// <summary>
        /// These statics persist between clicks because Revit creates a new command object each
        /// time.
        /// </summary>
        private static string modelFlnm;
        private static bool initialGenerateReq = true;
        private static bool modelFlnmChanged = false;

        AdWebServicesBaseUI adServiceUI = AdWebServicesBaseUI.GetInstance();
        public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                #region Login to A360 service.

                var adService = AdWebServicesBase.GetInstance();

                // A login prompt appears only when no session exists; if the user is still signed
                // out afterwards, the command fails.
                if (adService.IsLoggedIn().Equals(false))
                {
                    adServiceUI.Login();
                    if (adServiceUI.IsLoggedIn().Equals(false))
                    {
                        ErrorDialog eDlg = new ErrorDialog("Sign In to A360", "You need to sign in to A360 to use this service!");
                        eDlg.Show();
                        return Result.Failed;
                    }
                }

                // The entitlement check is skipped on the staging server; an Online entitlement
                // for the service blocks use.
                if (!adService.IsUsingStagingServer() && adService.GetServiceEntitlement("gbs.autodesk.com") == ServiceEntitlement.Online)
                {
                    ErrorDialog eDlg = new ErrorDialog("Account Access Issue", "You do not currently have access to Insight360!");
                    eDlg.Show();
                    return Result.Failed;
                }
                #endregion

                Application app = Application.ThisApp == null ? new Application() : Application.ThisApp;

                //Validate if user want to save the model.
                UIDocument uidoc = commandData.Application.ActiveUIDocument;
                Autodesk.Revit.DB.Document doc = uidoc.Document;

                // Records the first path that differs from the stored one; once set, the flag
                // stays true for the rest of the session.
                if (!modelFlnmChanged)
                {
                    if (doc.PathName.Length > 0 && doc.PathName != modelFlnm)
                    {
                        modelFlnm = doc.PathName;
                        modelFlnmChanged = true;
                    }
                }

                // Only unsaved, unmodified documents reach this refusal, because a saved document
                // has already set the flag above.
                if (!doc.IsModified && !modelFlnmChanged)
                {
                    ErrorDialog eDlg = new ErrorDialog("Create model to generate Insight.", "There are no Room bounding elements defined.");
                    eDlg.Show();
                    return Result.Failed;
                }


                // An unsaved or read-only model shows a self-closing notice and then opens Save
                // As.
                if (doc.PathName.Length < 1 || doc.IsReadOnlyFile)
                {
                    if (doc.PathName.Length < 1)
                    {
                        ErrorDialog eDlg = new ErrorDialog("Save model before generating insight.", "You have to save model before generating Insight!");
                        eDlg.HideCloseButton();
                        eDlg.Show();
                        eDlg.Refresh();
                        // Blocks Revit for two seconds while the notice stays visible; the Refresh
                        // above makes sure it is painted first.
                        System.Threading.Thread.Sleep(2000);
                        eDlg.Close();
                    }
                    else if (doc.IsReadOnlyFile)
                    {
                        ErrorDialog eDlg = new ErrorDialog("The file is read-only", "You have to save the model as a new file!");
                        eDlg.HideCloseButton();
                        eDlg.Show();
                        eDlg.Refresh();
                        System.Threading.Thread.Sleep(2000);
                        eDlg.Close();
                    }

                    try
                    {
                        // A cancelled Save As leaves the path and read-only state unchanged, which
                        // the re-check below catches.
                        uidoc.SaveAs();

                        if (doc.PathName.Length < 1 || doc.IsReadOnlyFile)
                        {
                            //Cancel execution as we dont know the chosen answer
                            return Result.Failed;
                        }
                        else
                        {
                            modelFlnm = doc.PathName;
                            modelFlnmChanged = true;
                        }

                    }
                    catch (System.Exception e)
                    {
                        message = e.Message;
                        return Result.Failed;
                    }
                }

                app.GenerateAndShowAnalyzeForm(commandData.Application);
                initialGenerateReq = false;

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
