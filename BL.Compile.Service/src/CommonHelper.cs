/*
 * Helpers for resolver callbacks that map codeplug records and list entries to BL data-model
 * recordsets and describe those recordsets for later use. Lookups start from a field-to-recset map
 * or a visitor pass over the document, then move from definition recsets to concrete instances
 * along the path, taking the first record or the definition record at each level. The recset a
 * lookup returns is turned into a BLRecordDescriptor, which carries a BL path instead of the
 * recset whenever the recset belongs to a structure definition or must point at another record
 * index. MapRecset lists gather recsets or bare paths without duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BL.Compile.Definitions.CPElement;
using BL.Compile.Service.Helper;
using BL.Compile.Service.Visitors;
using BL.Compile.Interface;
using BL.Core.Interface;

namespace BL.Compile.Service
{
    /// <summary>
    /// Holds either a live recset or only its path, together with whether it counts as resolved.
    /// </summary>
    internal class MapRecset
    {
        internal IRecSet recset { get; set; }
        internal string recsetPath { get; set; }
        internal bool resolved { get; set; }
    }

    internal class CallbackHelper
    {
        #region Common Find Method
        internal static void AddRecSetList(List<MapRecset> fullList, List<IRecSet> oneList, bool rslved)
        {
            foreach (IRecSet rs in oneList)
            {
                // Entries are compared by full name: an entry's recset name if it has one,
                // otherwise its stored path, so a path and a recset with the same full name count
                // as duplicates.
                if (fullList.Find(delegate(MapRecset s) { return s.recset != null ? s.recset.FullName == rs.FullName : s.recsetPath == rs.FullName; }) == null)
                {
                    fullList.Add(new MapRecset() { recset = rs, resolved = rslved });
                }
            }
        }
        internal static void AddRecSetList(List<MapRecset> fullList, List<string> oneList, bool rslved)
        {
            foreach (string rsp in oneList)
            {
                // Same duplicate rule as the recset overload, with the string itself as the name
                // to match.
                if (fullList.Find(delegate(MapRecset s) { return s.recset != null ? s.recset.FullName == rsp : s.recsetPath == rsp; }) == null)
                {
                    fullList.Add(new MapRecset() { recsetPath = rsp, resolved = rslved });
                }
            }
        }

        internal static List<IRecSet> FindRecsetByFieldName(IBLDocument doc, string fieldName)
        {
            using (FindRecsetByFieldVisitor visitor = new FindRecsetByFieldVisitor(fieldName))
            {
                // A second, structure-only pass runs only when the full pass finds nothing; the
                // visitor is disposed when the method returns.
                doc.Root.Accept(visitor);
                if (visitor.FoundRS.Count() == 0)
                {
                    doc.Root.AcceptStructureOnly(visitor);
                }
                return visitor.FoundRS;
            }
        }
        #endregion

        #region Specific Find for Different Resolvers
        internal static List<IRecSet> FindRecsetByFieldName4CPRecord(string fieldName, Dictionary<string, List<IRecSet>> field2RSMap)
        {
            List<IRecSet> recsetList = new List<IRecSet>();
            // A field missing from the map gives an empty list, and an empty entry gives an empty
            // list too.
            if (field2RSMap.Keys.Contains(fieldName))
            {
                List<IRecSet> recsets = field2RSMap[fieldName];
                // A codeplug record must map to at most one recset.
                if (recsets.Count() > 1)
                {
                    throw new Exception("Compile Internal Error!"); 
                }
                if (recsets.Count() > 0)
                {
                    IRecSet rst = recsets[0];
                    IRecSet recset = null;
                    if (BLPathHelper.IsTopRecSet(rst))
                    {
                        recset = rst.GetRecSetOfTopLevel(rst.Name);
                    }
                    else
                    {
                        // A non-top recset must sit directly under a record of a top-level recset,
                        // which is two levels below it.
                        if (!BLPathHelper.IsTopRecSet(rst.Parent.Parent as BL.Core.Interface.IRecSet))
                        {
                            throw new Exception("CP Record only can be put on the second level on data model!!! " + rst.Name);
                        }
                        recset = rst.GetRecSetOfTopLevel(rst.Parent.Parent.Name);
                        //Code Plug can't embed multiple singleton RecordSet.
                        if (!BLPathHelper.IsTopSingleInstanceRecSet(recset))
                        {
                            throw new Exception("CP Record only can be contained in top level single instance.");
                        }
                        IRecord rd = null;
                        // If the single-instance top recset has no record yet, one is appended, so
                        // this lookup can change the document.
                        if (recset.Count() == 0)
                        {
                            rd = recset.AppendRecordWoChildSet();
                        }
                        else
                        {
                            rd = recset[0];
                        }
                        // The result is the child recset of that record with the same name as the
                        // mapped recset.
                        recset = rd.GetRecSetFromSelf(rst.Name);
                    }
                    recsetList.Add(recset);
                }
            }
            return recsetList;
        }

        internal static List<IRecSet> FindRecsetByFieldName4CPListEntry(string fieldName, Dictionary<string, List<IRecSet>> field2RSMap)
        {
            List<IRecSet> recsetList = new List<IRecSet>();
            if (field2RSMap.Keys.Contains(fieldName))
            {
                List<IRecSet> recsets = field2RSMap[fieldName];
                // Unlike the record variant, a list entry may map to several recsets but needs at
                // least one.
                if (recsets.Count() == 0)
                {
                    throw new Exception("Compile Internal Error!"); 
                }

                foreach (var recset in recsets)
                {
                    IRecSet rs = null;
                    if (BLPathHelper.IsTopRecSet(recset))
                    {
                        rs = recset.GetRecSetOfTopLevel(recset.Name);
                    }
                    else
                    {
                        // The first path segment resolves from the document root; each later one
                        // resolves from record 0 when records exist, otherwise from the definition
                        // record.
                        Queue<string> queue = CompileUtility.BreakBLPathForDefRecset(recset.FullName);
                        while (queue.Count > 0) 
                        {
                            string blpathString = queue.Dequeue();
                            if (rs == null)
                            {
                                rs = recset.Document.Root.GetRecSetByAbsOrRelPath(blpathString);
                            }
                            else if (rs.TotalNum > 0)
                            {
                                rs = rs[0].GetRecSetFromSelf(blpathString);
                            }
                            else
                            {
                                rs = (rs as IRecSetInternal).DefRecord.GetRecSetFromSelf(blpathString);
                            }
                        }
                    }
                    
                    recsetList.Add(rs);
                }
            }
            return recsetList;
        }
        #endregion

        #region Add BLRecordDescriptor
        internal static void AddBLRecDescriptor(List<BLRecordDescriptor> blRD, IRecSet recset, int index)
        {
            // Structure recsets are stored by their path with index 0 in place of the placeholder,
            // and with no recset object.
            if (CompileUtility.IsRecsetInStructure(recset))
            {
                string blpath = GetDefaultPathFromDefRecset(recset);
                blRD.Add(new BLRecordDescriptor() { Recset = null, RecsetPath = blpath, Index = index });
            }
            else
            {
                blRD.Add(new BLRecordDescriptor() { Recset = recset, Index = index });
            }
        }
        
        /// <summary>
        /// if there is index of current recset, then use it, otherwise use BLPath of recset.
        /// </summary>
        /// <param name="blRD">Target collection</param>
        /// <param name="recset">Target recset</param>
        /// <param name="recsetPath">If target recset is null, then use it.</param>
        /// <param name="EntryIdx">Index ==> for instance based on data model.</param>
        internal static void AddBLRecDescriptorForListEntry(List<BLRecordDescriptor> blRD, IRecSet recset, string recsetPath, int RecIdx, int EntryIdx, bool resolved)
        {
            // With no recset, the caller's path is used as it stands.
            if (recset == null)
            {
                blRD.Add(new BLRecordDescriptor() { Recset = null, RecsetPath = recsetPath, Index = EntryIdx });
                return;
            }

            string blpath;
            if (CompileUtility.IsRecsetInStructure(recset)) 
            {
                blpath = GetDefaultPathFromDefRecsetWithIndex(recset, RecIdx);
                blRD.Add(new BLRecordDescriptor() { Recset = null, RecsetPath = blpath, Index = EntryIdx });
                return;
            }
            
            blpath = recset.FullName;
            //List entry pointed data model is embedded recordset. Its record index can't be changed along with entry index change.
            if (!resolved && BLPathHelper.IsEmbeddedRecSet(recset) && (recset.Parent as BL.Core.Interface.IRecord).RecNum != RecIdx)
            {
                blpath = CompileUtility.AddLastIndex((recset.Parent.Parent as BL.Core.Interface.IRecSet).FullName, RecIdx);
                blpath = CompileUtility.CombineBLPath(blpath, recset.Name);
            }

            // Every descriptor built here carries a path, never the recset itself.
            blRD.Add(new BLRecordDescriptor() { Recset = null, RecsetPath = blpath, Index = EntryIdx });
        }

        private static string GetDefaultPathFromDefRecset(IRecSet recset)
        {
            // Passes the escaped pattern for a literal [%d] and the replacement [0] to
            // ReplaceSpecialIndex.
            return CompileUtility.ReplaceSpecialIndex(recset.FullName, "\\[%d\\]", "[0]");
        }
        private static string GetDefaultPathFromDefRecsetWithIndex(IRecSet recset, int index)
        {
            string path = GetDefaultPathFromDefRecset(recset);
            
            int idx = path.LastIndexOf("[0]",StringComparison.Ordinal);
            // Only the last [0] takes the index: idx + 1 keeps the bracket and idx + 2 resumes at
            // the closing one, so "A[0].B[0]" with index 3 becomes "A[0].B[3]".
            path = path.Substring(0, idx + 1) + Convert.ToString(index, System.Globalization.CultureInfo.InvariantCulture) + path.Substring(idx + 2);
            return path;
        }
        #endregion
    }
}
