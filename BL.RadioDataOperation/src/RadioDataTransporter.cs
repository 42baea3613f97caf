/*
 * Translates radio data between a document tree of records and a Radio/Codeplug entity pair, and
 * builds sync data that lists which records must go to a radio. One transporter is cached per
 * PACType. Every operation gets its sync map handler, PAC-specific logic handler and converter
 * creator from the factory for that PAC. Map items from the sync map drive each conversion: each
 * one names a record set, a target entity type (Radio or Codeplug) and a property. A per-item
 * converter moves the value, while reflection reads or writes the entity property. Change-log
 * processing gathers top-level records to resend and decides whether the whole configuration must
 * be resynced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Globalization;
using System.Reflection;

using BL.Core.Interface;
using BL.RadioDataHandler;
using BL.RadioDataHandler.Interface;
using BL.RadioDataHandler.Factory;
using BL.RadioDataHandler.Interface.DataContract;
using Pritatro.Common.CustomException;

using EM=Pritatro.CommonCPS;
using EMServer=Pritatro.CommonCPS.Server.EntityModel;
using DBConst = Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;

using BL.Utility;

namespace BL.RadioDataOperation
{
    /// <summary>
    /// Implements IRadioDataTransporter for one PACType; all PAC-dependent work is delegated to
    /// handlers resolved from that PAC.
    /// </summary>
    public class RadioDataTransporter : IRadioDataTransporter
    {
        /// <summary>
        /// Set once by the constructor; every handler property below passes it to the factory, so
        /// it decides which map and converters are used.
        /// </summary>
        protected PACType CurrentPAC;

        /// <summary>
        /// Static cache shared by all callers: one transporter per PACType, filled lazily by
        /// CreateInstance.
        /// </summary>
        static ConcurrentDictionary<PACType, IRadioDataTransporter> DicOfInstance = new ConcurrentDictionary<PACType, IRadioDataTransporter>();

        /// <summary>
        /// Each read calls the factory again with CurrentPAC; the map handler supplies the map
        /// items that say which record sets and properties take part in syncing.
        /// </summary>
        private ISyncMapHandler _SyncMapHandler
        {
            get
            {
                return RadioDataHandlerFactory.CreateSyncMapHandler(CurrentPAC);
            }
        }

        /// <summary>
        /// Resolved from the factory on every read; supplies empty entity pairs and PAC-specific
        /// sync-data generation.
        /// </summary>
        private IPACSpecialLogic _PacSpecialLogicHandler
        {
            get
            {
                return RadioDataHandlerFactory.CreateRadioDataHandler(CurrentPAC);
            }
        }

        /// <summary>
        /// Resolved per read; CreateFieldValueConverter on it gives the converter for one map item,
        /// used in both directions.
        /// </summary>
        private ICE_Creater _CE_Creater
        {
            get { return RadioDataHandlerFactory.CreateDicOfCECreater(CurrentPAC); }
        }

        /// <summary>
        /// Both constructors are private, so instances come only from CreateInstance and its
        /// per-PAC cache.
        /// </summary>
        private RadioDataTransporter()
        { }

        private RadioDataTransporter(PACType CurrentPAC)
        {
            this.CurrentPAC = CurrentPAC;
        }

        /// <summary>
        /// Returns the cached transporter for the PAC, creating and storing it on first request;
        /// later calls with the same PAC get the stored object.
        /// </summary>
        public static IRadioDataTransporter CreateInstance(PACType CurrentPAC)
        {
            try
            {
                // An instance is created only when no entry exists yet, so an existing transporter
                // for this PAC is never replaced.
                if (!DicOfInstance.ContainsKey(CurrentPAC))
                {
                    DicOfInstance[CurrentPAC] = new RadioDataTransporter(CurrentPAC);
                }

                // Reads back from the dictionary rather than returning the new object, so the
                // caller gets whatever instance the cache holds.
                return DicOfInstance[CurrentPAC];
            }
            catch (Exception)
            {
                throw;
            }
        }

        #region IRadioDataTransporter Members

        /// <summary>
        /// Converts a BLDocument instance to EntityModel instance.
        /// </summary>
        /// <returns>A EntityModel instance with all information in BLDocument instance, the EntityModel instance should be fit to the latest EntityModel architecture.</returns>
        public KeyValuePair<Radio, Codeplug> BLDocument2EntityModel(IBLDocument blDoc)
        {
            /// Create a EM.Radio instance and a EM.Codeplug instance, if they has no available convert handler. It means to create a default EM instance.
            return this.BLDocument2EntityModel(blDoc, null);

        }

        /// <summary>
        /// Converts a BLDocument instance to EntityModel instance based on using original EM.Radio instance.
        /// </summary>
        /// <returns>A EntityModel instance with all information in BLDocument instance, the EntityModel instance equal to original EM.Radio instance, and reset the fields in BLDocument.</returns>
        public System.Collections.Generic.KeyValuePair<Pritatro.CommonCPS.Server.EntityModel.Radio, Pritatro.CommonCPS.Server.EntityModel.Codeplug> BLDocument2EntityModel(IBLDocument blDoc, KeyValuePair<Radio, Codeplug>? EMRadioOnServer)
        {
            /// Create a EM.Radio instance and a EM.Codeplug instance, if they are null or has no available convert handler. It means to create a default EM instance.
            KeyValuePair<Radio, Codeplug> EMRadio = EMRadioOnServer == null ? _PacSpecialLogicHandler.EmptyEMRadio() : EMRadioOnServer.Value;
            // Properties are written onto these two entities taken from the pair, and the same
            // pair is returned at the end.
            Pritatro.CommonCPS.Server.EntityModel.Radio entityModelInstance = EMRadio.Key;
            Pritatro.CommonCPS.Server.EntityModel.Codeplug entityModelInstanceOfCodeplug = EMRadio.Value;

            /// Loop all DataConvertItems for each table from the corresponding configuration file.
            foreach (MapOfSyncItem mapItem in _SyncMapHandler.Search_RadioConvert_Items())
            {
                // Map items backed by list properties are skipped here; only single-valued
                // properties are filled from the document.
                if (!mapItem.EmPropertyIsList)
                {
                    /// Find the corresponding EM entity instance.
                    Pritatro.CommonCPS.Server.EntityModel.IEntity entityInstance = ChooseEMIntance(entityModelInstance, entityModelInstanceOfCodeplug, mapItem);
                    // A null target is logged and raised as CommonException naming the property
                    // and entity type.
                    if (entityInstance == null)
                    {
                        string strLog = string.Format(System.Globalization.CultureInfo.InvariantCulture, "MapItem '{0}' of '{1}' is not for Radio or Codeplug.", mapItem.PropertyInfoName, mapItem.EmType);
                        LogManager.GetLogger("SyncData_Logger").Error(strLog);
                        throw new CommonException(strLog);
                    }

                    #region Find child node of blDoc
                    // Looks up the item's top-level record set and takes the child nodes of its
                    // first record; null means the set is missing or empty.
                    List<INode> blChildNode = FindChildBLNode(blDoc, mapItem);
                    #endregion

                    #region Convert blDoc's element to EM Entity instance.
                    // A missing or empty node list is only logged, and the loop goes on, so that
                    // property keeps the value the entity already had.
                    if (blChildNode != null && blChildNode.Count > 0)
                    {
                        ElementBL2EM(mapItem, entityInstance, blChildNode);
                    }
                    else
                    {
                        // Unlike a bad entity type, missing document data does not stop the
                        // conversion.
                        string strLog = string.Format(System.Globalization.CultureInfo.InvariantCulture, "MapItem '{0}', Its blChildNode shall not be null or empty.", mapItem.PropertyInfoName);
                        LogManager.GetLogger("SyncData_Logger").Error(strLog);
                    }
                    #endregion
                }
            }

            // Returns the input pair (or the fresh empty one when none was passed), now carrying
            // the converted values.
            return EMRadio;
        }

        /// <summary>
        /// Convert EntityModel instance to BLDocument instance.
        /// </summary>
        private Dictionary<string, object> ElementEM2BL(MapOfSyncItem mapItem, IEntity entityInstance, List<INode> childData)
        {
            // The caller's culture is saved so the finally block can restore it even when a
            // converter throws.
            CultureInfo cultureInfo = Thread.CurrentThread.CurrentCulture;
            try
            {
                // Converters run under the invariant culture so numbers and dates are formatted
                // the same way whatever the user's locale.
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

                // Reflection reads the entity property named by the map item; the name must exist
                // on the entity's runtime type.
                object entityPropertyValue = entityInstance.GetType().GetProperty(mapItem.PropertyInfoName).GetValue(entityInstance, null);
                // Conversion needs at least one target node; an empty or null list is logged and
                // raised as CommonException instead.
                if (childData != null && childData.Count > 0)
                {
                    return _CE_Creater.CreateFieldValueConverter(mapItem).ConvertFromEM2BL(entityPropertyValue, childData, entityInstance);
                }
                else
                {
                    string strLog = string.Format(System.Globalization.CultureInfo.InvariantCulture, "childData has no item. PropertyName: {0}, SyncDataType: {1}", mapItem.PropertyInfoName, mapItem.EmType);
                    LogManager.GetLogger("SyncData_Logger").Error(strLog);
                    throw new CommonException(strLog);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cultureInfo;
            }
        }

        /// <summary>
        /// Mirror of ElementEM2BL: the converter turns the document nodes into one value, which
        /// reflection then stores into the entity property.
        /// </summary>
        private void ElementBL2EM(MapOfSyncItem mapItem, IEntity entityInstance, List<INode> blChildNode)
        {
            CultureInfo cultureInfo = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                // The PropertyInfo is looked up on the entity's runtime type using the map item's
                // property name.
                PropertyInfo entityProperty = entityInstance.GetType().GetProperty(mapItem.PropertyInfoName);
                if (blChildNode != null && blChildNode.Count > 0)
                {
                    // The converter builds the entity value from all child nodes of the record, so
                    // a property can be made from several document fields.
                    object entityPropertyValue = _CE_Creater.CreateFieldValueConverter(mapItem).ConvertFromBL2EM(blChildNode);
                    LogManager.GetLogger("SyncData_Logger").Debug(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        "ElementBL2EM(), Set value {0} to Property {1} of Entity {2}",
                        entityPropertyValue, entityProperty.Name, entityInstance.GetType().Name));
                    // The set happens only after the debug log, so the log shows the exact value
                    // written.
                    entityProperty.SetValue(entityInstance, entityPropertyValue, null);
                    return;
                }
                else
                {
                    // Reached only when called with an empty list; BLDocument2EntityModel checks
                    // this first and just logs.
                    string strLog = string.Format(System.Globalization.CultureInfo.InvariantCulture, "blChildNode shall not be null or empty.");
                    LogManager.GetLogger("SyncData_Logger").Error(strLog);
                    throw new CommonException(strLog);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cultureInfo;
            }
        }

        /// <summary>
        /// Only the first record of the named top-level record set is used, so the set is treated
        /// as holding one record for this purpose.
        /// </summary>
        private static List<INode> FindChildBLNode(IBLDocument blDoc, MapOfSyncItem mapItem)
        {
            // Null and empty sets are both treated as no data: an error is logged and null is
            // returned, with no exception.
            if (((INodePath)blDoc.Root).GetRecSetOfTopLevel(mapItem.BLRecSetName) == null ||
                ((INodePath)blDoc.Root).GetRecSetOfTopLevel(mapItem.BLRecSetName).Count() == 0)
            {
                string strLog = string.Format(CultureInfo.InvariantCulture, "No record of {0} from document.", mapItem.BLRecSetName);
                LogManager.GetLogger("SyncData_Logger").Error(strLog); 
                return null;
            }
            // SyncDataUtility.GetChildren picks the nodes under that first record that the map
            // item refers to.
            List<INode> blChildNode = SyncDataUtility.GetChildren(((INodePath)blDoc.Root).GetRecSetOfTopLevel(mapItem.BLRecSetName)[0], mapItem);
            return blChildNode;
        }

        /// <summary>
        /// Maps a map item's EmType to the matching entity of the pair; Radio and Codeplug are the
        /// only accepted types.
        /// </summary>
        private static IEntity ChooseEMIntance(Radio emRadio, Codeplug emCodeplug, MapOfSyncItem mapItem)
        {
            IEntity entityInstance;
            // Example: an item with EmType Radio gets emRadio, one with Codeplug gets emCodeplug,
            // and any other value throws after logging.
            if (mapItem.EmType == SyncDataTypes.Radio)
            {
                entityInstance = emRadio;
            }
            else if (mapItem.EmType == SyncDataTypes.Codeplug)
            {
                entityInstance = emCodeplug;
            }
            else
            {
                entityInstance = null;
                string strLog = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}: mapItem.EmType shall be EM.Radio or EM.Codeplug.", mapItem.PropertyInfoName);
                LogManager.GetLogger("SyncData_Logger").Error(strLog);
                // Throwing here stops the whole calling loop, so a single misconfigured map item
                // aborts the conversion.
                throw new CommonException(strLog);
            }
            return entityInstance;
        }

        /// <summary>
        /// Converts a EntityModel instance to BLDocument instance.
        /// </summary> 
        public void EntityModel2BLNode(KeyValuePair<EMServer.Radio, EMServer.Codeplug> EMRadio, IRecord blRadioRecord)
        {
            // The entities are read from the pair, and each map item's value is taken from the one
            // its EmType selects.
            Pritatro.CommonCPS.Server.EntityModel.Radio emRadio = EMRadio.Key;
            Pritatro.CommonCPS.Server.EntityModel.Codeplug codeplugOfEMRadio = EMRadio.Value;

            // Only items registered for this record's own set name with the NotAboutRadioConvert
            // usage are copied into the record.
            foreach (MapOfSyncItem mapItem in _SyncMapHandler.FindMapOfSyncItemList(blRadioRecord.RecSet.Name, DataUsageEnum.NotAboutRadioConvert))
            {
                if (!mapItem.EmPropertyIsList)
                {
                    // Any failure for one item, including reflection errors and empty child lists,
                    // is wrapped in CommonException naming the property and entity type.
                    try
                    {
                        Pritatro.CommonCPS.Server.EntityModel.IEntity entityInstance = ChooseEMIntance(emRadio, codeplugOfEMRadio, mapItem);

                        #region Find current BL document child node.
                        // Child nodes are taken from the given record itself, not from the
                        // document's first record as in FindChildBLNode.
                        List<INode> blChildNode = SyncDataUtility.GetChildren(blRadioRecord, mapItem);
                        #endregion

                        // The converter is handed the record's child nodes together with the
                        // entity value; the dictionary it returns is not used here.
                        ElementEM2BL(mapItem, entityInstance, blChildNode);
                    }
                    catch (Exception ex)
                    {
                        // The original exception stays attached as the inner exception for
                        // diagnosis.
                        string strLogMsg = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Convert MapItem failed. {0} of {1}", mapItem.PropertyInfoName, mapItem.EmType);
                        LogManager.GetLogger("SyncData_Logger").Error(strLogMsg);
                        throw new CommonException(strLogMsg, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Product Sync information by a complete document.
        /// All records will be included in sync data. 
        /// </summary>    
        public SyncData GetSyncDataFromConfiguration(IBLDocument DocOfConfiguration, DataUsageEnum dataUsageOption)
        {
            // A new SyncData is built from the document's current configuration record and its
            // child record sets.
            SyncData syncData = new SyncData();

            /// Try to find general info record.
            IRecord configRecord = DocOfConfiguration.CurConfiguration;

            // A document without a current configuration cannot be synced, so this is logged and
            // raised as CommonException.
            if (configRecord == null)
            {
                string strLogMsg = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Parameter blRecord_Config shall not be null.");
                LogManager.GetLogger("SyncData_Logger").Error(strLogMsg);
                throw new CommonException(strLogMsg);
            }

            /// Generate sync configuration info.
            syncData.ConfigUuid = configRecord.UUID;

            /// Generate sync record info.
            foreach (INode node in configRecord.Children)
            {
                // Children that are not record sets give null here and fail every later check, so
                // they are skipped.
                IRecSet rs = node as IRecSet;

                /// IRecset of General Info in configuration shouldn't be counted.
                if (rs != null && (rs.Name == "VirtualRadioOptions" || rs.Name == "VirtualRadioModel" ))
                    continue;

                // Only record sets whose changes affect the whole-configuration sync, judged for
                // RadioConvert usage whatever dataUsageOption is, add records.
                if (null != rs && _SyncMapHandler.IfRecordModificationImpactWholeConfigurationSync(rs.Name, DataUsageEnum.RadioConvert))
                {
                    // Example: a set with 0 records marked ForceInSyncData adds one null-valued
                    // record; an empty unforced set adds nothing; a set with 3 records adds up to
                    // 3.
                    if (rs.TotalNum == 0 && _SyncMapHandler.Search_MapOfOneRecSet(rs.Name).ForceInSyncData)
                    {
                        // The placeholder record carries each mapped field with a null value, so
                        // the radio side still receives entries for that set.
                        SyncData_Record record = GenerateSyncRecordWithNullValue(_SyncMapHandler.Search_MapOfOneRecSet(rs.Name));

                        if (null != record)
                            syncData.RecordsOfOneWholeConfiguration.Add(record);
                    }
                    else if (rs.TotalNum > 0)
                    {
                        // Each record becomes its own SyncData_Record, built by the PAC-specific
                        // handler with the caller's usage option.
                        foreach (IRecord rsRecord in rs)
                        {
                            // The handler may return null for a record; such records are left out
                            // of the result.
                            SyncData_Record record = GenerateSyncDataFromBLRecord(rsRecord, dataUsageOption);

                            if (null != record)
                                syncData.RecordsOfOneWholeConfiguration.Add(record);
                        }
                    }
                }
            }
            // RecordsOfOneWholeConfiguration holds every record collected above, in record-set and
            // then record order.
            return syncData;
        }

        /// <summary>
        /// Product Sync information by a record ,and if rs do not have record, force it to sync to radio with specified value.
        /// </summary> 
        private SyncData_Record GenerateSyncRecordWithNullValue(MapOfOneTypeOfRecset mapOfOneTypeOfRecset)
        {
            // Builds one record with a null value for every map item of the record set; no
            // document data is read.
            SyncData_Record record = new SyncData_Record();
            IList<MapOfSyncItem> syncItems = mapOfOneTypeOfRecset.ItemsList;

            // Stays null until the first item is seen; if the item list is empty, TargetEntityType
            // is never assigned.
            SyncDataTypes? itemType = null;

            foreach (MapOfSyncItem item in syncItems)
            {
                // The first item's EmType fixes the record's target type; later items do not
                // change it even if their EmType differs.
                if (itemType == null)
                {
                    itemType = item.EmType;
                }

                // Assigned on each pass, but always with the value taken from the first item.
                record.TargetEntityType = itemType.Value;

                SyncData_FieldItem fieldItem = new SyncData_FieldItem(item.PropertyInfoName, null);

                // Items not used for radio conversion are still included but flagged, so consumers
                // can tell them apart.
                if (item.DataUsage == DataUsageEnum.NotAboutRadioConvert)
                    fieldItem.NotAboutConfiguration = true;

                record.FieldsAndValue.Add(fieldItem);
                // The field goes both into the flat list and into the per-entity-type grouping,
                // keyed by the item's own EmType.
                record.AddFieldItem(item.EmType, fieldItem);
            }
            return record;
        }

        /// <summary>
        /// First, it shall to check if the ChangeLog includes NeedSync record's Add, Delete, Update(Different
        /// RecordSet needs convert to different SyncData.
        /// </summary>    
        public SyncData GetSyncDataFromChangeLog(DocChangedLog changedLog, IBLDocument doc)
        {
            // Set by PreAddressTheChangLog through ref when any change requires resending the
            // whole configuration.
            bool ConfigNeedSync = false;

            /// NeedModifyRecords needn't initiate expected numbers.
            /// It shall initiate in constructor of Dictionary, or it will allocate dynamiclly as size-growing capacity per time.
            /// Clear is better than initiate with a big number.
            Dictionary<string, IRecord> NeedModifyRecords = new Dictionary<string, IRecord>();

            // ModifiedRecords collects individual top-level records to resend, and
            // RecordsOfOneWholeConfiguration receives the full configuration when needed.
            SyncData syncData = new SyncData();
            /// Check up non-setRecordChainging.
            IRecSet configSet = doc.ConfigurationSet;

            /// PreAddress the ChangeLog
            PreAddressTheChangLog(changedLog, ref ConfigNeedSync, NeedModifyRecords);

            // ConfigUuid and the whole-configuration records are added only when the document has
            // a configuration set.
            if (null != configSet)
            {
                syncData.ConfigUuid = doc.CurConfiguration.UUID;

                // The full configuration is regenerated with RadioConvert usage and its records
                // are appended alongside any modified records.
                if (ConfigNeedSync)
                {
                    SyncData wholeConfigData = GetSyncDataFromConfiguration(doc, DataUsageEnum.RadioConvert);
                    syncData.RecordsOfOneWholeConfiguration.AddRange(wholeConfigData.RecordsOfOneWholeConfiguration);
                }
            }

            /// Generate Modified Data.
            foreach (IRecord rsRecord in NeedModifyRecords.Values)
            {
                // NeedModifyRecords is keyed by UUID, so a record changed several times produces a
                // single SyncData_Record.
                SyncData_Record record = GenerateSyncDataFromBLRecord(rsRecord, DataUsageEnum.RadioConvert);

                if (null != record)
                {
                    syncData.ModifiedRecords.Add(record);
                }
            }

            return syncData;
        }

        /// <summary>
        /// Pre adress the ChangeLog for synchronization.
        /// </summary>
        private bool PreAddressTheChangLog(DocChangedLog changedLog, ref bool ConfigNeedSync, Dictionary<string, IRecord> NeedModifyRecords)
        {
            /// Filter out the virtualRecSet(Such as VirtualRadioOptions), VR options will be handled by another singal logic.
            Dictionary<string, List<INode>> ModifiedRecords = changedLog.ValueChangedChilds;
            // Changes whose record belongs to a virtual or radio-specific set are dropped before
            // any sync decision is made.
            Dictionary<string, List<INode>> ValueChangedChilds = this.FiltOutVirtualRecSet(changedLog, ModifiedRecords);

            #region For performance, Filt out virtualRecSet(Such as VirtualRadioOptions), VR options will be handled by another singal logic.
            // Shared by every pass below, so each parent record is checked against the added
            // records only once.
            Dictionary<IRecord, bool> AlreadyCheckedParentNode_ForPerformance = new Dictionary<IRecord, bool>();

            foreach (KeyValuePair<string, List<INode>> tmpKeyPair in ValueChangedChilds)
            {
                /// Highest Priority!
                /// Check if the ChangeLog contains the modification that modified to
                /// the RecordSet that impacts the whole configuration.
                if (((INode)changedLog.ValueChangeRecords[tmpKeyPair.Key]).RecSet.RecSetType == SetType.IRecSet)
                {
                    // The map handler decides whether this value change on a top-level record
                    // matters for syncing; if so, the record is kept for resending.
                    if (_SyncMapHandler.IfModifiedTopRecord_NeedSync(changedLog, tmpKeyPair))
                    {
                        // Kept by UUID, so later changes to the same record replace rather than
                        // duplicate the entry.
                        KeepIRecord(NeedModifyRecords, changedLog.ValueChangeRecords[tmpKeyPair.Key]);

                        // Some record sets affect the whole configuration; a relevant change in
                        // one also forces the full configuration to be resent.
                        if (_SyncMapHandler.IfRecordModificationImpactWholeConfigurationSync(changedLog.ValueChangeRecords[tmpKeyPair.Key].RecSet.Name, DataUsageEnum.RadioConvert))
                        {
                            ConfigNeedSync = true;
                        }
                    }
                }
                /// Second Priority!
                /// If it's a embeded record, then find the top level record.
                /// In GP100, Embeded RecordSet's modification shall update its parent RecordSet.
                else
                {
                    // Changes inside embedded sets are traced up to their top-level record, which
                    // is resent in place of the embedded record.
                    CheckIfEmbededRecordChangedCausesTopSetRecordTobeSynced(changedLog,
                                                                            ref ConfigNeedSync,
                                                                            NeedModifyRecords,
                                                                            changedLog.ValueChangeRecords[tmpKeyPair.Key],
                                                                            AlreadyCheckedParentNode_ForPerformance);
                }
            } 
            #endregion

            /// Third Priority!
            /// Filt out the virtualRecSet(Such as VirtualRadioOptions), Filtered out RecSet is not for RadioConverting scenarios.
            foreach (IRecord tmpRecord in this.FiltOutVirtualRecSet(changedLog.UnSelectRecords))
            {
                // Any unselected top-level record from a set holding sync data forces a full
                // resync; the loop stops at the first one because the flag cannot change back.
                if (tmpRecord.RecSet.RecSetType == SetType.IRecSet
                    && _SyncMapHandler.IfRecSetContainsNeedSyncData(tmpRecord.RecSet.Name, DataUsageEnum.RadioConvert))
                {
                    ConfigNeedSync = true;
                    break;
                }
            }
            
            /// Fourth Priority!
            /// Filt out the virtualRecSet(Such as VirtualRadioOptions)
            foreach (IRecord tmpRecord in this.FiltOutVirtualRecSet(changedLog.SelectRecords))
            {
                /// Filtered out RecSet is not for RadioConverting scenarios.
                if (tmpRecord.RecSet.RecSetType == SetType.IRecSet
                    && _SyncMapHandler.IfRecSetContainsNeedSyncData(tmpRecord.RecSet.Name, DataUsageEnum.RadioConvert))
                {
                    // Selection changes are handled the same way as unselection: the first
                    // matching top-level record sets the flag and ends the loop.
                    ConfigNeedSync = true;
                    break;
                }
            }

            /// Fifth Priority!
            /// Filt out the virtualRecSet(Such as VirtualRadioOptions), VR options will be handled by another singal logic.
            foreach (IRecord tmpRecord in this.FiltOutVirtualRecSet(changedLog.AddRecods))
            {
                // Only records added to embedded sets are handled here; their top-level parent is
                // what gets resent.
                if (tmpRecord.RecSet.RecSetType == SetType.EmbededRecSet)
                {
                    CheckIfEmbededRecordChangedCausesTopSetRecordTobeSynced(changedLog,
                                                                            ref ConfigNeedSync,
                                                                            NeedModifyRecords,
                                                                            tmpRecord,
                                                                            AlreadyCheckedParentNode_ForPerformance);
                }
            }

            /// Sixth Priority!
            /// Filt out the virtualRecSet(Such as VirtualRadioOptions), VR options will be handled by another singal logic.
            foreach (IRecord tmpRecord in this.FiltOutVirtualRecSet(changedLog.DelRecords))
            {
                // Deletions in embedded sets are traced to the parent in the same way as
                // additions.
                if (tmpRecord.RecSet.RecSetType == SetType.EmbededRecSet)
                {
                    CheckIfEmbededRecordChangedCausesTopSetRecordTobeSynced(changedLog,
                                                                            ref ConfigNeedSync,
                                                                            NeedModifyRecords,
                                                                            tmpRecord,
                                                                            AlreadyCheckedParentNode_ForPerformance);
                }
            }

            // The flag is also passed out through the ref parameter, which is what
            // GetSyncDataFromChangeLog reads.
            return ConfigNeedSync;
        }

        /// <summary>
        /// Walks from an embedded record up to its top-level record and, if the map handler says
        /// the change needs syncing, marks the configuration and keeps that parent.
        /// </summary>
        private bool CheckIfEmbededRecordChangedCausesTopSetRecordTobeSynced(DocChangedLog changedLog,
                                                                             ref bool ConfigNeedSync,
                                                                             Dictionary<string, IRecord> NeedModifyRecords,
                                                                             IRecord RecordOfEmbededSet,
                                                                             Dictionary<IRecord, bool> AlreadyCheckedParentNode_ForPerformance)
        {
            /// find it's top record.
            IRecord ChangedRecord = RecordOfEmbededSet;
            // The parent of a record is the record that owns its record set; a null here means the
            // set hangs directly under a non-record node.
            IRecord parentRecord = ((INode)ChangedRecord.RecSet).Parent as IRecord;
            // Example: c1 in embedded set C under b1 in embedded set B under top record T: the
            // loop ends with parentRecord T and ChangedRecord b1, so set B is checked.
            while (parentRecord != null
                  && parentRecord.RecSet.RecSetType != SetType.IRecSet)
            {
                // ChangedRecord follows one level behind, ending as the record directly below the
                // top-level record.
                ChangedRecord = parentRecord;

                parentRecord = ((INode)parentRecord.RecSet).Parent as IRecord;
            }

            /// If it has parentRecord, then find it's top record.
            /// CheckIfRecordNeedSyncToRadio could handle the RecordSet conditions.
            if (parentRecord != null
                && _SyncMapHandler.IfModifiedNodeNeedSync(ref parentRecord, ((INode)ChangedRecord.RecSet).Name, DataUsageEnum.RadioConvert))
            {
                // Every embedded change accepted by the map handler also triggers the
                // whole-configuration sync.
                ConfigNeedSync = true;

                /// If the new added record has already been set as parent explicitly , it shouldn't be contained again.
                /// If it's not Old or not added, then add it.
                if (!this.ParentRecordIsInAddedRecords(changedLog, parentRecord, AlreadyCheckedParentNode_ForPerformance))
                {
                    // A parent that is itself newly added is not kept as modified; otherwise it is
                    // stored by UUID.
                    KeepIRecord(NeedModifyRecords, parentRecord);
                }
            }

            // The return value repeats the ref flag, including any true set by earlier calls.
            return ConfigNeedSync;
        }

        /// <summary>
        /// Tells whether the record's UUID appears among the change log's added records, caching
        /// the answer per record object.
        /// </summary>
        private bool ParentRecordIsInAddedRecords(DocChangedLog changedLog, IRecord ParentRecord,
                                                  Dictionary<IRecord, bool> AlreadyCheckedParentNode_ForPerformance)
        {
            // The cache is keyed by record reference, so later embedded changes under the same
            // parent skip the AddRecods lookup.
            if (!AlreadyCheckedParentNode_ForPerformance.ContainsKey(ParentRecord))
            {
                if (changedLog.AddRecods.ContainsKey(ParentRecord.UUID))
                {
                    AlreadyCheckedParentNode_ForPerformance[ParentRecord] = true;
                }
                else
                {
                    AlreadyCheckedParentNode_ForPerformance[ParentRecord] = false;
                }
            }

            // Whether cached earlier or just computed, the answer is read back from the cache.
            return AlreadyCheckedParentNode_ForPerformance[ParentRecord];
        }

        /// <summary>
        /// Keep the lastest value of the modified BL record, because of the returned record maybe includes many changed fields at the same time.
        /// </summary>    
        private static void KeepIRecord(Dictionary<string, IRecord> NeedModifyRecords, IRecord realModifiedRecord)
        {
            // Replacing an existing entry keeps the latest record object for a UUID; the end
            // result is the same as an indexer assignment.
            if (NeedModifyRecords.ContainsKey(realModifiedRecord.UUID))
            {
                NeedModifyRecords[realModifiedRecord.UUID] = realModifiedRecord;
            }
            else
            {
                NeedModifyRecords.Add(realModifiedRecord.UUID, realModifiedRecord);
            }
        }

        #region 

        /// <summary>
        /// Filt out the virtualRecSet(Such as VirtualRadioOptions), VR options will be handled by another singal logic.
        /// </summary>    
        private IList<IRecord> FiltOutVirtualRecSet(Dictionary<string, IRecord> ModifiedRecords)
        {
            // Keeps records whose parent record set is neither virtual nor radio-specific; each
            // record's Parent must be an IRecSet.
            IList<IRecord> expectIds = new List<IRecord>();
            foreach (IRecord tmpRecord in ModifiedRecords.Values)
            {
                // Either flag is enough to drop the record, so radio-specific sets are excluded
                // along with virtual ones.
                if (!(tmpRecord.Parent as IRecSet).IsVirtual && !(tmpRecord.Parent as IRecSet).IsRadioSpecific)
                {
                    expectIds.Add(tmpRecord);
                }
            }

            return expectIds;
        }

        /// <summary>
        /// Same test for value-change entries; each key must also exist in
        /// changedLog.ValueChangeRecords, where the owning record is looked up.
        /// </summary>
        private Dictionary<string, List<INode>> FiltOutVirtualRecSet(DocChangedLog changedLog, Dictionary<string, List<INode>> ValueChangedChilds)
        {
            Dictionary<string, List<INode>> expectChilds = new Dictionary<string, List<INode>>();
            foreach (var tmpKeyPair in ValueChangedChilds)
            {
                // The entry is kept with its original key and child list, so the returned
                // dictionary is a filtered copy of the input.
                if (!(changedLog.ValueChangeRecords[tmpKeyPair.Key].Parent as IRecSet).IsVirtual && !(changedLog.ValueChangeRecords[tmpKeyPair.Key].Parent as IRecSet).IsRadioSpecific)
                {
                    expectChilds.Add(tmpKeyPair.Key, tmpKeyPair.Value);
                }
            }

            return expectChilds;
        }

        #endregion

        /// <summary>
        /// Generate the Source Data for a record from DocumentRecord.
        /// </summary>    
        public SyncData_Record GenerateSyncDataFromBLRecord(IRecord TopRecord, DataUsageEnum DataUsageOption)
        {
            // Building a record is PAC-specific; the handler receives this transporter's converter
            // creator and map handler so it uses the same map.
            return _PacSpecialLogicHandler.GenerateSyncDataFromBLRecord(TopRecord, DataUsageOption, _CE_Creater, _SyncMapHandler);
        }

        /// <summary>
        /// Get a empty EMConfiguration instance by ProdutFamily.
        /// </summary>    
        public Pritatro.CommonCPS.Server.EntityModel.Configuration GetEmptyEMConfiguration(Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily productFamily)
        {
            // The handler builds the PAC-specific empty configuration.
            EMServer.Configuration emConfiguration = _PacSpecialLogicHandler.EmptyEMConfiguration(productFamily);
            // ProductFamily is set after creation, so the returned configuration always carries
            // the requested family.
            emConfiguration.ProductFamily = productFamily;
            return emConfiguration;
        }

        /// <summary>
        /// To write EM radio's "RadioSpecific" fields setting to it's BLDoc.
        /// Be different from the special fields like codeplugversion with MTD.
        /// RadioSpecific shall bu multi-intances in BLDoc, EM has a class:Radio.
        /// </summary>    
        public void RtoC_RadioSpecificFields_MultiInstanceInConfig(KeyValuePair<Radio, Codeplug> emRadio, IBLDocument docOfConfigAndRadio)
        {
            // Delegates to the overload below with this transporter's own map handler.
            this.RtoC_RadioSpecificFields_MultiInstanceInConfig(emRadio, docOfConfigAndRadio, _SyncMapHandler);
        }

        /// <summary>
        /// Get MVOArgs for adding MVO.
        /// </summary>
        /// <param name="emRadio">EM instances</param>
        /// <param name="PCIFieldNames">Virtual field names</param>
        /// <returns>MVOArgs for adding mvo</returns>
        public MVOArgs RetrieveMVOFromRadio(KeyValuePair<Radio, Codeplug> emRadio, List<string> PCIFieldNames)
        {
            /// Get MVOEntry information from EM.
            MVOEntry mvoEntry = _PacSpecialLogicHandler.RetrievePureMVOFromRadio(emRadio);

            /// Get the PCI fields values from VirtualRadioOption.
            Dictionary<string, string> fields_OfOptions = this.RetrieveFieldValues(ref emRadio, PCIFieldNames);

            // PCIFieldNames must not be null here, because RetrieveFieldValues iterates it with no
            // null check.
            return new MVOArgs() { MvoEntry = mvoEntry, Fields_OfOptions = fields_OfOptions };
        }

        /// <summary>
        /// Get the MVO entry and the PCI fields of Radio entity for flashport.
        /// </summary>
        /// <param name="emRadio">EM instances</param>
        /// <param name="PCIFieldNames">Virtual field names, the PCI field values are skipped if it's null.</param>
        /// <param name="optionsCollection">Options collection for the MVO entry</param>
        /// <param name="codeplugVersion">Codeplug Version</param>
        /// <returns>MVOArgs for adding mvo</returns>
        public MVOArgs RetrieveMVOForFlashport(KeyValuePair<Radio, Codeplug> emRadio, List<string> PCIFieldNames, 
            EMServer.OptionsCollection optionsCollection, string codeplugVersion)
        {
            // Fields_OfOptions stays unset when no PCI field names are given.
            MVOArgs mvoArgs = new MVOArgs();

            //add mvo options
            MVOEntry mvoEntry = _PacSpecialLogicHandler.RetrievePureMVOForFlashport(emRadio, optionsCollection, codeplugVersion);

            //reset PCI fields in mvo options collection
            if (PCIFieldNames != null)
            {
                /// Get the PCI fields values from VirtualRadioOption.
                Dictionary<string, string> fields_OfOptions = this.RetrieveFieldValues(ref emRadio, PCIFieldNames);
                // Only in this case are the PCI values read from the entities; otherwise only the
                // MVO entry is returned.
                mvoArgs.Fields_OfOptions = fields_OfOptions;
            }
            mvoArgs.MvoEntry = mvoEntry;
            return mvoArgs;
        }

        /// <summary>
        /// Retrieve PCI field values
        /// </summary>
        /// <param name="emRadio"></param>
        /// <param name="PCIFieldNames"></param>
        /// <returns>key:filedname, value:filedvalue</returns>
        private Dictionary<string, string> RetrieveFieldValues(ref KeyValuePair<Radio, Codeplug> emRadio, List<string> PCIFieldNames)
        {
            // The caller's culture is restored in finally after values are formatted invariantly.
            CultureInfo cultureInfo = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

                #region Fetch VirtualRadioMode or VirtualRadioOptions SyncData, It shall fix because of new version specs.
                // Sets are searched in this order, and the first set whose items yield any values
                // is used for a field.
                List<string> SetNames = new List<string> { "VirtualRadioModel", "VirtualRadioOptions", "Radios" };
                // Output dictionary: one entry per requested name that a converter produced; a
                // duplicate requested name makes Add throw.
                Dictionary<string, string> result = new Dictionary<string, string>();
                // Cache of every field a converter has produced so far, including fields that were
                // not the one asked for.
                Dictionary<string, object> fieldValuePair = new Dictionary<string, object>();
                /// Transform the value from CPS to MVO format.
                foreach (string PCIfieldName in PCIFieldNames)
                {
                    /// If has converted one field, then judge next field, otherwise convert field from CPS to MVO.
                    if (fieldValuePair.ContainsKey(PCIfieldName))
                    {
                        /// Don't handle any exception, and pass it to upper level.
                        result.Add(PCIfieldName, fieldValuePair[PCIfieldName].ToString());
                    }
                    else
                    {
                        // Becomes true only when a converter returns at least one field and value.
                        bool isFound = false;

                        // Example: names [A, B]; a VirtualRadioModel item returns {A:1, B:2}; A
                        // gives "1" and stops the search, then B is served from the cache.
                        foreach (string SetName in SetNames)
                        {
                            /// Find syncItems.
                            IList<MapOfSyncItem> SyncItems = _SyncMapHandler.SearchMapItem(SetName, PCIfieldName, DataUsageEnum.NotAboutRadioConvert);
                            // A null result means the set has no map item for this field, and the
                            // next set is tried.
                            if (SyncItems != null)
                            {
                                foreach (MapOfSyncItem syncItem in SyncItems)
                                {
                                    //Retrieve the entity instance.
                                    IEntity entityInstance = ChooseEMIntance(emRadio.Key, emRadio.Value, syncItem);
                                    object entityPropertyValue = entityInstance.GetType().GetProperty(syncItem.PropertyInfoName).GetValue(entityInstance, null);

                                    // Converted with no document nodes, so the converter only
                                    // returns field names and values for the entity property.
                                    Dictionary<string, object> fieldsAndValues = _CE_Creater.CreateFieldValueConverter(syncItem).ConvertFromEM2BL(entityPropertyValue, null, entityInstance);

                                    if (fieldsAndValues != null)
                                    {
                                        /// Transform valus one by one.
                                        foreach (KeyValuePair<string, object> valuePair in fieldsAndValues)
                                        {
                                            /// It shouldn't to check if constains, if contains this item with DIFFRENT Value.
                                            if (fieldValuePair.ContainsKey(valuePair.Key) && !fieldValuePair[valuePair.Key].Equals(valuePair.Value))
                                            {
                                                // The same field coming back with two different
                                                // values from different items is treated as an
                                                // error; equal repeats are allowed.
                                                throw new Exception(string.Format(CultureInfo.InvariantCulture, "Un expected duplicate key {0}, with value {1} and {2}", valuePair.Key, fieldValuePair[valuePair.Key], valuePair.Value));
                                            }

                                            // Set for any returned pair, even if it is not the
                                            // requested field name.
                                            isFound = true;
                                            fieldValuePair[valuePair.Key] = valuePair.Value;
                                        }
                                    }
                                }

                                // Once a set has produced values, later sets are not searched for
                                // this field.
                                if (isFound) break;
                            }
                        }

                        // If no set produced anything, the field cannot be resolved and an
                        // exception is thrown.
                        if (isFound)
                        {
                            // Values were found but perhaps not for this name; in that case the
                            // field is left out of the result without an error.
                            if (fieldValuePair.ContainsKey(PCIfieldName))
                            {
                                result.Add(PCIfieldName, String.Format(CultureInfo.InvariantCulture, "{0}", fieldValuePair[PCIfieldName]));
                            }
                        }
                        else
                        {
                            // Raised only after all three sets have been searched with nothing
                            // produced.
                            throw new Exception(string.Format(CultureInfo.InvariantCulture, "Cannot get PCI field value of {0}", PCIfieldName));
                        }
                    }
                }

                // Contains values formatted under the invariant culture, keyed by the requested
                // field names.
                return result;
                #endregion
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cultureInfo;
            }
        }

        /// <summary>
        /// Passes the entity pair and options collection straight to the PAC-specific handler.
        /// </summary>
        public void SetCFSProperty(KeyValuePair<EMServer.Radio, EMServer.Codeplug> emRadio, EMServer.OptionsCollection options)
        {
            this._PacSpecialLogicHandler.SetCFSProperty(emRadio, options);
        }

        /// <summary>
        /// Passes the combined document straight to the PAC-specific handler.
        /// </summary>
        public void UpdateVersionAndTimingFieldsOfRadio_WhileNewDefault(IBLDocument Doc_C_R_MVO)
        {
            this._PacSpecialLogicHandler.UpdateVersionAndTimingFieldsOfRadio_WhileNewDefault(Doc_C_R_MVO);
        }

        #region Common methods for RadioDataOperation instance.

        /// <summary>
        /// For every record set that has radio-specific fields, copies each item of the matching
        /// Codeplug list into the document record with the same UUID.
        /// </summary>
        public void RtoC_RadioSpecificFields_MultiInstanceInConfig(KeyValuePair<Radio, Codeplug> emRadio, IBLDocument docOfConfigAndRadio, ISyncMapHandler _SyncMapHandler)
        {
            // The handler passed as a parameter is used here, not the property of the same name.
            foreach (MapOfOneTypeOfRecset mapOfOneTypeOfRecset in _SyncMapHandler.Search_MapOfRecSetList_ContainsRadioSpecific())
            {
                string entityModelListName = mapOfOneTypeOfRecset.EMListName;
                string entityModelUuidName = mapOfOneTypeOfRecset.EMUuidRef;

                Type entityModelInstanceType = emRadio.Value.GetType();

                // The list is read by reflection from the Codeplug, using the property named by
                // EMListName.
                object tmp = entityModelInstanceType.GetProperty(entityModelListName).GetValue(emRadio.Value);

                // A value that is not enumerable raises NotSupportedException naming the property
                // and type.
                if (!(tmp is System.Collections.IEnumerable))
                    throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Property {0} of {1} shall be IEnumerable", entityModelListName, entityModelInstanceType.Name));

                // Each list item must expose the property named by EMUuidRef, which links it to a
                // document record.
                foreach (object item in tmp as System.Collections.IEnumerable)
                {
                    // The UUID property is looked up on each item's runtime type, so items of
                    // different types can still match.
                    PropertyInfo entityModelUuidProperty = item.GetType().GetProperty(entityModelUuidName);
                    string blRecordUUID = null;

                    object uuidValue = entityModelUuidProperty.GetValue(item);
                    // A null UUID stays null and is then passed to the lookup as-is.
                    if (null != uuidValue)
                    {
                        blRecordUUID = uuidValue.ToString();
                    }

                    /// General case to find the paticular blRecord.
                    IRecord blRecord;
                    // Sets with no parent name are searched at the top level; others are searched
                    // under the single parent record.
                    if (string.IsNullOrEmpty(mapOfOneTypeOfRecset.ParentBLRecSetName))
                    {
                        blRecord = this.FindBLRecordByUuid(blRecordUUID, docOfConfigAndRadio, mapOfOneTypeOfRecset.BLRecSetName);
                    }
                    else
                    {
                        // This overload throws CommonException when the child set does not hold
                        // exactly one record with the UUID.
                        blRecord = this.FindBLRecordByUuid(blRecordUUID, docOfConfigAndRadio, 
                            mapOfOneTypeOfRecset.ParentBLRecSetName, mapOfOneTypeOfRecset.BLRecSetName);
                    }

                    // Items with no matching document record are skipped without an error.
                    if (blRecord != null)
                        this.CopyVirtualRadioFieldsToBLRecord(item as Pritatro.CommonCPS.Server.EntityModel.IEntity, blRecord, _SyncMapHandler);
                }
            }
        }

        /// <summary>
        /// Copies one entity's NotAboutRadioConvert fields into the record's child nodes through
        /// their converters, under the invariant culture.
        /// </summary>
        private void CopyVirtualRadioFieldsToBLRecord(Pritatro.CommonCPS.Server.EntityModel.IEntity entityInstance, IRecord blRecord, ISyncMapHandler _SyncMapHandler)
        {
            CultureInfo cultureInfo = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

                // A null item list means the record set has no such fields, and nothing is copied.
                IList<MapOfSyncItem> MapOfSyncItems = _SyncMapHandler.FindMapOfSyncItemList(blRecord.RecSet.Name, DataUsageEnum.NotAboutRadioConvert);

                if (MapOfSyncItems != null)
                {
                    foreach (MapOfSyncItem mapItem in MapOfSyncItems)
                    {
                        List<INode> blChildNode = SyncDataUtility.GetChildren(blRecord, mapItem);
                        object entityPropertyValue = entityInstance.GetType().GetProperty(mapItem.PropertyInfoName).GetValue(entityInstance, null);
                        // The converter gets the record's child nodes as its target; its returned
                        // dictionary is not used.
                        _CE_Creater.CreateFieldValueConverter(mapItem).ConvertFromEM2BL(entityPropertyValue, blChildNode, entityInstance);
                    }
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cultureInfo;
            }

        }

        /// <summary>
        /// Returns null for a missing or empty top-level set, or when no record has the UUID.
        /// </summary>
        private IRecord FindBLRecordByUuid(string blRSUUID, IBLDocument docOfConfigAndRadio, string RecSetName)
        {
            /// Copy fields first.
            IRecSet rs = docOfConfigAndRadio.Root.GetRecSetOfTopLevel(RecSetName);
            // TotalNum of 0 returns early without scanning the set.
            if (rs == null || rs.TotalNum == 0)
                return null;

            // The first record whose UUID equals the given string is chosen; a null UUID matches
            // only records whose UUID is also null.
            IRecord record = rs.FirstOrDefault(rsRecord => rsRecord.UUID == blRSUUID);
            if (record != null)
                return record;

            return null;
        }

        /// <summary>
        /// Looks for the record inside a child set of the single record in the named top-level
        /// parent set.
        /// </summary>
        private IRecord FindBLRecordByUuid(string blRSUUID, IBLDocument docOfConfigAndRadio, string ParentRecSetName, string RecSetName)
        {
            try
            {
                /// Copy fields first.
                IRecSet rs = docOfConfigAndRadio.Root.GetRecSetOfTopLevel(ParentRecSetName);

                // A parent set with 0 or 2 or more records, or a missing set, gives null.
                if (null != rs && 1 == rs.TotalNum)
                {
                    ///it is called by GP10 radio type only
                    return ((INode)rs[0]).GetChild(RecSetName).Children.Cast<IRecord>().Single(rsRecord => string.Equals(rsRecord.UUID, blRSUUID));    
                }
                return null;
            }
            catch (Exception ex)
            {
                // Lookup failures, including Single finding no match or several, are wrapped with
                // the GetSynDataFromRecordFailed code.
                throw new CommonException(Pritatro.Common.CustomException.CommonErrorCode.GetSynDataFromRecordFailed,
                                          "Error occurs while getting record for synchronization", ex);
            }
        }

        #region IRadioDataTransporter Members


        /// <summary>
        /// True when the map handler reports that the named set holds data used for radio
        /// conversion.
        /// </summary>
        public bool IsSetTypeNeedSync(string SetName)
        {
            return _SyncMapHandler.IfRecSetContainsNeedSyncData(SetName, DataUsageEnum.RadioConvert);
        }

        #endregion

        #region IRadioDataTransporter Members


        /// <summary>
        /// Transform the EM radio to a default EM radio, it is used to compare the effect of modifications.
        /// </summary>
        /// <returns></returns>
        public KeyValuePair<Radio, Codeplug> GenerateNewEMRadioByAnotherRadio(KeyValuePair<Radio, Codeplug> EmRadio_in)
        {
            // A fresh empty pair from the PAC handler is the target, so properties not in the map
            // keep their default values.
            KeyValuePair<Radio, Codeplug> EMRadio_new = _PacSpecialLogicHandler.EmptyEMRadio();
            Pritatro.CommonCPS.Server.EntityModel.Radio emRadio_new = EMRadio_new.Key;
            Pritatro.CommonCPS.Server.EntityModel.Codeplug emCodeplug_new = EMRadio_new.Value;

            Pritatro.CommonCPS.Server.EntityModel.Radio emRadio_in = EmRadio_in.Key;
            Pritatro.CommonCPS.Server.EntityModel.Codeplug emCodeplug_in = EmRadio_in.Value;

            /// Loop all DataConvertItems for each table from the corresponding configuration file.
            foreach (MapOfSyncItem mapItem in _SyncMapHandler.Search_RadioConvert_Items())
            {
                
                    // Unlike BLDocument2EntityModel, list-valued map items are copied here too.
                    Pritatro.CommonCPS.Server.EntityModel.IEntity entityInstanceIn = ChooseEMIntance(emRadio_in, emCodeplug_in, mapItem);
                    Pritatro.CommonCPS.Server.EntityModel.IEntity entityInstance_new = ChooseEMIntance(emRadio_new, emCodeplug_new, mapItem);

                    // The property is found on the input entity's type and then set on the new
                    // entity from the same EmType branch, so both must expose it.
                    PropertyInfo entityProperty = entityInstanceIn.GetType().GetProperty(mapItem.PropertyInfoName);
                    object oValue = entityProperty.GetValue(entityInstanceIn, null);

                    //The PropertyNames in reset list below need to be cleared.
                    resetIgnoreValue(entityProperty.Name, ref oValue);

                    // The value is copied as it is read, so reference-type values end up shared
                    // between the two pairs.
                    entityProperty.SetValue(entityInstance_new, oValue);
            }

            return EMRadio_new;
        }

        /// <summary>
        /// Blanks fields that identify one physical device, so the copied pair can be compared
        /// without them.
        /// </summary>
        private void resetIgnoreValue(string pName, ref object value_in)
        {
            // The value must be a non-null XML string here; only its CS_MACADDRESS entry is
            // blanked.
            if (pName == "DeviceInfoFields")
            {
                MultipleFieldsXML xmlSerialization = MultipleFieldsXML.DeserializeFromXML(value_in.ToString());
                // The XML is rewritten only when the key could be set; otherwise the original
                // value passes through unchanged.
                if (xmlSerialization.TrySetValue("CS_MACADDRESS", string.Empty))
                {
                    value_in = xmlSerialization.SerializeToXML(true);
                }
            }
            else if (pName == "PhysicalSerialNumber")
            {
                // The serial number is always replaced with an empty string; other properties are
                // left as they are.
                value_in = string.Empty;
            }
        }

        #endregion        

        /// <summary>
        /// Delegates to the PAC-specific handler, which builds the PCI fields for the pair.
        /// </summary>
        public MultipleFieldsXML GetPCIFields(KeyValuePair<Radio, Codeplug> emRadio)
        {
            return _PacSpecialLogicHandler.GetPCIFields(emRadio); 
        }

        #endregion

        #endregion
    }
}
