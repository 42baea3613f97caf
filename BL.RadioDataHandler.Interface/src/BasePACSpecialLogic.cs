/*
 * Base for PAC-specific sync logic: it turns a top-level record into sync data by delegating to
 * the record sync handler named in that record set's map, and leaves EM radio, configuration and
 * MVO handling to subclasses.
 */
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.RadioDataHandler.Interface {
    using Pritatro.CommonCPS.Server.CommonDBConstants;
    using Pritatro.CommonCPS.Server.EntityModel.GenericModel;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using Core.Interface;
    using BL.Utility;
    using BL.RFHooks;
    using CommonDBConstants = Pritatro.CommonCPS.Server.CommonDBConstants;

    public abstract class BasePACSpecialLogic : IPACSpecialLogic, IRFHandler {
    
        public SyncData_Record GenerateSyncDataFromBLRecord(IRecord TopRecord, CommonDBConstants.DataUsageEnum DataUsageOption, ICE_Creater _CE_Creater, ISyncMapHandler _SyncMapHandler) {
            // Maps are keyed by record-set name, so the top record's own set name selects the map.
            MapOfOneTypeOfRecset searchMatchingRecSetResult =  _SyncMapHandler.Search_MapOfOneRecSet(TopRecord.RecSet.Name);
            if (searchMatchingRecSetResult == null) {
                // Null tells the caller that this record set has no sync map and yields no sync
                // data.
                return null;
            }
            // A new handler is created on each call and receives the same creator and map handler
            // passed in here.
            return _CE_Creater.CreateRecordSyncHandler(searchMatchingRecSetResult).GenerateSyncDataFromBLRecord(TopRecord, DataUsageOption, _CE_Creater, _SyncMapHandler);
        }

        public abstract void UpdateVersionAndTimingFieldsOfRadio_WhileNewDefault(IBLDocument Doc_C_R_MVO);

        public abstract Configuration EmptyEMConfiguration(CommonDBConstants.ProductFamily productFamily);

        public abstract KeyValuePair<Radio, Codeplug> EmptyEMRadio();

        public abstract void SetCFSProperty(KeyValuePair<Radio, Codeplug> emRadio, OptionsCollection options);
        public abstract MVOEntry RetrievePureMVOFromRadio(KeyValuePair<Radio, Codeplug> emRadio);
        public abstract MVOEntry RetrievePureMVOForFlashport(KeyValuePair<Radio, Codeplug> emRadio,
            OptionsCollection optionsCollection, string codeplugVersion);
        public abstract MultipleFieldsXML GetPCIFields(KeyValuePair<Radio, Codeplug> emRadio);
        public String Name { get { return "SyncSpecialLogic"; } }

    }
}
