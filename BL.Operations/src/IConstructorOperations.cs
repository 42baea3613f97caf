/*
 * Declares the constructor operations on BL documents: opening configurations and sets, building
 * default configurations, answering structural questions about sets for a PACType, copying records
 * with their embedded and force-load sets, checking copy and add limits, filling missed records
 * and exporting documents or nodes back to DBNode. The structural questions cover set type,
 * nature, parent, embedded and top-level names, mandatory sets and product families. Most of these
 * lookups are keyed by a PACType plus a set name string. Record operations instead take live
 * IRecord, IRecSet or IBLDocument objects.
 */
using System.Collections.Generic;
using BL.Constructor.Interface;
using BL.Constructor.Interface.Object;
using BL.Constructor.ModelTiering;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Core.Service;

namespace BL.Operations
{
    public interface IConstructorOperations
    {
        //Constructor

        IBLDocument OpenConfiguration(Configuration config, MVOEntry mvo = null);
        /// <summary>
        /// Opens from a DBNode rather than a Configuration, and takes the PACType alongside it.
        /// </summary>
        IBLDocument OpenConfigurationSet(DBNode node, PACType pacType);

        /// <summary>
        /// CreateDefaultConfigurationStructure and CreateDefaultConfiguration take identical
        /// inputs, a product family and an MVO entry, and both return an IBLDocument.
        /// </summary>
        IBLDocument CreateDefaultConfigurationStructure(ProductFamily productFamily, MVOEntry mvoEntry);
        IBLDocument CreateDefaultConfiguration(ProductFamily productFamily, MVOEntry mvoEntry);

        void UpdateTimeStampAndSetName(IBLDocument doc, IList<RecordSummary> recordSummary, BLEditSaveDataArg saveData);

        List<string> RetreiveSetsList(PACType pacType);

        RelationShipType GetSetTypeByRecsetSetName(PACType pacType, string setName);
        bool IsShareableSet(PACType pacType, string setName);
        NatureType GetSetNatureTypeByRecsetSetName(PACType pacType, string setName);

        string GetParentSetName(PACType pacType, string embeddedSetName); 
       
        List<string> GetEmbeddedSetNameList(PACType pacType, string topSetName);

        IList<string> GetRefFieldOriginalRefSetPaths(IRecSet recSet, string refFieldName);

        /// <summary>
        /// Get list field item lov dictionary
        /// </summary>
        /// <param name="recSet"></param>
        /// <param name="listFieldName"></param>
        /// <returns></returns>
        IList<KeyValuePair<string, int?>> GetListFieldLov(IRecSet recSet, string listFieldName);

        bool IsNewDocument(IBLDocument doc);
        bool IsNewRecord(IRecord record);

        /// <summary>
        /// Takes the same isNeedCopyForceLoadSet flag as the copy methods below, so it can be asked
        /// about exactly the copy those methods would perform.
        /// </summary>
        bool CanMakeCopyAndAppendSet(IRecord record, bool isNeedCopyForceLoadSet);
        /// <summary>
        /// Deep get forceload record by top record
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        List<IRecord> DeepGetForceLoadRecords(IRecord record);

        /// <summary>
        /// Make copy top set and embedded set, isNeedCopyForceLoadSet is false, return the single top record.
        /// </summary>
        /// <param name="record"></param>
        /// <param name="isNeedCopyForceLoadSet"></param>
        /// <returns></returns>
        List<IRecord> MakeCopyNonShareableTopSetAndEmbeddedSet(IRecord record, bool isNeedCopyForceLoadSet);

        /// <summary>
        /// Make copy multiple top sets and embedded sets, isNeedCopyForceLoadSet is false, return the single top record. 
        /// </summary>
        /// <param name="record"></param>
        /// <param name="targetCount"></param>
        /// <param name="isNeedCopyForceLoadSet"></param>
        /// <param name="isNeedForceloadMap"></param>
        /// <returns></returns>
        List<KeyValuePair<IRecord, IRecord>>
            MakeCopyMultipleNonShareableTopSetAndMultipleEmbeddedSet(IRecord record, int targetCount,
                bool isNeedCopyForceLoadSet, bool isNeedForceloadMap);


