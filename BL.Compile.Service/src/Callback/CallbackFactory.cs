/*
 * Hands out the typed callback registries for one product family, all held by one CallbackManager
 * built in the constructor from that family's compile-logic assemblies. Each getter finds a
 * callback by the delegate or map type it serves and casts it to its concrete class. The map
 * getters then ask that callback for the entries matching this factory's product family and a
 * version supplied by the caller.
 */
using BL.Compile.Definitions;
using BL.Compile.Definitions.RFHandler;
using BL.Compile.Engine;
using BL.Compile.Interface;
using BL.Compile.Metadata.Service;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace BL.Compile.Service.Callback
{
    class CallbackFactory : ICallbackFactory
    {
        PACType PACType = PACType.CPS7;

        ProductFamily productFamily;

        CallbackManager CurrentCallbackManager;
        private string CPVersion = string.Empty;
        private object _lock = new object();

        /// <summary>
        /// Builds the manager once, so callbacks are scanned and configured only here and every
        /// later lookup reads the result. The repository's assembly list may be null;
        /// CallbackManager then scans only its common assemblies.
        /// </summary>
        internal CallbackFactory(ProductFamily productFamily, String cpVersion)
        {
            this.productFamily = productFamily;
            this.PACType = BL.Utility.ProductFamilyExtension.Convert(this.productFamily);
            this.CPVersion = cpVersion;

            List<Assembly> list = RFHandlerServiceFactory.Instance.GetRFHandlerService(productFamily).GetRepositoryManager().GetCompileLogicAssemlies();

            CurrentCallbackManager = new CallbackManager(productFamily, list);
        }

        public ConverterCallback GetConverterCallback()
        {
            // The lookup key is the dictionary type that ConverterCallback passes to its base as
            // first type argument. If nothing matches, or the match is not a ConverterCallback,
            // the result is null.
            return CurrentCallbackManager.GetCallbackWithType<Dictionary<string, CallbackWithIdentifier<Type>>>() as ConverterCallback;
        }
        public OperationLogicCallback<Document> GetOperationLogicCallback<Document>() 
        {
            // CallbackManager registers OperationLogicCallback<ICPDocument>. Another Document type
            // is found only if some callback reports OperationLogicFunc<Document> as its type;
            // otherwise the result is null.
            return CurrentCallbackManager.GetCallback<OperationLogicFunc<Document>>() as OperationLogicCallback<Document>;
        }

        public CPLayoutSettingModifierCallback GetCPLayoutSettingModifierCallback()
        {
            return CurrentCallbackManager.GetCallback<GetCPLayoutModifier>() as CPLayoutSettingModifierCallback;
        }
        /// <summary>
        /// Maps each resolver kind to the callback registered for its delegate type. Any other enum
        /// value throws instead of returning null.
        /// </summary>
        public ICallback GetResolverCallback(ResolverType type)
        {
            ICallback cb = null;
            switch (type)
            {
                case ResolverType.BLRecordResolverCallback:
                    cb = CurrentCallbackManager.GetCallbackWithType<FindMappedBLRecsetForCPRecord>();
                    break;
                case ResolverType.CPListEntryResolverCallback:
                    cb = CurrentCallbackManager.GetCallbackWithType<FindMappedBLRecsetForCPListEntry>();
                    break;
                case ResolverType.CPRecordResolverCallback:
                    cb = CurrentCallbackManager.GetCallbackWithType<FindMappedCPStructureForBLRecord>();
                    break;
                default:
                    throw new Exception("invalid resolver type: " + type.ToString());
            }
            return cb;
        }
        public Dictionary<string, FindMappedCPStructureForBLRecord> GetBLRecordResolverMap(String cpVer)
        {
            // The identifier pairs this factory's family with the requested version, not the
            // version given to the constructor, so one factory can serve several versions.
            return (CurrentCallbackManager.GetCallback<FindMappedCPStructureForBLRecord>() as BLRecordResolverCallback).GetCallbackMapByProVer(new CallbackIdentifier() { ProductFamily = productFamily, CPVersion = cpVer });
        }

        public Dictionary<string, FindMappedBLRecsetForCPRecord> GetCPRecordResolverMap(String cpVer)
        {
            return (CurrentCallbackManager.GetCallback<FindMappedBLRecsetForCPRecord>() as CPRecordResolverCallback).GetCallbackMapByProVer(new CallbackIdentifier() { ProductFamily = productFamily, CPVersion = cpVer });
        }

        public Dictionary<string, FindMappedBLRecsetForCPListEntry> GetCPListEntryResolverMap(String cpVer)
        {
            return (CurrentCallbackManager.GetCallback<FindMappedBLRecsetForCPListEntry>() as CPListEntryResolverCallback).GetCallbackMapByProVer(new CallbackIdentifier() { ProductFamily = productFamily, CPVersion = cpVer });
        }



        /// <summary>
        /// Follows the same scheme as GetResolverCallback, here for the classifier callbacks, and
        /// unknown kinds throw.
        /// </summary>
        public ICallback GetClassifierCallback(ClassifierType type)
        {
            ICallback cb = null;
            switch (type)
            {
                case ClassifierType.BLRecordValueResolverCallback:
                    cb = CurrentCallbackManager.GetCallbackWithType<BLRelationshipSetupForCPRecord>();
                    break;
                case ClassifierType.CPListEntryValueResolverCallback:
                    cb = CurrentCallbackManager.GetCallbackWithType<BLRelationshipSetupForCPListEntry>();
                    break;
                case ClassifierType.CPRecordValueResolverCallback:
                    cb = CurrentCallbackManager.GetCallbackWithType<ClassifyCPStructureByIdentifiers>();
                    break;
                default:
                    throw new Exception("invalid classifier type: " + type.ToString());
            }
            return cb;
        }
        public Dictionary<string, ClassifyCPStructureByIdentifiers> GetBLRecordValueResolverMap(String cpVer)
        {
            return (CurrentCallbackManager.GetCallback<ClassifyCPStructureByIdentifiers>() as BLValueResolverCallback).GetCallbackMapByProVer(new CallbackIdentifier() { ProductFamily = productFamily, CPVersion = cpVer });
        }
        public Dictionary<string, BLRelationshipSetupForCPRecord> GetCPRecordValueResolverMap(String cpVer)
        {
            return (CurrentCallbackManager.GetCallback<BLRelationshipSetupForCPRecord>() as CPRecordValueResolverCallback).GetCallbackMapByProVer(new CallbackIdentifier() { ProductFamily = productFamily, CPVersion = cpVer });
        }

        public Dictionary<string, BLRelationshipSetupForCPListEntry> GetCPListEntryValueResolverMap(String cpVer)
        {
            return (CurrentCallbackManager.GetCallback<BLRelationshipSetupForCPListEntry>() as CPListEntryValueResolverCallback).GetCallbackMapByProVer(new CallbackIdentifier() { ProductFamily = productFamily, CPVersion = cpVer });
        }


        /// <summary>
        /// Flattens the layout-modifier map for one version by reducing each key's list of
        /// identified delegates to the first one that matches this family and cpVer. A key with no
        /// match is still present but maps to null, so callers must check the values and not only
        /// the keys.
        /// </summary>
        public Dictionary<string, GetCPLayoutModifier> GetCPLayoutModifierMap(String cpVer)
        {
            Dictionary<string, GetCPLayoutModifier> retMap = new Dictionary<string, GetCPLayoutModifier>();
            foreach (var item in GetCPLayoutSettingModifierCallback().CallbackMap)
            {
                retMap[item.Key] = GetDelegate(item.Value, cpVer) as GetCPLayoutModifier;
            }
            return retMap;
        }
        Dictionary<string, TCallback> GetCallbackMap<TCallback>() where TCallback : class
        {
            return CurrentCallbackManager.GetCallbackWithType<TCallback>().CallbackMap;
        }
        /// <summary>
        /// Walks the list in order and returns the first delegate whose identifier accepts this
        /// family and version, so list order decides which entry wins when several would match. An
        /// empty list or no match gives null.
        /// </summary>
        Delegate GetDelegate(List<CallbackWithIdentifier<Delegate>> delegateList, string cpVer)
        {
            CallbackIdentifier pfCPVersion = new CallbackIdentifier() { ProductFamily = productFamily, CPVersion = cpVer };

            foreach (CallbackWithIdentifier<Delegate> d in delegateList)
            {
                Delegate cvtrClass = d.GetCallback(pfCPVersion);
                if (cvtrClass != null) return cvtrClass;
            }
            return null;
        }
    }
}
