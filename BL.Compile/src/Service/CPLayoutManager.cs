/*
 * Builds the CP layout for a product family and version. LoadCPLayout reads every partition named
 * in the repository manifest and keeps those whose product-line flags cover the mapped CP family.
 * It cuts each block down to one version-matching parameter and version-matching fields, and moves
 * blocks whose names contain _TXT_LIST or _TXT_LST_LIST to the end of their partition. It then
 * checks that each block's fields fit its declared byte size without overlapping.
 * FilterCPLayoutByMVO works on a loaded layout, copying partitions for a product line and dropping
 * block parameters whose model groups do not include a given MVO, while the static Find methods
 * search a layout in partition, block, field order and return the first hit.
 */
#region using

using System.Collections.Generic;
using System.Linq;
using BL.Compile.Data;
using BL.Compile.Definitions;
using BL.Compile.Interface;
using BL.Utility;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

#endregion

namespace BL.Compile.Service
{
    public class CPLayoutManager
    {
        // these block list are special blocks, it should be excluded from base model,
        private string[] ExcludedItemList = new string[] {};


        /// <summary>
        /// Marker in a comma-separated model group list meaning the entry applies to every model;
        /// it is compared case-sensitively after spaces are trimmed.
        /// </summary>
        private static string EXIST_IN_ALL_MODEL = "All";

        /// <summary>
        /// Blocks whose names contain either substring are moved by SortLayout to the end of their
        /// partition.
        /// </summary>
        private static string[] ALIAS_ISH_ITEM_FLAG =new string[] { "_TXT_LIST", "_TXT_LST_LIST" };

        private static string[] MTF_Prefix = { "", "a_", "ae_" };

        /// <summary>
        /// Throws when the manifest has no CPLayout entries. Partitions come back already filtered
        /// and sorted, and CheckCpLayout runs last, so any block whose fields overflow its size or
        /// overlap makes the whole load throw.
        /// </summary>
        public CPLayout LoadCPLayout(ProductFamily productLine, string version)
        {
            RFHooks.RepositoryManager manager = BL.Compile.Definitions.RFHandler.RFHandlerServiceFactory.Instance.GetRFHandlerService(productLine).GetRepositoryManager();

            CPLayout mergedCPL = new CPLayout();
            ProductFamily cPproductLine = BL.Compile.Metadata.MetadataSerivceHelper.GetMappedCPProductFamilyByBLProductFamily(productLine);
            List<string> names = manager.GetManifest(BL.Utility.MetaDataType.CPLayout);
            if (names == null || names.Count() == 0)
            {
                throw new System.Exception("metadata internal error");
            }
            foreach (string name in names)
            {
                CPLPartition partition = manager.GetResourceData<CPLPartition>(name);
                // A partition is kept when its flags include every bit of the mapped family, e.g.
                // flags A|B with mapped B gives B == B and is kept; if the mapped value is zero
                // the test passes for every partition.
                if ((partition.ProductLine & cPproductLine) == cPproductLine)
                {
                    // The version is trimmed here and the partition returned by the repository is
                    // filtered in place before being added.
                    partition = FiltterCPLayoutByVersion(partition, BL.Utility.GlobalUtility.TrimVersion(version));
                    mergedCPL.AddPartition(partition);
                }
            }

            // Sorting runs only after all partitions are merged, so in each partition's final
            // block order the marked blocks come last.
            foreach (CPLPartition partition in mergedCPL.PartitionList)
            {
                SortLayout(partition);
            }
            CheckCpLayout(mergedCPL);
            return mergedCPL;
        }

