/*
 * Answers name-based lookups for compile callbacks. At construction it copies the resolver,
 * classifier and layout-modifier dictionaries out of a CompileContext. Each lookup returns the
 * entry for a block or set name, or null when the name is absent. Record, list-entry and structure
 * resolver lookups fall back to fixed default keys when the name is missing. It also runs the
 * packing and unpacking fixup logic through the shared OperationLogicExecutor, dispatches to the
 * default record resolvers by container type, and forwards writer creation to the CompileManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BL.Core.Interface;
using BL.RFHooks;
using BL.Compile.Core;
using BL.Compile.Data.DataContract;
using Pritatro.Common.DatabaseOperations.Request;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Constructor.Interface.DataContract;
using EntityModel;
using BL.Compile.Core.Interface;
using BL.Compile.Metadata.Datahandler;
using BL.Compile.Metadata.Exceptions;
using BL.Compile.Interface;
using BL.Utility.Cache.Service;
using BL.Compile.Service.Callback;
using BL.Compile.Service.Helper;
using BL.Compile.Service.Resolver;
using Pritatro.Common.CustomException;
using BL.Compile.Definitions;
using Pritatro.Common.CustomException.ErrorCatalog;

namespace BL.Compile.Service
{
    internal class ContextFinder : IContextHelper
    {
        private ProductFamily _productFamily;

        private CompileContext _compileCtxt;

        /// <summary>
        /// Field name to host parameters; this is the only map set by both constructors.
        /// </summary>
        private Dictionary<string, FieldHostParam> _fieldBlkMap;

        private Dictionary<string, FindMappedBLRecsetForCPRecord> _dictCPRecordResolver;

        private Dictionary<string, FindMappedBLRecsetForCPListEntry> _dictCPListEntryResolver;

        private Dictionary<string, FindMappedCPStructureForBLRecord> _dictCPStructureResolver;

        private Dictionary<string, ClassifyCPStructureByIdentifiers> _dictCPStructureClassifier;

        private Dictionary<string, BLRelationshipSetupForCPRecord> _dictBLRelationshipFromCPRecordClassifier;

        private Dictionary<string, BLRelationshipSetupForCPListEntry> _dictBLRelationshipFromCPListEntryClassifier;

        private Dictionary<string, GetCPLayoutModifier> _dictCPLayoutModifiers;

        private CompileManager _compileManager;

        /// <summary>
        /// Chains to the single-map constructor first, so _fieldBlkMap is set before the remaining
        /// dictionaries and the product family are copied from the same context. These dictionaries
        /// are shared by reference with the context, not rebuilt.
        /// </summary>
        internal ContextFinder(CompileContext context, CompileManager compileManager)
            :this(context.FieldBlkMap)
        {
            _compileManager = compileManager;

            _compileCtxt = context;
            _dictCPRecordResolver = context.DictCPRecordResolver;
            _dictCPListEntryResolver = context.DictCPListEntryResolver;
            _dictCPStructureResolver = context.DictCPStructureResolver;

            _dictCPStructureClassifier = context.DictCPStructureClassifier;
            _dictBLRelationshipFromCPRecordClassifier = context.DictBLRelationshipFromCPRecordClassifier;
            _dictBLRelationshipFromCPListEntryClassifier = context.DictBLRelationshipFromCPListEntryClassifier;

            _dictCPLayoutModifiers = context.DictCPLayoutModifiers;
            _productFamily = context.ProductFamily;

        }

        /// <summary>
        /// With this constructor alone, the other dictionaries and the compile manager stay null,
        /// so only FindFieldHostParam has a map to search.
        /// </summary>
        internal ContextFinder(Dictionary<string, FieldHostParam> fieldBlkMap)
        {
            _fieldBlkMap = fieldBlkMap;
        }

        #region Interface

        public List<string> FindFieldBLPath(string fieldtag)
        {
            return null;
        }

        /// <summary>
        /// Returns the FieldHostParam stored under the exact field name, or null if the map has no
        /// such key.
        /// </summary>
        public object FindFieldHostParam(string fieldName)
        {
            return FindThingsInDict<FieldHostParam>(_fieldBlkMap, fieldName);
        }

    
        /// <summary>
        /// Looks up the block name first and, on a miss, retries with the fixed default recset
        /// resolver key. If neither key exists, null is returned.
        /// </summary>
        public object FindBLRecordResolver(string blockName)
        {
            object resolver = FindThingsInDict<FindMappedBLRecsetForCPRecord>(_dictCPRecordResolver,
                blockName);

            if (resolver == null)
            {
                resolver = FindThingsInDict<FindMappedBLRecsetForCPRecord>(_dictCPRecordResolver,
                    "DEFAULT_BLRECSET_RESOLVER_3432343222234098080123092139283017769803909");
            }

            return resolver;
        }

        /// <summary>
        /// Same two-step lookup as FindBLRecordResolver, but over the list-entry resolver map,
        /// using the same default key string.
        /// </summary>
        public object FindBLListEntryResolver(string blockName)
        {

            object resolver = FindThingsInDict<FindMappedBLRecsetForCPListEntry>(_dictCPListEntryResolver,
                blockName);

            if (resolver == null)
            {
                resolver = FindThingsInDict<FindMappedBLRecsetForCPListEntry>(_dictCPListEntryResolver,
                    "DEFAULT_BLRECSET_RESOLVER_3432343222234098080123092139283017769803909");
            }

            return resolver;
        }

        /// <summary>
        /// The fallback depends on the set kind: embedded sets and non-embedded sets use two
        /// different default block-type resolver keys. The flag is ignored when the set name itself
        /// is found.
        /// </summary>
        public object FindCPStructureResolver(string setName, bool isEmbeddedSet)
        {


            object resolver = FindThingsInDict<FindMappedCPStructureForBLRecord>(_dictCPStructureResolver,
                setName);
            if (resolver == null)
            {
                if (isEmbeddedSet)
                {
                    resolver = FindThingsInDict<FindMappedCPStructureForBLRecord>(_dictCPStructureResolver,
                        "DEFAULT_CPBLOCKTYPE_RESOLVER_534534534567889087877676555434343556677776");
                }
                else
                {
                    resolver = FindThingsInDict<FindMappedCPStructureForBLRecord>(_dictCPStructureResolver,
                        "DEFAULT_CPBLOCKTYPE_RESOLVER_3432343222234098080123092139283017769803909");
                }

            }

            return resolver;
        }

        /// <summary>
        /// Unlike the resolver lookups, the classifier and layout-modifier lookups have no default
        /// fallback; a missing name yields null.
        /// </summary>
        public object FindCPStructureClassifier(string setName)
        {
            return FindThingsInDict<ClassifyCPStructureByIdentifiers>(_dictCPStructureClassifier,
                setName);


        }

        public object FindBLRecordClassifier(string blockName)
        {
            return FindThingsInDict<BLRelationshipSetupForCPRecord>(_dictBLRelationshipFromCPRecordClassifier,
               blockName);
            
        }

        public object FindBLListEntryClassifier(string blockName)
        {
            return FindThingsInDict<BLRelationshipSetupForCPListEntry>(_dictBLRelationshipFromCPListEntryClassifier,
               blockName);
        }

        public object FindCPLayoutModifier(string blockName)
        {
            return FindThingsInDict<GetCPLayoutModifier>(_dictCPLayoutModifiers,
               blockName);
        }
        #endregion

        #region Private

        /// <summary>
        /// Shared lookup helper: returns the value for the key cast to T, or null when the key is
        /// absent. For example, an unknown block name gives null, which triggers the default-key
        /// retry in the resolver lookups.
        /// </summary>
        private object FindThingsInDict<T>(Dictionary<string, T> dict, string key) where T : class
        {
            T ret = null;
            if (dict.Keys.Contains(key))
            {
                ret = dict[key] as T;
            }

            return ret;
        }

        #endregion

        /// <summary>
        /// Runs the packing fixup for the document through the shared executor. The FixupService is
        /// created with the matching operation type.
        /// </summary>
        public void FixCPDocumentOnPacking(ICPDocument doc)
        {
            try
            {
                OperationLogicExecutor.Instance.ExecuteCompileLogicForCPDocument(doc,
                    Interface.OperationLogicType.FixupCodeplugOnPacking,
                    new FixupService() { OperationLogicType = Interface.OperationLogicType.FixupCodeplugOnPacking });
            }
            catch (CommonException)
            {
                // CommonExceptions pass through unchanged; any other exception is wrapped with the
                // FixupError code so callers see one exception type.
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(GeneralCompileError.FixupError, ex);
            }
        }

        /// <summary>
        /// Mirror of the packing fixup with the unpacking operation type. Non-CommonException
        /// failures are wrapped with the UnpackingError code instead.
        /// </summary>
        public void FixCPDocumentOnUnpacking(ICPDocument doc)
        {
            try
            {
                OperationLogicExecutor.Instance.ExecuteCompileLogicForCPDocument(doc,
                    Interface.OperationLogicType.FixupCodeplugOnUnpacking,
                    new FixupService() { OperationLogicType = Interface.OperationLogicType.FixupCodeplugOnUnpacking });
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(GeneralCompileError.UnpackingError, ex);
            }
        }

        /// <summary>
        /// Picks the default resolver by the runtime type of the container. A record resolves
        /// through DefaultCPRecordResolver, which gathers the recsets of each of its fields from
        /// field2RSMap and tags them with the record's index. A list entry goes to the list-entry
        /// default resolver.
        /// </summary>
        public List<BLRecordDescriptor> ExecuteBLDefaultResolver(
                         ICPFieldContainer record, IBLDocument BLDocument, Dictionary<string, List<IRecSet>> field2RSMap)
        {
            List<BLRecordDescriptor> recDesList = null;

            if (record is ICPRecord)
            {
                recDesList = DefaultCPRecordResolver.FindMappedBLRecsetForCPRecord_Default(
                                            record as ICPRecord, BLDocument, field2RSMap);

            }
            else if (record is ICPListEntry)
            {
                recDesList = DefaultCPListEntryResolver.FindMappedBLRecsetForCPListEntry_Default(
                                             record as ICPListEntry, BLDocument, field2RSMap);

            }
            else
            {
                // Any container that is neither a record nor a list entry is rejected here.
                throw new Exception("");
            }

            return recDesList;
        }

        /// <summary>
        /// Depends on the compile manager set by the full constructor.
        /// </summary>
        public ICPWriter CreateCustomizedCPWriter(Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily productFamily, Interface.DataContract.CPWriterContext context)
        {

            return _compileManager.CreateCPWriter(productFamily, context);
        }
    }
}
