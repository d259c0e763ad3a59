/*
 * Declares the data contracts exchanged with the simulation service: request bodies for creating a
 * project or a run, the result-file payload, and the run and run-status shapes read back from
 * responses. RestApi fills the request types, serializes them as XML or JSON, and deserializes
 * response bodies into the others.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;


namespace EnergyCostRange.GbsApi.DataContracts {
    /// <summary>
    /// Posted as JSON by CreateBaseRunDashboardOpenApi; nullable members that are unset are written
    /// as null, and Base64EncodedGbxml carries the zipped gbXML as Base64 text.
    /// </summary>
    [DataContract(Namespace = "http://gbs.autodesk.com/gbs/api/DataContract/")]
    public class NewRunItem {
        [DataMember]
        public int ProjectId { get; set; }

        [DataMember]
        public string RunTitle { get; set; }

        [DataMember]
        public Guid ClientToken { get; set; }   //GUID from the Add-In

        [DataMember]
        public Guid? DashboardToken { get; set; }

        [DataMember]
        public string Base64EncodedGbxml { get; set; }

        [DataMember]
        public bool? NotifyByEmail { get; set; }

        [DataMember]
        public string ClientType { get; set; }
    }

    [DataContract(Namespace = "http://gbs.autodesk.com/gbs/api/DataContract/")]
    public class SimulationRunFileItem {
        [DataMember]
        public string FileName { get; set; }

        /// <summary>
        /// Raw bytes that GetEpLoadsResultsZip writes to disk; only the last segment of FileName is
        /// kept there as the local name.
        /// </summary>
        [DataMember]
        public byte[] FileStream { get; set; }
    }

    public class DataContractNamespace {
    }

    /// <summary>
    /// Posted as XML by CreateProject through DataContractSerializer, which writes members in
    /// alphabetical order because none sets an Order.
    /// </summary>
    [DataContract(Namespace = "http://gbs.autodesk.com/gbs/api/DataContract/")]
    public class NewProjectItem {
        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public bool Demo { get; set; }

        [DataMember]
        public int BuildingTypeId { get; set; }

        [DataMember]
        public int ScheduleId { get; set; }

        [DataMember]
        public double Latitude { get; set; }

        [DataMember]
        public double Longitude { get; set; }

        [DataMember]
        public int WeatherId { get; set; }

        [DataMember]
        public float ElecCost { get; set; }

        [DataMember]
        public float FuelCost { get; set; }
        
        [DataMember]
        public string CultureInfo { get; set; }
    }

    /// <summary>
    /// The lower-case names matter because DataMember without a Name uses the property name as the
    /// JSON key; a response key that does not match leaves the member at its default, 0 or null.
    /// </summary>
    [DataContract(Namespace = "http://gbs.autodesk.com/gbs/api/DataContract/")]
    public class Run {
        [DataMember]
        public int runId { get; set; }
        [DataMember]
        public int altRunId { get; set; }
        [DataMember]
        public RunStatus runStatus { get; set; }
    }

    [DataContract(Namespace = "http://gbs.autodesk.com/gbs/api/DataContract/")]
    public class RunStatus {
        [DataMember]
        public string status { get; set; }

        [DataMember]
        public int currentStep { get; set; }

        [DataMember]
        public int totalSteps { get; set; }

        [DataMember]
        public altRuns altRuns { get; set; }        
    }

    /// <summary>
    /// Run counts nested under RunStatus in the status response.
    /// </summary>
    [DataContract(Namespace = "http://gbs.autodesk.com/gbs/api/DataContract/")]
    public class altRuns {
        [DataMember]
        public int total { get; set; }

        [DataMember]
        public int failed { get; set; }

        [DataMember]
        public int completed { get; set; }
    }
}
