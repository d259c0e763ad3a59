/*
 * Returns a per-document GUID string kept in a project information parameter, creating and storing
 * one the first time it is asked for. It scans the project information parameters for the name in
 * PersistenceUtility.DocumentGuidParamName and returns null if no parameter matches.
 */
#region Namespaces
using System;

using Autodesk.Revit.DB;
#endregion

namespace InsolationAnalysis
{
    class DocumentUtility
    {
        /// <summary>
        /// Retrieve the document identifier in the Revit file
        /// </summary>
        /// <param name="doc">Document</param>
        /// <returns>Return the GUID for the document</returns>
        public static string GetDocumentIdentifier(Document doc)
        {
            string resultGuid = null;

            ParameterSet paramSet = doc.ProjectInformation.Parameters;
            foreach (Parameter param in paramSet)
            {
                if (param.Definition.Name == PersistenceUtility.DocumentGuidParamName)
                {
                    if (null == param.AsString() ||
                        param.AsString().Trim() == String.Empty)
                    {
                        // Writes a new GUID only when the value is null, empty or whitespace, and
                        // does so in its own transaction, so the call must come where the document
                        // can start one. Later calls read the stored value back.
                        using (Transaction transaction = new Transaction(doc,
                                            "Set document guid for SAR"))
                        {
                            transaction.Start();
                            param.Set(Guid.NewGuid().ToString());
                            transaction.Commit();
                        }
                    }

                    resultGuid = param.AsString();

                    break;
                }
            }

            return resultGuid;
        }
    }
}
