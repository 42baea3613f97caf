/*
 * Maps a BL record onto the CP block types and indices that hold its data, producing
 * CPRecordDescriptor lists. Separate entry points cover plain records, records of embedded sets
 * and records classified through the feature choice map. Each finds candidate descriptors and
 * passes them through CompleteBlockTypeDescriptor, which assigns record and list-entry indices.
 * GetCPRecordIndex supplies a combined index when several BL sets share one CP block, and that
 * index then overrides the record's own RecNum.
 */
using System.Collections.Generic;
using System.Linq;
using BL.Compile.Definitions;
using BL.Compile.Interface;
using BL.Compile.Interface.CPVisitors;
using BL.Core.Interface;
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Metadata;
using BL.Compile.Metadata.Service;
using BL.Compile.Service;
using BL.Compile.Interface.Resolver;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Utility;

namespace BL.Compile.Service.Resolver
{
    [CPStructureResolver(ProductFamily.ALL, "")]
    static class DefaultBLRecordResolver
    {
        /// <summary>
        /// Sentinel meaning no index was chosen; when it is passed, CompleteBlockTypeDescriptor
        /// uses the BL record's RecNum instead.
        /// </summary>
        internal const int INVALID_INDEX = -1;

        #region CPStructureResolverAttribute("DEFAULT_CPBLOCKTYPE_RESOLVER_3432343222234098080123092139283017769803909"

        /// <summary>
        /// Default resolution passes INVALID_INDEX, so the descriptor indices come from the BL
        /// record's own RecNum and its owning record.
        /// </summary>
        [CPStructureResolver("DEFAULT_CPBLOCKTYPE_RESOLVER_3432343222234098080123092139283017769803909", ProductFamily.ALL, "")]
        public static List<CPRecordDescriptor> FindMappedCPBlockTypeForBLRecord_Default(IRecord blRec, ICPDocument cpDoc)
        {
            return DefaultBLRecordResolver.FindMappedCPBlockTypeForBLRecord_DefaultEx(blRec, cpDoc);
        }

        #endregion


        #region CPStructureResolver("DEFAULT_CPBLOCKTYPE_RESOLVER_534534534567889087877676555434343556677776"

        /// <summary>
        /// Resolves an embedded-set record field by field. ResolverHelper.FindCPDescForField
        /// receives AddBlockTypeListForEmbeddedSet as its add step and CompleteBlockTypeDescriptor
        /// as its completion callback, together with INVALID_INDEX.
        /// </summary>
        [CPStructureResolver("DEFAULT_CPBLOCKTYPE_RESOLVER_534534534567889087877676555434343556677776", ProductFamily.ALL, "")]
        public static List<CPRecordDescriptor> FindMappedCPBlockTypeForBLRecord_Default_EmbeddedSet(IRecord blRec, ICPDocument cpDoc)
        {
            List<CPRecordDescriptor> ret = new List<CPRecordDescriptor>();
            foreach (IField field in blRec.FieldsCollection.Values)
            {
                ResolverHelper.FindCPDescForField(blRec, cpDoc, field.Name, DefaultBLRecordResolver.INVALID_INDEX, ret, DefaultBLRecordResolver.AddBlockTypeListForEmbeddedSet, DefaultBLRecordResolver.CompleteBlockTypeDescriptor);
            }
            return ret;
        }

        /// <summary>
        /// Visitor-based variant: for each field, a new FindCPBlockTypeDescriptorVisitor walks the
        /// whole CP document, and any descriptors it finds are completed with the record's indices
        /// before being merged into the result.
        /// </summary>
        [CPStructureResolver("DEFAULT_CPBLOCKTYPE_RESOLVER_534534534567889087877676555434343556677776", ProductFamily.ALL, "")]
        public static List<CPRecordDescriptor> FindMappedCPBlockTypeForBLRecord_Default_EmbeddedSet_OLD(IRecord blRec, ICPDocument cpDoc)
        {
            List<CPRecordDescriptor> ret = new List<CPRecordDescriptor>();
            foreach (IField field in blRec.FieldsCollection.Values)
            {
                // The using block disposes each visitor after its field, so its results are read
                // inside the block.
                using (FindCPBlockTypeDescriptorVisitor Visitor = new FindCPBlockTypeDescriptorVisitor(field.Name))
                {
                    // Go thru the whole CP Doc structure
                    cpDoc.Accept(Visitor, null);

                    if (Visitor.CPRecordDescriptorList != null &&
                        Visitor.CPRecordDescriptorList.Count() > 0 &&
                        Visitor.CPRecordDescriptorList.Count() > 0)
                    {
                        DefaultBLRecordResolver.CompleteBlockTypeDescriptor(Visitor.CPRecordDescriptorList, blRec, DefaultBLRecordResolver.INVALID_INDEX);
                        ResolverHelper.AddBlockTypeList(ret, Visitor.CPRecordDescriptorList);
                    }
                }
            }
            return ret;
        }

        #endregion

        #region CPStructureResolver("DEFAULT_CPBLOCKTYPE_RESOLVER_Classify_By_ChoiceMap"

