using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CustomException;
using BL.Compile.Interface;
using BL.Constructor.Interface;
using BL.Constructor.Interface.Object;
using BL.Constructor.Service;
using BL.Core.Interface;
using BL.Core.Service;
using BL.DBNodeOperation;
using BL.PackageProcessor;
using BL.PackageProcessor.FW;
using BL.RadioDataOperation;
using BL.Utility;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.DBNodeDataModels;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.ConfigurationArgs;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using Pritatro.Common.RadioSyncAlgorithm;
using BL.Operations.Utility;
using ASTRO.RadioFeatures.Utility;
using BL.Constructor.ModelTiering;


namespace BL.Operations
{
    /// <summary>
    /// One instance implements many interfaces, so it answers upgrade, save, sync, package, editing
    /// and compile requests alike. Most public methods wrap their body in try/catch and rethrow
    /// through ExceptionHelper, so callers see a CommonException with a code for that operation.
    /// </summary>
    public class Operations : IOperations, IPackageOperation, IConstructorOperations, IEditor, BL.Operations.Interfaces.ICompileOperation, BL.Operations.Interfaces.ISyncData, ISaveOperaton, IDBUpgradeOperations
    {
        /// <summary>
        /// Each upgrade query gets the product line's upgrade object from DBUpgradeFactory.Instance
        /// and forwards the call. No state is kept here between calls, so every request resolves
        /// the factory again.
        /// </summary>
        public DBUpgradeInfo GetDBUpgradeInfo(PACType pacType, BLVersion sourceVersion)
        {
            return DBUpgrade.DBUpgradeFactory.Instance(pacType).GetDBUpgradeInfo(sourceVersion);
        }

        /// <summary>
        /// Returns the set DBNode as brought to the newest structure by the product line's upgrade
        /// object.
        /// </summary>
        public DBNode InitDBNodeToLatestStruct(PACType pacType, DBNode set)
        {
            return DBUpgrade.DBUpgradeFactory.Instance(pacType).InitDBNodeToLatestStruct(set);
        }

        public IList<DBUpgradeResolverSetRequest> GetDBUpgradeResolverSetRequests(PACType pacType, BLVersion toVersion)
        {
            return DBUpgrade.DBUpgradeFactory.Instance(pacType).GetDBUpgradeResolverSetRequests(toVersion);
        }

        /// <summary>
        /// Resolves one upgrade set through the product line's upgrade object and returns the data
        /// to store for it.
        /// </summary>
        public DBResolverSaveData ResolveDBSet(PACType pacType, DBUpgradeSet set)
        {
            return DBUpgrade.DBUpgradeFactory.Instance(pacType).ResolveDBSet(set);
        }

        public DBUpgradeFinalizeInfo GetDBUpgradeFinalizeInfo(PACType pacType, BLVersion sourceVersion)
        {
            return DBUpgrade.DBUpgradeFactory.Instance(pacType).GetDBUpgradeFinalizeInfo(sourceVersion);
        }

        /// <summary>
        /// Finalizes an upgraded set in a fixed order. The finalize change data is captured from
        /// the raw set first. The set is then opened as a set-only document with its dependent sets
        /// loaded, and save and sync data are generated from that document. Last, the upgrade
        /// object post-processes the save data using the captured change data. The returned save
        /// data is what the caller persists.
        /// </summary>
        public BLEditSaveDataArg FinalizeDBUpgrade(PACType pacType, DBNode set)
        {
            BL.DBUpgrade.DBUpgrade dbUpgrade = DBUpgrade.DBUpgradeFactory.Instance(pacType);
            var preFinalizeData = dbUpgrade.GetDBUpgradeFinalizeChangeData(set);

            var doc = OpenConfigurationSetWithForceLoad(pacType, set);
            BLEditSaveDataArg result = GenerateSaveDataForDBUpgrade(pacType, doc);
            dbUpgrade.ProcessDBUpgradeSaveData(result, preFinalizeData);

            return result;
        }

        /// <summary>
        /// Runs the legacy-to-latest upgrade for a whole configuration. It then rebuilds the
        /// configuration's stored columns from the upgraded content, so DBNode and extension data
        /// match the new structure.
        /// </summary>
        public Configuration UpgradeLegacyConfToLast(PACType pacType, Configuration config, BLVersion currentConfVersion)
        {
            var config1 = DBUpgrade.DBUpgradeFactory.Instance(pacType).UpgradeLegacyConfToLast(pacType, config, currentConfVersion);
            return FinalizeDBUpgradeForConfig(pacType, config1);
        }

        /// <summary>
        /// after finalized the upgrade configuration, we shall generate the config column(eg. compress footprint or draft data) and 
        /// transfer the data into the specified db column.
        /// </summary>
        /// <param name="pacType"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        private Configuration FinalizeDBUpgradeForConfig(PACType pacType, Configuration config)
        {
            // Opens the upgraded configuration, produces its change log, and asks the compile
            // integration to build the configuration column from both. If that returns null, the
            // configuration is returned untouched. Otherwise only its DBNode and ConfigurationExt
            // are replaced, so its name and other properties are kept. Any failure is logged with
            // the configuration name and rethrown unchanged.
            try
            {
                var doc = OperationFactory.Instance.OpenConfiguration(config);
                DocChangedLog changeLog = DBUpgrade.DBUpgradeFactory.Instance(pacType).GenerateChangedLog(doc);
                var config2 = CompileIntegration.SingleInstance.CreateConfigurationColumn(doc, changeLog, config.ProductFamily);

                //Update Original XPRConfiguration.
                if (config2 != null)
                {
                    config.DBNode = config2.DBNode;
                    config.ConfigurationExt = config2.ConfigurationExt;
                }
                return config;
            }
            catch
            {
                LogManager.GetLogger("Core_Logger").Error(String.Format(CultureInfo.InvariantCulture, "Fail Upgrade Legacy Configuration: {0} when do Finalize", config.Name));
                throw;
            }
        }

        /// <summary>
        /// Opens a set-only document for the set, then loads the sets it depends on so references
        /// from the set resolve inside the document. The document is already in edit mode here
        /// because OpenConfigurationSet puts it there.
        /// </summary>
        private IBLDocument OpenConfigurationSetWithForceLoad(PACType pacType, DBNode set)
        {
            IBLDocument doc = OperationFactory.Instance.OpenConfigurationSet(set, pacType);
            LoadDependentSet(pacType, doc, set);
            return doc;
        }

        private void LoadDependentSet(PACType pacType, IBLDocument doc, DBNode set)
        {
            // The dependent set UUIDs come from GetDependentSetList, which throws if the set node
            // has no children, and an empty or null list loads nothing. Otherwise the UUIDs become
            // strings, and a visitor run over the set node collects the matching sets into
            // ResultSet. That result is added to the document only when something was found, and
            // the using block disposes the visitor either way.
            IList<Guid> dependentSetList = OperationFactory.Instance.GetDependentSetList(pacType, set);
            if (dependentSetList != null && dependentSetList.Any())
            {
                using (LoadSetsByRecordUuidsVisitor visitor = new LoadSetsByRecordUuidsVisitor(dependentSetList.Select(x => x.ToString()).ToList()))
                {
                    set.Accept(visitor);
                    DBNode blSource = visitor.ResultSet;
                    if (blSource != null)
                    {
                        OperationFactory.Instance.LoadDepSetUponSetMode(doc, blSource);
                    }
                }
            }
        }

        private BLEditSaveDataArg GenerateSaveDataForDBUpgrade(PACType pacType, IBLDocument doc)
        {
            // Builds save data for an upgraded document the way GetSaveDataFromDoc does, with two
            // differences: sync data comes from every record of the document rather than from the
            // change log, and option data is always filled into the sync records. SyncData must be
            // set before GenerateSyncRecords runs, because that method reads result.SyncData.
            DocChangedLog changeLog = DBUpgrade.DBUpgradeFactory.Instance(pacType).GenerateChangedLog(doc);
            BLEditSaveDataArg result = ConvertChangeLogToSaveData(pacType, changeLog);
            result.SyncData = GenerateSyncDataFromDoc(pacType, doc);
            result.SyncRecords = this.GenerateSyncRecords(pacType, result, changeLog);

            OptionListCaculateUtility.FillHoptionDataIntoRecords(pacType, result.SyncRecords, changeLog);

            return result;
        }

        /// <summary>
        /// GenerateSyncDataFromDoc is a simple version of GetSyncDataFromChangeLog method that change the user input(IBLDocument) to SyncData.
        /// the parent-child record is not supported, it's only support data without any adjustment 
        /// during the database upgrade.
        /// </summary>
        private SyncData GenerateSyncDataFromDoc(PACType pacType, IBLDocument doc)
        {
            // Every record of every top set that is neither virtual nor radio-specific is
            // converted for server use. Records for which the transporter returns null are left
            // out, and all others are added as modified records.
            SyncData syncDataToReturn = new SyncData();

            IEnumerable<IRecSet> recSetPassToServer = doc.GetTopSetList().Where(item => !item.IsVirtual && !item.IsRadioSpecific);

            foreach (var recSet in recSetPassToServer)
            {
                foreach (var record in recSet)
                {
                    SyncData_Record recordData = GenerateSyncDataFromBLRecord(pacType, record, DataUsageEnum.GenerateServerData);

                    if (recordData != null)
                    {
                        syncDataToReturn.ModifiedRecords.Add(recordData);
                    }
                }
            }
            return syncDataToReturn;
        }

        public bool CanSaveDoc(PACType curPac, IBLDocument doc)
        {
            // Returns false for a null document. Otherwise the document can be saved when it is
            // dirty, or when it entered edit mode with new data. The dirty check is told whether
            // the default context runs in CPS mode.
            try
            {
                if (doc == null)
                {
                    return false;
                }
                return doc.IsDocumentDirty(BLLContext.DefaultContext.IsCPSMode()) || doc.IsEnterEditModeWithNewData();
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.ConstructorFailedToCheckDocIsDirty, ex);
            }
        }

