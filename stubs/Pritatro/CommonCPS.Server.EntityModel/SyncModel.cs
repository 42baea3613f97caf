// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: the sync data that the BL hands to the
// server beside a configuration (per-record sync fields and options, merged configuration-level data, version stamps)
// and the sync entities it is merged into; only the members that the parts use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// The kinds of sync data, as the sync maps name them (MapOfSyncItem.EmType).
    /// </summary>
    public enum SyncDataTypes
    {
        Basic,
        Radio,
        Codeplug,
        CodeplugProperties,
        RadioProperties,
        APXRadioSystem,
        ASTRORadioSystem,
        ReferenceRadioSystem,
        FNERadioSystem,
        APXDataProfile,
        APXZone,
        LanguagePack,
        VoiceAnnouncement,
        TextToSpeech,
        Apk_Application,
        Apk_DisplayedApps,
        PCRKey,
        PCRRadioSystem,
        PCRPCRSiteSelection,
        PCRSiteSelectionList,
        PCRDeviceCertificate,
        PCREntityCertMapAttribute
    }

    /// <summary>
    /// An entity that the DB keys by a UUID.
    /// </summary>
    public interface IEntity
    {
        Guid Uuid { get; set; }
    }

    /// <summary>
    /// One synced field: its id and value (a value, or a List of SyncData_FieldItem for nested data).
    /// </summary>
    [Serializable]
    public partial class SyncData_FieldItem
    {
        public string FieldID { get; set; }

        public object FieldValue { get; set; }
    }

    public partial class Configuration : IEntity
    {
        public Guid Uuid { get; set; }

        public string Name { get; set; }

        public ProductFamily ProductFamily { get; set; }
    }

    public partial class ConfigurationExtention
    {
        public int VersionStamp { get; set; }

        public Guid ConfigurationUuid { get; set; }

        public int HOptionVersionStamp { get; set; }

        public int SyncDataVersionStamp { get; set; }

        /// <summary>The sync records of the configuration's top records, by record UUID.</summary>
        public Dictionary<Guid, SyncDataSourceOfRecord> SyncRecords { get; set; }

        /// <summary>The configuration-level sync data merged from SyncRecords.</summary>
        public DBNodeDataModels.SyncDataSourceOfConfiguration OSyncDataSource { get; set; }
    }

    public partial class Radio : IEntity
    {
        public Guid Uuid { get; set; }
    }

    public partial class Codeplug : IEntity
    {
        public Guid Uuid { get; set; }

        public int BLLSyncDataVersionStamp { get; set; }

        public int HOptionVersionStamp { get; set; }

        public Guid? ConfigurationUuid { get; set; }
    }

    #region options
    /// <summary>
    /// The id of an option; the product lines subclass it with their own option enums.
    /// </summary>
    [Serializable]
    public class OptionIDDefinition
    {
        public int OptionInt { get; set; }
    }

    public enum OptionStatusEnum
    {
        Disabled,
        Enabled
    }

    /// <summary>
    /// One option of an options collection.
    /// </summary>
    [Serializable]
    public class OptionDesItem
    {
        public OptionIDDefinition OptionID { get; set; }

        public ProductFamily OptionProductFamily { get; set; }

        public OptionStatusEnum OptionStatus { get; set; }
    }

    public partial class OptionsCollection
    {
        private List<OptionDesItem> optionsList = new List<OptionDesItem>();

        public List<OptionDesItem> OptionsList
        {
            get { return optionsList; }
            set { optionsList = value ?? new List<OptionDesItem>(); }
        }

        /// <summary>
        /// True when the collection holds an option of the same id and family.
        /// </summary>
        public bool ContainOption(OptionDesItem option)
        {
            return option != null && option.OptionID != null && OptionsList.Any(item => item.OptionID != null
                && item.OptionID.OptionInt == option.OptionID.OptionInt && item.OptionProductFamily == option.OptionProductFamily);
        }
    }
    #endregion

    #region sync entities (their members are set by the field names of the sync maps)
    [Serializable]
    public class APXRadioSystem
    {
        public string RefTrueRecordUUID_FNE { get; set; }
    }

    [Serializable]
    public class APXDataProfile
    {
    }

    [Serializable]
    public class LanguageSettingDesc
    {
    }

    [Serializable]
    public class ApkApplicationDesc
    {
    }

    [Serializable]
    public class TELTERAShortcutDesc
    {
    }

    [Serializable]
    public class PCRRadioSystem
    {
        public string DMR3SystemUUID { get; set; }

        public string DMR3SystemAlias { get; set; }

        public int NetworkId { get; set; }

        public int NetWorkModel { get; set; }

        public int DMR3FNEType { get; set; }

        public string RefTrueRecordUUID_DMR3Site { get; set; }

        public string SiteAlias { get; set; }

        public int SiteId { get; set; }
    }

    [Serializable]
    public class PCRDMR3Site
    {
        public string DMR3SiteUUID { get; set; }

        public string DMR3SiteName { get; set; }

        public int DMR3SiteID { get; set; }

        public string ChannelPlanUUID { get; set; }
    }

    [Serializable]
    public class PCRSiteSelectionList
    {
    }

    [Serializable]
    public class PCRDeviceCertificate
    {
    }
    #endregion
}