        /// <summary>
        /// Resolves through the choice map. The first feature identifier whose set map names the
        /// record's parent set adds a descriptor for its block, with the record index computed by
        /// GetCPRecordIndex; default resolution then runs with that same index.
        /// </summary>
        public static List<CPRecordDescriptor> FindMappedCPBlockTypeForBLRecord_ClassifyByChoiceMap(IRecord blRec, ICPDocument cpDoc)
        {
            List<CPRecordDescriptor> ret = new List<CPRecordDescriptor>();

            int recIndex = DefaultBLRecordResolver.INVALID_INDEX;
            bool matchedChoice = false;

            string recSetName = blRec.Parent.Name;

            foreach (var featureid in CompileMetadataServiceSingleton.Instance.GetCompileSettingService(blRec.Document.ProductLine).GetFeatureIdentifierList())
            {
                foreach (var fsm in featureid.FeatureSetMapList)
                {
                    if (fsm.SetName == recSetName)
                    {
                        recIndex = GetCPRecordIndex(featureid, blRec);
                        ret.Add(new CPRecordDescriptor
                        {
                            BlockType = cpDoc[featureid.BlockName],
                            RecIndex = recIndex,
                            IsListEntry = false,
                            EntryIndex = -1
                        });
                        matchedChoice = true;
                        break; // break fsm.SetName.
                    }
                }
                if (matchedChoice)
                {
                    break;
                }
            }
            // If no identifier matched, recIndex is still INVALID_INDEX and the default lookup
            // falls back to the record's RecNum.
            ResolverHelper.AddBlockTypeList(ret, FindMappedCPBlockTypeForBLRecord_DefaultEx(blRec, cpDoc, recIndex));

            return ret;
        }

        #endregion

        #region Exception
        private static List<CPRecordDescriptor> FindMappedCPBlockTypeForBLRecord_DefaultEx(IRecord blRec, ICPDocument cpDoc, int index = DefaultBLRecordResolver.INVALID_INDEX)
        {
            return ResolverHelper.FindMappedCPBlockTypeForBLRecord_DefaultEx(blRec, cpDoc, index, CompleteBlockTypeDescriptor);
        }
        #endregion

        #region [[[callback of CompleteBlockTypeDescriptor]]]
        /// <summary>
        /// Fills in the indices of descriptors found for a BL record. A list entry takes its entry
        /// index from recIndex, or from the record's RecNum when recIndex is INVALID_INDEX, and its
        /// record index from the record that owns the embedded set. A plain record takes its record
        /// index the same way and gets INVALID_INDEX as its entry index. Example: a record with
        /// RecNum 2, in a set owned by a record with RecNum 5, and recIndex -1 gives EntryIndex 2
        /// and RecIndex 5.
        /// </summary>
        internal static void CompleteBlockTypeDescriptor(
            List<CPRecordDescriptor> DescList,
            IRecord blRec,
            int recIndex)
        {
            foreach (var item in DescList)
            {
                if (item.IsListEntry)
                {
                    if (recIndex != DefaultBLRecordResolver.INVALID_INDEX)
                    {
                        item.EntryIndex = recIndex;
                    }
                    else
                    {
                        item.EntryIndex = blRec.RecNum;
                    }

                    // A list entry needs the record two levels up; a record whose set has no
                    // parent is not in an embedded set, so this throws with the record's full
                    // name.
                    if (blRec.Parent.Parent != null)
                    {
                        item.RecIndex = (blRec.Parent.Parent as IRecord).RecNum;
                    }
                    else
                    {
                        throw new System.Exception("Not embedded set?? " + blRec.FullName);
                    }
                }
                else
                {
                    if (recIndex != DefaultBLRecordResolver.INVALID_INDEX)
                    {
                        item.RecIndex = recIndex;
                    }
                    else
                    {
                        item.RecIndex = blRec.RecNum;
                    }
                    item.EntryIndex = DefaultBLRecordResolver.INVALID_INDEX;
                }
            }
        }
        #endregion

        /// <summary>
        /// Turns a record's position in its own set into a position across all sets that share one
        /// CP block. The counts of the sets listed before it in the map are summed, then its RecNum
        /// is added. Example: map order A, B, C with 4 records in A and 2 in B; a record with
        /// RecNum 1 in C gives 4 + 2 + 1 = 7. If the record's set is absent from the map, the sum
        /// over all listed sets is returned.
        /// </summary>
        internal static int GetCPRecordIndex(FeatureIdentifier fid, IRecord blRec)
        {
            int recIndex = 0;

            foreach (FeatureSetMap fsm in fid.FeatureSetMapList)
            {
                if (blRec.Parent.Name != fsm.SetName)
                {
                    IRecSet inforstructureset = blRec.Document.Root.GetRecSetOfTopLevel(fsm.SetName);
                    recIndex = recIndex + inforstructureset.Count();
                }
                else
                {
                    recIndex = recIndex + blRec.RecNum;
                    break;
                }
            }
            return recIndex;
        }


        /// <summary>
        /// The callback runs first so that descriptors carry their final indices when merged into
        /// cpRecDescList; with no callback they are merged unchanged.
        /// </summary>
        private static void AddBlockTypeListForEmbeddedSet(List<CPRecordDescriptor> cpRecDescList, List<CPRecordDescriptor> DescList,
            IRecord blRec, int index, CompleteBlockTypeDescriptor callback = null)
        {
            if (callback != null)
            {
                callback(DescList, blRec, index);
            }

            ResolverHelper.AddBlockTypeList(cpRecDescList, DescList);
        }

    }

}
