/*
 * Declares the MVO service contract for BL documents. It lists supported versions, product
 * identifiers, model numbers and options for a product family, version and region. It applies an
 * MVOEntry to whole documents, record sets, new records and default records, reads the MVOEntry
 * back from a document, and validates model numbers and flash codes. It also covers PCI and FPS
 * field lookups, option mismatch checks driven by OptionMismatchCheckArg, and per-field MTFData.
 */
using System;
using System.Collections.Generic;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Constructor.Interface
{
    public interface IMVOHanlder
    {
        IList<BLVersion> GetSupportedVersions(ProductFamily productFamily);
        BLVersion GetMaxSupportedVersion(ProductFamily productFamily);
        string GetMaxSupportedReleaseVersion();
        string GetMaxProductSupportedReleaseVersion(ProductFamily productFamily, BLVersion version);
        IList<string> GetProductIdentifierList(ProductFamily productFamily, BLVersion version, RegionName region);
        IList<string> GetModelNumberList(ProductFamily productFamily, BLVersion Version, String productIdentifier, RegionName region);
        List<HOption> GetAvailableOptions(MVOEntry mvoEntry);
        List<HOption> GetASTROFeatureList(string modelNumber, string flashCode);
        List<HOption> GetAvailableFeatureList(MVOEntry mvoEntry);
        List<HOption> GetAvailableFeatureList(MVOEntry mvoEntry, Pritatro.Common.Communication.CommonUtil.DeviceInfo devInfo); 
        /// <summary>
        /// Single-record and list overloads take the same MVOEntry and ActionTypes.
        /// </summary>
        void ApplyDefStructureMVO(IRecord defRecord, MVOEntry mvoEntry, ActionTypes actionType);
        void ApplyOriginalMVOForSepcialSet(IBLDocument doc, MVOEntry originalMVO);
        void ApplyDefStructureMVO(List<IRecord> defRecords, MVOEntry mvoEntry, ActionTypes actionType);
        IRecord ApplyMVOForNewRecord(IRecord record, MVOEntry mvoEntry, ActionTypes actionType);
        /// <summary>
        /// actionType defaults to ActionTypes.OPEN, as does ApplyMVORecSet.
        /// </summary>
        IBLDocument ApplyMVO(IBLDocument doc, MVOEntry mvo, ActionTypes actionType = ActionTypes.OPEN);
        List<string> GetPCIFields(IBLDocument doc, MVOEntry mvo);
        IRecSet ApplyMVORecSet(IRecSet recSet, MVOEntry mvo, ActionTypes actionType = ActionTypes.OPEN);
        MVOEntry GetMVOEntryFromBLDocument(IBLDocument doc);
        bool CheckModelNumberInModelGroup(ProductFamily productFamily, string modelNumber, string aliasName);
        bool CheckAliasIsTure(MVOEntry mvo, string aliasName);

        /// <summary>
        /// Maps each given record to its own OptionsCollection.
        /// </summary>
        Dictionary<IRecord, OptionsCollection> EvalutationMinimumOptionPerRecord(IList<IRecord> records);
        List<string> GetMessageForMismatchedOptions(IBLDocument doc, List<ASTRO_OptionIDs> mismatchedOptionIds);

        IBLDocument FillMissedRecordsByMVO(IBLDocument doc, MVOEntry mvo, ActionTypes actionType);

        List<string> GetFPSFieldsName(MVOEntry mvoEntry, BLVersion Version);
        Dictionary<string, string> ConvertFPSFieldsToGUIValue(MVOEntry mvoEntry, Dictionary<string, string> fpsFieldsValue);
        List<HOption> GetFPSEnabledOptions(MVOEntry mvoEntry, Dictionary<string, string> fpsFieldsValue);

        bool ValidateModelNumberAndFlashcode(MVOEntry mvoEntry);
        bool ValidateFlashcode(MVOEntry mvoEntry, List<string> hOptions);

        /// <summary>
        /// Returns string and bool pairs as a list, so order is kept and repeated keys are
        /// possible; GetPCIBitsForDepotCPCreation returns the same shape.
        /// </summary>
        List<KeyValuePair<string, bool>> GetPCIFieldsByFirmware(IBLDocument doc, MVOEntry mvo, string firmwareVersion);

        List<KeyValuePair<string, bool>> GetPCIBitsForDepotCPCreation(IBLDocument doc, MVOEntry mvo, string firmwareVersion);

        List<string> GetPCIFirmwareVersionList();
        Dictionary<string, string> GetOptionsFieldName(string modelNumber, string flashCode);
        
        /// <summary>
        /// Takes a string-to-string field map and returns an MTFData entry keyed by string.
        /// </summary>
        Dictionary<string, MTFData> GetMTFData(Dictionary<string, string> fieldsName, MVOEntry mvoEntry);
        void SetPossibleFPSDefaultValue(IBLDocument doc, MVOEntry mvoEntry);
        List<string> GetAvailableOptionForTest(ProductFamily productFamily, BLVersion version, String modelNumber, RegionName region);

        /// <summary>
        /// The mismatch check gets all of its inputs from OptionMismatchCheckArg.
        /// </summary>
        List<RadioFeatureSet> RadioOptionCheck(OptionMismatchCheckArg arg);
        OptionsCollection GetOptionsCollection(ProductFamily productFamily, string serializedOptions);
        /// <summary>
        /// Takes a list of record set names and returns an integer for each name as a string-keyed
        /// map.
        /// </summary>
        Dictionary<string, int> GetRecsetLatestVersionMinNumber(MVOEntry mvoEntry, List<string> recsetName);
        HOption[] GetUsedPCIs(IBLDocument doc);
        HOption[] GetVisiblePCIs(IBLDocument doc);
    }
}
