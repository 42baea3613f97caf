/*
 * Declares the three contracts a PAC-specific special assembly implements: per-document model
 * tiering, option mismatch checks, and model/version/option selection. Implementations are found
 * by reflection and built through ModelTieringUtility.CreateInstance, OptionMismatchFactory and
 * SelectMVOFactory. The visitors in ModelTieringUtility call the field and recordset methods while
 * walking a document tree.
 */
using System;
using System.Collections.Generic;

using BL.Core.Interface;
using BL.Constructor.Attribute;
using BL.Constructor.Interface;

using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.CommonLib;
using Pritatro.CommonCPS.Server.CommonLib.CommonLog;
using Pritatro.CommonCPS.Server.EntityModel.Repository;
using BL.Constructor.ModelTiering.Engine;

namespace BL.Constructor.ModelTiering
{
    /// <summary>
    /// Implementations are built by reflection through a constructor that takes the document, the
    /// MVO entry and the action type, so each instance is tied to one document and action.
    /// </summary>
    public interface IModelTiering
    {
        /// <summary>
        /// ApplyMVOPropertyVisitor calls this once for each field it reaches during a tree walk.
        /// </summary>
        void ProcessField(IField blField);
        /// <summary>
        /// ApplyMVOPropertyVisitor calls this for every recordset header.
        /// FillMissedRecordsByMVOVisitor calls it only for tiered-out sets, sets newer than the
        /// original configuration, and empty shareable top-level sets.
        /// </summary>
        void ProcessRecordset(IRecSet blRecset);
        /// <summary>
        /// ApplyOrignalMVOForSpecialSetVisitor calls this for each recordset it visits.
        /// </summary>
        void ProcessSpecailRecordset(IRecSet blRecset);
        List<KeyValuePair<string, bool>> GetPCIBitsToBeSet(string strHostVersion);
        List<KeyValuePair<string, bool>> GetPCIBitsForDepotCPCreation(string strHostVersion);
        List<string> GetPCIFirewareVersions();
        List<string> GetPCIFields();
        Dictionary<string, MTFData> GetMTFData(Dictionary<string, string> fieldsName);
        Dictionary<string, int> GetRecsetNumber(List<string> recsetName);
        bool ValidateModelNumberAndFlashcode();
        bool ValidateFlashcode(List<string> hOptions);
        /// <summary>
        /// SetFieldPossibleFPSDefaultValueVisitor invokes this for every field.
        /// </summary>
        void SetPossibleFPSDefaultValue(IField blField);
        void RemoveNodeFromStructureForPacking(IBLDocument doc);
    }
    
    public interface IOptionMismatch
    {
        Dictionary<IRecord, OptionsCollection> EvalutationMinimumOptionPerRecord(IList<IRecord> records);
        List<string> GetMessageForMismatchedOptions(IBLDocument doc, List<ASTRO_OptionIDs> mismatchedOptionIds);

        List<RadioFeatureSet> RadioOptionCheck(OptionMismatchCheckArg arg); 

        OptionsCollection GetOptionsCollection(ProductFamily productFamily, string serializedOptions);

        void AddMismatchOptionsToMVOEntry(Configuration config, List<RadioFeatureSet> mismatchOptions, ProductFamily productFamily, MVOEntry mvoEntry_WiPCI);

        HOption[] GetUsedPCIs(IBLDocument doc);

        HOption[] GetVisiblePCIs(IBLDocument doc);
    }

    /// <summary>
    /// SelectMVOFactory caches instances per feature test mode and PAC type, so one object is
    /// shared across all callers and documents.
    /// </summary>
    public interface ISelectMVO
    {
        List<HOption> GetAvailableOptionForModel(MVOEntry mvoEntry);

        List<string> GetAvailableOptionForTest(string modelNumber);

        List<HOption> GetFPSOptions();

        List<OptionDesc> GetHOptions(string modelNumber, string flashCode);

        IList<string> GetModelNumberList(ProductFamily productFamily, BLVersion Version, string productIdentifier, RegionName region);

        IList<string> GetProductIdentifierList(ProductFamily productFamily, BLVersion version, RegionName region);

        List<SupportVersion> GetSupportedVersions(ProductFamily productFamily);

        bool CheckModelNumberInAliasMap(ProductFamily productFamily, string modelNumber, string aliasName);

        bool CheckAliasIsTure(MVOEntry mvo, string aliasName);

        List<string> GetFPSFieldsName(MVOEntry mvoEntry, BLVersion SecurityPartitionVersion);

        List<HOption> GetFPSEnabledOptions(MVOEntry mvoEntry, Dictionary<string, string> fpsFieldsValue);

        MVOEntry GetMVOEntryFromBLDocument(IBLDocument doc);

        Dictionary<string, string> ConvertFPSFieldsToGUIValue(MVOEntry mvoEntry, Dictionary<string, string> fpsFieldsValue);

        HashSet<string> GetAvailableOptionForSupportedVersion(ProductFamily productFamily);

   }
}
