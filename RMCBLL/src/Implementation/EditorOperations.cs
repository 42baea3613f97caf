/*
 * Implements IEditorOperations as a thin facade for editor actions on configuration documents,
 * sets, recsets, records and fields. Nearly every method passes its arguments unchanged to the
 * shared OperationFactory.Instance and returns its result, so no state is held here; everything
 * lives in that singleton and in the objects passed in. The exceptions go elsewhere: preload
 * settings come from PreloadSetting, virtual preload fields from per-PAC special logic, XML import
 * and export from a TELTERA helper, and radio data copying from
 * RadioData_Operations.SingleInstance. Lookup of a record by UUID is the only logic done here, as
 * a visitor walk over the document tree.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.ConfigurationArgs;
using RMCBLL.Interfaces;
using BL.Operations;
using BL.Operations.PacSpecialLogic.Service;

namespace RMCBLL.Implementation
{
    /// <summary>
    /// Has no fields, so any number of instances behave the same; every call reaches the same
    /// factory singleton.
    /// </summary>
    public class EditorOperations : IEditorOperations
    {
        #region IConstructorOperations

        /// <summary>
        /// Returns the factory's list of product families for the named set under the given PAC
        /// type.
        /// </summary>
        public List<ProductFamily> GetSetProductFamily(string setName, PACType pacType)
        {
            return OperationFactory.Instance.GetSetProductFamily(setName, pacType);
        }

        public bool IsWeakTypeSetForTopSetInSetMode(string setName, PACType pacType)
        {
            return OperationFactory.Instance.IsWeakTypeSetForTopSetInSetMode(setName, pacType);
        }

        /// <summary>
        /// Reports whether the set type needs syncing. The parameter name SetName is capitalised,
        /// unlike the other methods.
        /// </summary>
        public bool IsSetTypeNeedSync(string SetName, PACType pacType)
        {
            return OperationFactory.Instance.IsSetTypeNeedSync(SetName, pacType);
        }

        /// <summary>
        /// Returns the list-of-values entries for a list field of the recset as name and nullable
        /// integer pairs; the integer may be null.
        /// </summary>
        public IList<KeyValuePair<string, int?>> GetListFieldLov(IRecSet recSet, string listFieldName)
        {
            return OperationFactory.Instance.GetListFieldLov(recSet, listFieldName);
        }

        public List<string> GetEmbeddedSetNameList(PACType pacType, string topSetName)
        {
            return OperationFactory.Instance.GetEmbeddedSetNameList(pacType, topSetName);
        }

        public bool IsReferFieldNeedLoadSet(PACType curPac, IRefField field)
        {
            return OperationFactory.Instance.IsReferFieldNeedLoadSet(curPac, field);
        }

        public IRecord FindRecordBySetName(IBLDocument doc, string setName)
        {
            return OperationFactory.Instance.FindRecordBySetName(doc, setName);
        }

        public Dictionary<ProductFamily, int> GetRecSetNoMvoMaxNumber(PACType pacType, string setName)
        {
            return OperationFactory.Instance.GetRecSetNoMvoMaxNumber(pacType, setName);
        }

        /// <summary>
        /// The MVO entry is optional and defaults to null, which is then passed on to the factory
        /// as null.
        /// </summary>
        public IBLDocument OpenConfiguration(Configuration config, MVOEntry mvo = null)
        {
            return OperationFactory.Instance.OpenConfiguration(config, mvo);
        }

        /// <summary>
        /// Unlike CreateDefaultConfiguration, this goes to the factory's structure-only variant;
        /// both take the same product family and MVO entry.
        /// </summary>
        public IBLDocument CreateDefaultConfigurationStructure(ProductFamily productFamily, MVOEntry mvoEntry)
        {
            return OperationFactory.Instance.CreateDefaultConfigurationStructure(productFamily, mvoEntry);
        }

        public IBLDocument CreateDefaultConfiguration(ProductFamily productFamily, MVOEntry mvoEntry)
        {
            return OperationFactory.Instance.CreateDefaultConfiguration(productFamily, mvoEntry);
        }

        public bool IsShareableSet(PACType pacType, string setName)
        {
            return OperationFactory.Instance.IsShareableSet(pacType, setName);
        }

        public NatureType GetSetNatureTypeByRecsetSetName(PACType pacType, string setName)
        {
            return OperationFactory.Instance.GetSetNatureTypeByRecsetSetName(pacType, setName);
        }

        public RelationShipType GetSetTypeByRecsetSetName(PACType pacType, string setName)
        {
            return OperationFactory.Instance.GetSetTypeByRecsetSetName(pacType, setName);
        }

        public bool IsNewDocument(IBLDocument doc)
        {
            return OperationFactory.Instance.IsNewDocument(doc);
        }

        /// <summary>
        /// Returns the records the factory finds by its deep force-load walk starting from the
        /// given record.
        /// </summary>
        public List<IRecord> DeepGetForceLoadRecords(IRecord record)
        {
            return OperationFactory.Instance.DeepGetForceLoadRecords(record);
        }

        public bool IsNewRecord(IRecord record)
        {
            return OperationFactory.Instance.IsNewRecord(record);
        }

        public List<String> RetreiveSetsList(PACType pacType)
        {
            return OperationFactory.Instance.RetreiveSetsList(pacType);
        }

        /// <summary>
        /// it  will return the reffield's refset and original refset full path
        /// </summary>
        /// <param name="recSet"></param>
        /// <param name="refFieldName"></param>
        /// <returns></returns>
        public IList<string> GetRefFieldOriginalRefSetPaths(IRecSet recSet, string refFieldName)
        {
            // The factory builds the path list for the named reference field within this recset.
            return OperationFactory.Instance.GetRefFieldOriginalRefSetPaths(recSet, refFieldName);
        }

        public bool CanMakeCopyAndAppendSet(IRecord record, bool isNeedCopyForceLoadSet)
        {
            return OperationFactory.Instance.CanMakeCopyAndAppendSet(record, isNeedCopyForceLoadSet);
        }

        /// <summary>
        /// The factory fills the out error list with CPSMessage entries; this wrapper passes it
        /// through unchanged.
        /// </summary>
        public bool CanMakeCopySetEnhance(IRecord targetRecord, int targetCount, bool isNeedCopyForceLoadSet, out List<CPSMessage> error)
        {
            return OperationFactory.Instance.CanMakeCopySetEnhance(targetRecord, targetCount, isNeedCopyForceLoadSet, out error);
        }

        public bool CanAddEnhance(IRecSet recset, int duplicatedCount, out List<CPSMessage> error)
        {
            return OperationFactory.Instance.CanAddEnhance(recset, duplicatedCount, out error);
        }

        /// <summary>
        /// Threshold for local copies comes from the factory; compare GetThresholdNumForAdd, which
        /// depends only on the recset.
        /// </summary>
        public int GetThresholdNumForLocalCopy(IRecord targetRecord, bool isNeedCopyForceLoadSet)
        {
            return OperationFactory.Instance.GetThresholdNumForLocalCopy(targetRecord, isNeedCopyForceLoadSet);
        }

        public int GetThresholdNumForAdd(IRecSet recset)
        {
            return OperationFactory.Instance.GetThresholdNumForAdd(recset);
        }

        public void UpdateTimeStampAndSetName(IBLDocument doc, IList<RecordSummary> recordSummary, BLEditSaveDataArg saveData)
        {
            // Writes timestamps and set names into the document from the record summaries and save
            // data; it returns nothing, so its effect is through the objects passed in.
            OperationFactory.Instance.UpdateTimeStampAndSetName(doc, recordSummary, saveData);
        }

        public IBLDocument OpenConfigurationSet(DBNode node, PACType pacType)
        {
            return OperationFactory.Instance.OpenConfigurationSet(node, pacType);
        }

        public string GetParentSetName(PACType pacType, string embeddedSetName)
        {
            return OperationFactory.Instance.GetParentSetName(pacType, embeddedSetName);
        }

        #endregion


        /// <summary>
        /// Checks a single record by wrapping its UUID in a one-element list and reusing the
        /// multi-record CanDeleteRecords check. The error code is received into a local and
        /// discarded, so callers get only the boolean.
        /// </summary>
        public bool CanDeleteOneRecord(ISet set, string delRecordUUID)
        {
            Pritatro.Common.CustomException.CommonErrorCode errorcode = 0;
            return OperationFactory.Instance.CanDeleteRecords(set, new List<string>() { delRecordUUID }, out errorcode);
        }

        public bool CanDeleteOneRecord(ISet set, string delRecordUUID, out Pritatro.Common.CustomException.CommonErrorCode errorCode)
        {
            // C# requires an out parameter to be assigned; the factory's own out argument then
            // overwrites this initial zero, so the caller sees the factory's code.
            errorCode = 0;
            return OperationFactory.Instance.CanDeleteRecords(set, new List<string>() { delRecordUUID }, out errorCode);
        }

        /// <summary>
        /// Creates a new top record in set mode, with initial field values given as name and value
        /// pairs.
        /// </summary>
        public IBLDocument NewOneTopRecordInSetModeWithInput(string setName, PACType pacType, IList<KeyValuePair<string, object>> inputs)
        {
            return OperationFactory.Instance.NewOneTopRecordInSetModeWithInput(setName, pacType, inputs);
        }

        public KeyValuePair<string, IList<string>> GetTypesOfTopSetInSetMode(string setName, PACType pacType)
        {
            return OperationFactory.Instance.GetTypesOfTopSetInSetMode(setName, pacType);
        }

        /// <summary>
        /// Adds one record to the recset, seeded from the name and value pairs in inputs, and
        /// returns the new record.
        /// </summary>
        public IRecord AddOneRecordWithInputData(IRecSet recSet, IList<KeyValuePair<string, object>> inputs)
        {
            return OperationFactory.Instance.AddOneRecordWithInputData(recSet, inputs);
        }

        /// <summary>
        /// Checks whether a record of the type given by the single field name and value pair may be
        /// added to this recset.
        /// </summary>
        public bool CanAddOneRecordWithInputType(IRecSet recSet, KeyValuePair<string, object> typeField)
        {
            return OperationFactory.Instance.CanAddOneRecordWithInputType(recSet, typeField);
        }

        public KeyValuePair<string, IList<string>> GetTypesOfSet(IRecSet recSet)
        {
            return OperationFactory.Instance.GetTypesOfSet(recSet);
        }

        /// <summary>
        /// Deletes by a single UUID via the factory's single-record method, not by way of
        /// DeleteRecords.
        /// </summary>
        public void DeleteOneRecord(ISet set, string delRecordUUID)
        {
            OperationFactory.Instance.DeleteOneRecord(set, delRecordUUID);
        }

        public void DeleteUnUsedGlobalRecords(IRecSet globalRecset)
        {
            OperationFactory.Instance.DeleteUnUsedGlobalRecords(globalRecset);
        }

        public void SelectRefRecordFromServerPool(IRefField refField, DBNode addedDBNode)
        {
            OperationFactory.Instance.SelectRefRecordFromServerPool(refField, addedDBNode);
        }

        /// <summary>
        /// The list named dellstUUID is passed through as is, alongside the server pool node being
        /// assigned.
        /// </summary>
        public void AssignRecordsFromServerPool(IRecSet recSet, DBNode addedDBNode, List<string> dellstUUID)
        {
            OperationFactory.Instance.AssignRecordsFromServerPool(recSet, addedDBNode, dellstUUID);
        }
        /// <summary>
        /// When assigning record(copy) from server pool into resent, get the new threshold number based on original recset's copy number and target recset rule.
        /// The copy number logic is the same as copy set inside one radio.
        /// The rule is the same as checking Add operation. 
        /// </summary>
        /// <param name="recSet"> Original Recset where record is assigned from server pool</param>
        /// <returns></returns>
        public int GetNewNumThresOfRecSet(IRecSet recSet)
        {
            return OperationFactory.Instance.GetNewNumThresOfRecSet(recSet);
        }
        /// <summary>
        /// Takes per-weak-type record counts and one UUID; the factory decides whether the copy
        /// assignment is allowed.
        /// </summary>
        public bool CanAssignCopySetFromServerPool(IRecSet recset, Dictionary<string, int> weakTypeAndRecordsCount, string delRecordUUID)
        {
            return OperationFactory.Instance.CanAssignCopySetFromServerPool(recset, weakTypeAndRecordsCount, delRecordUUID);
        }

        public List<IRecord> CopySetFromDBNode(IBLDocument doc, DBNode dbnode)
        {
            return OperationFactory.Instance.CopySetFromDBNode(doc, dbnode);
        }

        /// <summary>
        /// This overload calls the factory's two-argument CanDeleteRecords, so no error code is
        /// produced.
        /// </summary>
        public bool CanDeleteRecords(ISet set, IList<string> delRecordUUIDList)
        {
            return OperationFactory.Instance.CanDeleteRecords(set, delRecordUUIDList);
        }

        public bool CanDeleteRecords(ISet set, IList<string> delRecordUUIDList, out Pritatro.Common.CustomException.CommonErrorCode errorCode)
        {
            errorCode = 0;
            return OperationFactory.Instance.CanDeleteRecords(set, delRecordUUIDList, out errorCode);
        }

        public bool CanMoveRecordDown(IRecSet recset, ISet set)
        {
            return OperationFactory.Instance.CanMoveRecordDown(recset, set);
        }

        public bool CanMoveRecordUp(IRecSet recset, ISet set)
        {
            return OperationFactory.Instance.CanMoveRecordUp(recset, set);
        }

        /// <summary>
        /// Appends num records to the recset in one factory call.
        /// </summary>
        public void AppendMultipleRecords(IRecSet recset, int num)
        {
            OperationFactory.Instance.AppendMultipleRecords(recset, num);
        }
        public IRecord AddOneRecord(IRecSet recSet)
        {
            return OperationFactory.Instance.AddOneRecord(recSet);
        }
        public bool CanAddOneRecord(IRecSet recset)
        {
            return OperationFactory.Instance.CanAddOneRecord(recset);
        }
        public IBLDocument NewOneTopRecordInSetMode(string setName, PACType pacType)
        {
            return OperationFactory.Instance.NewOneTopRecordInSetMode(setName, pacType);
        }

        /// <summary>
        /// isSubmitToServer defaults to false and is forwarded unchanged.
        /// </summary>
        public BLEditSaveDataArg GetSaveDataFromDoc(PACType curPac, IBLDocument doc, bool isSubmitToServer = false)
        {
            return OperationFactory.Instance.GetSaveDataFromDoc(curPac, doc, isSubmitToServer);
        }

        public bool HasImpactConfiguration(IBLDocument doc)
        {
            return OperationFactory.Instance.HasImpactConfiguration(doc);
        }

        public bool CanSaveDoc(PACType curPac, IBLDocument doc)
        {
            return OperationFactory.Instance.CanSaveDoc(curPac, doc);
        }

        public List<Guid> GetDependentSetList(PACType curPac, DBNode dbNode)
        {
            return OperationFactory.Instance.GetDependentSetList(curPac, dbNode);
        }

        public void LoadDepSetUponSetMode(IBLDocument doc, DBNode dbNode)
        {
            OperationFactory.Instance.LoadDepSetUponSetMode(doc, dbNode);
        }

        /// <summary>
        /// Returns pairs of records from the multi-copy operation for the record, target count and
        /// the two force-load flags.
        /// </summary>
        public List<KeyValuePair<IRecord, IRecord>> MakeCopyMultipleNonShareableTopSetAndMultipleEmbeddedSet(IRecord record, int targetCount, bool isNeedCopyForceLoadSet, bool isForceloadTargetRecord)
        {
            return OperationFactory.Instance.MakeCopyMultipleNonShareableTopSetAndMultipleEmbeddedSet(record, targetCount, isNeedCopyForceLoadSet, isForceloadTargetRecord);
        }

        public List<string> GetOriginalRefset(PACType pacType, string recsetName, string fieldName)
        {
            return OperationFactory.Instance.GetOriginalRefset(pacType, recsetName, fieldName);
        }

        public void DeleteRecords(ISet set, IList<string> lstDelRecords)
        {
            OperationFactory.Instance.DeleteRecords(set, lstDelRecords);
        }

        public string GetTopSetName(PACType pacType, string setName)
        {
            return OperationFactory.Instance.GetTopSetName(pacType, setName);
        }

        /// <summary>
        /// Reads PreloadSetting.GetPreloadSetting for the PAC directly instead of going through the
        /// factory.
        /// </summary>
        public PreloadSetting GetPreloadFields(PACType pac)
        {
            return PreloadSetting.GetPreloadSetting(pac);
        }


        public string GetVirtualPreloadField(PACType pacType, string setType, string fieldName, IDictionary<string, string> preparedFields)
        {
            // Looks up the PAC-specific logic object on each call and asks it for the virtual
            // field value. The field is derived from the set type, the field name and fields
            // already prepared by the caller as string pairs.
            return PacSpecialLogicFactory.GetPacSpecialLogic(pacType).GetVirtualPreloadField(setType, fieldName, preparedFields);
        }

        public List<string> GetShareableTopSet(ProductFamily productFamily)
        {
            return OperationFactory.Instance.GetShareableTopSet(productFamily);
        }

        /// <summary>
        /// Applies all field and value pairs in changedData to the document as one operation rather
        /// than one call per field.
        /// </summary>
        public void BatchSetFieldsValueInOneOperation(IBLDocument doc, IList<KeyValuePair<IField, object>> changedData)
        {
            OperationFactory.Instance.BatchSetFieldsValueInOneOperation(doc, changedData);
        }


        public IRecSet GetTopRecSet(INode blNode)
        {
            return OperationFactory.Instance.GetTopRecSet(blNode);
        }

        public IRecord GetTopRecord(INode blNode)
        {
            // Forwards to the factory's GetTopReocrd; that name is spelled as the factory declares
            // it.
            return OperationFactory.Instance.GetTopReocrd(blNode);
        }

        /// <summary>
        /// Works on the given list of top records, resetting reference fields whose value is
        /// unknown.
        /// </summary>
        public void ResetValueUnknownReferFields(IList<IRecord> topRecordList)
        {
            OperationFactory.Instance.ResetValueUnknownReferFields(topRecordList);
        }

        /// <summary>
        /// Pairs with ResetValueUnknownReferFields: this returns the reference fields from the
        /// given top records whose value is unavailable, without changing them.
        /// </summary>
        public IList<IRefField> GetRefFieldsIfValueUnavailable(IList<IRecord> topRecordList)
        {
            return OperationFactory.Instance.GetRefFieldsIfValueUnavailable(topRecordList);
        }

        public IList<IRecSet> GetEmbeddedSetFromTopRecord(IRecord topRecord, String setTypeName)
        {
            return OperationFactory.Instance.GetEmbeddedSetFromTopRecord(topRecord, setTypeName);
        }

        public void InitBLLCache(PACType curPac)
        {
            OperationFactory.Instance.InitBLLCache(curPac);
        }

        /// <summary>
        /// The radio information object is passed with the document so the factory can build the
        /// Configuration.
        /// </summary>
        public Configuration ConvertDocument(IBLDocument doc, ConfigurationOriginalRadioInformation _ConfigurationOriginalRadioInformation)
        {
            return OperationFactory.Instance.ConvertDocument(doc, _ConfigurationOriginalRadioInformation);
        }

        public string ExportSi500ToXml(IRecord record)
        {
            // The null is cast to IBLDocument so it has a static type for overload resolution on
            // the helper. record.Alias is read here, so a null record throws before the helper
            // runs.
            return TELTERA.Utility.TELTERA_ContextForReadWriteTargetHelper.ExportSi500ToXml((IBLDocument)null, record, record.Alias);
        }

        public void ImportSi500FromXml(string file, IRecord record)
        {
            // file is passed to the helper unchanged, together with the target record.
            TELTERA.Utility.TELTERA_ContextForReadWriteTargetHelper.ImportSi500FromXml(file, record);
        }

        public string ExportSimpleTouchToXml(IRecord record)
        {
            // Unlike ExportSi500ToXml, this helper call takes only the record: no document and no
            // alias.
            return TELTERA.Utility.TELTERA_ContextForReadWriteTargetHelper.ExportSimpleTouchToXml(record);
        }

        public void ClearAllRecordsSetName(IBLDocumentInternal blDocInternal, IList<IRecord> records)
        {
            // Needs the internal document interface, not IBLDocument, along with the records whose
            // set names are cleared.
            OperationFactory.Instance.ClearAllRecordsSetName(blDocInternal, records);
        }

        /// <summary>
        /// Finds one record by UUID by walking the whole document tree with a FindRecordsVisitor
        /// built for a one-item UUID list. Returns null when nothing matches.
        /// </summary>
        public IRecord GetBLRecordByUUID(IBLDocument doc, string uuid)
        {
            var uuidList = new List<string>();
            uuidList.Add(uuid);
            Dictionary<string, IRecord> foundRecords;
            // The using block disposes the visitor once the walk ends; Records is read inside the
            // block, before disposal.
            using (FindRecordsVisitor visitor = new FindRecordsVisitor(uuidList))
            {
                ((INode)doc.Root).Accept(visitor);
                foundRecords = visitor.Records;
            }

            // A null or empty result means the UUID was not found, for example when searching a
            // document for a UUID it doesn't contain, and the method falls through to return null.
            if (null != foundRecords && foundRecords.Any())
            {
                // Only one UUID was requested, so a non-empty result is indexed by that same UUID.
                return foundRecords[uuid];
            }

            return null;
        }
        public IBLDocument CopyRadioDataIntoDocument(IBLDocument docOfConfig, KeyValuePair<Radio, Codeplug> emRadio)
        {
            // Goes to the RadioData_Operations singleton rather than the factory, and returns the
            // document produced from the configuration document and the radio and codeplug pair.
            return RadioData_Operations.SingleInstance.CopyRadioDataIntoDocument(docOfConfig, emRadio);
        }

        public void BeginEditDocument(IBLDocument doc)
        {
            // Forwards the start of an edit on the document to the factory.
            OperationFactory.Instance.BeginEditDocument(doc);
        }
    }
}