namespace Pritatro.CommonCPS.Server.EntityModel.DBNodeDataModels
{
    /// <summary>
    /// The sync data of a whole configuration, merged from its records.
    /// </summary>
    [Serializable]
    public class SyncDataSourceOfConfiguration
    {
        public Dictionary<SyncDataTypes, object> BLLSyncData { get; set; }

        /// <summary>The records that enable each option, by option id.</summary>
        public Dictionary<int, int> OptionList { get; set; }

        public int HOptionVersionStamp { get; set; }

        public int SyncDataVersionStamp { get; set; }
    }
}

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel
{
    /// <summary>
    /// The sync data types of a product line, whether each is mandatory, and the fields of the mandatory ones.
    /// </summary>
    [DataContract(Namespace = "")]
    public class SyncTypesDescription
    {
        public SyncTypesDescription()
        {
            Types_IfMandatory = new SyncTypesMandatoryMap();
            TypesFieldsItems = new SyncTypesFieldsMap();
        }

        [DataMember(Order = 0)]
        public SyncTypesMandatoryMap Types_IfMandatory { get; set; }

        [DataMember(Order = 1)]
        public SyncTypesFieldsMap TypesFieldsItems { get; set; }
    }

    [CollectionDataContract(Namespace = "", ItemName = "Type", KeyName = "Name", ValueName = "Mandatory")]
    public class SyncTypesMandatoryMap : Dictionary<SyncDataTypes, bool>
    {
    }

    [CollectionDataContract(Namespace = "", ItemName = "Type", KeyName = "Name", ValueName = "Fields")]
    public class SyncTypesFieldsMap : Dictionary<SyncDataTypes, List<string>>
    {
    }
}

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels
{
    /// <summary>
    /// The sync data and minimum options of one top record, and the records it refers to.
    /// </summary>
    [Serializable]
    public class SyncDataSourceOfRecord
    {
        public Guid Uuid { get; set; }

        public Dictionary<SyncDataTypes, List<SyncData_FieldItem>> BLLSyncData { get; set; }

        public List<Guid> SyncDataReferChildUuids { get; set; }

        public List<Guid> HoptionReferChildUuids { get; set; }

        public OptionsCollection HOptionData { get; set; }

        public bool IsSkipForBLLSyncData { get; set; }

        public bool IsSkipForHOption { get; set; }
    }

    /// <summary>
    /// A record's sync source as it goes to the server with a save: what happened to the record and what needs syncing.
    /// </summary>
    [Serializable]
    public class SyncDataSourceRecordDataCarrier : SyncDataSourceOfRecord
    {
        public SyncDataSourceRecordDataCarrier()
        {
            recordModifier = RecordModifier.Add;
            BLLSyncData = new Dictionary<SyncDataTypes, List<SyncData_FieldItem>>();
        }

        public RecordModifier recordModifier { get; set; }

        public bool IsNeedSyncBLLData { get; set; }

        public bool IsNeedSyncHOptionData { get; set; }
    }

    /// <summary>
    /// A DMR3 site selection of a PCR site selection list.
    /// </summary>
    [Serializable]
    public class PCRSiteSelection
    {
        public string DMR3SystemUUID { get; set; }

        public List<PCRSiteSelectionItem> PCRSiteSelectionItems { get; set; }
    }

    [Serializable]
    public class PCRSiteSelectionItem
    {
        public string DMR3SiteUUID { get; set; }
    }
}