        /// <summary>
        /// Partitions outside the product line are dropped, the rest go through
        /// CompileHelper.Clone, and the model filter edits the cloned copy's lists; a null or empty
        /// mvoID keeps every block. No version filtering, sorting or size check runs here.
        /// </summary>
        public CPLayout FilterCPLayoutByMVO(CPLayout cpLayout, ProductFamily productLine, string mvoID)
        {
            CPLayout newCPLayout = new CPLayout();

            // filter by product line
            ProductFamily cPproductLine = BL.Compile.Metadata.MetadataSerivceHelper.GetMappedCPProductFamilyByBLProductFamily(productLine);
            foreach (CPLPartition partition in cpLayout.PartitionList)
            {
                if ((partition.ProductLine & cPproductLine) == cPproductLine)
                {
                    CPLPartition newPartition = CompileHelper.Clone<CPLPartition>(partition);

                    // filter by model
                    if (!string.IsNullOrEmpty(mvoID))
                    {
                        newPartition = FiltterCPLayoutByModel(newPartition, productLine, mvoID);
                    }
                    newCPLayout.AddPartition(newPartition);
                }
            }
            return newCPLayout;
        }
        #region static methods

        /// <summary>
        /// Find the first field layout in cpLayout by Name.
        /// </summary>
        /// <param name="cpLayout"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static KeyValuePair<CPLBlock, CPLField> FindFieldLayoutByName(CPLayout cpLayout, string name)
        {
            // On no match the default pair with null Key and null Value is returned, so callers
            // must test Key or Value before use.
            KeyValuePair<CPLBlock, CPLField> blkFieldLayout = new KeyValuePair<CPLBlock, CPLField>();
            foreach (CPLPartition partition in cpLayout.PartitionList)
            {
                foreach (CPLBlock block in partition.CPLBlockList)
                {
                    foreach (CPLField field in block.CPLFieldList)
                    {
                        if (field.Name == name)
                        {
                            blkFieldLayout = new KeyValuePair<CPLBlock, CPLField>(block, field);
                            return blkFieldLayout;
                        }
                    }
                }
            }
            return blkFieldLayout;
        }


        /// <summary>
        /// Find block layout in cpLayout by Name.
        /// </summary>
        /// <param name="cpLayout">all cpl layout</param>
        /// <param name="name">block name</param>
        /// <returns></returns>
        public static CPLBlock FindBlockLayoutByName(CPLayout cpLayout, string name)
        {
            CPLBlock blockLayout = new CPLBlock();
            foreach (CPLPartition partition in cpLayout.PartitionList)
            {
                foreach (CPLBlock block in partition.CPLBlockList)
                {
                    if (name == block.Name)
                    {
                        return block;
                    }
                }
            }
            // No match in any partition yields null.
            return null;
        }

