/*
 * Loads ConventionalPersonality records alongside Zone records while a configuration is upgraded.
 * HandelForceLoad adds ConventionalPersonality to the upgrade's sets when Zone is among them.
 * AttachForceLoadSet then hangs, under each Zone record, a RefSet named ConventionalPersonality
 * holding the records its ZoneItems point to through ZP_PERSIT. DetachForceLoadSet removes that
 * child again. Attach must run after the wrapper dictionary is filled and Detach before records
 * are written back, since both read its Zone and ConventionalPersonality entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.DBUpgrade
{
    public class PCRSpeicalHandlerForConfUpgrader : IPacSpeicalHandlerForConfUpgrader
    {
        public DBUpgradeInfo HandelForceLoad(DBUpgradeInfo upgradeinfo)
        {
            // Sets is changed in place and the same object is returned; without Zone it comes back
            // unchanged.
            if (upgradeinfo != null && upgradeinfo.Sets != null && upgradeinfo.Sets.Contains("Zone"))
                upgradeinfo.Sets.Add("ConventionalPersonality");
            return upgradeinfo;
        }

        public void AttachForceLoadSet(Dictionary<string, Dictionary<Guid, DBNode>> dbNodeCollection)
        {
            Dictionary<Guid, DBNode> zoneSet = null;
            if (dbNodeCollection != null && dbNodeCollection.TryGetValue("Zone", out zoneSet) && zoneSet != null)
            {
                foreach (var item in zoneSet)
                {
                    // Each Zone entry is a one-record wrapper, and its record at ChildNodesList[0]
                    // is the one that receives the attached set.
                    if (item.Value is RefSet && item.Value.ChildNodesList.Count > 0)
                    {
                        List<Guid> conventionalUUIDs = new List<Guid>();
                        var refset = item.Value.ChildNodesList[0];
                        if (refset is Record)
                        {
                            var zoneitems = (refset as Record).GetChild("ZoneItems");
                            if (checkRefSet(zoneitems))
                            {
                                foreach (var zoneItemRecord in zoneitems.ChildNodesList)
                                {
                                    if (zoneItemRecord is Record)
                                    {
                                        var persit = (zoneItemRecord as Record).GetChild("ZP_PERSIT");
                                        Guid persitUUID;
                                        // Only ZP_PERSIT fields that are DBRefFields whose Value
                                        // parses as a Guid count; a zone whose items point to g1
                                        // and g2 collects [g1, g2].
                                        if (persit != null && persit is DBRefField && Guid.TryParse((persit as DBRefField).Value,out persitUUID))
                                        {
                                            conventionalUUIDs.Add(persitUUID);
                                        }
                                    }
                                }
                            }
                        }
                        if (conventionalUUIDs.Count > 0)
                        {
                            Dictionary<Guid, DBNode> conventionalPersonalitySets;
                            // If the dictionary has no ConventionalPersonality entry, nothing is
                            // attached even when UUIDs were collected.
                            if (dbNodeCollection.TryGetValue("ConventionalPersonality", out conventionalPersonalitySets) && conventionalPersonalitySets != null)
                            {
                                RefSet conventionalRefset = new RefSet();
                                conventionalRefset.Name = "ConventionalPersonality";
                                foreach (Guid uuid in conventionalUUIDs)
                                {
                                    DBNode conventionalrefSet;
                                    // UUIDs with no wrapper are skipped, so with only g1 present
                                    // the attached set holds one record, the same object g1's
                                    // wrapper holds.
                                    if (conventionalPersonalitySets.TryGetValue(uuid, out conventionalrefSet) && checkRefSet(conventionalrefSet))
                                    {
                                        conventionalRefset.AddChild(conventionalrefSet.ChildNodesList[0]);
                                    }
                                }
                                // The set is attached even when no UUID matched, as long as the
                                // ConventionalPersonality entry exists.
                                refset.AddChild(conventionalRefset);
                            }
                        }
                    }
                }
            }
        }

        public void DetachForceLoadSet(Dictionary<string, Dictionary<Guid, DBNode>> dbNodeCollection)
        {
            Dictionary<Guid, DBNode> zoneSet = null;
            if (dbNodeCollection != null && dbNodeCollection.TryGetValue("Zone", out zoneSet) && zoneSet != null)
            {
                foreach (var item in zoneSet)
                {
                    if (item.Value is RefSet && item.Value.ChildNodesList.Count > 0)
                    {
                        var refset = item.Value.ChildNodesList[0];
                        if (refset is Record)
                        {
                            Record zoneRecord = refset as Record;
                            // The attached child is found by the name Attach gave it and removed
                            // from the Zone record.
                            DBNode forceLoadSet = zoneRecord.GetChild("ConventionalPersonality");
                            if (forceLoadSet != null)
                            {
                                zoneRecord.ChildNodesList.Remove(forceLoadSet);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same test as in ConfigurationUpgrader: a non-null RefSet with at least one child.
        /// </summary>
        private bool checkRefSet(DBNode refset)
        {
            return refset != null && refset is RefSet && refset.ChildNodesList != null && refset.ChildNodesList.Count > 0;
        }
    }
}
