/*
 * Declares the action kinds and the loader contracts for opening, generating and completing BL
 * documents. ActionTypes tags the kind of build or fill being done, and IBLLoader takes it along
 * with a configuration, product family and MVOEntry. IBLLoader also answers schema questions about
 * sets and fields. IBLLoaderForTest exposes lookups of constraint method information.
 */
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Constructor.Interface.Object;

namespace BL.Constructor.Interface
{
    public enum ActionTypes
    {
        NONE,
        NEW,
        OPEN,
        FLASHPORT,
        /// <summary>
        /// UPGRADE takes FLASHPORT's value 3, so DEPOT that follows is 4, and a switch cannot have
        /// case labels for both UPGRADE and FLASHPORT.
        /// </summary>
        UPGRADE = FLASHPORT,
        DEPOT,
        PACK,
        Other,
        Template,
        Create,
        CreateForCompile,
        AddOne,
        Default,
        ResetAll,
        NewRadio,
        NewRecords,
        NewFile,
        CloneRadio,
        OnNewDoc,
        Construct,
        PCI,
        SetIntoDataBase,
        SetIntoFlex,
        Unpacking,
        Pack_CP,
        PCR_ImportPBAFile,
        ActionTypeNormalConstruct,
        ActionTypeOpenForErrorFix,
        /// <summary>
        /// None and New are declared last but equal NONE (0) and NEW (1), so they do not shift
        /// other values, and ToString on those values may return either name.
        /// </summary>
        None = NONE,
        New = NEW
    }

    public interface IBLLoader
    {
        void Init();
        IBLDocument OpenBLDocument(Configuration config,ProductFamily productFamily, DocMode docMode, MVOEntry mvo);
        IBLDocument OpenConfiguraitonFromRadio(Configuration config, MVOEntry mvoEntry);
        IBLDocument GenerateRadioSetAndVirtualOptionModel(MVOEntry mvoEntry);
        /// <summary>
        /// Two overloads: one starts from an existing document, the other from a configuration and
        /// product family; both return the updated document with the UUIDs of records that could
        /// not be filled.
        /// </summary>
        UpdatedData FillMissedConfigurationRecords(IBLDocument doc, MVOEntry mvo, ActionTypes actionType);
        UpdatedData FillMissedConfigurationRecords(Configuration config, ProductFamily productFamily, MVOEntry mvo,
                                                   ActionTypes actionType);
        IBLDocument AppendDefaultRadioStructure2Configuration(IBLDocument configDoc, MVOEntry mvoEntry);
        IBLDocument AppendDefaultRadioRecord2Configuration(IBLDocument configDoc, MVOEntry mvoEntry);
        IBLDocument UpdateBLDocument(IBLDocument doc, DBNode dbNode);
        /// <summary>
        /// Both optional flags default to false when omitted.
        /// </summary>
        IBLDocument GenerateDefaultConfiguration(ProductFamily productFamily, MVOEntry mvoEntry, bool isAddToMax = false);
        IBLDocument GenerateDefaultConfigurationStructure(ProductFamily productFamily, MVOEntry mvoEntry, bool isForCompile = false);
        IBLDocument CreateDefStructureOfSet(string setName, MVOEntry mvoEntry = null);
        void AppendVirtualRadionInfoStructure(IBLDocument doc, MVOEntry mvoEntry);
        List<string> RetrieveSharedSetList(PACType pacType);
        DBNode GetStructureHeader(string setName);
        IDictionary<string, string> GetSetFullPath();
        List<string> RetrieveMandantorySets();
        List<IField> RetrieveMandantoryFields(List<IRecord> records);
        Dictionary<string, List<string>> RetrieveDependSets(List<string> setNameLst); // key: set, value: dependency sets
        Dictionary<string, List<string>> RetrieveMutexSets(List<string> setNameLst); // key: set, value: mutex sets

        string RetrieveTypeField(string setName);

        List<string> GetOriginalRefset(string recsetName, string fieldName);

        List<string> GetShareableTopSet(ProductFamily productFamily);
    }


    /// <summary>
    /// GetConstraintMap nests two string-keyed dictionaries over lists of name and ConsMethodInfo
    /// pairs.
    /// </summary>
    public interface IBLLoaderForTest
    {
        IList<ConsMethodInfo> RetrievePerSetDepMethodInfo(string setName);
        IList<string> RetrieveSplitLogicMethodInfo(string setName);
        ConsMethodInfo GetConsMethodInfo(string TestClass, string TestConstraint);
        IDictionary<string, IDictionary<string, IList<KeyValuePair<string, ConsMethodInfo>>>> GetConstraintMap();
    }
}
