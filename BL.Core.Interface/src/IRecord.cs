using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.Serialization;
using System.ServiceModel;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.CustomException;


namespace BL.Core.Interface
{
    [DataContractAttribute]
    [FlagsAttribute]
    public enum CreateRelationship
    {
        [EnumMemberAttribute]
        None = 0x01,
        [EnumMemberAttribute]
        New = 0x02,
        [EnumMemberAttribute]
        Pool = 0x04,
        [EnumMemberAttribute]
        Recreated = 0x08,

        // the names the records' origin is read under: loaded or existing (a record built while the document is
        // not edited, as from the DB), newly added, selected from the pool
        Normal = None,
        NONE = None,
        Loading = None,
        Extend = None,
        Deleted = None,
        RefSet = None,
        Added = New,
        RecordSet = New,
        Copied = New,
        Constructor = New,
        PerformanceTuning = New,
        Selected = Pool,
        System = Pool,
        // the names the model tiering reads for records it adds, and a record that is no sub record of its parent
        Add = New,
        eCreateClass = New,
        ePersistent = New,
        // the names the constructor reads for records that a user or the constructor adds
        ByUser = New,
        Aggregation = New,
        // the name the operations read for the records of a new configuration
        Created = New,
        [EnumMemberAttribute]
        NOT_SUB_REC = 0x10
    }

    [ServiceContract]
    public interface IRecord : INodeSet
    {
        //the index of this Record is in corresponding RecordSet 
        int RecNum { get; }
        int UIRecNum { get; }
        //used to searching the specified record
        string UUID { get; set; }
        //alias is needed as the caption of weak type pool record
        //otherwise for other record, alias = UUID
        string Alias { get; }
        byte[] Timestamp { get; set; }
        OptionsCollection OrignalMinimumOption { get; set; }

        //to help track the checkcons for new created fields
        CreateRelationship CreateRel { get; set; }

        IList<IRefField> ListAllReferFields();

        IList<IRefField> ListAllReferFieldsInSet(string setName);

        IList<IRefField> ListAllReferFieldsFromNode(INode fromNode);
    }

    /// <summary>
    /// Represent one field in one record
    /// </summary>
    public interface IRefField : IField
    {
        string[] ValidChoices { get; }
        string[] AllChoicesPlusValue { get; }
        IList<IRecord> AllAvailableRecords { get; }
        IList<IRecord> AllUISelectableRecords { get; }
        IList<string> PrependKeys { get; }
        bool ValidateAvailableRecord(IRecord record);
        bool ValidatePrependItem(string value);
        bool UIValidatePrependItem(string prependValue);
        bool UIValidateAvailableRecord(IRecord record);

        IList<KeyValuePair<int, ValueChoiceInfo>> PrependKeyValueList { get; set; }
        

        /// <summary>
        /// set the default value the index of the record in the SetType set, it is an index to the record, it is not the record's uuid
        /// this value MUST be updated when the space of SetType is refreshed
        /// </summary>
        string Default { get; set; }
        string DefaultOriginal { get; }
        string RecSetPath { get; }
        IList<string> MasterFieldPath { get; set; }
        IRefField MasterField { get; }

        IRecord SelRecord { get; }

        string Value { get; set; }

        IList<string> AvaiRefSetTypeLst { get;}
        IList<string> AvaiRefSetTypeLstOriginal{ get; set; }
        string CurReferSetType { get; set; }

        void ForceSetValue(string setType, string Value);

        bool CanSetValueAccordingToCurContext(string newValue);

        IList<ConsMethodInfo> ConValidSelRecord { get; }
        IList<ConsMethodInfo> ConValidPrependValue { get; }
        ConsMethodInfo ConReferSetTypeList { get; }


        bool IsValuePrepend { get; }

        bool IsCurValueIsInvalidIndex { get; }

        bool IsCurValuePrependValue { get; }

        //the selected record maybe valid, but if it is not exist in the record space of the set which is referenced by SetType, also disable to be seleced as referred record
        bool isCurValueSelRecodUnAvailable { get; }

        /// <summary>
        /// set to true, then the default behaviors the field maybe like that, if the UUID of the record(which was selected by this field) does not valid, then the UUID does not exist in DB
        /// and if it is refered in UI, the value of the datacontext is (uuid,false), and the default value(uuid,true) will set to the field refer field(in DB level)
        /// set to false, then this field behavior like that DM, when the exist items in another set is deleted, then this refer field is not be handled(we just keep the refer value, and test) 
        /// </summary>
        bool GlobalRefer { get; set; }
        bool IsRerferPool { get; }

        bool RefSetAvailable { get; }
        int GetItemIndexOfField();

        bool TryParseStringValueToValue(string strValue, out string referValue);

        bool IsCurDefaultValuePrependValue();

        string ResetReferenceTo { get; set; }

        void ResetReference(bool forceToDefault);

    }
}
