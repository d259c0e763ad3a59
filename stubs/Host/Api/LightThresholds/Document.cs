// Stand-in for the host API, the document-level parts a lighting analysis add-in calls: transaction
// groups, the model's gbXML id and unit conversion (shared parameters: Api/Insolation/Model.cs).
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    /// <summary>Groups transactions: RollBack undoes every transaction committed since Start.</summary>
    public class TransactionGroup : IDisposable
    {
        private readonly Document document;
        private TransactionStatus status = TransactionStatus.Uninitialized;

        public TransactionGroup(Document document, string name)
        {
            this.document = document;
            Name = name;
        }

        public string Name { get; }

        public TransactionStatus Start()
        {
            if (document.groupUndo != null || document.openTransaction != null)
                throw new Exceptions.InvalidOperationException("A transaction or group is already open in the document.");
            document.groupUndo = new List<Action>();
            return status = TransactionStatus.Started;
        }

        /// <summary>Keeps what the group's transactions did, as one step.</summary>
        public TransactionStatus Assimilate()
        {
            if (status != TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The group has not been started.");
            document.groupUndo = null;
            return status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            if (status != TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The group has not been started.");
            var steps = document.groupUndo;
            document.groupUndo = null;
            for (int i = steps.Count - 1; i >= 0; i--) steps[i]();
            return status = TransactionStatus.RolledBack;
        }

        public void Dispose()
        {
            if (status == TransactionStatus.Started) RollBack();
        }
    }

    public static class ExportUtils
    {
        private const string IdParameter = "gbXML Document Id";

        /// <summary>
        /// The model's gbXML id: made once and kept in the model's project information, so that it
        /// stays the same across sessions once the model is saved.
        /// </summary>
        public static Guid GetGBXMLDocumentId(Document document)
        {
            var info = document.ProjectInformation;
            var p = info.LookupParameter(IdParameter);
            if (p == null)
            {
                p = info.AddParameter(IdParameter, StorageType.String);
                p.Value = Guid.NewGuid().ToString();
                document.IsModified = true;
            }
            return Guid.Parse(p.AsString());
        }
    }

    public enum DisplayUnitType { DUT_DECIMAL_DEGREES }

    public static class UnitUtils
    {
        /// <summary>Internal angles are radians.</summary>
        public static double ConvertFromInternalUnits(double value, DisplayUnitType unit) => value * 180 / Math.PI;
    }
}
