/*
 * Factory contract that hands out callback objects and resolver maps. Most map getters take a CP
 * version string and return delegates keyed by string; resolvers and classifiers are selected by
 * enum type.
 */
using System.Collections.Generic;
using BL.Compile.Interface;

namespace BL.Compile.Service.Callback
{
    internal interface ICallbackFactory
    {
        ConverterCallback GetConverterCallback();

        OperationLogicCallback<Document> GetOperationLogicCallback<Document>();

        CPLayoutSettingModifierCallback GetCPLayoutSettingModifierCallback();

        /// <summary>
        /// Returns the non-generic ICallback, so callers must work out the concrete map type
        /// themselves.
        /// </summary>
        ICallback GetResolverCallback(ResolverType type);

        /// <summary>
        /// The map is chosen per cpVer, so different CP versions can get different resolvers.
        /// </summary>
        Dictionary<string, FindMappedCPStructureForBLRecord> GetBLRecordResolverMap(string cpVer);

        Dictionary<string, FindMappedBLRecsetForCPRecord> GetCPRecordResolverMap(string cpVer);

        Dictionary<string, FindMappedBLRecsetForCPListEntry> GetCPListEntryResolverMap(string cpVer);

        ICallback GetClassifierCallback(ClassifierType type);

        Dictionary<string, ClassifyCPStructureByIdentifiers> GetBLRecordValueResolverMap(string cpVer);

        Dictionary<string, BLRelationshipSetupForCPRecord> GetCPRecordValueResolverMap(string cpVer);

        Dictionary<string, BLRelationshipSetupForCPListEntry> GetCPListEntryValueResolverMap(string cpVer);

        Dictionary<string, GetCPLayoutModifier> GetCPLayoutModifierMap(string cpVer);
    }
}
