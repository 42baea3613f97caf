using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Pritatro.CommonCPS.Server.EntityModel;

namespace DB.Interface
{
    /// <summary>
    /// Used to provide service of DB including:
    /// 1. get all sets name
    /// 2. get all fields name
    /// 3. get records for a set
    /// 4. update records
    /// 5. delete records
    /// 6. add records
    /// 7. Get records referecing a set
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface IDataProvider
    {
        /// <summary>
        /// Return all the configurations
        /// </summary>
        [OperationContract]
        List<ConfigurationSummary> RetreiveConfigNameList();
        /// <summary>
        /// Retrieve radio names only
        /// </summary>
        [OperationContract]
        List<string> RetrieveRadioNameList();

        [OperationContract]
        List<SetSummary> GetSummaryFormSetPool(string setName);

        /// <summary>
        /// get the set information from the master
        /// </summary>
        /// <param name="parentSetName"> which set in master will be the master </param>
        /// <param name="recordUuid">Set's reocrds uuid</param>
        [OperationContract]
        List<SetSummary> GetSummaryFormSetBySlaveUuid(string setName, string parentSetName, string recordUuid);

        /// <summary>
        /// get set records witout values
        /// </summary>
        DBNode RetriveRecordStructure(string setName, string uiType = "set");
        [OperationContract]
        /// <summary>
        /// Return the records related to the set
        /// </summary>
        /// <param name="setName">set name</param>
        /// <param name="recusive">Whether retrieve all the childrens' records</param>
        /// <returns>Return the set's records</returns>
        DBNode RetriveRecords(string setName, string uiType = "set", bool recusive = false);


        [OperationContract(Name = "RetriveRecordsByUuidList")]
        DBNode RetriveRecords(string setName, List<string> uuidList, string uiType = "set", bool recusive = false);



        [OperationContract]
        /// <param name="nodes">Structured records to update, where the records must be treat as one set
        /// The record uuid must exist. Refer with the same set, the only diferent is the value is string, not stream</param>
        /// <param name="relationshipChanges">How the records are refered. For example, A records refere B records. 
        /// This is described as 
        /// RelationshipMap map
        /// {
        ///     ReferedRecordPath = {configuration,zone.default,ConventionalChannel.CH001},
        ///     Referee = A records struct
        ///     OperationList={ADD}
        /// } 
        /// 
        /// Can also be used to described the childrent is delete. For example,
        /// RelationshipMap map
        /// {
        ///     ReferedRecordPath = {root},
        ///     Referee = B records struct
        ///     OperationList={DELETE}
        /// }
        /// </param>
        void ModifyRecords(List<DBUpdate> nodes, List<RelationshipMap> relationshipChanges);

        [OperationContract]
        void DeleteRecords(List<RecordSummary> records);

        [OperationContract]
        List<string> AddRecords(List<DBNode> nodes, string setName, string uiType);

        [OperationContract]
        Dictionary<string, List<ReferenceMap>> RetrieveRecordReferedBy(List<string> uuidList, string uiType);

        [OperationContract]
        DBNode RetrieveRecordsFromOneSet(string setName, string parentSetName, string parentSetUUID, string uiType="set");
    }

}