        /// <summary>
        /// Reports failures through the out list of CPSMessage as well as the bool result;
        /// GetThresholdNumForLocalCopy takes the same record and flag.
        /// </summary>
        bool CanMakeCopySetEnhance(IRecord targetRecord, int targetCount, bool isNeedCopyForceLoadSet,
            out List<CPSMessage> error);

        int GetThresholdNumForLocalCopy(IRecord targetRecord, bool isNeedCopyForceLoadSet);

        /// <summary>
        /// Add counterpart of CanMakeCopySetEnhance: checks adding duplicatedCount records to a
        /// recset, returning errors through the out list; GetThresholdNumForAdd takes the same
        /// recset.
        /// </summary>
        bool CanAddEnhance(IRecSet recset, int duplicatedCount, out List<CPSMessage> error);

        int GetThresholdNumForAdd(IRecSet recset);

        /// <summary>
        /// Two overloads return a maximum per ProductFamily; this one identifies the set by
        /// IRecSet, the next by its name.
        /// </summary>
        Dictionary<ProductFamily, int> GetRecSetNoMvoMaxNumber(PACType pacType, IRecSet recSet);

        Dictionary<ProductFamily, int> GetRecSetNoMvoMaxNumber(PACType pacType, string setName);

        #region Used after opening a Configuration

        /// <summary>
        /// One overload works on an opened IBLDocument; the other works on a raw Configuration and
        /// so also takes the product family and MVO entry.
        /// </summary>
        UpdatedData FillMissedConfigurationRecords(IBLDocument doc, ActionTypes actionType);
        UpdatedData FillMissedConfigurationRecords(Configuration config, ProductFamily productFamily, MVOEntry mvo, ActionTypes actionType);

        #endregion

        /// <summary>
        /// ExportDBNodeFromDocument converts a whole document, while ExportDBNodeFromBLNode accepts
        /// any INode.
        /// </summary>
        DBNode ExportDBNodeFromDocument(IBLDocument doc);

        DBNode ExportDBNodeFromBLNode(INode blNode);

        #region load or unload set

        /// <summary>
        /// Dependent sets are returned as a list of Guid values for the given PAC and DBNode.
        /// </summary>
        List<System.Guid> GetDependentSetList(PACType curPac, DBNode dbNode);

        void LoadDepSetUponSetMode(IBLDocument doc, DBNode dbNode);

        bool IsReferFieldNeedLoadSet(PACType curPac, IRefField field);

        #endregion

        #region mandatory sets
        /// <summary>
        /// Get the mandatory set name list
        /// </summary>
        /// <param name="pacType"></param>
        /// <returns></returns>
        List<string> RetrieveMandantorySets(PACType pacType);

        /// <summary>
        /// Get the missed mandatory sets
        /// </summary>
        /// <param name="pacType"></param>
        /// <param name="doc"></param>
        /// <returns></returns>
        List<IRecSet> RetrieveMandantorySets(PACType pacType,IBLDocument doc);
        #endregion

        List<ProductFamily> GetSetProductFamily(string setName, PACType pacType);

        IRecord FindRecordBySetName(IBLDocument doc, string setName);

        bool CheckModelNumberInAliasMap(ProductFamily productFamily, string modelNumber, string aliasName);

        List<string> GetOriginalRefset(PACType pacType, string recsetName, string fieldName);

        string GetTopSetName(PACType pacType,string setName);

        List<string> GetShareableTopSet(ProductFamily productFamily);

        /// <summary>
        /// Takes the internal document interface, IBLDocumentInternal, rather than IBLDocument,
        /// together with the records to act on.
        /// </summary>
        void ClearAllRecordsSetName(IBLDocumentInternal blDocInternal, IList<IRecord> records);
    }
}