        /// <summary>
        /// this is a simple version of GetSyncDataFromChangeLog method that change the user input(IBLDocument) to SyncData.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="isSubmitToServer">parameter to determine whether Option List should be filled or not.</param>
        /// <returns></returns>
        public BLEditSaveDataArg GetSaveDataFromDoc(PACType curPac, IBLDocument doc, bool isSubmitToServer = false)
        {
            try
            {
                // An unchanged log yields an empty save argument, so nothing downstream runs.
                // Otherwise save data comes first, then sync data from the change log, then sync
                // records. Sync records read both SyncData and RelationshipChanges from
                // editSaveResult, so they must come last.
                DocChangedLog changeLog = doc.GetDocChangedLog();
                if (!changeLog.IsChanged)//user have not changed any thing.
                {
                    return new BLEditSaveDataArg();
                }

                BLEditSaveDataArg editSaveResult = ConvertChangeLogToSaveData(curPac, changeLog);
                editSaveResult.SyncData = GetSyncDataFromChangeLog(curPac, changeLog, doc);
                editSaveResult.SyncRecords = this.GenerateSyncRecords(curPac, editSaveResult, changeLog);

                // Option data, used PCIs and their change flag are filled in only when submitting
                // to the server. UsedPCIsChanged compares the document's LastUsedPCIs with the
                // newly computed list, and UsedPCIs stores that list after conversion through
                // PCIMack.
                if (isSubmitToServer)
                {
                    OptionListCaculateUtility.FillHoptionDataIntoRecords(curPac, editSaveResult.SyncRecords, changeLog);
                    HOption[] usedPCIs = PCIListCaculateUtility.GetUsedPCIs(curPac, doc);
                    PCIListCaculateUtility.GetVisiblePCIs(curPac, doc); // need call this since there is no pci limitation for backup and restore. 
                    editSaveResult.UsedPCIsChanged = this.ComparePCIs(doc.LastUsedPCIs, usedPCIs);
                    editSaveResult.UsedPCIs = PCIMack.ConvertTo(usedPCIs);
                }

                return editSaveResult;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToGetSaveDataFromDoc, ex);
            }
        }

        /// <summary>
        /// Reports a change only when both arrays are non-null; if either is null the result is
        /// false. Different lengths count as changed. With equal lengths, changed means some target
        /// option has no source option with an equal non-null OptionTag or an equal non-null
        /// OptionID. Example: source [A, B] with target [B, A] returns false, while source [A, B]
        /// with target [A, C] returns true.
        /// </summary>
        private bool ComparePCIs(HOption[] srcOption, HOption[] tgtOption)
        {
            if (srcOption != null && tgtOption != null)
            {
                if (srcOption.Length != tgtOption.Length)
                {
                    return true;
                }

                foreach (HOption pci in tgtOption)
                {
                    if (srcOption.FirstOrDefault(c => (c.OptionTag != null && c.OptionTag == pci.OptionTag) || (c.OptionID != null && c.OptionID == pci.OptionID)) == null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Convert DocChangedLog to BLEditSaveDataArg
        /// </summary>
        private BLEditSaveDataArg ConvertChangeLogToSaveData(PACType curPac, DocChangedLog changedLog)
        {
            BLEditSaveDataArg err = new BLEditSaveDataArg();

            // ChangeLogUtility returns the updated records and relationship changes as one
            // key/value pair. It also supplies the root-node changes, the impacted top-set UUIDs
            // and the ancestor summaries. The returned argument has no sync data yet; callers add
            // it afterwards.
            KeyValuePair<List<DBUpdate>, List<RelationshipMap>> result = ChangeLogUtility.GetSaveData(changedLog, curPac);

            err.UpdatedRecords = result.Key;
            err.RelationshipChanges = result.Value;

            err.ConfigurationRootNodeChanges = ChangeLogUtility.GetConfigurationRootNodeChanges(changedLog);
            err.AllChangesImpactedTopSetUuids = ChangeLogUtility.GetAllChangesImpactedTopUuids(changedLog);
            err.ChangedAncestorRecordSumaries = ChangeLogUtility.GetAllAncestorRecordSummary(changedLog);

            return err;
        }

        /// <summary>
        /// GenerateSyncRecords is to generate sync data only for server.
        /// </summary>
        /// <param name="changedLog"></param>
        /// <returns></returns>
        private Dictionary<Guid, SyncDataSourceRecordDataCarrier> GenerateSyncRecords(PACType curPac, BLEditSaveDataArg editSaveResult, DocChangedLog changedLog)
        {
            // Builds the server sync dictionary in two steps. First it creates one carrier per top
            // record touched by the change log, marked NotChanged or Add. Then
            // FillSyncDataIntoRecords fills field data and sync flags into those carriers. Keys
            // are top record UUIDs, so records that have no carrier are ignored by the second
            // step.
            Dictionary<Guid, SyncDataSourceRecordDataCarrier> syncDataRecords_ServerFormat = new Dictionary<Guid, SyncDataSourceRecordDataCarrier>();

            FullFillTheList(changedLog, syncDataRecords_ServerFormat);

            FillSyncDataIntoRecords(curPac, editSaveResult, changedLog, syncDataRecords_ServerFormat);

            return syncDataRecords_ServerFormat;
        }

        private static void FullFillTheList(DocChangedLog changedLog, Dictionary<Guid, SyncDataSourceRecordDataCarrier> syncDataRecords_ServerFormat)
        {
            // Adds a carrier for each top record found in the change log; Dictionary.Add throws if
            // the same top record is returned twice. The second loop switches a carrier to Add
            // only for added records that are already keys, so an added record that is not among
            // those top records gets no carrier.
            foreach (IRecord topRecord in OptionListCaculateUtility.GetTopRecordFromChangeLog(changedLog))
            {
                Guid uuid = new Guid(topRecord.UUID);
                syncDataRecords_ServerFormat.Add(uuid, new SyncDataSourceRecordDataCarrier());
                syncDataRecords_ServerFormat[uuid].recordModifier = RecordModifier.NotChanged; // add this line since the default value of property  'recordModifier_SameFormatAsDBModel' is 'RecordModifier.Add'
                syncDataRecords_ServerFormat[uuid].Uuid = uuid;
            }

            foreach (var newAddedTopRecord in changedLog.AddRecods.Values)
            {
                Guid addedRecordGuid = new Guid(newAddedTopRecord.UUID);
                if (syncDataRecords_ServerFormat.ContainsKey(addedRecordGuid))
                {
                    syncDataRecords_ServerFormat[addedRecordGuid].recordModifier = RecordModifier.Add;
                }
            }
        }

        private void FillSyncDataIntoRecords(PACType curPac, BLEditSaveDataArg editSaveResult, DocChangedLog changedLog, Dictionary<Guid, SyncDataSourceRecordDataCarrier> syncDataRecords_ServerFormat)
        {
            SyncData syncData = editSaveResult.SyncData;

            // First pass: option-list field values are generated for each top record in the log
            // and copied into its carrier. This includes whether the record is skipped for sync
            // and which child UUIDs its sync data refers to.
            foreach (var record in OptionListCaculateUtility.GetTopRecordFromChangeLog(changedLog))
            {
                SyncData_Record syncData_Record = GenerateSyncDataFromBLRecord(curPac, record, DataUsageEnum.GenerateOPListData);//uses passed to server.
                Guid recordUuid = new Guid(record.UUID);
                if (syncDataRecords_ServerFormat.ContainsKey(recordUuid))
                {
                    ConvertSyncRecordToServerNeedFormat(syncData_Record, syncDataRecords_ServerFormat[recordUuid]);
                }
            }

            // Second pass: carriers whose record appears among the modified records of SyncData
            // are flagged for sync. Third pass: added records are also flagged whenever their
            // carrier received any sync field, even if no sync entry was produced for them.
            foreach (SyncData_Record recordSyncData in syncData.ModifiedRecords)
            {
                Guid recordUuid = new Guid(recordSyncData.BLRecordUuid);
                if (syncDataRecords_ServerFormat.ContainsKey(recordUuid))
                {
                    syncDataRecords_ServerFormat[recordUuid].IsNeedSyncBLLData = true;
                }
            }

            foreach (var record_ServerFormat in syncDataRecords_ServerFormat.Where(item => item.Value.recordModifier == RecordModifier.Add))
            {
                if (record_ServerFormat.Value.BLLSyncData.Count > 0)
                {
                    record_ServerFormat.Value.IsNeedSyncBLLData = true;
                }
            }

            // Last pass: each added or changed relationship is flagged for sync according to
            // whether its child record type needs sync for this product line. Removed or unchanged
            // relationships keep their flag.
            foreach (var relationship in editSaveResult.RelationshipChanges)
            {
                if (relationship.RelationshipChange == RelationshipModifier.Change ||
                    relationship.RelationshipChange == RelationshipModifier.Add)
                {
                    bool needSync = OperationFactory.Instance.IsSetTypeNeedSync(relationship.Child.RecordType, curPac);
                    relationship.IsNeedSyncBLLData = needSync;
                }
            }
        }

        private void ConvertSyncRecordToServerNeedFormat(SyncData_Record syncData_Record, SyncDataSourceOfRecord SyncDataServerFormat)
        {
            // A null sync record leaves the carrier as created. Otherwise the skip flag is the
            // inverse of IsEntryForSyncData, and the referenced child UUIDs are copied into a new
            // list.
            if (syncData_Record != null)
            {
                SyncDataServerFormat.IsSkipForBLLSyncData = !syncData_Record.IsEntryForSyncData;
                SyncDataServerFormat.SyncDataReferChildUuids = new List<Guid>(syncData_Record.Get_SyncDataReferChildUuids());
                SyncDataServerFormat.BLLSyncData = syncData_Record.Get_SyncFieldsAndValue();
            }
        }

        public bool HasImpactConfiguration(IBLDocument doc)
        {
            try
            {
                // Returns true only when a record of a normal set was selected, unselected or
                // reordered. Other kinds of change in the log are not inspected here, so a log
                // holding only those returns false, as does an unchanged log.
                DocChangedLog changeLog = doc.GetDocChangedLog();
                if (!changeLog.IsChanged)//user have not changed any thing.
                {
                    return false;
                }

                foreach (IRecord record in changeLog.SelectRecords.Values)
                {
                    if (record.RecSet.RecSetType == SetType.NormalSet)
                    {
                        return true;
                    }
                }
                foreach (IRecord record in changeLog.UnSelectRecords.Values)
                {
                    if (record.RecSet.RecSetType == SetType.NormalSet)
                    {
                        return true;
                    }
                }

                foreach (IRecord record in changeLog.OrderChangedRecords.Values)
                {
                    if (record.RecSet.RecSetType == SetType.NormalSet)
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToCheckDocChanges, ex);
            }
        }

        /// <summary>
        /// Delegates to the internal utility with the document only; the mvoEntry argument is not
        /// passed on.
        /// </summary>
        public SpellCheckResult SpellCheck(IBLDocument doc, MVOEntry mvoEntry = null)
        {
            try
            {
                return BLOperationInternalUtilitiy.SpellCheck(doc);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToExecuteSpellCheck, ex);
            }
        }

        public IList<ValidationFieldsItem> PopulateValidationFields(List<ValidationInformation> ValidationInfoList, ProductFamily productFamily, PbaObject Pba, DeviceInfo devInfo)
        {
            try
            {
                return BLOperationInternalUtilitiy.PopulateValidationFields(ValidationInfoList, productFamily, Pba, devInfo);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToPopulateValidationFields, ex);
            }
        }

        public ICPFieldData GetFieldValueFromBlockData(Byte[] block, string fieldName, int Blockoffset, ProductFamily productFamily, string CPLayoutVersion)
        {
            try
            {
                return BLOperationInternalUtilitiy.GetFieldValueFromBlockData(block, fieldName, Blockoffset, productFamily, CPLayoutVersion);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToReadFieldFromBlockData, ex);
            }
        }

        /// <summary>
        /// Compile a document
        /// </summary>
        /// <param name="doc">IBLDocument Object</param>
        /// <param name="runSpellcheck">Determines if the compile must perform the spellcheck or assume that it has
        /// already been performed</param>
        /// <returns>An XPR or a Radio Object or null in case of any error</returns>
        public PbaObject Compile(IBLDocument doc, bool runSpellcheck = false)
        {
            // The document is switched to construct mode before compiling. Compile with its
            // default argument behaves like CompileNoSpellCheck; passing true asks the utility to
            // run the spell check as part of compiling.
            try
            {
                BeginConstructDocument(doc);
                return BLOperationInternalUtilitiy.Compile(doc, runSpellcheck);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToCompileDoc, ex);
            }
        }

        public PbaObject CompileNoSpellCheck(IBLDocument doc)
        {
            try
            {
                BeginConstructDocument(doc);
                return BLOperationInternalUtilitiy.Compile(doc, runSpellCheck: false);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToCompileDoc, ex);
            }
        }
        /// <summary>
        /// this method will generate MVO Entry based on PBA. 
        /// </summary>
        /// <param name="pba"></param>
        public MVOEntry GenerateMVOEntryFromPBA(PbaObject pba, ProductFamily productFamily, DeviceInfo devInfo)
        {
            try
            {
                return BLOperationInternalUtilitiy.GenerateMVOEntryFromPBA(pba, productFamily, devInfo);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToConvertMVOEntryFromPba, ex);
            }
        }

        protected IBLDocument Decompile_Internal(IBLDocument doc, PbaObject pba, DeviceInfo devInfo)
        {
            BeginConstructDocument(doc);
            IBLDocument returnDocument = BLOperationInternalUtilitiy.Decompile(doc, pba, devInfo);
            if (!returnDocument.IsEditMode)
            {
                DocumentFactorySingleTon.Factory.BeginEditDocument(returnDocument);
            }
            var generalSettings = returnDocument.Root.GetRecSetOfTopLevel("GeneralSettings");
            if (generalSettings != null && generalSettings[0].Children.Count() == 0) // it means the generalSettings is not constructed, this is BLL defect.
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("Decompile_Internal, there is no children in GeneralSettings");
                if (doc == null)
                {
                    sb.Append("doc==null; \n");
                }
                else if (generalSettings[0] == null)
                {
                    sb.Append("recSet[0]==null; \n");
                }
                else if ((generalSettings as IRecSetInternal).DefRecord == null)
                {
                    sb.Append("(recSet as IRecSetInternal).DefRecord==null; \n");
                }
                else
                {
                    // Hash codes let the log tell apart the document, record and definition record
                    // instances involved.
                    sb.AppendFormat(CultureInfo.InvariantCulture,
                    "After Decompile, GeneralSettings[0] has no Children. Doc hash: '{0}'. record hash: '{1}'. defrecord hash: '{2}'."
                    , doc.GetHashCode()
                    , generalSettings[0].GetHashCode()
                    , (generalSettings as IRecSetInternal).DefRecord.GetHashCode()
                    );
                }

                string errormsg = sb.ToString();
                LogManager.GetLogger("Exception_Logger").Error(errormsg);
            }
            return returnDocument;
        }

        /// <summary>
        /// open configuration
        /// </summary>
        /// <param name="config"></param>
        /// <param name="mvo"></param>
        /// <returns>an instance of BLDocument.</returns>
        /// <exception cref="CommonException">If there is any error, should throw a CommonException.</exception>
        /// <remarks>Performance Data Collection:
        /// the time taken to construct the document from the DB nodes is measured.</remarks>
        public IBLDocument OpenConfiguration(Configuration config, MVOEntry mvo = null)
        {
            //Performance Data Collection
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            // The product family is read from the first child node of the configuration DBNode.
            // This happens before the try block, so a configuration without child nodes fails here
            // without being converted to a CommonException.
            ProductFamily productFamily = (ProductFamily)config.DBNode.ChildNodesList[0].ProductFamily;
            IBLDocument doc = null;
            try
            {
                // The document is built in configuration mode for the product line derived from
                // the product family. Elapsed time is written to the console only on success, and
                // edit mode is entered after timing so it is not counted. On failure, a partly
                // built document is disposed before the exception is converted.
                doc = BLOperationInternalUtilitiy.OpenBLDocument(productFamily.Convert(), config, productFamily, DocMode.Configuration, mvo);

                // Performance Data Collection
                stopwatch.Stop();
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Construct document from DB Nodes takes [{0}] milliseconds.", stopwatch.ElapsedMilliseconds));
                DocumentFactorySingleTon.Factory.BeginEditDocument(doc);
                return doc;
            }
            catch (Exception ex)
            {
                if (doc != null)
                {
                    doc.Dispose();
                    doc = null;
                }

                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToOpenConfig, ex);
            }
        }

        /// <summary>
        /// exporting the DBNodes from the document
        /// In this function we will loop all the element in doc.Root, to convert them into DBNodes.
        /// </summary>
        /// <param name="doc">provide the information that will save into DBNodes.</param>
        /// <returns>An instance of DBNode whose Name is 'Configuration'.</returns>
        /// <exception cref="CommonException">If there is any error, should throw a CommonException.</exception>
        public DBNode ExportDBNodeFromDocument(IBLDocument doc)
        {
            // The thread culture is switched to invariant while the visitor exports, so numbers
            // and dates are formatted the same on every machine. The saved culture is restored in
            // finally, even when the export fails.
            CultureInfo cacheCulture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                DBNode dbNode = null;
                /// Export to DBModel does not change any existing information. In other words it's a read only operation
                /// No need to enable the dirty flags for this operation.
                using (ExportDBNodeVisitor visitor = new ExportDBNodeVisitor())
                {
                    /// Given how the new architecture works - we must run the visitor on doc.root - it has references to all sets
                    /// hence it is the true root. The fact that root and configurations are the same can no longer be leveraged for
                    /// optimization.
                    doc.Root.Accept(visitor);
                    dbNode = visitor.RootNode;
                }
                // The root node is stamped with the document's codeplug version as
                // OriginalVersion; ExportDBNodeFromBLNode does not stamp it.
                dbNode.OriginalVersion = doc.CodeplugVersion;
                return dbNode;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToExportDBNodeFromDoc, ex);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cacheCulture;
            }
        }

        /// <summary>
        /// Export DBNode from BLNode. This method is for Cloning operation and returned DBNode always is a set.
        /// </summary>
        /// <param name="blNode">BLNode instance</param>
        /// <returns>An DBNode instance which stand for a single Set .</returns>
        public DBNode ExportDBNodeFromBLNode(INode blNode)
        {
            // Handles culture the same way as ExportDBNodeFromDocument, but the visitor starts at
            // the given node, so only that node and what lies under it are exported.
            CultureInfo cacheCulture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                DBNode dbNode = null;
                /// Export to DBModel does not change any existing information. In other words it's a read only operation
                /// No need to enable the dirty flags for this operation.
                using (ExportDBNodeVisitor visitor = new ExportDBNodeVisitor())
                {
                    blNode.Accept(visitor);
                    dbNode = visitor.RootNode;
                }
                return dbNode;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToExportDBNodeFromBLNode, ex);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cacheCulture;
            }
        }

        /// <summary>
        /// open set, this will feed DBNode in initialisation of BLDocument.
        /// </summary>
        /// <param name="node">notice the Name of DBNode cannot be "Configuration".</param>
        /// <param name="pacType"></param>
        /// <returns>An instance of BLDocument.</returns>
        /// <exception cref="CommonException">If there is any error, should throw a CommonException.</exception>
        public IBLDocument OpenConfigurationSet(DBNode node, PACType pacType)
        {
            // The product family is looked up from the structure header named after the node,
            // outside the try block, so an unknown name fails without conversion. The node is
            // wrapped in a new Configuration so the same open routine used for full configurations
            // can build a set-only document.
            ProductFamily productFamily = (ProductFamily)BLOperationInternalUtilitiy.GetStructureHeader(pacType, node.Name).ProductFamily;
            IBLDocument doc = null;
            try
            {
                Configuration config = new Configuration() { DBNode = node };
                doc = BLOperationInternalUtilitiy.OpenBLDocument(pacType, config, productFamily, DocMode.SetOnly, null);
                DocumentFactorySingleTon.Factory.BeginEditDocument(doc);
                return doc;
            }
            catch (Exception ex)
            {
                if (doc != null)
                {
                    doc.Dispose();
                    doc = null;
                }

                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToOpenSet, ex);
            }
        }

        /// <summary>
        /// create default configuration structure, this method will create the structure and fill in the default value.
        /// </summary>
        /// <param name="productFamily"> certain radio type</param>
        /// <returns></returns>
        /// <exception cref="CommonException">If there is any error, should throw a CommonException.</exception>
        public IBLDocument CreateDefaultConfigurationStructure(ProductFamily productFamily, MVOEntry mvoEntry)
        {
            IBLDocument doc = null;
            try
            {
                // Creates the default structure through the internal utility and enters edit mode.
                // A partly created document is disposed on failure.
                doc = BLOperationInternalUtilitiy.CreateDefaultConfigurationStructure(productFamily, mvoEntry, false);//always keep the record flag of not changed.
                DocumentFactorySingleTon.Factory.BeginEditDocument(doc);
                return doc;
            }
            catch (Exception ex)
            {
                if (doc != null)
                {
                    doc.Dispose();
                    doc = null;
                }

                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToCreateDefaultConfigurationStructure, ex);
            }
        }

        /// <summary>
        /// Get the top set name of the set. For a set which is not embedded, the set name itself is returned.
        /// </summary>
        public string GetTopSetName(PACType pacType, string setName)
        {
            // A non-embedded set is its own top set. For an embedded set, the full path from the
            // data model is split on '/' and the first segment is returned, so 'Top/Mid/Leaf'
            // yields 'Top' for 'Leaf'. An embedded name absent from the map throws a plain
            // Exception. Failures inside GetSetTypeByRecsetSetName arrive as CommonException.
            if (GetSetTypeByRecsetSetName(pacType, setName) != RelationShipType.Relationship)
            {
                return setName;
            }

            IDictionary<string, string> setfullPathDic = BLOperationInternalUtilitiy.GetSetFullPath(pacType);

            if (setfullPathDic.ContainsKey(setName))
            {
                return setfullPathDic[setName].Split('/')[0];
            }

            throw new Exception(String.Format(CultureInfo.InvariantCulture, "SetName {0} not found in DataModel.", setName));
        }

        /// <summary>
        /// update timestamp and set name
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="recordSummary"></param>
        /// <param name="saveData"></param>
        /// <remarks>
        /// The method is executed after the operation of Save. In save operation, the Time Stemp of the Top Record will 
        /// be calculated. And actually it is the private method. Because it will change the value of record. 
        /// To keep the abstruction of BLL. we deciede to have a public methods to report back the time stemp.
        /// </remarks>
        public void UpdateTimeStampAndSetName(IBLDocument doc, IList<RecordSummary> recordSummary, BLEditSaveDataArg saveData)
        {
            // Writes the record summaries returned by a save back into the open document. All
            // summary UUIDs are resolved in one visitor pass, and summaries whose UUID is not in
            // the document are skipped. For each found record, SetName and LastModifiedDate are
            // forced, with the date written in the invariant culture, and the timestamp is copied.
            CultureInfo cacheCulture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                Dictionary<string, IRecord> allRecords;
                using (FindRecordsVisitor visitor = new FindRecordsVisitor((recordSummary.Select(item => item.UUID).ToList())))
                {
                    doc.Root.Accept(visitor);
                    allRecords = visitor.Records;
                }

                #region After Compress, some data will be out of datem it need force to be udpated.

                foreach (RecordSummary item in recordSummary)
                {
                    if (allRecords.ContainsKey(item.UUID))
                    {
                        IRecord record = allRecords[item.UUID];
                        (record.GetField("SetName") as IStrField).ForceSetValue(item.SetName);
                        (record.GetField("LastModifiedDate") as IStrField).ForceSetValue(item.LastModifiedDate.ToString(CultureInfo.InvariantCulture));
                        record.Timestamp = item.Timestamp;
                    }
                }

                // When save data with sync records is given, each found record also takes its
                // carrier's option data as its original minimum option. Null carriers and UUIDs
                // not in the document are skipped. Guid keys are matched through ToString, which
                // gives the lowercase hyphenated form, so matches depend on record UUIDs being
                // stored in that form.
                if (saveData != null && saveData.SyncRecords != null)
                {
                    foreach (KeyValuePair<Guid, SyncDataSourceRecordDataCarrier> item in saveData.SyncRecords)
                    {
                        if (item.Value != null)
                        {
                            if (allRecords.ContainsKey(item.Key.ToString()))
                            {
                                allRecords[item.Key.ToString()].OrignalMinimumOption = item.Value.HOptionData;
                            }
                        }
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToUpdateTimeStampAndSetName, ex);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cacheCulture;
            }
        }

        /// <summary>
        /// this method should be called when the initialization of DBDocument. In order to move the system constraint information.
        /// </summary>
        /// <returns></returns>
        public List<string> RetreiveSetsList(PACType pacType)
        {
            try
            {
                return BLOperationInternalUtilitiy.RetreiveSetsList(pacType);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToRetrieveSetTypeFromDataModel, ex);
            }
        }

        /// <summary>
        /// create default configuration
        /// </summary>
        /// <param name="productFamily"></param>
        /// <param name="mvoEntry">if the MVOEntry is null, it will generate the default   </param>
        /// <returns></returns>
        public IBLDocument CreateDefaultConfiguration(ProductFamily productFamily, MVOEntry mvoEntry = null)
        {
            // Unlike most methods here, a failure is rethrown unchanged rather than converted to a
            // CommonException, after any partly created document has been disposed.
            IBLDocument doc = null;
            try
            {
                doc = BLOperationInternalUtilitiy.CreateDefaultConfiguration(productFamily, mvoEntry);
                DocumentFactorySingleTon.Factory.BeginEditDocument(doc);
                return doc;
            }
            catch
            {
                if (doc != null)
                {
                    doc.Dispose();
                    doc = null;
                }

                throw;
            }
        }

        /// <summary>
        /// get relationship type by RecordType(Set Name)
        /// </summary>
        /// <param name="setName"></param>
        /// <returns>relationship type</returns>
        /// <exception cref="CommonException">If there is any error, should throw a CommonException.</exception>
        public RelationShipType GetSetTypeByRecsetSetName(PACType pacType, string setName)
        {
            try
            {
                // The structure header's Type text is parsed case-insensitively into
                // RelationShipType. Text that names no member throws and is converted with the
                // FailedToGetSetType code.
                DBNode structDbnode = BLOperationInternalUtilitiy.GetStructureHeader(pacType, setName);
                RelationShipType type = (RelationShipType)Enum.Parse(typeof(RelationShipType), structDbnode.Type, true);
                return type;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToGetSetType, ex);
            }
        }

        public bool IsShareableSet(PACType pacType, string setName)
        {
            try
            {
                // Reads the Shareable flag from the set's structure header; unknown names are
                // converted with the same code as the type lookup.
                DBNode structDbnode = BLOperationInternalUtilitiy.GetStructureHeader(pacType, setName);
                return structDbnode.Shareable;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToGetSetType, ex);
            }
        }

        /// <summary>
        /// get Nature type by RecordType(Set Name)
        /// </summary>
        /// <param name="setName"></param>
        /// <returns>Nature type</returns>
        /// <exception cref="CommonException">If there is any error, should throw a CommonException.</exception>
        public NatureType GetSetNatureTypeByRecsetSetName(PACType pacType, string setName)
        {
            try
            {
                // Parses the header's Nature text case-insensitively into NatureType; text that
                // names no member throws and is converted.
                DBNode structDbnode = BLOperationInternalUtilitiy.GetStructureHeader(pacType, setName);
                NatureType nature = (NatureType)Enum.Parse(typeof(NatureType), structDbnode.Nature, true);
                return nature;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToGetSetNatureType, ex);
            }
        }

        /// <summary>
        /// Get top setName of the embedded set
        /// </summary>
        /// <param name="embeddedSetName"></param>
        /// <returns></returns>
        /// <exception cref="CommonException">If there is any error, should throw a CommonException.</exception>
        public string GetParentSetName(PACType pacType, string embeddedSetName)
        {
            try
            {
                // Accepts only embedded sets. The full path is split on '/' and the second-to-last
                // segment is returned, which is the set directly above, so 'Top/Mid/Leaf' yields
                // 'Mid'. Every failure, including the argument check and an unknown name, is
                // converted with the FailedToGetSetNatureType code.
                if (GetSetTypeByRecsetSetName(pacType, embeddedSetName) != RelationShipType.Relationship)
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "SetName {0} is not embedded set type.", embeddedSetName));
                }

                IDictionary<string, string> setfullPathDic = BLOperationInternalUtilitiy.GetSetFullPath(pacType);

                if (setfullPathDic.ContainsKey(embeddedSetName))
                {
                    string[] parentSetNameList = setfullPathDic[embeddedSetName].Split('/');
                    return parentSetNameList[parentSetNameList.Length - 2];
                }

                throw new Exception(String.Format(CultureInfo.InvariantCulture, "SetName {0} not found in DataModel.", embeddedSetName));
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToGetSetNatureType, ex);
            }
        }

        /// <summary>
        /// Get all the setName of top set which has the same parent setName.
        /// </summary>
        /// <param name="pacType"></param>
        /// <param name="topSetName"></param>
        /// <returns></returns>
        /// <exception cref="CommonException">If there is any error, should throw a CommonException.</exception>
        public List<string> GetEmbeddedSetNameList(PACType pacType, string topSetName)
        {
            try
            {
                // Rejects embedded set names. It then scans every set in the data-model path map,
                // resolving each one's relationship type, and keeps the embedded sets whose direct
                // parent segment equals topSetName. With 'Top/A' and 'Top/Mid/B', only A is
                // returned for 'Top', since B's parent is 'Mid'.
                if (GetSetTypeByRecsetSetName(pacType, topSetName) == RelationShipType.Relationship)
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "SetName {0} is not top set type.", topSetName));
                }

                List<string> retList = new List<string>();
                IDictionary<string, string> setfullPathDic = BLOperationInternalUtilitiy.GetSetFullPath(pacType);

                foreach (var currentSetName in setfullPathDic.Keys)
                {
                    if (GetSetTypeByRecsetSetName(pacType, currentSetName) == RelationShipType.Relationship)
                    {
                        string[] parentSetNameList = setfullPathDic[currentSetName].Split('/');
                        string parentSetName = parentSetNameList[parentSetNameList.Length - 2];

                        if (topSetName == parentSetName)
                        {
                            retList.Add(currentSetName);
                        }
                    }
                }
                return retList;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToGetEmbeddedSetNames, ex);
            }
        }

        /// <summary>
        /// Looking for PL version, Whether visiable record lst of the refelds
        /// </summary>
        public IList<String> GetRefFieldOriginalRefSetPaths(IRecSet recSet, string refFieldName)
        {
            try
            {
                // Returns the original referable set names of the reference field, taken from the
                // definition record. A set-only document gets the names as they are. In a
                // configuration document, each name found in the data-model path map becomes a
                // path that joins a leading slash and the full path with the Configs[0] segment
                // between them; names not in the map are dropped. A field that is absent or not a
                // reference field gives an empty list.
                List<String> oringinalRefSetpaths = new List<string>();

                IDictionary<string, string> setfullPathDic = BLOperationInternalUtilitiy.GetSetFullPath(recSet.Document.ProductLine.Convert());
                IField FieldObject = (recSet as IRecSetInternal).DefRecord.GetField(refFieldName);

                if (FieldObject != null && FieldObject is IRefField)
                {
                    IList<string> oringinalrefsetnames = (FieldObject as IRefField).AvaiRefSetTypeLstOriginal;                   

                    if (recSet.Document.DocMode == DocMode.SetOnly)
                    {
                        return oringinalrefsetnames;
                    }

                    foreach (var item in oringinalrefsetnames)
                    {
                        if (setfullPathDic.ContainsKey(item))
                        {
                            oringinalRefSetpaths.Add(string.Join("/Configs[0]/", "/", setfullPathDic[item])); //set mode is not include "configuration" block
                        }
                    }
                }

                return oringinalRefSetpaths;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToGetDefAvaiRefSetTypeName, ex);
            }
        }

        public IList<KeyValuePair<string, int?>> GetListFieldLov(IRecSet recSet, string listFieldName)
        {
            try
            {
                // Lists the visible choices of a list field from its definition record as (name,
                // key) pairs, in ValueChoiceMap order. Hidden choices are left out. A field that
                // is absent or not a list field gives an empty list. Failures surface as
                // NotImplementedException with the original exception as the inner exception.
                List<KeyValuePair<string, int?>> listFieldLovDataList = new List<KeyValuePair<string, int?>>();
                IField FieldObject = (recSet as IRecSetInternal).DefRecord.GetField(listFieldName);
                if (FieldObject != null && FieldObject is IListField)
                {
                    foreach (var valueChoiceInfo in (FieldObject as IListField).ValueChoiceMap)
                    {
                        if (valueChoiceInfo.Value.Visibility == true)
                        {
                            var myValuePair = new KeyValuePair<string, int?>(valueChoiceInfo.Value.Name, valueChoiceInfo.Key);
                            listFieldLovDataList.Add(myValuePair);
                        }
                    }
                }
                return listFieldLovDataList;
            }
            catch (Exception e)
            {
                throw new NotImplementedException("shall use the CommonErrorCode", e);
            }
        }

        /// <summary>
        /// To check whether is new document.
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        /// <exception cref="CommonException">If there is any error, should throw a CommonException.</exception>
        public bool IsNewDocument(IBLDocument doc)
        {
            try
            {
                // A null or set-only document is rejected, and the thrown Exception is converted
                // with the FailedToIsNewConfiguration code. Otherwise the document counts as new
                // when the first record of its Configs recset has the Created relationship.
                if (doc == null || doc.DocMode == DocMode.SetOnly)
                {
                    throw new Exception("Document is Null.");
                }

                IRecSet topRecSet = doc.Root.GetNode("Configs") as IRecSet;

                return (topRecSet[0].CreateRel == CreateRelationship.Created);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToIsNewConfiguration, ex);
            }
        }

        /// <summary>
        /// To check whether is new record.
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        /// <exception cref="CommonException">If there is any error, should throw a CommonException.</exception>
        public bool IsNewRecord(IRecord record)
        {
            try
            {
                return (record.CreateRel == CreateRelationship.Created);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToIsNewRecord, ex);
            }
        }

        /// <summary>
        /// Shall use in BL, return a list of records include record the force load all records. 
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public List<IRecord> DeepGetForceLoadRecords(IRecord record)
        {
            // Returns the record first, followed by every force-load record that a reference field
            // under it refers to. No de-duplication is done, so a force-load record referred to by
            // two fields appears twice.
            List<IRecord> allRecordsRelated = new List<IRecord>();
            allRecordsRelated.Add(record);

            foreach (var refField in ListAllReferField(record))
            {
                if (refField.SelRecord != null && refField.SelRecord.RecSet.RecSetNatureType == NatureType.ForceLoad)
                {
                    allRecordsRelated.Add(refField.SelRecord);
                }
            }

            return allRecordsRelated;
        }

        /// <summary>
        /// To check whether the record can start and also depend on Weak Type problem. 
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        /// <exception cref="CommonException">If there is any error, should throw a CommonException.</exception>
        public bool CanMakeCopyAndAppendSet(IRecord record, bool isNeedCopyForceLoadSet)
        {
            try
            {
                // Checks run in this order. A shareable normal set throws, which the catch
                // converts to CommonException. Sets that are neither copy nor normal sets, and
                // radio-specific sets, return false. Normal sets in a set-only document return
                // true without capacity checks. Weak-type tables then require the record's type
                // value to be among the available types, and other sets must pass CanAddOneRecord.
                IRecSet topRecSet = record.RecSet;
                if (topRecSet.RecSetType == SetType.NormalSet && topRecSet.IsShareableSet)
                {
                    throw new Exception("Cannot copy shareable set by BL operation.");
                }

                if (topRecSet.RecSetType != SetType.CopySet && topRecSet.RecSetType != SetType.NormalSet)
                {
                    return false;
                }

                if (topRecSet.IsRadioSpecific)
                {
                    return false;
                }

                if (topRecSet.Document.DocMode == DocMode.SetOnly && topRecSet.RecSetType == SetType.NormalSet)
                {
                    return true;
                }

                if(topRecSet.IsWeakTypeTable)
                {
                    var weakAvailableList = topRecSet.GetAvailableWeakTypes(true);
                    IField typeField = record.GetField(weakAvailableList.Key);
                    if (!weakAvailableList.Value.Contains((typeField as IListField).Value))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!CanAddOneRecord(topRecSet))
                    {
                        return false;
                    }
                }


                // When force-load copies are not needed, the checks on the record itself decide.
                // Otherwise every referenced force-load record must pass the same weak-type or
                // single-add check on its own recset. Finally, the recset of the last force-load
                // reference seen must be able to take as many records as there were force-load
                // references in total.
                if (!isNeedCopyForceLoadSet)
                {
                    return true;
                }

                int forceLoadRecordCount = 0;
                IRecSet forceLoadRecSet = null;

                foreach (var refField in ListAllReferField(record))
                {
                    if (refField.SelRecord != null && refField.SelRecord.RecSet.RecSetNatureType == NatureType.ForceLoad)
                    {
                        forceLoadRecordCount++;
                        forceLoadRecSet = refField.SelRecord.RecSet;

                        if (forceLoadRecSet.IsWeakTypeTable)
                        {
                            var weakAvailableList = forceLoadRecSet.GetAvailableWeakTypes(true);
                            IField typeField = refField.SelRecord.GetField(weakAvailableList.Key);
                            if (!weakAvailableList.Value.Contains((typeField as IListField).Value))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (!CanAddOneRecord(forceLoadRecSet))
                            {
                                return false;
                            }
                        }
                    }
                }

                if (forceLoadRecSet != null && forceLoadRecordCount != 0 && !forceLoadRecSet.CanAppendRecords(forceLoadRecordCount))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToCheckMakeCopyAppend, ex);
            }
        }

        /// <summary>
        /// Shall use in BL, will clear records(including child records) of setname.
        /// </summary>
        /// <param name="blDocInternal">all doc</param>
        /// <param name="records">rocords</param>
        public void ClearAllRecordsSetName(IBLDocumentInternal blDocInternal, IList<BL.Core.Interface.IRecord> records)
        {
            // Clears the SetName field of each given record and of the inner records the visitor
            // finds under it. A null or empty list does nothing. If any record belongs to a
            // different document, the method returns before clearing anything. Fields that are
            // already empty are left alone; others are cleared with ForceSetValue.
            if (records == null || records.Count == 0)
            {
                return;
            }

            try
            {
                foreach (var item in records)
                {
                    if (item.DocumentInternal != blDocInternal)
                    {
                        return;
                    }
                }

                foreach (var record in records)
                {
                    List<IRecord> innerRecords=null;
                    using (FindInnerRecordsVisitor visitor = new FindInnerRecordsVisitor())//Weak Type
                    {
                        record.Accept(visitor);
                        innerRecords = visitor.Records;
                    }


                    foreach (var item in innerRecords)
                    {
                        if (!string.IsNullOrEmpty(((item as INodeSet)["SetName"] as IStrField).Value))
                        {
                            ((item as INodeSet)["SetName"] as IStrField).ForceSetValue(string.Empty);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToClearSetName, ex);
            }
        }

        /// <summary>
        /// To get all the refer field related to the record.
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        private static List<IRefField> ListAllReferField(IRecord record)
        {
            // Runs the reference-field visitor over the record and returns the fields it
            // collected; the visitor's list replaces the initial empty one.
            List<IRefField> refFields = new List<IRefField>();
            using (FindBLReferField visitor = new FindBLReferField())
            {
                record.Accept(visitor);
                refFields = visitor.ReferFields;
            }

            return refFields;
        }

        /// <summary>
        /// To check whether the record is valid input for CopySet. 
        /// </summary>
        /// <param name="record"></param>
        private static void CopyParameterCheck(IRecord record)
        {
            // Throws unless the record's recset is a copy set or a non-shareable normal set. The
            // copy routines call this first, so their callers see this failure as a
            // CommonException.
            if (record.RecSet.RecSetType != SetType.CopySet && record.RecSet.RecSetType != SetType.NormalSet)
            {
                throw new Exception("Parameter error.");
            }

            if (record.RecSet.RecSetType == SetType.NormalSet && record.RecSet.IsShareableSet)
            {
                throw new Exception("Cannot copy shareable set by BL operation.");
            }
        }

        /// <summary>
        /// To fill the value for the refield. After copy the record, It shall update the record which the refer field hold to.
        /// </summary>
        /// <remarks>
        /// This is problematic, it just fit for PCR, if there are any record have more than one Refer Field, as Constructor(Build Layer) in BLL don't support changing the Guid of the record. 
        /// there will be disconnection between the XML and the Built Reocrd.
        /// At this spot, there will not have this problem. As we keep refer to the original record. 
        /// </remarks>
        /// <param name="targetRecord"></param>
        /// <param name="copiedRecord"></param>
        private static void SetValueOfRefField(IRecord targetRecord, IRecord copiedRecord)
        {
            // Repairs internal references after a copy. Take each reference field in the source
            // whose selected record lies in the same top record. In the copy, the field with the
            // same name is pointed at the record with the same record number in the copy's recset
            // of the same name. Example: a field selecting record 2 of embedded set 'Sub' is set
            // to the UUID of the copy's 'Sub' record 2. Only the first field and first recset
            // found by name are used.
            foreach (var refField in ListAllReferField(targetRecord))
            {
                if (refField.SelRecord != null && (refField.SelRecord as INodeInternal).TopRecord.UUID == (targetRecord as INodeInternal).TopRecord.UUID)
                {
                    string refSetName = refField.SelRecord.RecSet.Name;
                    int recNum = refField.SelRecord.RecNum;


                    IField refField2 = null;
                    using (FindSpecifiedFieldsVisitor visitor = new FindSpecifiedFieldsVisitor(new List<string> { refField.Name }))
                    {
                        copiedRecord.Accept(visitor);
                        refField2 = visitor.BLFields[0];
                    }

                    using (FindSpecifiedRecSetsVisitor visitor = new FindSpecifiedRecSetsVisitor(new List<string> { refSetName }))
                    {
                        copiedRecord.Accept(visitor);
                        if (visitor.BLRecsets != null && visitor.BLRecsets.Count > 0)
                        {
                            refField2.SetFieldValue(visitor.BLRecsets[0][recNum].UUID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method and the next three forward capacity and threshold questions to
        /// ValidateMaxPoolUtility unchanged, without converting exceptions.
        /// </summary>
        public bool CanMakeCopySetEnhance(IRecord targetRecord, int targetCount, bool isNeedCopyForceLoadSet, out List<CPSMessage> error)
        {
            return ValidateMaxPoolUtility.CanLocalCopyEnhance(targetRecord, targetCount, isNeedCopyForceLoadSet, out error);
        }

        public int GetThresholdNumForLocalCopy(IRecord targetRecord, bool isNeedCopyForceLoadSet)
        {
            return ValidateMaxPoolUtility.GetThresholdNumForLocalCopy(targetRecord, isNeedCopyForceLoadSet);
        }

        public int GetThresholdNumForAdd(IRecSet recset)
        {
            return ValidateMaxPoolUtility.GetThresholdNumForAdd(recset);
        }

        public bool CanAddEnhance(IRecSet recset, int duplicatedCount, out List<CPSMessage> error)
        {
            return ValidateMaxPoolUtility.CanAddEnhance(recset, duplicatedCount, out error);
        }

        /// <summary>
        /// Copy TopSet Only for NonShareable top levelset. include it child recordsets(force load and embedded record).
        /// </summary>
        /// <param name="record">the old record that needed to the force load.</param>
        /// <returns>a list of record that contain the top set record and all the child records.</returns>
        public List<IRecord> MakeCopyNonShareableTopSetAndEmbeddedSet(IRecord record, bool isNeedCopyForceLoadSet)
        {
            // Copies one record with CopySpecifiedRecord and repairs the copy's internal
            // references the same way SetValueOfRefField does. When force-load sets are copied
            // too, each referenced force-load record is copied within its own recset, and the
            // copy's matching reference field is set to the new UUID. The result lists the copied
            // top record first, then the copied force-load records.
            try
            {
                CopyParameterCheck(record);
                List<IRecord> retList = new List<IRecord>();

                IRecord copiedTopRecord = record.RecSet.CopySpecifiedRecord(record);
                retList.Add(copiedTopRecord);

                foreach (var refField in ListAllReferField(record))
                {
                    if (refField.SelRecord != null && (refField.SelRecord as INodeInternal).TopRecord.UUID == (record as INodeInternal).TopRecord.UUID)
                    {
                        string refSetName = refField.SelRecord.RecSet.Name;
                        int recNum = refField.SelRecord.RecNum;

                        IField refField2 = null;

                        using (FindSpecifiedFieldsVisitor visitor = new FindSpecifiedFieldsVisitor(new List<string> { refField.Name }))
                        {
                            copiedTopRecord.Accept(visitor);
                            refField2 = visitor.BLFields[0];
                        }

                        using (FindSpecifiedRecSetsVisitor visitor = new FindSpecifiedRecSetsVisitor(new List<string> { refSetName }))
                        {
                            copiedTopRecord.Accept(visitor);
                            if (visitor.BLRecsets != null && visitor.BLRecsets.Count > 0)
                            {
                                refField2.SetFieldValue(visitor.BLRecsets[0][recNum].UUID);
                            }
                        }
                    }
                }

                if (isNeedCopyForceLoadSet)
                {
                    foreach (var refField in ListAllReferField(record))
                    {
                        if (refField.SelRecord != null && refField.SelRecord.RecSet.RecSetNatureType == NatureType.ForceLoad)
                        {
                            IRecord forceLoadRecord = refField.SelRecord.RecSet.CopySpecifiedRecord(refField.SelRecord);

                            using (FindSpecifiedFieldsVisitor visitor = new FindSpecifiedFieldsVisitor(new List<string> { refField.Name }))
                            {
                                copiedTopRecord.Accept(visitor);
                                if (visitor.BLFields != null && visitor.BLFields.Count > 0)
                                {
                                    // Picks which matching field to update. If the reference
                                    // field's parent is a normal-set record, or the copied record
                                    // is in a copy set, the visitor finds one match and index 0 is
                                    // used. Otherwise the field sits in an embedded record, one
                                    // match is found per embedded record, and the parent's record
                                    // number picks it: a field in embedded record 3 updates
                                    // BLFields[3].
                                    if (refField.Parent.RecSet.RecSetType == SetType.NormalSet || record.RecSet.RecSetType == SetType.CopySet)
                                    {
                                        visitor.BLFields[0].SetFieldValue(forceLoadRecord.UUID);
                                    }
                                    else
                                    {
                                        int recordNumOfParentOfRefField = (refField.Parent as IRecord).RecNum;
                                        visitor.BLFields[recordNumOfParentOfRefField].SetFieldValue(forceLoadRecord.UUID);
                                    }
                                }
                            }

                            retList.Add(forceLoadRecord);
                        }
                    }
                }

                return retList;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToExecuteMakeCopySingleCopy, ex);
            }
        }

        /// <summary>
        /// Copy TopSet Only for NonShareable top levelset. include it child recordsets(force load and embedded record).
        /// </summary>
        /// <param name="record">the old record that needed to the force load.</param>
        /// <returns>a list of record that contain the top set record and all the child records.</returns>
        public List<KeyValuePair<IRecord, IRecord>> MakeCopyMultipleNonShareableTopSetAndMultipleEmbeddedSet(IRecord targetRecord, int targetCount, bool isNeedCopyForceLoadSet, bool isForceloadTargetRecord)
        {
            try
            {
                List<KeyValuePair<IRecord, IRecord>> retList = null;
                // Validation and value setters are suspended while the copies are made, and the
                // finally block resumes them even if copying fails. The flag chooses between
                // copying a force-loaded target as one batch and copying a top record one copy at
                // a time.
                targetRecord.DocumentInternal.EnterEditSuspendModeValidateAndValueSetter();
                if (isForceloadTargetRecord == false)
                {
                    retList = AppendNonShareableTopSetAndEmbeddedSetCopies(targetRecord, targetCount, isNeedCopyForceLoadSet);
                }
                else
                {
                    retList = AppendForceloadEmbeddedSetCopies(targetRecord, targetCount, isNeedCopyForceLoadSet);
                }

                return retList;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToExecuteMakeCopySingleCopy, ex);
            }
            finally
            {
                targetRecord.DocumentInternal.ExitEditSuspendModeValidateAndValueSetter();
            }
        }

        private List<KeyValuePair<IRecord, IRecord>> AppendForceloadEmbeddedSetCopies(IRecord targetRecord, int targetCount, bool isNeedCopyForceLoadSet)
        {
            // Runs one capacity check for the whole batch, not one per copy; if it fails the
            // result is empty. The target record is listed targetCount times so that one
            // BatchCopySpecifiedRecords call makes all the copies. Each copy's internal references
            // are then repaired, and the copy is mapped back to the source record.
            CopyParameterCheck(targetRecord);
            List<KeyValuePair<IRecord, IRecord>> retList = new List<KeyValuePair<IRecord, IRecord>>();

            Dictionary<IRecord, IRecord> copiedTopRecordDict = null;

            if (CanMakeCopyAndAppendSet(targetRecord, isNeedCopyForceLoadSet))
            {
                copiedTopRecordDict = new Dictionary<IRecord, IRecord>();

                IRecSet topRecSet = targetRecord.RecSet;
                List<IRecord> copiedRecord = new List<IRecord>();

                for (int i = 0; i < targetCount; i++)
                {
                    copiedRecord.Add(targetRecord);
                }

                // Only the copy held in each returned pair's Value is used here.
                var ret = topRecSet.BatchCopySpecifiedRecords(copiedRecord);
                foreach (var item in ret)
                {
                    var copiedTopRecord = item.Value;
                    SetValueOfRefField(targetRecord, copiedTopRecord);
                    copiedTopRecordDict.Add(copiedTopRecord, targetRecord);
                }
            }

            // For each force-load recset, the referenced force-load record is collected once per
            // copy, along with a list entry of (original UUID, (field in the copy, copy)). A list
            // is used rather than a dictionary because the same original UUID occurs once per
            // copy. Below, each batch-copied force-load record takes the first entry with its
            // original UUID and removes it, so three copies of one force-load record bind to three
            // different copied records.
            if ((copiedTopRecordDict != null && copiedTopRecordDict.Count > 0) && isNeedCopyForceLoadSet)
            {
                Dictionary<IRecSet, List<IRecord>> recSetAndRecordDictToCopy = new Dictionary<IRecSet, List<IRecord>>();
                List<KeyValuePair<string, KeyValuePair<IField, IRecord>>> orgRecordGUIDtoTargetRecord = new List<KeyValuePair<string, KeyValuePair<IField, IRecord>>>();

                foreach (var copiedRecord in copiedTopRecordDict.Keys)
                {
                    IRecord targetRecord_ = copiedTopRecordDict[copiedRecord];
                    foreach (var refField in ListAllReferField(targetRecord_))
                    {
                        if (refField.SelRecord != null && refField.SelRecord.RecSet.RecSetNatureType == NatureType.ForceLoad)
                        {
                            IRecord forceLoadRecord = refField.SelRecord;
                            IRecSet forceLoadRecset = forceLoadRecord.RecSet;


                            if (recSetAndRecordDictToCopy.ContainsKey(forceLoadRecset))
                            {
                                recSetAndRecordDictToCopy[forceLoadRecset].Add(forceLoadRecord);
                            }
                            else
                            {
                                recSetAndRecordDictToCopy.Add(forceLoadRecset, new List<IRecord>() { forceLoadRecord });
                            }

                            using (FindSpecifiedFieldsVisitor visitor = new FindSpecifiedFieldsVisitor(new List<string> { refField.Name }))
                            {
                                copiedRecord.Accept(visitor);
                                if (visitor.BLFields != null && visitor.BLFields.Count > 0)
                                {
                                    if (refField.Parent.RecSet.RecSetType == SetType.NormalSet || targetRecord_.RecSet.RecSetType == SetType.CopySet)
                                    {
                                        var kv = new KeyValuePair<IField, IRecord>(visitor.BLFields[0], copiedRecord);
                                        orgRecordGUIDtoTargetRecord.Add(new KeyValuePair<string, KeyValuePair<IField, IRecord>>(forceLoadRecord.UUID, kv));
                                    }
                                    else
                                    {
                                        int recordNumOfParentOfRefField = (refField.Parent as IRecord).RecNum;
                                        var kv = new KeyValuePair<IField, IRecord>(visitor.BLFields[recordNumOfParentOfRefField], copiedRecord);
                                        orgRecordGUIDtoTargetRecord.Add(new KeyValuePair<string, KeyValuePair<IField, IRecord>>(forceLoadRecord.UUID, kv));
                                    }
                                }
                            }
                        }
                    }
                }

                // All reference values are applied together through
                // BatchSetFieldsValueInOneOperation. Each result pair holds a copied top record
                // and the force-load copy attached to it; copied top records are never added on
                // their own.
                List<KeyValuePair<IField, object>> Data = new List<KeyValuePair<IField, object>>();
                foreach (var recSet in recSetAndRecordDictToCopy.Keys)
                {
                    foreach (var orgRecordIDToCopiedRecord in recSet.BatchCopySpecifiedRecords(recSetAndRecordDictToCopy[recSet]))
                    {
                        var targetRefField = orgRecordGUIDtoTargetRecord.Find(x => x.Key == orgRecordIDToCopiedRecord.Key);
                        IField aField = targetRefField.Value.Key;
                        IRecord parentRecord = targetRefField.Value.Value;

                        orgRecordGUIDtoTargetRecord.Remove(targetRefField);

                        Data.Add(new KeyValuePair<IField, object>(aField, orgRecordIDToCopiedRecord.Value.UUID));
                        retList.Add(new KeyValuePair<IRecord, IRecord>(parentRecord, orgRecordIDToCopiedRecord.Value));
                    }
                }

                BatchSetFieldsValueInOneOperation(targetRecord.RecSet.Document, Data);
            }

            return retList;
        }

        private List<KeyValuePair<IRecord, IRecord>> AppendNonShareableTopSetAndEmbeddedSetCopies(IRecord targetRecord, int targetCount, bool isNeedCopyForceLoadSet)
        {
            // Copies one record at a time. The capacity check runs again before each copy, so the
            // loop stops early once the recset or a force-load recset is full. Fewer than
            // targetCount copies may be made, and no error is raised.
            CopyParameterCheck(targetRecord);

            List<IRecord> copiedTopRecordlst = new List<IRecord>();

            for (int i = 0; i < targetCount; i++)
            {
                if (!CanMakeCopyAndAppendSet(targetRecord, isNeedCopyForceLoadSet))
                {
                    break;
                }

                IRecord copiedTopRecord = targetRecord.RecSet.CopySpecifiedRecord(targetRecord);
                SetValueOfRefField(targetRecord, copiedTopRecord);
                copiedTopRecordlst.Add(copiedTopRecord);

                // For each copy, the force-load records it refers to are copied in batches per
                // recset. A dictionary maps each original UUID to the field in the copy that must
                // point at the new record. Dictionary.Add throws if one pass meets the same
                // force-load record through two fields.
                if (isNeedCopyForceLoadSet)
                {
                    Dictionary<IRecSet, List<IRecord>> recSetAndRecordDictToCopy = new Dictionary<IRecSet, List<IRecord>>();
                    Dictionary<string, IField> orgRecordGUIDtoTargetRecord = new Dictionary<string, IField>();

                    foreach (var refField in ListAllReferField(targetRecord))
                    {
                        if (refField.SelRecord != null && refField.SelRecord.RecSet.RecSetNatureType == NatureType.ForceLoad)
                        {
                            IRecord forceLoadRecord = refField.SelRecord;
                            IRecSet forceLoadRecset = forceLoadRecord.RecSet;

                            if (recSetAndRecordDictToCopy.ContainsKey(forceLoadRecset))
                            {
                                recSetAndRecordDictToCopy[forceLoadRecset].Add(forceLoadRecord);
                            }
                            else
                            {
                                recSetAndRecordDictToCopy.Add(forceLoadRecset, new List<IRecord>() { forceLoadRecord });
                            }

                            using (FindSpecifiedFieldsVisitor visitor = new FindSpecifiedFieldsVisitor(new List<string> { refField.Name }))
                            {
                                copiedTopRecord.Accept(visitor);
                                if (visitor.BLFields != null && visitor.BLFields.Count > 0)
                                {
                                    if (refField.Parent.RecSet.RecSetType == SetType.NormalSet || targetRecord.RecSet.RecSetType == SetType.CopySet)
                                    {
                                        orgRecordGUIDtoTargetRecord.Add(forceLoadRecord.UUID, visitor.BLFields[0]);
                                    }
                                    else
                                    {
                                        int recordNumOfParentOfRefField = (refField.Parent as IRecord).RecNum;
                                        orgRecordGUIDtoTargetRecord.Add(forceLoadRecord.UUID, visitor.BLFields[recordNumOfParentOfRefField]);
                                    }
                                }
                            }
                        }
                    }

                    List<KeyValuePair<IField, object>> Data = new List<KeyValuePair<IField, object>>();
                    foreach (var recSet in recSetAndRecordDictToCopy.Keys)
                    {
                        foreach (var orgRecordIDToCopiedRecord in recSet.BatchCopySpecifiedRecords(recSetAndRecordDictToCopy[recSet]))
                        {
                            IField aField = orgRecordGUIDtoTargetRecord[orgRecordIDToCopiedRecord.Key];

                            copiedTopRecordlst.Add(orgRecordIDToCopiedRecord.Value);
                            Data.Add(new KeyValuePair<IField, object>(aField, orgRecordIDToCopiedRecord.Value.UUID));
                        }
                    }

                    BatchSetFieldsValueInOneOperation(targetRecord.RecSet.Document, Data);
                }
            }

            // Each copied record, whether a top record or a force-load copy, is paired with null.
            List<KeyValuePair<IRecord, IRecord>> retList = new List<KeyValuePair<IRecord, IRecord>>();
            if (copiedTopRecordlst != null && copiedTopRecordlst.Count > 0)
            {
                foreach (var item in copiedTopRecordlst)
                {
                    retList.Add(new KeyValuePair<IRecord, IRecord>(item, null));
                }
            }

            return retList;
        }

        /// <summary>
        /// get total number of the record, and the max number of the record. 
        /// The max number depends on the same weak type. 
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="pacType"></param>
        /// <returns></returns>
        /// <exception cref="CommonException">If there is any error, should throw a CommonException.</exception>
        public Dictionary<ProductFamily, int> GetRecSetNoMvoMaxNumber(PACType pacType, string setName)
        {
            // Creates a temporary structure-only document for the set's top set and finds the
            // recset by name with a structure-only visitor. It then reads a maximum for each
            // product family the recset lives in. The temporary document is disposed in finally
            // whether or not this succeeds.
            IBLDocument createDoc = null;
            try
            {
                Dictionary<ProductFamily, int> maxNumber = new Dictionary<ProductFamily, int>();

                string topSetName = setName;

                if (GetSetTypeByRecsetSetName(pacType, setName) == RelationShipType.Relationship)
                {
                    topSetName = GetTopSetName(pacType, setName);
                }

                createDoc = BLOperationInternalUtilitiy.CreateDefStructureOfSet(topSetName, pacType);
                #region Mock the behavor of NewOneTopRecordInSetMode

                List<string> recsetpath = new List<string>();
                recsetpath.Add(setName);

                IRecSet currentRecset = null;
                using (FindSpecifiedRecSetsVisitor visitor = new FindSpecifiedRecSetsVisitor(recsetpath))
                {
                    createDoc.Root.AcceptStructureOnly(visitor);
                    currentRecset = visitor.BLRecsets[0];
                }
                #endregion

                foreach (var product in currentRecset.ResideProductFamily.ConvertProductFamilyMassToList())
                {
                    // A normal set whose relationship type is Configuration is limited to one
                    // record for every product family. Other sets get MaxNumOriginal after the
                    // recset is adjusted with an MVO entry that sets only the product family. For
                    // example, a set residing in two families yields two entries, each with its
                    // own adjusted maximum.
                    if (currentRecset.RecSetType == SetType.NormalSet && GetSetTypeByRecsetSetName(pacType, setName) == RelationShipType.Configuration)
                    {
                        maxNumber.Add(product, 1);
                    }
                    else
                    {
                        MVOEntry mvoEntry = new MVOEntry() { Productfamily = product };
                        var recsetApplyMVO = BLOperationInternalUtilitiy.ApplyMVORecSet(product.Convert(), currentRecset, mvoEntry);
                        maxNumber.Add(product, recsetApplyMVO.MaxNumOriginal);
                    }
                }
                return maxNumber;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToExecuteGeMaxNumber, ex);
            }
            finally
            {
                if (createDoc != null)
                {
                    createDoc.Dispose();
                }
            }
        }

        public Dictionary<ProductFamily, int> GetRecSetNoMvoMaxNumber(PACType pacType, IRecSet recSet)
        {
            try
            {
                return GetRecSetNoMvoMaxNumber(pacType, recSet.Name);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToExecuteGeMaxNumber, ex);
            }
        }

        public UpdatedData FillMissedConfigurationRecords(IBLDocument doc, ActionTypes actionType)
        {
            try
            {
                // Requires a configuration-mode document; set-only documents throw. A document in
                // edit mode is switched to construct mode first. The product line's loader then
                // fills the missing records using the MVO entry read from the document, and the
                // updated document it returns is put into edit mode.
                if (doc.DocMode == DocMode.SetOnly)
                {
                    throw new Exception("The Document mode should be Configuration mode.");
                }

                if (doc.IsEditMode)
                {
                    DocumentFactorySingleTon.Factory.BeginConstructDocument(doc);
                }

                PACType pacType = doc.ProductLine.Convert();

                MVOEntry mvoEntry = MVOProvider.SingleInstance.GetMVOEntryFromBLDocument(doc);

                UpdatedData updateData = BLLoaderFactory.Instance(pacType).FillMissedConfigurationRecords(doc, mvoEntry, actionType);

                DocumentFactorySingleTon.Factory.BeginEditDocument(updateData.UpdatedDoc);
                return updateData;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToCheckResourceForCreateConfig, ex);
            }
        }

        public IRecord FindRecordBySetName(IBLDocument doc, string setName)
        {
            try
            {
                if (doc == null)
                {
                    return null;
                }

                // Raises the constraint level to Deep and runs DeepAddOneRecord over the whole
                // document before searching, so this lookup changes the document. It returns the
                // first record of the first recset named setName. The result is null when the
                // document is null, no such recset exists or the recset is empty.
                DocumentFactorySingleTon.Factory.SetConstaintLevel(ConstraintLevel.Deep, doc);
                
                using (DeepAddOneRecord visitor = new DeepAddOneRecord())
                {
                    doc.Root.Accept(visitor);
                }

                List<string> recsetPath = new List<string>();
                recsetPath.Add(setName);

                using (FindSpecifiedRecSetsVisitor visitor = new FindSpecifiedRecSetsVisitor(recsetPath))
                {
                    doc.Root.Accept(visitor);

                    if (visitor.BLRecsets == null || visitor.BLRecsets.Count() == 0)
                    {
                        return null; //no assertion in this function, upper layer shall handle this issue
                    }

                    if (visitor.BLRecsets[0].TotalNum == 0)
                    {
                        return null;
                    }

                    return visitor.BLRecsets[0][0];
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToFindRecordBySetName, ex);
            }
        }

        public List<ProductFamily> GetSetProductFamily(string setName, PACType pacType)
        {
            try
            {
                // Expands the product-family value in the structure header into its list of single
                // families.
                DBNode structDbnode = BLOperationInternalUtilitiy.GetStructureHeader(pacType, setName);
                return ((ProductFamily)structDbnode.ProductFamily).ConvertProductFamilyMassToList().ToList();
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToGetSetProductFamily, ex);
            }
        }

        public UpdatedData FillMissedConfigurationRecords(Configuration config, ProductFamily productFamily, MVOEntry mvo, ActionTypes actionType)
        {
            try
            {
                // Works like the document overload but starts from a stored configuration; the
                // resulting document is put in edit mode.
                UpdatedData updateData = BLOperationInternalUtilitiy.FillMissedConfigurationRecords(config, productFamily, mvo, actionType);
                DocumentFactorySingleTon.Factory.BeginEditDocument(updateData.UpdatedDoc);
                return updateData;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToCheckResourceForCreateConfig, ex);
            }
        }

        public List<string> RetrieveMandantorySets(PACType pacType)
        {
            try
            {
                return BLOperationInternalUtilitiy.RetrieveMandantorySets(pacType);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToRetrieveMandatorySets, ex);
            }
        }

        public List<IRecSet> RetrieveMandantorySets(PACType pacType, IBLDocument doc)
        {
            try
            {
                // Finds the document's recsets named in the mandatory list in one visitor pass. An
                // empty or null name list gives an empty list without visiting.
                List<string> mandantoryRecsetNames = BLOperationInternalUtilitiy.RetrieveMandantorySets(pacType);
                if (mandantoryRecsetNames == null || mandantoryRecsetNames.Count == 0)
                {
                    return new List<IRecSet>();
                }

                using (FindSpecifiedRecSetsVisitor visitor = new FindSpecifiedRecSetsVisitor(mandantoryRecsetNames))
                {
                    doc.Root.Accept(visitor);
                    return visitor.BLRecsets;
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToRetrieveMandatorySets, ex);
            }
        }

        public List<Guid> GetDependentSetList(PACType curPac, DBNode dbNode)
        {
            try
            {
                // Null or childless nodes throw ArgumentNullException, which is converted like
                // other failures. Two visitors gather from the node the reference field values,
                // each mapped to the set type it refers to, and the embedded set names. A
                // referenced UUID is returned when its set type is a dependent set of some
                // embedded set in the data model. A UUID that matches several embedded sets is
                // added once for each.
                if (dbNode == null || dbNode.ChildNodesList == null || dbNode.ChildNodesList.Count == 0)
                {
                    throw new ArgumentNullException();
                }

                List<Guid> retList = new List<Guid>();
                Dictionary<Guid, string> refFieldValueReferType = new Dictionary<Guid, string>();

                using (FindReferFieldFormDBNodeVisitor visitor = new FindReferFieldFormDBNodeVisitor())
                {
                    dbNode.AcceptInternal(visitor);
                    refFieldValueReferType = visitor.RefFieldValueReferTypeDic;
                }

                List<string> embededSets = new List<string>();
                using (FindEmbeddedSetInDBNodeVisitor visitor = new FindEmbeddedSetInDBNodeVisitor())
                {
                    dbNode.AcceptInternal(visitor);
                    embededSets = visitor.EmbeddedSets;
                }

                foreach (var embededSet in embededSets)
                {
                    var depSetsDict = BLOperationInternalUtilitiy.RetrieveDependSets(curPac, new List<string>() { embededSet });
                    if (depSetsDict.ContainsKey(embededSet))
                    {
                        foreach (var item in refFieldValueReferType)
                        {
                            if (depSetsDict[embededSet].Contains(item.Value))
                            {
                                retList.Add(item.Key);
                            }
                        }
                    }
                }

                return retList;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToRetrieveDependSets, ex);
            }
        }

        public void LoadDepSetUponSetMode(IBLDocument doc, DBNode dbNode)
        {
            try
            {
                // Accepts only set-only documents. The node's records are added to the top-level
                // recset named after the node; the false argument is passed through to the update
                // utility unchanged.
                if (doc == null || doc.DocMode != DocMode.SetOnly)
                {
                    throw new ArgumentException();
                }

                IRecSet recset = doc.Root.GetRecSetOfTopLevel(dbNode.Name);
                new DocumentUpdateUtility().UpdateBLRecsetByAddDBNodes(recset, dbNode, false);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToLoadDepSetUponSetMode, ex);
            }
        }

        public bool IsReferFieldNeedLoadSet(PACType curPac, IRefField field)
        {
            try
            {
                // A reference field needs its set loaded when the set type it currently refers to
                // is a dependent set of the field's top set. A top set with no entry gives false.
                string topSetName = (field as INodeInternal).TopRecSet.Name;
                var depSetsDict = BLOperationInternalUtilitiy.RetrieveDependSets(curPac, new List<string>() { topSetName });

                if (!depSetsDict.ContainsKey(topSetName))
                { return false; }

                return depSetsDict[topSetName].Contains(field.CurReferSetType);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToExecuteIsReferFieldNeedLoadSet, ex);
            }
        }

        public bool CheckModelNumberInAliasMap(ProductFamily productFamily, string modelNumber, string aliasName)
        {
            try
            {
                return MVOHandlerFactory.Instance(productFamily.Convert()).CheckModelNumberInModelGroup(productFamily, modelNumber, aliasName);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToCheckModelNumberInAliasMap, ex);
            }
        }

        public List<string> GetOriginalRefset(PACType pacType, string recsetName, string fieldName)
        {
            try
            {
                return BLLoaderFactory.Instance(pacType).GetOriginalRefset(recsetName, fieldName);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToGetOriginalRefset, ex);
            }
        }

        public List<string> GetShareableTopSet(ProductFamily productFamily)
        {
            try
            {
                return BLLoaderFactory.Instance(productFamily.Convert()).GetShareableTopSet(productFamily);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToGetShareableTopSet, ex);
            }
        }

        public bool IsSetTypeNeedSync(string SetName, PACType pacType)
        {
            try
            {
                return RadioDataTransporter.CreateInstance(pacType).IsSetTypeNeedSync(SetName);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToCheckSetTypeNeedSync, ex);
            }
        }

        /// <summary>
        /// Both overloads ask the product line's RadioDataTransporter for sync data; the
        /// configuration overload opens a temporary document first.
        /// </summary>
        public SyncData GetSyncDataFromConfiguration(IBLDocument docOfConfig, DataUsageEnum dataUsageOption)
        {
            return RadioDataTransporter.CreateInstance(docOfConfig.ProductLine.Convert()).GetSyncDataFromConfiguration(docOfConfig, dataUsageOption);
        }

        public SyncData GetSyncDataFromConfiguration(Configuration config, DataUsageEnum dataUsageOption)
        {
            // OpenConfiguration puts the temporary document in edit mode, and the using block
            // disposes it once the sync data has been produced.
            using (IBLDocument doc = OpenConfiguration(config, null))
            {
                return RadioDataTransporter.CreateInstance(doc.ProductLine.Convert()).GetSyncDataFromConfiguration(doc, dataUsageOption);
            }
        }

        public Configuration GetConfigColumn_SyncDataUpdated(IBLDocument doc, DataUsageEnum dataUsageOption)
        {
            // Starts from an empty configuration of the document's product line.
            // ConfigurationExt.SyncRecords gets one server-format carrier per record of every top
            // set that is neither virtual nor radio-specific; Dictionary.Add throws if two such
            // records share a UUID. The configuration subtype that carries UsedPCIs also gets the
            // document's used PCIs.
            Configuration config = RadioDataTransporter.CreateInstance(doc.ProductLine.Convert()).GetEmptyEMConfiguration(doc.ProductLine);
            config.ConfigurationExt = new ConfigurationExtention();

            IEnumerable<IRecSet> recSetPassToServer = doc.GetTopSetList().Where(item => !item.IsVirtual && !item.IsRadioSpecific);
            Dictionary<Guid, SyncDataSourceOfRecord> syncRecords = new Dictionary<Guid, SyncDataSourceOfRecord>();

            foreach (var recSet in recSetPassToServer)
            {
                foreach (var record in recSet)
                {
                    Guid uuid = new Guid(record.UUID);
                    SyncDataSourceOfRecord syncDataSource = new SyncDataSourceOfRecord();
                    syncDataSource.Uuid = uuid;
                    syncRecords.Add(uuid, syncDataSource);

                    SyncData_Record syncData_Record = GenerateSyncDataFromBLRecord(doc.ProductLine.Convert(), record, DataUsageEnum.GenerateServerData);
                    ConvertSyncRecordToServerNeedFormat(syncData_Record, syncDataSource);
                }
            }

            config.ConfigurationExt.SyncRecords = syncRecords;

            if (config is APXConfiguration)
            {
                (config as APXConfiguration).UsedPCIs = PCIMack.ConvertTo(PCIListCaculateUtility.GetUsedPCIs(doc.ProductLine.Convert(), doc));
            }

            return config;
        }

        public SyncData GetSyncDataFromChangeLog(PACType curPac, DocChangedLog changedLog, IBLDocument doc)
        {
            return RadioDataTransporter.CreateInstance(curPac).GetSyncDataFromChangeLog(changedLog, doc);
        }

        public SyncData_Record GenerateSyncDataFromBLRecord(PACType curPac, IRecord TopRecord, DataUsageEnum DataUsageOption)
        {
            return RadioDataTransporter.CreateInstance(curPac).GenerateSyncDataFromBLRecord(TopRecord, DataUsageOption);
        }

        public IBLDocument NewOneTopRecordInSetMode(string setName, PACType pacType)
        {
            try
            {
                // If entering edit mode or adding the record fails, the inner catch disposes the
                // new structure document so it does not outlive the failed call. The outer catch
                // converts the exception.
                IBLDocument doc = BLOperationInternalUtilitiy.CreateDefStructureOfSet(setName, pacType);
                try
                {
                    BeginEditDocument(doc);
                    AddOneRecord(doc.Root.GetRecSetOfTopLevel(setName));
                    return doc;
                }
                catch
                {
                    doc.Dispose();
                    throw;
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToNewOneTopRecordInSetMode, ex);
            }
        }

        public IRecSet GetTopRecSet(INode blNode)
        {
            return (blNode as INodeInternal).TopRecSet;
        }

        public IRecord GetTopReocrd(INode blNode)
        {
            return (blNode as INodeInternal).TopRecord;
        }

        public IBLDocument NewOneTopRecordInSetModeWithInput(string setName, PACType pacType, IList<KeyValuePair<string, object>> inputs)
        {
            try
            {
                // Works like NewOneTopRecordInSetMode, but the first record is added with the
                // given field inputs, which for weak-type sets must include the type field.
                IBLDocument doc = BLOperationInternalUtilitiy.CreateDefStructureOfSet(setName, pacType);
                try
                {
                    BeginEditDocument(doc);
                    AddOneRecordWithInputData(doc.Root.GetRecSetOfTopLevel(setName), inputs);
                    return doc;
                }
                catch
                {
                    doc.Dispose();
                    throw;
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToNewOneTopRecordInSetModeWithInput, ex);
            }
        }

        public void DeleteOneRecord(ISet set, string delRecordUUID)
        {
            try
            {
                // Only recsets can delete records. When the document logs user input, two lines of
                // replayable test code are written to the recording logger, describing the
                // deletion by the recset's path.
                if (!(set is IRecSet))
                {
                    throw new Exception("not correct location to delete record");
                }

                IRecSet recSet = set as IRecSet;
                recSet.DelRecords(new List<string>() { delRecordUUID });

                if (recSet.Document.LogUserInput)
                {
                    LogManager.GetLogger("Recording_Logger").Debug(string.Format(CultureInfo.InvariantCulture, " <Code>IRecord selRecord = TestUtility.FindRecordWithSpecificFieldValue(\"{0}\", \"fieldName\", \"ProperityName\", \"PropertyValue\"); </Code>", recSet.FullRelPath));
                    LogManager.GetLogger("Recording_Logger").Debug(string.Format(CultureInfo.InvariantCulture, " <Code> (selRecord.Parent as IRecSet).DelRecord(selRecord); ; </Code>"));
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToDeleteRecords, ex);
            }
        }

        public void DeleteRecords(ISet set, IList<string> lstDelRecords)
        {
            try
            {
                if (!(set is IRecSet))
                {
                    throw new Exception("not correct location to delete record");
                }

                IRecSet recSet = set as IRecSet;
                recSet.DelRecords(lstDelRecords);

                if (recSet.Document.LogUserInput)
                {
                    LogManager.GetLogger("Recording_Logger").Debug(string.Format(CultureInfo.InvariantCulture, " <Code>IRecord selRecord = TestUtility.FindRecordWithSpecificFieldValue(\"{0}\", \"fieldName\", \"ProperityName\", \"PropertyValue\"); </Code>", recSet.FullRelPath));
                    LogManager.GetLogger("Recording_Logger").Debug(string.Format(CultureInfo.InvariantCulture, " <Code> (selRecord.Parent as IRecSet).DelRecord(selRecord); ; </Code>"));
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToDeleteRecords, ex);
            }
        }

        public void DeleteUnUsedGlobalRecords(IRecSet globalRecset)
        {
            try
            {
                // Only global and force-load recsets are cleaned; other recset natures are left
                // unchanged. A record counts as unused when no reference field refers to it, and
                // all unused records are deleted in one call.
                if (globalRecset.RecSetNatureType == NatureType.Global || globalRecset.RecSetNatureType == NatureType.ForceLoad)
                {
                    IList<IRecord> unusedRecords = new List<IRecord>();
                    foreach (INode node in globalRecset.Children)
                    {
                        if (node is IRecord && (node as IRecord).ListAllReferFields().Count == 0)
                        {
                            unusedRecords.Add(node as IRecord);
                        }
                    }

                    if (unusedRecords.Count > 0)
                    {
                        globalRecset.DelRecords(unusedRecords);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToDeleteUnUsedGlobalRecords, ex);
            }
        }

        public bool CanDeleteOneRecord(ISet set, string delRecordUUID)
        {
            try
            {
                // Wraps the single UUID in a list and reuses CanDeleteRecords, discarding its
                // error code.
                return CanDeleteRecords(set, new List<string>() { delRecordUUID });
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToCheckCanDeleteRecords, ex);
            }
        }

        public bool CanDeleteRecords(ISet set, IList<string> delRecordUUIDList, out CommonErrorCode errorCode)
        {
            try
            {
                // A set that is not a recset returns false with InvalidRecSetForDeleteRecords. A
                // mandatory recset returns false and leaves errorCode at its default. Otherwise
                // the recset decides and sets errorCode.
                errorCode = default(CommonErrorCode);
                if (!(set is IRecSet))
                {
                    errorCode = CommonErrorCode.InvalidRecSetForDeleteRecords;
                    return false;
                }

                if ((set as IRecSet).IsMandatory)
                {
                    return false;
                }

                return (set as IRecSet).CanDelRecords(delRecordUUIDList, out errorCode);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToCheckCanDeleteRecords, ex);
            }
        }

        public bool CanDeleteRecords(ISet set, IList<string> delRecordUUIDList)
        {
            CommonErrorCode errorCode = default(CommonErrorCode);
            return CanDeleteRecords(set, delRecordUUIDList, out errorCode);
        }

        public bool CanMoveRecordDown(IRecSet recset, ISet set)
        {
            // Returns true when the set is not a record or no recset is given; only a record in a
            // given recset is asked whether it can move.
            IRecord record = set as IRecord;
            return record == null || recset == null || recset.CanMoveRecordDown(record);
        }

        public bool CanMoveRecordUp(IRecSet recset, ISet set)
        {
            IRecord record = set as IRecord;
            return record == null || recset == null || recset.CanMoveRecordUp(record);
        }

        public IRecord AddOneRecord(IRecSet recset)
        {
            try
            {
                // Checks the mutex rule and room for one record, then appends a record together
                // with its child sets. A failed check throws, and the exception is converted to
                // CommonException. With user-input logging on, a line of replayable test code is
                // recorded.
                if (!CanAddOneRecord(recset))
                {
                    throw new Exception("Cannot add one record for current recset.");
                }

                IRecord newRecord = recset.AppendRecordWiChildSet();

                if (recset.Document.LogUserInput)
                {
                    LogManager.GetLogger("Recording_Logger").Debug(string.Format(CultureInfo.InvariantCulture, " <Code> IRecord newRecord=TestUtility.AppendOneDefaultRecord(\"{0}\"); </Code>", recset.FullName));
                }

                return newRecord;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToAddOneRecord, ex);
            }
        }

        public void AppendMultipleRecords(IRecSet recset, int num)
        {
            try
            {
                // Both room for num records and the mutex rule must pass before num records with
                // child sets are appended.
                if (!recset.CanAppendRecords(num) || !CanAddAssignForMutexSet(recset))
                {
                    throw new Exception("Cannot add one record for current recset.");
                }

                recset.AppendRecordsWiChildSet(num);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToAppendMultipleRecords, ex);
            }
        }

        public bool CanAddOneRecord(IRecSet recset)
        {
            try
            {
                // A null recset cannot take a record. Otherwise the mutex rule is checked before
                // the recset is asked for room for one more record.
                if (recset == null)
                {
                    return false;
                }

                if (!CanAddAssignForMutexSet(recset))
                {
                    return false;
                }

                return recset.CanAppendRecords(1);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToCheckCanAddOneRecord, ex);
            }
        }

        private bool CanAddAssignForMutexSet(IRecSet recset)
        {
            // Applies only to normal sets in configuration documents. The loader lists the sets
            // that are mutually exclusive with this one. If any of them exists at top level and
            // already holds a record, nothing may be added. Example: if A and B are mutex sets and
            // B has one record, adding to A is refused; with B empty it is allowed.
            if (recset != null && recset.Document.DocMode == DocMode.Configuration && recset.RecSetType == SetType.NormalSet)
            {
                Dictionary<string, List<string>> mutexSets = BLLoaderFactory.Instance(recset.Document.ProductLine.Convert()).RetrieveMutexSets(new List<string>() { recset.Name });
                if (mutexSets.ContainsKey(recset.Name))
                {
                    foreach (string mutexSetName in mutexSets[recset.Name])
                    {
                        IRecSet mutexRecSet = recset.Document.Root.GetRecSetOfTopLevel(mutexSetName);
                        if (mutexRecSet != null && mutexRecSet.TotalNum > 0)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        public int GetNewNumThresOfRecSet(IRecSet recSet)
        {
            try
            {
                // A null recset reports a threshold of 0.
                if (recSet == null)
                {
                    return 0;
                }

                return recSet.GetNewNumThres();
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToGetNewNumThresOfRecSet, ex);
            }
        }

        public IRecord AddOneRecordWithInputData(IRecSet recSet, IList<KeyValuePair<string, object>> inputData)
        {
            try
            {
                // For weak-type recsets the inputs must contain the type field, found by key. If
                // the key is absent, FirstOrDefault returns the default pair with a null Key and
                // the method throws. The recset then judges whether a record of that type may be
                // added. Recsets without a weak type only need room for one record.
                if (!string.IsNullOrEmpty(recSet.WeakTypeFieldName))
                {
                    KeyValuePair<string, object> weakTypeInput = inputData.FirstOrDefault(item => item.Key == recSet.WeakTypeFieldName);
                    if (weakTypeInput.Key == null)
                    {
                        throw new Exception("inputData is not correct");
                    }

                    if (!recSet.CanAppendRecordWithInput(weakTypeInput))
                    {
                        throw new Exception("Do not allow add records as input data");
                    }
                }
                else if (!recSet.CanAppendRecords(1))
                {
                    throw new Exception("do not allow add record");
                }

                return recSet.AppendRecordWiChildSetAndInputData(inputData);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToAddOneRecordWithInputData, ex);
            }
        }

        public bool CanAddOneRecordWithInputType(IRecSet recSet, KeyValuePair<string, object> weakType)
        {
            try
            {
                // Only weak-type recsets are supported. The mutex rule and the one-record capacity
                // check must pass first. Then the recset judges the given type, and because
                // NeedPrecheck returns true for any recset, that type check always runs.
                if (string.IsNullOrEmpty(recSet.WeakTypeFieldName))
                {
                    throw new Exception("not supported");
                }

                if (!CanAddAssignForMutexSet(recSet))
                {
                    return false;
                }

                if (!CanAddOneRecord(recSet))
                {
                    return false;
                }

                if (NeedPrecheck(recSet))
                {
                    return recSet.CanAppendRecordWithInput(weakType);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToCheckCanAddOneRecordWithInputType, ex);
            }
        }

        public bool IsWeakTypeSetForTopSetInSetMode(string setName, PACType pacType)
        {
            try
            {
                // A top set is weak-typed in set mode when the data model gives it a non-empty
                // type field name.
                if (!string.IsNullOrEmpty(BLOperationInternalUtilitiy.RetrieveTypeField(setName, pacType)))
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToCheckIsWeakTypeSet, ex);
            }
        }

        public KeyValuePair<string, IList<string>> GetTypesOfSet(IRecSet recSet)
        {
            try
            {
                // The returned pair holds the type field name as key and the currently available
                // type values as value. CanMakeCopyAndAppendSet reads the record's type field by
                // that key.
                bool needPrecheck = NeedPrecheck(recSet);
                if (string.IsNullOrEmpty(recSet.WeakTypeFieldName))
                {
                    throw new Exception(" this is not weak type recset");
                }

                return recSet.GetAvailableWeakTypes(needPrecheck);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToGetTypesOfSet, ex);
            }
        }

        public KeyValuePair<string, IList<string>> GetTypesOfTopSetInSetMode(string setName, PACType pacType)
        {
            try
            {
                bool needPrecheck = NeedPrecheckInSetMode(setName, pacType);
                return BLOperationInternalUtilitiy.GetTypesOfTopSetInSetMode(setName, pacType, needPrecheck);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToGetTypesOfTopSetInSetMode, ex);
            }
        }

        /// <summary>
        /// Both precheck helpers return true for every input, so available types are always
        /// computed with the precheck on.
        /// </summary>
        private bool NeedPrecheckInSetMode(string topSetName, PACType pacType)
        {
            return true;
        }

        private bool NeedPrecheck(IRecSet recSet)
        {
            return true;
        }

        public void SelectRefRecordFromServerPool(IRefField refField, DBNode addedDBNode)
        {
            try
            {
                // Only global reference fields may take records from the server pool. The recset
                // is found through the field's recset path, and the added node is assigned to it
                // with nothing deleted.
                if (!refField.GlobalRefer)
                {
                    throw new InvalidOperationException("operation error, not global refer");
                }

                IRecSet recSet = refField.GetRecSetByAbsOrRelPath(refField.RecSetPath);
                if (refField == null)
                {
                    throw new InvalidOperationException("Refer field Error");
                }

                AssignRecordsFromServerPool(recSet, addedDBNode, null);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToSelectRefRecordFromServerPool, ex);
            }
        }

        public void AssignRecordsFromServerPool(IRecSet recSet, DBNode addedDBNode, List<string> dellstUUID)
        {
            try
            {
                // Delegates to OpAssignRecordsFromServerDBNode, passing it the target recset, the
                // server node and the UUIDs to remove.
                new OpAssignRecordsFromServerDBNode(recSet, addedDBNode, dellstUUID).Execute();
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToAssignRecordsFromServerPool, ex);
            }
        }

        public bool CanAssignCopySetFromServerPool(IRecSet recset, Dictionary<string, int> weakTypeAndRecordsCount, string delRecordUUID)
        {
            try
            {
                // Only normal sets with a counts map are accepted; anything else throws. A
                // delRecordUUID that passes IsUnqiueRecordIdentifier counts as one freed slot.
                // Example: MaxNum 10 with 10 records and one to delete gives 10 <= 9, which is
                // false, so checking continues. With nothing to delete, 10 <= 10 refuses.
                if (recset.RecSetType != SetType.NormalSet || weakTypeAndRecordsCount == null)
                {
                    throw new InvalidOperationException();
                }

                if (!CanAddAssignForMutexSet(recset))
                {
                    return false;
                }

                int deletedCount = ElementValueExtensions.IsUnqiueRecordIdentifier(delRecordUUID) ? 1 : 0;
                int totalNum = GetRecsetTotalNumberIncludingShareRecNumSet(recset);
                if (recset.MaxNum <= totalNum - deletedCount)
                {
                    return false;
                }

                // A shareable single-record set whose record is being replaced must also allow
                // deleting that record.
                if (recset.RecSetType == SetType.NormalSet && recset.IsShareableSet && recset.MaxNum == 1 && ElementValueExtensions.IsUnqiueRecordIdentifier(delRecordUUID) && !CanDeleteOneRecord(recset, delRecordUUID))
                {
                    return false;
                }

                // The records to add are the sum of the counts, less one when a record is
                // replaced. For example, {A: 2, B: 1} with a deletion asks the recset for room for
                // 2 more. For weak-type tables, every requested type must also be available at
                // present.
                int addedCount = 0;
                foreach (var item in weakTypeAndRecordsCount)
                {
                    addedCount += item.Value;
                }

                if (!string.IsNullOrEmpty(delRecordUUID) && ElementValueExtensions.IsUnqiueRecordIdentifier(delRecordUUID))
                {
                    addedCount--;
                }

                if (!recset.CanAppendRecords(addedCount))
                {
                    return false;
                }

                if (recset.IsWeakTypeTable)
                {
                    foreach (var item in weakTypeAndRecordsCount)
                    {
                        if (!recset.GetAvailableWeakTypes(true).Value.Contains(item.Key))
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToCheckCanAssignCopySetFromServerPool, ex);
            }
        }

        /// <summary>
        /// When the recset shares its record count with other sets, the total is the sum of
        /// TotalNum over those sets found at top level, with absent ones counting zero. The
        /// recset's own count is included only if its name is in that list. Otherwise its own
        /// TotalNum is used.
        /// </summary>
        private static int GetRecsetTotalNumberIncludingShareRecNumSet(IRecSet recset)
        {
            int totalNum = 0;
            if (recset.ShareRecNumSetLst == null || recset.ShareRecNumSetLst.Count == 0)
            {
                totalNum = recset.TotalNum;
            }
            else
            {
                foreach (string shareSetName in recset.ShareRecNumSetLst)
                {
                    IRecSet shareRecSet = recset.Document.Root.GetRecSetOfTopLevel(shareSetName);
                    if (shareRecSet != null)
                    {
                        totalNum += shareRecSet.TotalNum;
                    }
                }
            }

            return totalNum;
        }

        public IBLDocument OpenSnapshot(string sourceFielName)
        {
            // Reads the whole file as text and rebuilds a document from the XML; AddSnapshot
            // writes the reverse, optionally formatted.
            string xml = File.ReadAllText(sourceFielName);
            return DocumentFactorySingleTon.Factory.DeserializeDocumentFromXml(xml);
        }

        public void AddSnapshot(IBLDocument doc, string fileName, bool NeedFormattedDoc)
        {
            DocumentFactorySingleTon.Factory.SerializeDocumentToXmlFile(doc, fileName, NeedFormattedDoc);
        }

        public IList<INode> FindFields(IBLDocument doc, string findStr)
        {
            // Runs a find operation over the document for the search text and returns the nodes it
            // found.
            OpFindFields op = new OpFindFields(doc, findStr);
            op.Execute();
            return op.FoundNodes;
        }

        /// <summary>
        /// By according the type of INoneField typed object to set value and return whether The value is correct.
        /// </summary>
        /// <param name="blField">System defined Field objects</param>
        /// <param name="strValue">String value represent the value to set</param>
        /// <returns>true: Parse string value succeed. false: fail to set value with the specified string value</returns>
        public bool TrySetFieldValueByStringValue(IField blField, string strValue)
        {
            try
            {

                // Dispatches on the field's interface in this order: bool, integer, decimal,
                // string, list, reference. Each branch parses with the field's own parser and
                // assigns only on success, so a failed parse returns false and leaves the value
                // unchanged. Field types outside these six also return false.
                if (blField is IBoolField)
                {
                    IBoolField field = blField as IBoolField;
                    bool value;

                    if (field.TryParseStringValueToValue(strValue, out value))
                    {
                        field.Value = value;
                        return true;
                    }
                    return false;
                }
                else if (blField is IIntegerField)
                {
                    IIntegerField field = blField as IIntegerField;
                    int value;

                    if (field.TryParseStringValueToValue(strValue, out value))
                    {
                        field.Value = value;
                        return true;
                    }
                    return false;
                }
                else if (blField is IDecimalField)
                {
                    IDecimalField field = blField as IDecimalField;
                    decimal value;

                    if (field.TryParseStringValueToValue(strValue, out value))
                    {
                        field.Value = value;
                        return true;
                    }
                    return false;
                }
                else if (blField is IStrField)
                {
                    IStrField field = blField as IStrField;
                    string value;

                    if (field.TryParseStringValueToValue(strValue, out value))
                    {
                        field.Value = value;
                        return true;
                    }
                    return false;
                }
                else if (blField is IListField)
                {
                    IListField field = blField as IListField;
                    string value;

                    if (field.TryParseStringValueToValue(strValue, out value))
                    {
                        field.Value = value;
                        return true;
                    }

                    return false;
                }
                else if (blField is IRefField)
                {
                    IRefField field = blField as IRefField;
                    string value;

                    if (field.TryParseStringValueToValue(strValue, out value))
                    {
                        field.Value = value;
                        return true;
                    }

                    return false;
                }
                return false;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToTrySetFieldValueByStringValue, ex);
            }
        }

        /// <summary>
        /// set document edit mode
        /// </summary>
        public void BeginEditDocument(IBLDocument doc)
        {
            // The mode-switch and dispose methods reject a null document with ArgumentException,
            // converted with each method's own code, and otherwise defer to the document factory.
            try
            {
                if (doc == null)
                {
                    throw new System.ArgumentException("Document is null");
                }

                DocumentFactorySingleTon.Factory.BeginEditDocument(doc);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToChangeDocStatus, ex);
            }
        }

        /// <summary>
        /// set document construt mode
        /// </summary>
        /// <exception cref="CommonException">If there is any error, should throw a CommonException.</exception>
        public void BeginConstructDocument(IBLDocument doc)
        {
            try
            {
                if (doc == null)
                {
                    throw new System.ArgumentException("Document is null");
                }

                DocumentFactorySingleTon.Factory.BeginConstructDocument(doc);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToBeginConstructDocument, ex);
            }
        }

        /// <summary>
        /// dispose document
        /// </summary>
        public void DisposeDocument(IBLDocument doc)
        {
            try
            {
                if (doc == null)
                {
                    throw new System.ArgumentException("document is null");
                }

                DocumentFactorySingleTon.Factory.DisposeDocument(doc);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToDisposeDoc, ex);
            }
        }

        /// <summary>
        /// check if document is edit mode
        /// </summary>
        public bool IsDocumentReadyForEdit(IBLDocument doc)
        {
            try
            {
                if (DocumentFactorySingleTon.Factory.IsDocumentReadyForEdit(doc))
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToCheckDocIsEditMode, ex);
            }
        }

        /// <summary>
        /// Copy set from DBNode.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="dbnode"></param>
        /// <returns>Return copied records.</returns>
        public List<IRecord> CopySetFromDBNode(IBLDocument doc, DBNode dbnode)
        {
            try
            {
                List<IRecord> retRecordList = new List<IRecord>();

                // New GUIDs are assigned throughout the node first, so the assigned records do not
                // clash with records already in the document. Each child of the first child node
                // is a set. Its records are wrapped in a new node of the same name and assigned to
                // the top-level recset with that name, deleting nothing.
                DBNodeUuidReplaceUtility.ReplaceGuid(dbnode);

                foreach (var selectRecordSetlst in dbnode.ChildNodesList[0].ChildNodesList)//the reason of why we have to specify the index here is because the original structure is like dbNode.ChildNodesList[0].ChildNodesList.Only the first elements is CopySet and may be the others are not.
                {
                    IRecSet recSet = doc.Root.GetRecSetOfTopLevel(selectRecordSetlst.Name);
                    DBNode newSelectedSelectRecordsets = new DBNode(selectRecordSetlst.Name);
                    newSelectedSelectRecordsets.ChildNodesList.AddRange(selectRecordSetlst.ChildNodesList);
                    OpAssignRecordsFromNewDBNode op = new OpAssignRecordsFromNewDBNode(recSet, newSelectedSelectRecordsets, new List<string>());
                    op.Execute();

                    retRecordList.AddRange(op.NewTopRecord);
                }

                // Every record the visitor lists under each new top record is collected, and its
                // SetName is cleared if it has that field. This full list is what is returned.
                List<IRecord> retDecordChildrenlst = new List<IRecord>();
                foreach (var topRec in retRecordList)
                {
                    using (ListAllRecordVisitor visitor = new ListAllRecordVisitor())
                    {
                        topRec.Accept(visitor);
                        retDecordChildrenlst.AddRange(visitor.AllRecords);
                    }
                }

                foreach (var item in retDecordChildrenlst)//update set name IField to empty.
                {
                    IField setnamefield = item.GetField("SetName");
                    if (setnamefield != null)
                    {
                        (setnamefield as IStrField).ForceSetValue(string.Empty);
                    }
                }

                return retDecordChildrenlst;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToCopySetFromDBNode, ex);
            }
        }

        /// <summary>
        /// Batch call IField SetFieldValue to improve the performance.
        /// </summary>
        /// <param name="changedData"></param>
        public void BatchSetFieldsValueInOneOperation(IBLDocument doc, IList<KeyValuePair<IField, object>> changedData)
        {
            // Brackets all assignments in one operational action on the root. The flag returned by
            // Start is passed back to End in finally, even when a setter throws. Pairs with a null
            // field or a null value are skipped.
            bool aCached = ((doc.Root as INodeInternal).OperationalAction_Start());
            try
            {
                foreach (KeyValuePair<IField, object> kvp in changedData)
                {
                    IField blField = kvp.Key;
                    object newValue = kvp.Value;
                    if (blField != null && newValue != null)
                    {
                        blField.SetFieldValue(newValue);
                    }
                }
            }
            finally
            {
                (doc.Root as INodeInternal).OperationalAction_End(aCached);
            }
        }

        public void ResetValueUnknownReferFields(IList<IRecord> topRecordList)
        {
            // The document is taken from the first record. A null or empty list, or a set-only
            // document, throws CommonException with NullOrEmptyValueProvided. Inside one
            // operational action, each top record's reference fields with unknown values are reset
            // to their defaults.
            if (topRecordList == null || topRecordList.Count == 0)
            {
                throw new CommonException(CommonErrorCode.NullOrEmptyValueProvided);
            }

            var doc = topRecordList[0].Document;
            if (doc.DocMode == DocMode.SetOnly)
            {
                throw new CommonException(CommonErrorCode.NullOrEmptyValueProvided);
            }

            bool aCached = ((doc.Root as INodeInternal).OperationalAction_Start());
            try
            {
                foreach (var topRecord in topRecordList)
                {
                    (doc as IBLDocumentInternal).ResetReferFieldToDefaultIfValueUnkonw(topRecord);
                }
            }
            finally
            {
                (doc.Root as INodeInternal).OperationalAction_End(aCached);
            }
        }


        public IList<IRefField> GetRefFieldsIfValueUnavailable(IList<IRecord> topRecordList)
        {
            // Uses the same checks and operational bracket as ResetValueUnknownReferFields, but
            // only collects the reference fields whose value is unavailable, in top-record order.
            List<IRefField> refFieldList = new List<IRefField>();
            if (topRecordList == null || topRecordList.Count == 0)
            {
                throw new CommonException(CommonErrorCode.NullOrEmptyValueProvided);
            }

            var doc = topRecordList[0].Document;
            if (doc.DocMode == DocMode.SetOnly)
            {
                throw new CommonException(CommonErrorCode.NullOrEmptyValueProvided);
            }

            bool aCached = ((doc.Root as INodeInternal).OperationalAction_Start());
            try
            {
                foreach (var topRecord in topRecordList)
                {
                    refFieldList.AddRange((doc as IBLDocumentInternal).FindReferFieldIfValueUnavailable(topRecord));
                }
            }
            finally
            {
                (doc.Root as INodeInternal).OperationalAction_End(aCached);
            }
            return refFieldList;
        }

        /// <summary>
        /// Get embedded set from top record.
        /// </summary>
        /// <param name="topRecord">should never be null and shareable set record.</param>
        /// <param name="setTypeName">set type name should never be null or empty.</param>
        /// <returns></returns>
        public IList<IRecSet> GetEmbeddedSetFromTopRecord(IRecord topRecord, string setTypeName)
        {
            // Null or empty input, shareable-set records and set-only documents are all rejected
            // with NullOrEmptyValueProvided. Only then does the document look up the embedded sets
            // of the given type.
            if (topRecord == null || string.IsNullOrEmpty(setTypeName))
            {
                throw new CommonException(CommonErrorCode.NullOrEmptyValueProvided);
            }

            if (topRecord.RecSet.IsShareableSet)
            {
                throw new CommonException(CommonErrorCode.NullOrEmptyValueProvided);
            }

            var doc = topRecord.Document;
            if (doc.DocMode == DocMode.SetOnly)
            {
                throw new CommonException(CommonErrorCode.NullOrEmptyValueProvided);
            }

            return (doc as IBLDocumentInternal).GetEmbeddedSetFromTopRecord(topRecord, setTypeName);
        }

        public void InitBLLCache(PACType curPac)
        {
            // Initializes the loader cache for the product line first, then the compile service,
            // then the RF resources for the product line.
            BLLoaderFactory.Instance(curPac).Init();
            BL.Compile.Service.CompileServiceSingleton.Instance.Init();
            RFResourceRepository.RFResourceHelper.Init(curPac);
        }

        /// <summary>
        /// Convert Bl document to Configuration
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public Configuration ConvertDocument(IBLDocument doc, ConfigurationOriginalRadioInformation _ConfigurationOriginalRadioInformation)
        {
            // Builds a server configuration from the document in order: sync-record carriers, then
            // original MVO information when supplied, then the exported DBNode, then option data
            // filled into the carriers, and last the configuration's sync data source. The option
            // step needs the carriers to exist already.
            Configuration originalConfig = (OperationFactory.Instance as Operations).GetConfigColumn_SyncDataUpdated(doc, DataUsageEnum.GenerateServerData);
            if (_ConfigurationOriginalRadioInformation != null)
            {
                _ConfigurationOriginalRadioInformation.FillOriginalMVOInformationIntoConfig(originalConfig);
            }

            originalConfig.DBNode = OperationFactory.Instance.ExportDBNodeFromDocument(doc);
            OptionListCaculateUtility.FillHoptionDataIntoRecords(doc.ProductLine.Convert(), originalConfig.ConfigurationExt.SyncRecords, doc);
            RecordToConfigurationProcessForImport.FillSyncDatasourceOfConfiguration(originalConfig);
            return originalConfig;
        }

        /// <summary>
        /// Analysis the CDF file, to get CPS config and PreProgrammaed, but at this level, the package type will not be afffected, 
        /// it will be change while retriving the valid config.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="pacType"></param>
        /// <returns></returns>
        /// <remarks> 
        /// Hide the reading of XML file, it changed the methodology and Package component to accept FileName(<paramref name="file"/>) as input.</remarks>
        public Package AnalysisPackageInfo(PackageFileInfo file, PACType pacType, PackageType pkgType)
        {
            try
            {
                // Parses one package file with the processor chosen by product line and package
                // type.
                return PackageProcessor.PackageProcessorFactory.Instance.GetPackageProcessor(pacType, pkgType).ParsePackageFile(file);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToParseCDFFile, ex);
            }
        }


        public IList<Package> AnalysisListPackageInfo(PackageFileInfo pkgFile, PACType pacType, PackageType pkgType)
        {
            try
            {
                // Only the two firmware processor types checked here can parse one file into
                // several packages; any other processor yields an empty list.
                IPkgProcessor pkgprocessor = PackageProcessorFactory.Instance.GetPackageProcessor(pacType, pkgType);

                if (pkgprocessor is APXFWProcessor)
                {
                    return ((APXFWProcessor)pkgprocessor).ParseListPackageFile(pkgFile);
                }
                else if (pkgprocessor is PCRFirmwareProcessor)
                {
                    return ((PCRFirmwareProcessor)pkgprocessor).ParseListPackageFile(pkgFile);
                }
                return new List<Package>();
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToParseCDFFile, ex);
            }
        }

        public IList<KeyValuePair<PackageFileInfo, Package>> AnalysisListPackageInfo(IList<PackageFileInfo> FileLst, PACType pacType, PackageType pkgType)
        {
            try
            {
                IList<KeyValuePair<PackageFileInfo, Package>> packages = new List<KeyValuePair<PackageFileInfo, Package>>();

                // Each file is parsed on its own. A file that throws, or yields a null package, is
                // skipped and the rest continue, so the result can be shorter than the input. Only
                // a failure outside the loop, such as a null list, is converted.
                foreach (var item in FileLst)
                {
                    try
                    {
                        var f = new KeyValuePair<PackageFileInfo, Package>(item, AnalysisPackageInfo(item, pacType, pkgType));
                        if (f.Key != null && f.Value != null)
                        {
                            packages.Add(f);
                        }
                    }
                    catch { }
                }
                return packages;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.FailedToParseCDFFileList, ex);
            }
        }
    }
}
