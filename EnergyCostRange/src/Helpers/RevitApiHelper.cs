/*
 * Keeps three values on the active document's Project Information element through Revit extensible
 * storage, each in its own single-field schema under a fixed id: a dashboard token Guid, an owner
 * id string and a model name string. GetAndSaveDashboardToken reads the stored owner id and model
 * name, compares them with the caller's values and either returns the stored token or creates,
 * stores and returns a new one. Each Save method opens its own transaction, builds its schema on
 * first use, commits and saves the document. ExportGbxml writes a gbXML export to disk inside a
 * rolled-back transaction and loads it as XML.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using System;
using System.IO;
using System.Reflection;
using System.Xml;

namespace EnergyCostRange.Helpers
{
    public class RevitApiHelper
    {
        private static readonly string AssemblyName = Assembly.GetExecutingAssembly().Location;
        private static string configFileName = AssemblyName + ".config";
        /// <summary>
        /// Static, so every instance shares one logger, and each constructor call replaces it with
        /// one for the latest UIApplication; because all methods are instance methods, it is set
        /// before any of them logs.
        /// </summary>
        private static LogCommentToJournal _log;

        public RevitApiHelper(UIApplication uiapp)
        {
            _log = new LogCommentToJournal(uiapp);
        }

        /// <summary>
        /// Reports whether the document holds a readable token and, only when it does, writes it
        /// into dashboardToken; otherwise the ref argument keeps the caller's value.
        /// </summary>
        public bool DoesDashboardTokenExist(UIApplication uiapp, ref Guid? dashboardToken)
        {
            UIDocument uiDoc = uiapp.ActiveUIDocument;
            bool existingInfo = false;

            // Lookup returns null when no schema with this id is loaded in the session, and then
            // the result stays false.
            var schema = Schema.Lookup(new Guid("A69C42C7-0894-4D5D-92BD-253430477978"));

            if (schema != null)
            {
                var entity = new Entity(schema);
                var projectEntity = uiDoc.Document.ProjectInformation.GetEntity(schema);

                // Either Revit argument exception from the read is treated as a missing token: it
                // is logged and false is returned, while any other exception propagates to the
                // caller.
                try
                {
                    dashboardToken = projectEntity.Get<Guid>(schema.GetField("DashboardToken"));
                    _log.LogInfo("Existing DashboardToken: " + dashboardToken);
                    existingInfo = true;
                }
                catch (Autodesk.Revit.Exceptions.ArgumentNullException ane)
                {
                    _log.LogInfo("DashboardTokenToken doesn't exist.");
                    _log.LogException(ane.Message);
                    return false;
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException ae)
                {
                    _log.LogInfo("DashboardTokenToken doesn't exist.");
                    _log.LogException(ae.Message);
                    return false;
                }
            }

            return existingInfo;
        }


        /// <summary>
        /// Returns the token to use for the current user and project, reusing the stored one only
        /// when the stored owner id equals currentAdskguid, the token schema is loaded and the
        /// stored model name equals currentProjectname; currentAdskguid must be non-null because
        /// Equals is called on it, and currentProjectname too once the owner ids match.
        /// </summary>
        public Guid GetAndSaveDashboardToken(UIApplication uiapp, string currentAdskguid, string currentProjectname)
        {
            UIDocument uiDoc = uiapp.ActiveUIDocument;

            // Both helpers return an empty string when their schema is not loaded or the read
            // throws, so a file with no stored owner never matches a non-empty current id.
            string userIdInFile = GetUserIdFromRevitFile(uiapp);
            string modelName = GetModelNameFromRevitFile(uiapp);
            Guid dashboardToken;

            // Example: a file last handled by a different id, or by none, goes to the final else,
            // which stores a new token plus currentAdskguid and currentProjectname; an empty
            // currentAdskguid would match a file with no stored id.
            if (currentAdskguid.Equals(userIdInFile))
            {
                var schema = Schema.Lookup(new Guid("A69C42C7-0894-4D5D-92BD-253430477978"));
                if (schema != null)
                {
                    // Only when the stored model name matches is the stored token read; a
                    // different or missing name is handled by the else branch as another model.
                    if (currentProjectname.Equals(modelName))
                    {
                        var entity = new Entity(schema);
                        var projectEntity = uiDoc.Document.ProjectInformation.GetEntity(schema);

                        // If the token read fails here, a fresh token is stored, but the model
                        // name is not rewritten because it already matches.
                        try
                        {
                            dashboardToken = projectEntity.Get<Guid>(schema.GetField("DashboardToken"));
                            _log.LogInfo("Existing DashboardToken: " + dashboardToken);
                        }
                        catch (Autodesk.Revit.Exceptions.ArgumentNullException ane)
                        {
                            _log.LogInfo("DashboardTokenToken doesn't exist.");
                            _log.LogException(ane.Message);
                            dashboardToken = Guid.NewGuid();
                            _log.LogInfo("New DashboardToken: " + dashboardToken);
                            this.SaveDashboardToken(uiapp, "Saving New Dashboard token into document", dashboardToken);
                        }
                        catch (Autodesk.Revit.Exceptions.ArgumentException ae)
                        {
                            _log.LogInfo("DashboardTokenToken doesn't exist.");
                            _log.LogException(ae.Message);
                            dashboardToken = Guid.NewGuid();
                            _log.LogInfo("New DashboardToken: " + dashboardToken);
                            this.SaveDashboardToken(uiapp, "Saving New Dashboard token into document", dashboardToken);
                        }
                    }
                    else
                    {
                        _log.LogInfo("Model Name does not exist or not the same..  Creating a new one");
                        dashboardToken = Guid.NewGuid();
                        _log.LogInfo("New DashboardToken: " + dashboardToken);
                        this.SaveDashboardToken(uiapp, "Saving New Dashboard token into document", dashboardToken);
                        _log.LogInfo("Saving New  ECRModelName: " + currentProjectname);
                        this.SaveModelName(uiapp, "Saving ECRModelName into document", currentProjectname);
                    }
                }
                else
                {
                    // The token schema is not loaded in this session, so a new token and the model
                    // name are stored, while the owner id, which already matches, is left as it
                    // is.
                    _log.LogInfo("DashboardToken does not exist..  Creating a new one");
                    dashboardToken = Guid.NewGuid();
                    _log.LogInfo("New DashboardToken: " + dashboardToken);
                    this.SaveDashboardToken(uiapp, "Saving New Dashboard token into document", dashboardToken);
                    _log.LogInfo("Saving New  ECRModelName: " + currentProjectname);
                    this.SaveModelName(uiapp, "Saving ECRModelName into document", currentProjectname);
                }
            }
            else
            {
                // Each Save call runs its own transaction and document save, so this branch saves
                // the file three times, in the order token, owner id, model name.
                dashboardToken = Guid.NewGuid();
                _log.LogInfo("New DashboardToken: " + dashboardToken);
                this.SaveDashboardToken(uiapp, "Saving New Dashboard token into document", dashboardToken);
                _log.LogInfo("Saving New  ADSKGUID: " + currentAdskguid);
                this.SaveUserId(uiapp, "Saving ADSKGUID into document", currentAdskguid);
                _log.LogInfo("Saving New  ECRModelName: " + currentProjectname);
                this.SaveModelName(uiapp, "Saving ECRModelName into document", currentProjectname);
            }

            // Every branch assigns dashboardToken before this point, either from storage or from
            // Guid.NewGuid.
            return dashboardToken;
        }

        /// <summary>
        /// Builds the schema only when none of the fixed id is loaded yet, and writes the token
        /// under that id.
        /// </summary>
        public void SaveDashboardToken(UIApplication uiapp, string transactionTextCaption, Guid newDashboardToken)
        {
            _log.LogInfo("Saving DashboardToken into revit document: " + newDashboardToken);
            UIDocument uiDoc = uiapp.ActiveUIDocument;

            // If Start does not return Started, nothing is stored or saved and no error is raised;
            // only the log lines are written.
            using (var transaction = new Transaction(uiDoc.Document))
            {
                if (transaction.Start(transactionTextCaption) == TransactionStatus.Started)
                {
                    var schema = Schema.Lookup(new Guid("A69C42C7-0894-4D5D-92BD-253430477978"));
                    if (schema == null)
                    {
                        var schemaBuilder = new SchemaBuilder(new Guid("A69C42C7-0894-4D5D-92BD-253430477978"));
                        // Read access is public, so any add-in can read the field; write access is
                        // left at the builder's default.
                        schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
                        schemaBuilder.AddSimpleField("DashboardToken", typeof (Guid)).
                            SetDocumentation("A unique id to reference a OneEnergy Dashboard instance.");
                        schemaBuilder.SetSchemaName("DashboardToken");
                        // Finish registers the schema in memory, so later Lookup calls with this
                        // id find it.
                        schema = schemaBuilder.Finish();
                    }
                    // The new entity holds only this value, and SetEntity replaces any entity of
                    // the same schema already on Project Information, so the previous token is
                    // overwritten.
                    var entity = new Entity(schema);
                    var field = schema.GetField("DashboardToken");
                    entity.Set(field, newDashboardToken);
                    uiDoc.Document.ProjectInformation.SetEntity(entity);

                    // Commit comes before Save because Revit does not save a document while a
                    // transaction is open.
                    transaction.Commit();
                    uiDoc.Document.Save();
                }
            }

            _log.LogInfo("Done saving DashboardToken into revit document: " + newDashboardToken);
        }

        /// <summary>
        /// Returns the stored owner id, or an empty string when the owner schema is not loaded or
        /// the read throws one of the Revit argument exceptions below.
        /// </summary>
        public string GetUserIdFromRevitFile(UIApplication uiapp)
        {
            UIDocument uiDoc = uiapp.ActiveUIDocument;

            string projectUserId = string.Empty;

            // This owner id schema has its own fixed id, different from the token schema's, so the
            // two are separate schemas with separate entities on the same element.
            Schema schema = Schema.Lookup(new Guid("A69C42C7-1234-4D5D-92BD-253430477978"));

            if (schema != null)
            {
                var entity = new Entity(schema);
                var projectEntity = uiDoc.Document.ProjectInformation.GetEntity(schema);

                try
                {
                    projectUserId = projectEntity.Get<string>(schema.GetField("ADSKGUID"));
                    _log.LogInfo("Existing adskGuid: " + projectUserId);
                }
                catch (Autodesk.Revit.Exceptions.ArgumentNullException ane)
                {
                    _log.LogInfo("ADSKGUID doesn't exist.");
                    _log.LogException(ane.Message);
                    return projectUserId;
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException ae)
                {
                    _log.LogInfo("ADSKGUID doesn't exist.");
                    _log.LogException(ae.Message);
                    return projectUserId;
                }
            }
            return projectUserId;
        }

        /// <summary>
        /// Uses the same transaction, build-on-first-use, overwrite and save steps as
        /// SaveDashboardToken, applied to the owner id schema with a string field.
        /// </summary>
        public void SaveUserId(UIApplication uiapp, string transactionTextCaption, string userId)
        {
            _log.LogInfo("Saving ADSKGUID into revit document: " + userId);
            UIDocument uiDoc = uiapp.ActiveUIDocument;

            using (var transaction = new Transaction(uiDoc.Document))
            {
                if (transaction.Start(transactionTextCaption) == TransactionStatus.Started)
                {
                    var schema = Schema.Lookup(new Guid("A69C42C7-1234-4D5D-92BD-253430477978"));
                    if (schema == null)
                    {
                        var schemaBuilder = new SchemaBuilder(new Guid("A69C42C7-1234-4D5D-92BD-253430477978"));
                        schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
                        schemaBuilder.AddSimpleField("ADSKGUID", typeof (string)).
                            SetDocumentation("A unique id to reference the owner of the revit file.");
                        schemaBuilder.SetSchemaName("ADSKGUID");
                        schema = schemaBuilder.Finish();
                    }
                    var entity = new Entity(schema);
                    var field = schema.GetField("ADSKGUID");
                    entity.Set(field, userId);
                    uiDoc.Document.ProjectInformation.SetEntity(entity);

                    transaction.Commit();
                    uiDoc.Document.Save();
                }
            }

            _log.LogInfo("Done saving ADSKGUID into revit document: " + userId);
        }

        /// <summary>
        /// Mirrors GetUserIdFromRevitFile for the model name schema: it returns an empty string
        /// when the schema is absent or the read fails.
        /// </summary>
        public string GetModelNameFromRevitFile(UIApplication uiapp)
        {
            UIDocument uiDoc = uiapp.ActiveUIDocument;

            string modelName = string.Empty;

            Schema schema = Schema.Lookup(new Guid("A69C42C7-1235-4D5D-92BD-253430477978"));

            if (schema != null)
            {
                var entity = new Entity(schema);
                var projectEntity = uiDoc.Document.ProjectInformation.GetEntity(schema);

                try
                {
                    modelName = projectEntity.Get<string>(schema.GetField("ECRModelName"));
                    _log.LogInfo("Existing ModelName: " + modelName);
                }
                catch (Autodesk.Revit.Exceptions.ArgumentNullException ane)
                {
                    _log.LogInfo("ModelName doesn't exist.");
                    _log.LogException(ane.Message);
                    return modelName;
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException ae)
                {
                    _log.LogInfo("ModelName doesn't exist.");
                    _log.LogException(ae.Message);
                    return modelName;
                }
            }
            return modelName;
        }

        /// <summary>
        /// Uses the same steps as SaveDashboardToken for the model name schema, so it also saves
        /// the document after committing.
        /// </summary>
        public void SaveModelName(UIApplication uiapp, string transactionTextCaption, string modelName)
        {
            _log.LogInfo("Saving modelName into revit document: " + modelName);
            UIDocument uiDoc = uiapp.ActiveUIDocument;

            using (var transaction = new Transaction(uiDoc.Document))
            {
                if (transaction.Start(transactionTextCaption) == TransactionStatus.Started)
                {
                    var schema = Schema.Lookup(new Guid("A69C42C7-1235-4D5D-92BD-253430477978"));
                    if (schema == null)
                    {
                        var schemaBuilder = new SchemaBuilder(new Guid("A69C42C7-1235-4D5D-92BD-253430477978"));
                        schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
                        schemaBuilder.AddSimpleField("ECRModelName", typeof (string)).SetDocumentation(
                            "ECR ModelName revit file.");
                        schemaBuilder.SetSchemaName("ECRModelName");
                        schema = schemaBuilder.Finish();
                    }
                    var entity = new Entity(schema);
                    var field = schema.GetField("ECRModelName");
                    entity.Set(field, modelName);
                    uiDoc.Document.ProjectInformation.SetEntity(entity);

                    transaction.Commit();
                    uiDoc.Document.Save();
                }
            }

            _log.LogInfo("Done saving modelName into revit document: " + modelName);
        }

        /// <summary>
        /// Exports the active document's energy model to a gbXML file and loads it into an
        /// XmlDocument; the model changes made for the export are rolled back, but the written file
        /// stays on disk.
        /// </summary>
        public XmlDocument ExportGbxml(UIApplication uiapp, string transactionTextCaption)
        {
            UIDocument uiDoc = uiapp.ActiveUIDocument;
            Application ecrApplication = new Application();
            // Only the folder of the path from GetECRuserFilePath is used; it is both the export
            // folder and where the file is read back from.
            string exportLocation = Path.GetDirectoryName(ecrApplication.GetECRuserFilePath());
            string exportFileName = "exported_model";
            Autodesk.Revit.DB.Analysis.EnergyDataSettings energySettings = Autodesk.Revit.DB.Analysis.EnergyDataSettings.GetFromDocument(uiDoc.Document);
            Uri saveAsLocation = new Uri(string.Format("{0}\\{1}.xml", exportLocation, exportFileName));
            XmlDocument gbxmlDoc = new XmlDocument();

            try
            {
                // With no energy settings nothing is exported, and the load below reads whatever
                // file is already at that path or throws.
                if (energySettings != null)
                {
                    using (Transaction transaction = new Transaction(uiDoc.Document))
                    {
                        if (transaction.Start(transactionTextCaption) == TransactionStatus.Started)
                        {
                            // Only the two single-source modes are widened to the combined mode;
                            // any other analysis type is kept.
                            if ((energySettings.AnalysisType == Autodesk.Revit.DB.Analysis.AnalysisMode.BuildingElements) ||
                                (energySettings.AnalysisType == Autodesk.Revit.DB.Analysis.AnalysisMode.ConceptualMasses))
                            {
                                energySettings.AnalysisType = Autodesk.Revit.DB.Analysis.AnalysisMode.ConceptualMassesAndBuildingElements;
                            }
                            // Get the detailed model
                            Autodesk.Revit.DB.Analysis.EnergyAnalysisDetailModel energyDetailModel = Autodesk.Revit.DB.Analysis.EnergyAnalysisDetailModel.GetMainEnergyAnalysisDetailModel(uiDoc.Document);
                            // Any existing detail model is removed and a new one is created from
                            // building elements, matching the BuildingElement export type set
                            // below.
                            if (energyDetailModel != null)
                            {
                                // Delete the detailed model.
                                uiDoc.Document.Delete(energyDetailModel.Id);
                            }
                            Autodesk.Revit.DB.Analysis.EnergyAnalysisDetailModelOptions energyDetailModelOptions = new Autodesk.Revit.DB.Analysis.EnergyAnalysisDetailModelOptions();
                            energyDetailModelOptions.EnergyModelType = Autodesk.Revit.DB.Analysis.EnergyModelType.BuildingElement;
                            // It will recreate the detailed model for the document
                            Autodesk.Revit.DB.Analysis.EnergyAnalysisDetailModel.Create(uiDoc.Document, energyDetailModelOptions);

                            GBXMLExportOptions exportSettings = new GBXMLExportOptions();
                            exportSettings.ExportEnergyModelType = ExportEnergyModelType.BuildingElement;

                            uiDoc.Document.Export(exportLocation, exportFileName, exportSettings);

                            // Rolling back undoes the analysis type change and the detail model
                            // rebuild in the document; the file written during the transaction is
                            // not affected.
                            transaction.RollBack();
                        }
                    }
                }

                // This load is also reached when the transaction did not start, in which case it
                // reads any earlier export at the same path.
                gbxmlDoc.Load(saveAsLocation.AbsoluteUri);
            }
            catch (Exception e)
            {
                // Any failure, including a missing or invalid export file, is logged to the
                // journal and replaced by a generic exception, so callers see only that message
                // and the original exception is not attached.
                _log.LogException(e.Message);
                throw new Exception("Gbxml Export Failed.");
            }

            return gbxmlDoc;
        }
    }
}
