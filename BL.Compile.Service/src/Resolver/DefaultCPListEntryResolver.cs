/*
 * Maps a CP list entry back to the BL record sets and indices it belongs to. For each field in the
 * entry, the candidate sets that share that field name are narrowed to one parent set or path. The
 * owning CP record's sync reference records are used when present, and the owning record's index
 * otherwise. Each choice is gathered into MappingInfo with a resolved flag. One BLRecordDescriptor
 * per mapping is then built from the parent record's index and the entry's index. The alias
 * variant skips the narrowing and takes every set found by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BL.Compile.Interface;
using BL.Compile.Interface.Resolver;
using BL.Compile.Service.Visitors;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Compile.Service.Resolver
{
    [BLRecsetResolver(ProductFamily.ALL, "")]
    static class DefaultCPListEntryResolver
    {
        public static List<BLRecordDescriptor> FindMappedBLRecsetForCPListEntry_Default(
    ICPListEntry cpLstEntry,
    IBLDocument blDoc,
    Dictionary<string, List<IRecSet>> field2RSMap)
        {
            List<MapRecset> MappingInfo = new List<MapRecset>();

            foreach (var childCPField in cpLstEntry.CPFields)
            {
                List<IRecSet> candidates = CallbackHelper.FindRecsetByFieldName4CPListEntry(childCPField.FieldName, field2RSMap);
                // A field with no candidate set is skipped and adds nothing to the result.
                if (candidates.Count == 0)
                {
                    continue;
                }
                bool resolved = false;
                IRecSet parentRecset = null;
                string parentRecPath = null;

                // The parent must be an ICPRecord; its SyncRefCPRecord, when set, supplies BL
                // records already mapped to it, and these take priority over lookup by index.
                ICPRecord owner = (cpLstEntry.Parent as ICPRecord).SyncRefCPRecord;
                List<string> foundRSFullNames = new List<string>();
                candidates.ForEach(s => foundRSFullNames.Add(s.FullName));
                if (foundRSFullNames.Count() == 1)
                {
                    if (owner != null)
                    {
                        // With one candidate and a synced owner, the candidate must lie under one
                        // of the owner's mapped records; otherwise this throws.
                        var parentRS = GetMappedSetBySyncParent(foundRSFullNames[0], owner.MappedBLRecords);
                        if (parentRS != null)
                        {
                            parentRecset = parentRS;
                            resolved = true;
                        }
                        else
                        {
                            throw new Exception("Internal Error!");
                        }
                    }
                    else
                    {
                        // Without a synced owner only a path is computed, so the mapping is added
                        // by path and stays unresolved.
                        parentRecPath = GetParentRecsetPathByIndex(foundRSFullNames, (cpLstEntry.Parent as ICPRecord).Index, blDoc);
                    }
                }
                else if (foundRSFullNames.Count() > 1)
                {
                    // Several candidates that differ only in their indices are copies of one set,
                    // so the owning record's index picks the copy.
                    if (ValidateAllRecsetIsSame(foundRSFullNames))
                    {
                        parentRecset = GetParentRecsetByIndex(foundRSFullNames, (cpLstEntry.Parent as ICPRecord).Index, blDoc);
                    }
                    else if (owner != null)
                    {
                        var mappedParentRS = owner.MappedBLRecords;
                        // Distinct candidates need a synced owner to choose between them; if none
                        // matches, parentRecset stays null and the check below throws.
                        parentRecset = GetParentRecset(foundRSFullNames, mappedParentRS);
                        resolved = true;
                    }
                    else
                    {
                        throw new Exception("Unsupported.");
                    }
                }

                if (parentRecset != null)
                {
                    CallbackHelper.AddRecSetList(MappingInfo, new List<IRecSet>() { parentRecset }, resolved);
                }
                else if (!string.IsNullOrEmpty(parentRecPath))
                {
                    CallbackHelper.AddRecSetList(MappingInfo, new List<string>() { parentRecPath }, resolved);
                }
                else
                {
                    // Every field that had candidates must end up with either a set or a path.
                    throw new Exception("internal Error!");
                }
            }
            int recIdx = (cpLstEntry.Parent as ICPRecord).Index;
            List<BLRecordDescriptor> blRD = new List<BLRecordDescriptor>();
            // Each mapping yields one descriptor combining the parent record index with this
            // entry's index.
            MappingInfo.ForEach(s => CallbackHelper.AddBLRecDescriptorForListEntry(blRD, s.recset, s.recsetPath, recIdx, cpLstEntry.Index, s.resolved));
            return blRD;
        }

        /// <summary>
        /// Alias variant: a visitor searches the whole BL tree for each field name, every set it
        /// finds is added as resolved, and each descriptor carries only the list entry's index.
        /// </summary>
        public static List<BLRecordDescriptor> FindMappedBLRecsetForCPListEntry_AliasItem(ICPListEntry cpLstEntry, IBLDocument blDoc)
        {
            List<MapRecset> MappingInfo = new List<MapRecset>();

            foreach (var childCPField in cpLstEntry.CPFields)
            {
                using (FindRecsetByFieldVisitor findVisitor = new FindRecsetByFieldVisitor(childCPField.FieldName))
                {
                    blDoc.Root.Accept(findVisitor);
                    CallbackHelper.AddRecSetList(MappingInfo, findVisitor.FoundRS, true);
                }
            }

            List<BLRecordDescriptor> blRD = new List<BLRecordDescriptor>();
            MappingInfo.ForEach(s => blRD.Add(new BLRecordDescriptor()
            {
                Recset = s.recset,
                Index = cpLstEntry.Index
            }));
            return blRD;
        }

        private static IRecSet GetParentRecset(List<string> rsNames, List<IRecord> parentPathes)
        {
            // Returns the set found for the first name that matches a mapped record, or null when
            // none matches.
            IRecSet ret = null;

            foreach (var rsName in rsNames)
            {
                var rs = GetMappedSetBySyncParent(rsName, parentPathes);
                if (rs != null)
                {
                    return rs;
                }
            }
            return ret;
        }

        private static bool ValidateAllRecsetIsSame(List<string> RecsetList)
        {
            // Compares every name, with indices removed, against the first one; callers pass at
            // least one name.
            string path0 = RecsetList[0].RemoveIndex();
            return RecsetList.TrueForAll(s => s.RemoveIndex() == path0);
        }

        private static IRecSet GetParentRecsetByIndex(List<string> RecsetList, int parentIndex, IBLDocument doc)
        {
            return doc.Root.GetRecSetByAbsOrRelPath(GetParentRecsetPathByIndex(RecsetList, parentIndex, doc)) as IRecSet;
        }

        private static string GetParentRecsetPathByIndex(List<string> RecsetList, int parentIndex, IBLDocument doc)
        {
            // Prefers the candidate whose parent index equals parentIndex and falls back to the
            // first candidate. Example: with parentIndex 3 and no candidate under index 3, the
            // first candidate is taken and its last index is rewritten to 3.
            string recsetPath = RecsetList.Find(s => s.GetParentIndexByFullName() == parentIndex);
            if (recsetPath == null)
            {
                //Default value.
                recsetPath = RecsetList[0];
            }

            if (recsetPath.IsRecsetInStructure())
            {
                // Sets inside a structure carry a literal "[%d]" placeholder, which is pinned to
                // [0] before the last index is replaced.
                recsetPath = recsetPath.Replace("[%d]", "[0]");
            }
            
            recsetPath = recsetPath.ReplaceLastIndex(parentIndex);

            return recsetPath;
        }
        private static IRecSet GetMappedSetBySyncParent(string foundRsName, List<IRecord> mappedParentRS)
        {
            // Walks the mapped records in order and takes the named set from the first record
            // whose full name without indices occurs within the candidate's name without indices;
            // returns null when none does.
            foreach (var item in mappedParentRS)
            {
                if (foundRsName.RemoveIndex().Contains(item.FullName.RemoveIndex()))
                {
                    string recsetNmae = foundRsName.GetRecSetNameFromFullPath();
                    return item.GetRecSetFromSelf(recsetNmae);
                }
            }
            return null;
        }
    }
}
