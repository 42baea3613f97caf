/*
 * Serves CP layouts and field lookups keyed by product family, version and MVO id, using two
 * caches. GetCPLayout first checks the cache keyed by identifier. On a miss it takes the full
 * layout for the family and version from the second cache, loading it through CPLayoutManager when
 * it is absent, then filters it by the MVO id and stores the result. Each public query calls
 * GetCPLayout and then walks the layout's partitions, their blocks, and each block's body and
 * header field lists in order. Most public methods rethrow CommonException as it is and wrap any
 * other exception in a CommonException with GENERAL_UNHANDLED_EXCEPTION_ERROR.
 */
using System.Collections.Generic;
using System.Linq;
using BL.Compile.Data;
using BL.Compile.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.CustomException;
using BL.Compile.Definitions.Interface;
using BL.Compile.Service;

namespace BL.Compile.Metadata.Service
{
    public class CPLayoutService : ICPLayoutService_Internal
    {
        /// <summary>
        /// Loads the raw layouts, filters them by MVO id and checks models; each service owns one
        /// instance.
        /// </summary>
        private CPLayoutManager cpLayoutManager = new CPLayoutManager();

        /*key-productFamily, key值第二层的字典对应的key为Version为版本号*/
        private Dictionary<ProductFamily, Dictionary<string, CPLayout>> cpLayoutMap = new Dictionary<ProductFamily, Dictionary<string, CPLayout>>();
        /// <summary>
        /// key为ProductFamily_Version_ModelNumber格式，value为CPLayout
        /// </summary>
        private Dictionary<string, CPLayout> cpLayoutWithIdentifier = new Dictionary<string, CPLayout>();

        public CPLayoutService()
        {
        }

        /// <summary>
        /// The lock is static, so one lock is shared by every CPLayoutService instance; it
        /// serializes both the cache reads and the cache fills in GetCPLayout.
        /// </summary>
        private static object CPLayoutLock = new object();

        #region Interface Implement
        /// <summary>
        /// 获取制定产品、指定Version的CP描述信息
        /// </summary>
        public CPLayout GetCPLayout(ProductFamily productFamily, string version, string mvoID)
        {
            try
            {
                // Lookup and fill happen under one lock, so two callers asking for the same key
                // cannot both miss and then both reach AddCPLayoutWithIdentifier, which throws on
                // a duplicate key.
                lock (CPLayoutLock)
                {
                    var cpLayout = GetCPLayoutWithIdentifier(productFamily, version, mvoID);
                    if (cpLayout == null)
                    {
                        // Example: APX, version V and MVO id M look up the key "APX_V_M". On a
                        // miss the full APX/V layout is fetched (loaded once per family and
                        // version), filtered for M and cached under that key.
                        var layout = GetCPLayout_Internal(productFamily, version);
                        cpLayout = cpLayoutManager.FilterCPLayoutByMVO(layout, productFamily, mvoID);
                        AddCPLayoutWithIdentifier(productFamily, version, mvoID, cpLayout);
                    }
                    return cpLayout;
                }
            }
            catch (CommonException)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                throw new CommonException(CommonErrorCode.GENERAL_UNHANDLED_EXCEPTION_ERROR, ex);
            }
        }

