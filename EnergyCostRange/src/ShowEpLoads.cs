/*
 * Shows the loads report from the latest energy simulation and brings its gbXML into the model.
 * After making sure the user is signed in, it asks Application for the results path. When that
 * path is an existing file, it is opened as a zip and loadsreport.xml and loadsreport.html are
 * extracted into the ECR user folder. The HTML is then shown in a ViewResult window, and the XML
 * is imported into the active document inside a transaction. A result of "inprocess", or any other
 * value that is not a file, leads to an explanatory dialog, and exceptions become a failed result
 * carrying their message.
 */
using System;
using System.IO;
using System.IO.Compression;
using Autodesk.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using EnergyCostRange.DialogBox;

namespace EnergyCostRange
{
    /// <summary>
    ///     ShowEpLoads class
    ///     Extracts the loads report html and gbXML from the simulation results, shows the report and imports the gbXML
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ShowEpLoads : IExternalCommand
    {
        private AdWebServicesBaseUI adServiceUI = AdWebServicesBaseUI.GetInstance();

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                if (AdWebServicesBase.GetInstance().IsLoggedIn().Equals(false))
                {
                    adServiceUI.Login();
                    if (adServiceUI.IsLoggedIn().Equals(false))
                    {
                        ErrorDialog error = new ErrorDialog("Sign In to A360",
                            "You need to sign in to A360 to use this service!");
                        error.Show();
                        return Result.Failed;
                    }
                }

                string epSimsResult;
                var uiApp = commandData.Application;
                var app = Application.ThisApp ?? new Application();
                epSimsResult = app.GetEpSimResults(uiApp);
                if (File.Exists(epSimsResult))
                {
                    string ecrUserFilePath = app.GetECRuserFilePath();
                    string reportPath = $"{ecrUserFilePath}\\loadsreport.html";
                    string xmlData = $"{ecrUserFilePath}\\loadsreport.xml";
                    // Earlier copies are removed first so that a report missing from this zip does
                    // not leave an old one behind. File.Delete does nothing when the file is
                    // absent.
                    File.Delete(reportPath);
                    File.Delete(xmlData);
                    using (ZipArchive archive = ZipFile.OpenRead(epSimsResult))
                    {
                        foreach (ZipArchiveEntry entry in archive.Entries)
                        {
                            if (entry.FullName.Equals("loadsreport.xml"))
                            {
                                // ExtractToFile without an overwrite flag throws if the target
                                // exists, hence the delete right before each extraction.
                                File.Delete(xmlData);
                                entry.ExtractToFile(xmlData);
                            }

                            if (entry.FullName.Equals("loadsreport.html"))
                            {
                                File.Delete(reportPath);
                                entry.ExtractToFile(reportPath);
                            }
                        }
                    }

                    ViewResult view = new ViewResult(commandData.Application);
                    view.webView1.LoadUrl(reportPath);
                    view.Show();

                    ImportEpLoadsgbXML(uiApp, xmlData);
                }
                //User has not genertated EE Insight in current session
                else
                {
                    // Both no-result cases return Succeeded after showing their dialog; only a
                    // sign-in failure or an exception yields Failed.
                    if (epSimsResult == "inprocess")
                    {
                        ErrorDialog error = new ErrorDialog("No loads results available. ",
                            "The Insight is being generated. Please try again later.");
                        error.Show();
                        return Result.Succeeded;
                    }
                    else
                    {
                        ErrorDialog error = new ErrorDialog("No loads results available. ",
                            "Create a model with Spaces and generate insight.");
                        error.Show();
                    }
                }

                return Result.Succeeded;
            }
            catch (Exception e)
            {
                message = e.Message;
                return Result.Failed;
            }
        }

        /// <summary>
        /// Imports the given gbXML into the active document with default options inside a named
        /// transaction, which Revit requires for document changes. The transaction is committed
        /// whatever Import returns, and that return value is passed back.
        /// </summary>
        public bool ImportEpLoadsgbXML(UIApplication uiApp, String gbXMLflnm)
        {
            GBXMLImportOptions importOptions = new GBXMLImportOptions();
            Document document = uiApp.ActiveUIDocument.Document;
            var trans = new Transaction(document);
            trans.SetName("Import GBXML");
            trans.Start();
            bool isImport = document.Import(gbXMLflnm, importOptions);
            trans.Commit();
            return isImport;
        }
    }
}
