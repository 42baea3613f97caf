/*
 * Gives every record in a DB node tree a new sequential GUID and rewrites reference fields to
 * match. ReplaceGuid makes two passes over the root's record children. The first pass recursively
 * assigns new UUIDs through nested ref sets and fills an old-to-new map. The second pass rewrites
 * DBRefField values found in that map. The passes must run in this order, since a reference may
 * point at a record that the first pass reaches later. The map is returned so callers can
 * translate old IDs themselves.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
namespace BL.Operations.Utility
{
    public class DBNodeUuidReplaceUtility
    {
        public static IDictionary<Guid, Guid> ReplaceGuid(DBNode root)
        {
            var guidMapDic = new ConcurrentDictionary<Guid, Guid>();
            /// For code plug, so step by step "radios" -> "Radio"(Data object) -> "accessoryCodeplugCustomization"(Data object)
            /// -> "accessoryCodeplugCustomization"(DB node) -> "contactLists" (DB node) -> "Contact List"(Data object) -> refset (DB node)
            if (root.ChildNodesList != null && root.ChildNodesList.Count > 0)
            {
                foreach (var e in root.ChildNodesList.Where(child => child is Record).Cast<Record>())
                {
                    ReplaceGuidForRecord(e, guidMapDic);
                }
                //update all ref fields once every record has its new guid
                foreach (var e in root.ChildNodesList.Where(child => child is Record).Cast<Record>())
                {
                    UpdateRefFields(e, guidMapDic);
                }
            }
            else
            {
                // A root with a null or empty child list is rejected instead of yielding an empty
                // map.
                throw new Exception("Root child nodes cannot be null or empty!");
            }
            return guidMapDic;
        }
        private static void UpdateRefFields(Record record, ConcurrentDictionary<Guid, Guid> guidMapDic)
        {
            if (record == null || record.ChildNodesList == null)
            {
                return;
            }
            foreach (var e in record.ChildNodesList)
            {
                var refField = e as DBRefField;
                Guid oldGuid = Guid.Empty;
                // Values that do not parse as GUIDs, or whose GUID is not a key in the map, are
                // left unchanged; for example, a reference to a record outside this tree keeps its
                // old value.
                if (refField != null && Guid.TryParse(refField.Value, out oldGuid) && guidMapDic.ContainsKey(oldGuid))
                {
                    refField.Value = guidMapDic[oldGuid].ToString();
                }
                else if (e is RefSet && e.ChildNodesList != null)
                {
                    foreach (var e1 in e.ChildNodesList.Where(child => child is Record))
                    {
                        UpdateRefFields(e1 as Record, guidMapDic);
                    }
                }
            }
        }
        private static void ReplaceGuidForRecord(Record record, ConcurrentDictionary<Guid, Guid> guidMapDic)
        {
            if (record != null)
            {
                //replace guid for itself
                record.UUID = guidMapDic.GetOrAdd(Guid.Parse(record.UUID), UuidOP.NewSqeuentialGuid()).ToString();
                if (record.ChildNodesList != null && record.ChildNodesList.Count > 0)
                {
                    var refsets = record.ChildNodesList.Where(child => child is RefSet);
                    //go through refsets
                    foreach (var e in refsets)
                    {
                        if (e.ChildNodesList != null && e.ChildNodesList.Count > 0)
                        {
                            foreach (var e1 in e.ChildNodesList.Where(child => child is Record))
                            {
                                ReplaceGuidForRecord(e1 as Record, guidMapDic);
                            }
                        }
                    }
                }
            }
        }
    }
}
