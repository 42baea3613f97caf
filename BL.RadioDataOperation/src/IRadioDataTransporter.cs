using BL.Core.Interface;
using BL.RadioDataHandler.Interface.DataContract;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;
using System.Collections.Generic;

namespace BL.RadioDataOperation
{
    /// <summary>
    /// CPS and radio communication involve 2 data models. CPS BL core data model and SW EntityModel data model.
    ///   BL core is a general/common data model reusable in different SW tools, 
    ///and SW EntityModel is the data model specific to the Radio SW.
    ///   To communicate with the radio, CPS BL core needs to first convert the data to SW EntityModel.
    ///Actually is: CPS BL Core <=> SW EntityModel <=> SWCommonDB.
    ///   SWCommonDB is a physical DB, while SW EntityModel is a logical model for BL core to access the SWCommonDB.    
    ///Radio SW common DB understands XML better, so the data are stored as XML.
    ///   Downloading from the radio, you get a XML. Uploading to the radio, you need to feed in XML.
    ///So BL core need to convert to XML data in SW EntityModel.
    ///  BL core row field value => Typed Field Value XML => Downloading/Uploading XML to/from radio.
    ///Then pass the XML to the Radio via RM.
    /// </summary>
    public interface IRadioDataTransporter
    {
        KeyValuePair<Radio, Codeplug> BLDocument2EntityModel(IBLDocument blDoc, KeyValuePair<Radio, Codeplug>? EMRadioOnServer);
        KeyValuePair<Radio, Codeplug> BLDocument2EntityModel(IBLDocument blDoc);
        void EntityModel2BLNode(KeyValuePair<Radio, Codeplug> emRadio, IRecord blRadioRecord);
        SyncData GetSyncDataFromConfiguration(IBLDocument fullDocOfConfig, DataUsageEnum dataUsageOption);
        SyncData GetSyncDataFromChangeLog(DocChangedLog changedLog, IBLDocument doc);
        /// <summary>
        /// When create a new radio with Default setting, CPS will set the RadioConfigurationVer and CodePlugVersion
        /// </summary>
        void UpdateVersionAndTimingFieldsOfRadio_WhileNewDefault(IBLDocument Doc_C_R_MVO);
        Configuration GetEmptyEMConfiguration(ProductFamily productFamily);
        void RtoC_RadioSpecificFields_MultiInstanceInConfig(KeyValuePair<Radio, Codeplug> emRadio, IBLDocument docOfConfigAndRadio);
        MVOArgs RetrieveMVOFromRadio(KeyValuePair<Radio, Codeplug> emRadio, List<string> PCIFieldNames);
        MVOArgs RetrieveMVOForFlashport(KeyValuePair<Radio, Codeplug> emRadio, List<string> PCIFieldNames, OptionsCollection optionsCollection, string codeplugVersion);
        void SetCFSProperty(KeyValuePair<Radio, Codeplug> emRadio, OptionsCollection options);
        bool IsSetTypeNeedSync(string SetName);
        SyncData_Record GenerateSyncDataFromBLRecord(IRecord TopRecord, DataUsageEnum DataUsageOption);
        KeyValuePair<Radio, Codeplug> GenerateNewEMRadioByAnotherRadio(KeyValuePair<Radio, Codeplug> selectEmRadio);
        MultipleFieldsXML GetPCIFields(KeyValuePair<Radio, Codeplug> emRadio);
    }
}