        /// <summary>
        /// Find block layout in cpLayout by block type.
        /// </summary>
        /// <param name="cpLayout">all cpl layout</param>
        /// <param name="type">block type</param>
        /// <returns></returns>
        public static CPLBlock FindBlockLayoutByType(CPLayout cpLayout, int type)
        {
            CPLBlock blockLayout = new CPLBlock();
            foreach (CPLPartition partition in cpLayout.PartitionList)
            {
                foreach (CPLBlock block in partition.CPLBlockList)
                {
                    // Only the first block parameter's IshType is compared, which relies on
                    // version filtering leaving one parameter per block; a block with no
                    // parameters throws ArgumentOutOfRangeException here.
                    if (block.CPBlkParamList[0].IshType == type)
                    {
                        return block;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Returns the enum name of the PartitionType of the partition holding the first block with
        /// this name, or null when no block has it.
        /// </summary>
        public static string FindPartitionTypeByBlockName(CPLayout cpLayout, string name)
        {
            foreach (CPLPartition partition in cpLayout.PartitionList)
            {
                foreach (CPLBlock block in partition.CPLBlockList)
                {
                    if (block.Name == name)
                    {
                        PartitionType enumType = partition.Type;
                        return enumType.ToString();
                    }
                }
            }
            return null;
        }

        public static string FindPartitionTypeByBlockType(CPLayout cpLayout,int blkType)
        {
            foreach (CPLPartition partition in cpLayout.PartitionList)
            {
                foreach (CPLBlock block in partition.CPLBlockList)
                {
                    // Same first-parameter test as FindBlockLayoutByType, with the same dependence
                    // on one parameter per block.
                    if (block.CPBlkParamList[0].IshType == blkType)
                    {
                        PartitionType enumType = partition.Type;
                        return enumType.ToString();
                    }
                }
            }
            return null;
        }

        #endregion static methods

        #region private methods
        /// <summary>
        /// filter by version, make sure one CPLP block only has one param. and field maching the special version.
        /// if there are not block param matching the version, return block param with higher prior version of the version. 
        /// </summary>
        /// <param name="partition"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        private CPLPartition FiltterCPLayoutByVersion(CPLPartition partition, string version)
        {
            // Parameters are scanned in list order, and the first one whose version matches ends
            // the scan and becomes the only parameter. Otherwise range versions and versions
            // higher than the target are dropped and the highest remaining version is kept, e.g.
            // with 1.0, 2.0 and 3.0 against 2.5 and none matching, 3.0 is dropped and 2.0 is kept.
            // Blocks left with no parameter are removed from the partition.
            List<CPLBlock> blkToRemoved = new List<CPLBlock>();
            foreach (CPLBlock blk in partition.CPLBlockList)
            {
                List<CPLBlockParameter> blkParamToBeRemoved = new List<CPLBlockParameter>();
                List<KeyValuePair<string, string>> blkParamCheck = new List<KeyValuePair<string, string>>();
                CPLBlockParameter param = null;
                foreach (CPLBlockParameter p in blk.CPBlkParamList)
                {
                    // Two parameters may share a version only if their model lists differ; the
                    // check covers just the parameters scanned before a match ends the loop.
                    if (blkParamCheck.Contains(new KeyValuePair<string, string>(p.Version, p.ExistInModels)))
                    {
                        throw new System.Exception(blk.Name + "  has two  CPLBlockParameters with same versions.  ");
                    }
                    else
                    {
                        blkParamCheck.Add(new KeyValuePair<string, string>(p.Version, p.ExistInModels));
                    }
                    // get matching version first
                    if (VersionHelper.IsMatched(p.Version, version))
                    {
                        param = p;
                        break;
                    }
                    else if (VersionHelper.IsRangeVersion(p.Version) || IsHigherVersion(p.Version, version))
                    {
                        blkParamToBeRemoved.Add(p);
                    }
                }
                if (param != null)
                {
                    blk.CPBlkParamList.Clear();
                    blk.CPBlkParamList.Add(param);
                }
                else
                {
                    bool isBiggestVersion = blkParamToBeRemoved.Count() == 0;
                    blk.CPBlkParamList.RemoveAll((CPLBlockParameter s) => { return blkParamToBeRemoved.Contains(s); });
                    // Because higher and range versions were removed just above, the highest
                    // version among what remains is the closest prior one.
                    param = GetClosestPriorVersion4Block(blk.CPBlkParamList, version, isBiggestVersion);
                    blk.CPBlkParamList.Clear();
                    if (param != null)
                    {
                        blk.CPBlkParamList.Add(param);
                    }
                }
                if (blk.CPBlkParamList.Count == 0)
                {
                    blkToRemoved.Add(blk);
                }
                else
                {
                    // Both branches above leave at most one parameter, and code that reads a
                    // block's first parameter depends on that.
                    if (blk.CPBlkParamList.Count > 1)
                    {
                        throw new System.Exception("Something wrong in CP Block construction.");
                    }
                    // Fields flagged as not matching are removed first, then same-name fields are
                    // reduced to one matching entry, for both the body and header field lists.
                    RemoveNotMatchedVersionFields(blk.CPLFieldList, version);
                    RemoveNotMatchedVersionFields(blk.CPLHeaderFieldList, version);
                    PickTheRightFieldsByVersion(blk.CPLFieldList, version);
                    PickTheRightFieldsByVersion(blk.CPLHeaderFieldList, version);
                }
            }
            // Removal waits until after the loop because changing CPLBlockList while it is
            // enumerated would throw InvalidOperationException.
            partition.CPLBlockList.RemoveAll((CPLBlock s) => { return blkToRemoved.Contains(s); });
            partition.CPLBlockList.RemoveAll((CPLBlock s) => { return ExcludedItemList.Contains(s.Name); });
            return partition;
        }

        /// <summary>
        /// remove the fields from fieldList those are not matched version
        /// </summary>
        /// <param name="fieldList"></param>
        /// <param name="version"></param>
        private void RemoveNotMatchedVersionFields(List<CPLField> fieldList, string version)
        {
            // Fields are gathered first and removed afterwards, since removing during the foreach
            // would throw; IsNotMatchedVersion judges each field alone, without looking at
            // same-name fields.
            List<CPLField> fldToBeRemoved = new List<CPLField>();
            foreach (CPLField fld in fieldList)
            {
                if (VersionHelper.IsNotMatchedVersion(fld.Version, version))
                {
                    fldToBeRemoved.Add(fld);
                }
            }
            fieldList.RemoveAll((CPLField s) => { return fldToBeRemoved.Contains(s); });
        }

        private void ProcessDuplicatedFieldsByVersion(List<CPLField> fieldList, string version)
        {
            Dictionary<string, List<CPLField>> dupFlds = FindDuplicatedFields(fieldList);
            foreach (CPLField fld in fieldList)
            {
                List<CPLField> fldToBeRemoved = new List<CPLField>();
                if (dupFlds.Keys.Contains(fld.Name))
                {

                    List<CPLField> dupCpFs = dupFlds[fld.Name];
                }
            }
        }

        private Dictionary<string, List<CPLField>> FindDuplicatedFields(List<CPLField> fieldList)
        {
            // Groups every field whose name is shared with at least one other list entry (compared
            // with !=), e.g. A, B, A' gives {A: [A, A']}; names that occur once get no key. The
            // nested scan is quadratic in the list length.
            Dictionary<string, List<CPLField>> dupFlds = new Dictionary<string, List<CPLField>>();
            foreach (CPLField fld in fieldList)
            {
                bool findDuplicated = false;
                foreach (CPLField f in fieldList)
                {
                    if(fld !=  f && f.Name  == fld.Name )
                    {
                        findDuplicated = true;
                        break;
                    }
                }
                if(findDuplicated)
                {
                    this.AddDuplicatedField(dupFlds, fld);
                }
            }
            return dupFlds;
        }

        private void PickTheRightFieldsByVersion(List<CPLField> fieldList, string version)
        {
           // A field with a unique name stays only if IsMatchedVersion accepts it. For each shared
           // name, the group is sorted by start version and the first matching entry is kept while
           // all others are removed. So with X 1.0 and X 2.0 both matching, X 1.0 stays, and a
           // group with no match loses every entry.
           List<CPLField>  fldToBeRemoved = new List<CPLField>();
            Dictionary<string, List<CPLField>> dupFlds = FindDuplicatedFields(fieldList);
            //handle which are not duplicated.

            foreach (CPLField fld in fieldList )
            {
                 if (!dupFlds.Keys.Contains(fld.Name) && !VersionHelper.IsMatchedVersion(fld.Version, version))
                {
                    fldToBeRemoved.Add(fld);
                }
            }
            fldToBeRemoved.ForEach((CPLField s) => { fieldList.Remove(s); });

            fldToBeRemoved.Clear();

            //handle which  are duplicated.

            foreach (string name in dupFlds.Keys)
            {
                CPLField fldMatched = null;
                List<CPLField> fieldListForDuplicatedName = dupFlds[name];
                // This sorts the group list held in dupFlds, not fieldList, so the block's field
                // order is unchanged.
                SortFieldsByVersion(fieldListForDuplicatedName);
                foreach (CPLField fld in fieldListForDuplicatedName)
                {
                    if (VersionHelper.IsMatchedVersion(fld.Version, version))
                    {
                        fldMatched = fld;
                        break;
                    }
                }
                if(fldMatched != null)
                {
                    // Taking the kept field out of the group leaves exactly the entries to remove.
                    fieldListForDuplicatedName.Remove(fldMatched);
                }
                fldToBeRemoved.AddRange(fieldListForDuplicatedName);
            }
            fldToBeRemoved.ForEach((CPLField s) => { fieldList.Remove(s); });
        }


        private List<CPLField> SortFieldsByVersion(List<CPLField> list)
        {
            list.Sort(CompareFieldsByVersion);
            return list;
        }

        /// <summary>
        /// Compares only the start part of each version, so a range is ordered by its lower bound;
        /// the ascending result puts the earliest start first.
        /// </summary>
        private static int CompareFieldsByVersion(CPLField fld1, CPLField fld2)
        {
            BLVersion version1 = new BLVersion(VersionHelper.GetStartVersion(fld1.Version));
            BLVersion version2 = new BLVersion(VersionHelper.GetStartVersion(fld2.Version));
            return version1.CompareTo(version2);
        }

        private void AddDuplicatedField(Dictionary<string, List<CPLField>> dupFlds, CPLField cpF)
        {
            // The group list is created on the first field of a name. Adding an entry already in
            // the group throws, which happens when fieldList holds the same field twice alongside
            // another field of that name.
            if (!dupFlds.Keys.Contains(cpF.Name))
            {
                dupFlds[cpF.Name] = new List<CPLField>();
            }
            if (dupFlds[cpF.Name].Contains(cpF))
            {
                throw new System.Exception("Compile Internal Error!");
            }
            dupFlds[cpF.Name].Add(cpF);
        }

        #endregion private methods

        
       

        #region other useless method

        /// <summary>
        /// Keeps the field that matches the version, or else the highest version above the first
        /// entry's and below the target. That field is removed from cpFs and the rest are returned;
        /// cpFs is changed in place and must not be empty.
        /// </summary>
        private List<CPLField> GetFieldsTobeRemovedByClosestPriorVersion(List<CPLField> cpFs, string version)
        {
            BLVersion versionToFind = new BLVersion(version);
            BLVersion versionClosestPrior = new BLVersion(cpFs[0].Version);
            CPLField fldMatchedVersion = cpFs[0];

            foreach (CPLField fld in cpFs)
            {
                BLVersion fldVersion = new BLVersion(fld.Version);

                // get the matching one
                if (VersionHelper.IsMatched(fld.Version, version))
                {
                    fldMatchedVersion = fld;
                    versionClosestPrior = fldVersion;
                    break;
                }
                else if (fldVersion > versionClosestPrior && fldVersion < versionToFind)
                {
                    versionClosestPrior = fldVersion;
                    fldMatchedVersion = fld;
                }

            }
            // Logs at debug level when the kept field's version differs from the target.
            if(versionClosestPrior != versionToFind)
            {
                Loger.Debug("Get CP Field " + fldMatchedVersion.Name + " by closest version "
                     + fldMatchedVersion.Version);
            }
            cpFs.Remove(fldMatchedVersion);
            return cpFs;
        }

        private CPLBlockParameter GetClosestPriorVersion4Block(List<CPLBlockParameter> blkParams ,string version, bool isBiggestVersion)
        {
           

            // Returns the parameter with the highest BLVersion, the earlier one on ties, or null
            // for an empty list.
            if (blkParams.Count == 0)
            {
                return null;
            }
            BLVersion closestVersion = new BLVersion(blkParams[0].Version);
            CPLBlockParameter  paramWithClosestVersion = blkParams[0];
            foreach (CPLBlockParameter param in blkParams)
            {
                BLVersion paramVersion = new BLVersion(param.Version);
                if ( paramVersion > closestVersion)
                {
                    closestVersion = paramVersion;
                    paramWithClosestVersion = param;
                }

            }
            return paramWithClosestVersion;
        }

        /// <summary>
        /// Fields with the default version are never removed; any other field is removed when
        /// IsNotMatchedVersion says it does not match.
        /// </summary>
        private bool isFieldNeedRemove(CPLField cplField, string version)
        {
            BLVersion fieldVersion = new BLVersion(cplField.Version);
             BLVersion cpversion = new BLVersion(version);
            if (VersionHelper.IsDefaultVersion(fieldVersion.ToString()))
            {
                return false;
            }
            return VersionHelper.IsNotMatchedVersion(cplField.Version, version);
        }

        private CPLPartition FiltterCPLayoutByModel(CPLPartition partition, ProductFamily productFamily, string mvoID)
        {
            // Each block parameter stays only if CheckModel finds the MVO in its model groups; a
            // block whose parameters are all dropped is removed and logged at debug level with the
            // MVO.
            List<CPLBlock> blkTobeRemoved = new List<CPLBlock>();
            foreach (CPLBlock blk in partition.CPLBlockList)
            {
                List<CPLBlockParameter> blkParamToBeRemoved = new List<CPLBlockParameter>();
                foreach (CPLBlockParameter blkParam in blk.CPBlkParamList)
                {
                    if(!CheckModel(productFamily,blkParam.ExistInModels, mvoID))
                    {
                        blkParamToBeRemoved.Add(blkParam);
                    }
                }
                blk.CPBlkParamList.RemoveAll((CPLBlockParameter s) => { return blkParamToBeRemoved.Contains(s); });
                if(blk.CPBlkParamList.Count == 0)
                {
                    blkTobeRemoved.Add(blk);
                }
            }
            partition.CPLBlockList.RemoveAll((CPLBlock s) => { return blkTobeRemoved.Contains(s); });
            partition.CPLBlockList.RemoveAll((CPLBlock s) => { return ExcludedItemList.Contains(s.Name); });
            blkTobeRemoved.ForEach(
                (CPLBlock s) =>
                {
                    Loger.Debug("Removed block [" + s.Name + "] from CP Layout by MVO=" + mvoID);
                 }
            );
            return partition;
        }

        private void SortLayout(CPLPartition partition)
        {
            // list their parent blocks first. 
            List<CPLBlock> toBeSorted = new List<CPLBlock>();
            // Blocks are moved, not sorted: marked blocks go to the end in their original relative
            // order, e.g. A, B_TXT_LIST, C becomes A, C, B_TXT_LIST.
            foreach (CPLBlock blk in partition.CPLBlockList)
            {
                foreach(string str in ALIAS_ISH_ITEM_FLAG)
                {
                    if (blk.Name.Contains(str))
                    {
                        toBeSorted.Add(blk);
                        break;
                    }
                }
            }
            toBeSorted.ForEach((CPLBlock s) =>
            {
                partition.CPLBlockList.Remove(s);
            });
            toBeSorted.ForEach((CPLBlock s) =>
            {
                partition.CPLBlockList.Add(s);
            });
        }


        #endregion other useless method

        /// <summary>
        /// Splits the list on commas and trims spaces, and All anywhere in it passes at once.
        /// Otherwise each group is sent to the MVO handler for this product family, and the first
        /// group containing mvoID passes. A group whose query throws counts as not matching, and a
        /// null modelGrpList throws NullReferenceException.
        /// </summary>
        public bool CheckModel(ProductFamily productFamily, string modelGrpList, string mvoID)
        {
            string[] modelGroups = CompileUtility.TrimSpaceForStringArray(modelGrpList.Split(new char[] { ',' }));
            if (modelGroups.Length == 1 && modelGroups[0] == EXIST_IN_ALL_MODEL)
            {
                return true;
            }
            if (modelGroups.Contains(EXIST_IN_ALL_MODEL))
            {
                return true;
            }
            foreach (string grp in modelGroups)
            {
                try
                {
                    if (BL.Constructor.Service.MVOHandlerFactory.Instance(productFamily.Convert()).CheckModelNumberInModelGroup(productFamily, mvoID, grp))
                    {
                        return true;
                    }
                }
                catch { }
            }
            return false;
        }

        /// <summary>
        /// Unlike CheckModel, All passes at once only as the sole entry, so All, G1 sends both
        /// entries to the handler. The loop goes on after a pass but skips further queries, and
        /// exceptions count as not matching.
        /// </summary>
        public bool CheckExistInModels(ProductFamily productFamily, string modelGrpList, string mvoID)
        {
            string[] modelGroups = CompileUtility.TrimSpaceForStringArray(modelGrpList.Split(new char[] { ',' }));
            if (modelGroups.Length == 1 && modelGroups[0] == EXIST_IN_ALL_MODEL)
            {
                return true;
            }
            bool isPass = false;
            foreach (string grp in modelGroups)
            {
                if (!isPass)
                {
                    try
                    {
                        if (BL.Constructor.Service.MVOHandlerFactory.Instance(productFamily.Convert()).CheckModelNumberInModelGroup(productFamily, mvoID, grp))
                        {
                            isPass = true;
                        }
                    }
                    catch { }
                }
            }
            return isPass;
        }

        /// <summary>
        /// Version tags are stripped from both values before comparing; equal versions are not
        /// higher.
        /// </summary>
        private bool IsHigherVersion(string p, string version)
        {
            BLVersion pVersion = new BLVersion(BL.Utility.GlobalUtility.RemoveVersionTag(p));
            BLVersion ver = new BLVersion(BL.Utility.GlobalUtility.RemoveVersionTag(version));
            if (pVersion > ver)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the first parameter of each block is read: a list block supplies header and entry
        /// sizes, any other block supplies BlockSize. Sizes are in bytes and field extents in bits,
        /// hence the factor 8; e.g. BlockSize 4 allows fields ending at bit 32, and an extent of 40
        /// throws. A block without parameters is not checked.
        /// </summary>
        private void CheckCpLayout(CPLayout cpLayout)
        {
            foreach (CPLPartition cpp in cpLayout.PartitionList)
            {
                foreach (CPLBlock block in cpp.CPLBlockList)
                {
                    int blkSize = 0;
                    int listEntrySize = 0;
                    int headerDataAreaSize = 0;
                    foreach (CPLBlockParameter bp in block.CPBlkParamList)
                    {
                        if (bp is CPLListBlock)
                        {
                            headerDataAreaSize = (bp as CPLListBlock).headerDataAreaSize;
                            listEntrySize = (bp as CPLListBlock).listEntrySize;
                            break;
                        }
                        else
                        {
                            blkSize = bp.BlockSize;
                            break;
                        }
                    }
                    if (blkSize > 0 || listEntrySize > 0)
                    {
                        int blockLayout = CheckFieldList(block.CPLFieldList);
                        // One of blkSize and listEntrySize stays zero, so requiring both
                        // comparisons to fail tests the extent against whichever size was set.
                        if (blockLayout > blkSize * 8 && blockLayout > listEntrySize * 8)
                        {
                            throw new System.Exception(" FieldListSize is not correct."
                                + "  Name = " + block.Name);
                        }
                    }
                    if (headerDataAreaSize > 0)
                    {
                        int layout = CheckFieldList(block.CPLHeaderFieldList);
                        if (layout > headerDataAreaSize * 8)
                        {
                            throw new System.Exception(" headerDataAreaSize is not correct."
                                + "  Name = " + block.Name);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Walks the fields in list order and returns the bit position that overLapping holds after
        /// the last field, throwing on bad sizes or overlap. overLapping is the end of the placed
        /// fields, temp marks which bits of the current packed byte are taken, and bBitArray
        /// records whether the previous field was packed. E.g. a 2-byte int at byte 0 gives 16, and
        /// bools at byte 2 bits 7 and 6 mark temp[7] and temp[6]. A 4-byte string at byte 3 then
        /// first adds 8 for the packed byte and ends at 56.
        /// </summary>
        public static int CheckFieldList(List<CPLField> CPLFieldList)
        {
            int overLapping = 0;

            int[] temp = new int[8];
            bool bBitArray = false;
            foreach (CPLField fd in CPLFieldList)
            {
                int layout = 0;
                int bitArray = 0;
                bool bFill = false;
                int offsetShift = 0;
                if (fd is CPLBoolField)
                {
                    layout = (fd as CPLBoolField).ByteOffset * 8;
                    bitArray = (fd as CPLBoolField).BitSize;
                    // A bool narrower than its byte is packed by BitOffset; a bool wider than its
                    // size, or one larger than a byte, throws.
                    if (bitArray < (fd as CPLBoolField).Size * 8)
                    {
                        offsetShift = (fd as CPLBoolField).BitOffset;
                        bFill = true;
                    }
                    else if (bitArray > (fd as CPLBoolField).Size * 8)
                    {
                        throw new System.Exception(
                                "Field Overlapping.  Name = " + fd.Name);
                    }
                    if ((fd as CPLBoolField).Size > 1)
                    {
                        throw new System.Exception(
                            "Field`s cplayout is incorrect: size . type: bool  Name = " + fd.Name);
                    }
                }
                else if (fd is CPLIntField)
                {
                    layout = (fd as CPLIntField).ByteOffset * 8;
                    bitArray = (fd as CPLIntField).BitSize;
                    // Only Byte-typed ints are packed; a wider int with a smaller BitSize is not
                    // marked in temp and advances the position by BitSize bits.
                    if (bitArray < (fd as CPLIntField).Size * 8)
                    {
                        offsetShift = (fd as CPLIntField).BitOffset;
                        if ((fd as CPLIntField).Type == System.TypeCode.Byte)
                        {
                            bFill = true;
                        }
                    }
                    else if (bitArray > (fd as CPLIntField).Size * 8)
                    {
                        throw new System.Exception("Field Overlapping.  Name = " + fd.Name);
                    }
                    // Allowed sizes are Byte 1, UInt16 2, UInt32 3 or 4, and UInt64 5 to 8 bytes;
                    // other type codes are not checked here.
                    if (((fd as CPLIntField).Type == System.TypeCode.Byte && (fd as CPLIntField).Size != 1)
                    || (((fd as CPLIntField).Type == System.TypeCode.UInt16) && (fd as CPLIntField).Size != 2)
                    || (((fd as CPLIntField).Type == System.TypeCode.UInt32) && ((fd as CPLIntField).Size <= 2 || (fd as CPLIntField).Size > 4))
                    || ((fd as CPLIntField).Type == System.TypeCode.UInt64 && ((fd as CPLIntField).Size <= 4 || (fd as CPLIntField).Size > 8))
                    )
                    {
                        throw new System.Exception(
                            "Field`s cplayout is incorrect: size . type: int  Name = " + fd.Name);
                    }
                }
                else if (fd is CPLStringField || fd is CPLByteArrayField || fd is CPLItemReferenceField
                || fd is CPLIndexReferenceField || fd is CPLIPAddressField || fd is CPLDynamicItemReferenceField || fd is CPLReferenceField)
                {
                    // These kinds always occupy whole bytes, Size bytes from ByteOffset.
                    layout = fd.ByteOffset * 8;
                    bitArray = fd.Size * 8;
                }
                else
                {
                    throw new System.Exception("unhandled CPLayout type.");
                }
                if (bFill)
                {
                    // A packed field that starts at least a full byte past the tracked position
                    // opens a fresh byte: temp is cleared and the position moves to the field's
                    // start.
                    if ((layout - overLapping) / 8 > 0)
                    {
                        System.Array.Clear(temp, 0, 8);
                        overLapping = layout;
                    }
                    // Marks BitSize bits from BitOffset downward, e.g. BitOffset 7 with BitSize 3
                    // takes bits 7, 6 and 5. A bit already taken throws, and indexes outside 0 to
                    // 7 throw IndexOutOfRangeException.
                    for (int i = offsetShift; i > offsetShift - bitArray; i--)
                    {
                        if (temp[i] == 0)
                        {
                            temp[i] = 1;
                        }
                        else
                        {
                            throw new System.Exception("Field Overlapping.  Name = " + fd.Name);
                        }
                    }
                }
                else
                {
                    // After packed fields, 8 is added to count their byte before a whole-byte
                    // field is placed.
                    if (bBitArray)
                    {
                        overLapping += 8;
                    }
                    System.Array.Clear(temp, 0, 8);
                    // A whole-byte field may not start before the end of the previous one; if it
                    // does, the fields overlap and this throws.
                    if (layout >= overLapping)
                    {
                        overLapping = layout + bitArray;
                    }
                    else
                    {
                        throw new System.Exception("Field Overlapping.  Name = " + fd.Name);
                    }
                }
                bBitArray = bFill;
            }
            return overLapping;
        }
    }
}