        /// <summary>
        /// Reports whether fieldName occurs anywhere in the filtered layout; IsFieldExistInLayout
        /// decides which occurrence sets the result.
        /// </summary>
        public FieldStatus CheckFieldExist(ProductFamily productFamily, string version, string mvoID, string fieldName)
        {
            try
            {
                var cpLayout = GetCPLayout(productFamily, version, mvoID);
                return IsFieldExistInLayout(cpLayout, productFamily, fieldName);
            }
            catch (CommonException)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                throw new CommonException(CommonErrorCode.GENERAL_UNHANDLED_EXCEPTION_ERROR, ex);
            }
        }

        /// <summary>
        /// Builds the status of every field name in the filtered layout at once; the dictionary is
        /// new on each call, while the layout comes from the cache.
        /// </summary>
        public Dictionary<string, FieldStatus> GenFieldStatusMap(ProductFamily productFamily, string version, string mvoID)
        {
            try
            {
                var cpLayout = GetCPLayout(productFamily, version, mvoID);
                return CheckFieldExistInLayout(cpLayout);
            }
            catch (CommonException)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                throw new CommonException(CommonErrorCode.GENERAL_UNHANDLED_EXCEPTION_ERROR, ex);
            }
        }

        public CPLField GetLayoutByName(ProductFamily productFamily, string version, string modelNumber, string fieldName)
        {
            try
            {
                // modelNumber serves as the MVO id, both for the cache key and for the filtering.
                var cpLayout = GetCPLayout(productFamily, version, modelNumber);
                return GetFieldLayoutByName(cpLayout, productFamily, modelNumber, fieldName);
            }
            catch (CommonException)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                throw new CommonException(CommonErrorCode.GENERAL_UNHANDLED_EXCEPTION_ERROR, ex);
            }
        }

        public List<int> GetBlockTpyeListMustContainOne(ProductFamily productFamily, string version, string MVOID)
        {
            try
            {
                // Collects the IshType of every block whose first block parameter has MinBlockNum
                // above zero, in partition and block order. Nothing is deduplicated, so a type
                // appears once for each such block.
                var blockType = new List<int>();
                var cpLayout = GetCPLayout(productFamily, version, MVOID);
                if (productFamily == ProductFamily.APX || productFamily == ProductFamily.CPG)
                {
                    foreach (var partition in cpLayout.PartitionList)
                    {
                        foreach (var block in partition.CPLBlockList)
                        {
                            // Only the first entry of CPBlkParamList is read, so every block needs
                            // at least one entry; if a block has none, the failed index is wrapped
                            // as a CommonException.
                            if (block.CPBlkParamList[0].MinBlockNum > 0)
                            {
                                blockType.Add(block.CPBlkParamList[0].IshType);
                            }
                        }
                    }
                }
                else
                {
                    foreach (var partition in cpLayout.PartitionList)
                    {
                        foreach (var block in partition.CPLBlockList)
                        {
                            if (block.CPBlkParamList[0].MinBlockNum > 0)
                            {
                                blockType.Add(block.CPBlkParamList[0].IshType);
                            }
                        }
                    }
                }
                return blockType;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                throw new CommonException(CommonErrorCode.GENERAL_UNHANDLED_EXCEPTION_ERROR, ex);
            }
        }

        /// <summary>
        /// Maps each list block's ListHeaderType to its list entry size and skips blocks whose
        /// first parameter is not a CPLListBlock. There is no try block here, so any exception
        /// other than those GetCPLayout wraps reaches the caller as it was thrown.
        /// </summary>
        public Dictionary<int, BlockParamData> GetBlockParamDataFromCPLayout(ProductFamily productFamily, string version, string MVOID)
        {
            var result = new Dictionary<int, BlockParamData>();
            var cpLayout = GetCPLayout(productFamily, version, MVOID);
            foreach (var partition in cpLayout.PartitionList)
            {
                foreach (var block in partition.CPLBlockList)
                {
                    if (block.CPBlkParamList[0] is CPLListBlock)
                    {
                        var listBlock = block.CPBlkParamList[0] as CPLListBlock;
                        // The indexer overwrites existing keys, so when two list blocks share a
                        // ListHeaderType, the later one in partition and block order wins.
                        result[listBlock.ListHeaderType] = new BlockParamData() { LEDSize = listBlock.listEntrySize };
                    }
                }
            }
            return result;
        }
        #endregion Interface Implement

        #region CPLayout Cache
        /// <summary>
        /// Stores one full layout per family and version; if an entry already exists, it is kept
        /// and the new layout is dropped, so the first load wins.
        /// </summary>
        internal void AddCPLayout(ProductFamily productFamily, string version, CPLayout cpLayout)
        {
            if (!this.cpLayoutMap.Keys.Contains(productFamily))
            {
                this.cpLayoutMap[productFamily] = new Dictionary<string, CPLayout>();
            }

            if (!this.cpLayoutMap[productFamily].Keys.Contains(version))
            {
                this.cpLayoutMap[productFamily][version] = cpLayout;
            }
        }

        /// <summary>
        /// Returns null on a miss, which GetCPLayout takes as the signal to build and cache the
        /// filtered layout.
        /// </summary>
        private CPLayout GetCPLayoutWithIdentifier(ProductFamily productFamily, string version, string mvoID)
        {
            var key = ConstructCPLayoutIdentifier(productFamily, version, mvoID);
            if (this.cpLayoutWithIdentifier.Keys.Contains(key))
            {
                return this.cpLayoutWithIdentifier[key];
            }
            return null;
        }

        private void AddCPLayoutWithIdentifier(ProductFamily productFamily, string version, string mvoID, CPLayout cpLayout)
        {
            var key = ConstructCPLayoutIdentifier(productFamily, version, mvoID);
            // GetCPLayout calls this only after a miss while holding CPLayoutLock, so the throw
            // guards against the same key being filled twice.
            if (this.cpLayoutWithIdentifier.Keys.Contains(key))
            {
                throw new System.Exception("duplicat cplayout! " + key);
            }
            this.cpLayoutWithIdentifier[key] = cpLayout;
        }

        /// <summary>
        /// The first match wins: partitions and blocks are scanned in order, and within a block the
        /// body fields come before the header fields. MustExist reflects whether the containing
        /// block has MinBlockNum above zero. With no match only PartType is set, to Invalid, and
        /// Exist and MustExist keep their defaults.
        /// </summary>
        private FieldStatus IsFieldExistInLayout(CPLayout cpLayout, ProductFamily productFamily, string fieldName)
        {
            foreach (var partition in cpLayout.PartitionList)
            {
                foreach (var block in partition.CPLBlockList)
                {
                    bool MustExist = block.CPBlkParamList[0].MinBlockNum > 0;
                    foreach (var field in block.CPLFieldList)
                    {
                        if (field.Name == fieldName)
                        {
                            return new FieldStatus() { Exist = true, MustExist = MustExist, PartType = partition.Type };
                        }
                    }
                    foreach (var field in block.CPLHeaderFieldList)
                    {
                        if (field.Name == fieldName)
                        {
                            return new FieldStatus() { Exist = true, MustExist = MustExist, PartType = partition.Type };
                        }
                    }
                }
            }
            return new FieldStatus() { PartType = PartitionType.Invalid };
        }

        /// <summary>
        /// Holds one entry per distinct field name. AddFieldStatus never overwrites, so a name
        /// found in several blocks keeps the status of its first occurrence, with body fields
        /// checked before header fields within a block.
        /// </summary>
        private Dictionary<string, FieldStatus> CheckFieldExistInLayout(CPLayout cpLayout)
        {
            Dictionary<string, FieldStatus> fieldStatusMap = new Dictionary<string, FieldStatus>();

            foreach (var partition in cpLayout.PartitionList)
            {
                foreach (var block in partition.CPLBlockList)
                {
                    var mustExist = block.CPBlkParamList[0].MinBlockNum > 0;

                    foreach (var field in block.CPLFieldList)
                    {
                        AddFieldStatus(fieldStatusMap, partition, mustExist, field);
                    }
                    foreach (var field in block.CPLHeaderFieldList)
                    {
                        AddFieldStatus(fieldStatusMap, partition, mustExist, field);
                    }
                }
            }

            return fieldStatusMap;
        }

        private void AddFieldStatus(Dictionary<string, FieldStatus> fieldStatusMap, CPLPartition part, bool mustExist, CPLField fld)
        {
            if (!fieldStatusMap.ContainsKey(fld.Name))
            {
                fieldStatusMap[fld.Name] = new FieldStatus() { Exist = true, MustExist = mustExist, PartType = part.Type };
            }
        }

        /// <summary>
        /// Returns the first field named fieldName, in the same scan order as IsFieldExistInLayout,
        /// or null if none matches. The object returned belongs to the cached layout, so changes to
        /// it show up in later lookups.
        /// </summary>
        private CPLField GetFieldLayoutByName(CPLayout cpLayout, ProductFamily productFamily, string modelNumber, string fieldName)
        {
            CPLField result = new CPLField();
            foreach (var partition in cpLayout.PartitionList)
            {
                foreach (var block in partition.CPLBlockList)
                {
                    foreach (var field in block.CPLFieldList)
                    {
                        if (field.Name == fieldName)
                        {
                            return field;
                        }
                    }
                    foreach (var field in block.CPLHeaderFieldList)
                    {
                        if (field.Name == fieldName)
                        {
                            return field;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Asks CPLayoutManager whether modelNumber is among the ExistInModels of the block's first
        /// parameter.
        /// </summary>
        private bool CheckFieldInLayoutByModel(ProductFamily productFamily, CPLBlock cplBlk, string modelNumber)
        {
            return cpLayoutManager.CheckModel(productFamily, cplBlk.CPBlkParamList[0].ExistInModels, modelNumber);
        }

        /// <summary>
        /// Joins the parts with underscores, e.g. APX, V and M give "APX_V_M"; a null version or id
        /// becomes an empty segment.
        /// </summary>
        private string ConstructCPLayoutIdentifier(ProductFamily productFamily, string version, string modelNumber)
        {
            return productFamily.ToString() + "_" + version + "_" + modelNumber;
        }

        /// <summary>
        /// Loads through CPLayoutManager only when the family and version are not cached yet; the
        /// caller holds CPLayoutLock, so concurrent misses for the same pair do not load twice.
        /// </summary>
        private CPLayout GetCPLayout_Internal(ProductFamily productFamily, string version)
        {
            if (!CheckIfLayoutExistInCache(productFamily, version))
            {
                AddCPLayout(productFamily, version, cpLayoutManager.LoadCPLayout(productFamily, version));
            }
            return this.cpLayoutMap[productFamily][version];
        }

        private bool CheckIfLayoutExistInCache(ProductFamily productFamily, string version)
        {
            if (!this.cpLayoutMap.Keys.Contains(productFamily))
            {
                return false;
            }
            if (!this.cpLayoutMap[productFamily].Keys.Contains(version))
            {
                return false;
            }
            return true;
        }
        #endregion private function
    }
}
