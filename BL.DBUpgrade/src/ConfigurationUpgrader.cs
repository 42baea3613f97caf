/*
 * Upgrades a legacy Configuration to the latest data structure in place and returns it.
 * UpgradeLegacyConfToLast runs a fixed sequence. It gets upgrade info for the current version,
 * which a pac-specific handler may widen. It splits every RefSet under the configuration's first
 * child into one-record RefSets keyed by record UUID in dbNodeCollection. It upgrades each record
 * of the listed sets, runs every listed version's resolvers on those wrappers, and writes the
 * records back into their RefSets by UUID. dbNodeCollection is the state all steps share.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using BL.Utility;

namespace BL.DBUpgrade
{
    /// <summary>
    /// Each instance serves one upgrade run: dbNodeCollection is filled by UpgradeLegacyConfToLast
    /// and never cleared, so a second call adds the same UUIDs again and the dictionary Add throws.
    /// </summary>
    public class ConfigurationUpgrader
    {
        /// <summary>
        /// Maps set name to record UUID to a RefSet of the same name holding only that record; a
        /// Zone set with records A and B becomes "Zone" → {uuidA: Zone[A], uuidB: Zone[B]}.
        /// </summary>
        private Dictionary<string, Dictionary<Guid, DBNode>> dbNodeCollection = new Dictionary<string, Dictionary<Guid, DBNode>>();

        private Configuration configuration;
        private PACType pac;
        /// <summary>
        /// Version the configuration is at now; it selects which upgrade info and versions apply.
        /// </summary>
        private BLVersion currentConfVersion;
        private DBUpgrade upgrade;

        public ConfigurationUpgrader(PACType pac, Configuration config, BLVersion currentConfVersion,DBUpgrade upgrade)
        {
            this.upgrade = upgrade;
            this.configuration = config;
            this.pac = pac;
            this.currentConfVersion = currentConfVersion;
        }

        /// <summary>
        /// The order is required: the force-load widening precedes Init so the added sets get
        /// upgraded, the split precedes Init and the resolvers because both read only
        /// dbNodeCollection, and write-back comes last so it picks up the records Init swapped in.
        /// </summary>
        public Configuration UpgradeLegacyConfToLast()
        {
            var upgradeinfo = upgrade.GetDBUpgradeInfo(currentConfVersion);
            var pacSpeicalHandler = PacSpeicalHandlerFactory.GetInstance().Create(pac);
            if (pacSpeicalHandler != null)
            {
                // The handler may add set names to upgradeinfo.Sets; the object it returns is used
                // for the remaining steps.
                upgradeinfo = pacSpeicalHandler.HandelForceLoad(upgradeinfo);
            }
            CreateInternalData();
            InitDBNodeToLatestStruct(upgradeinfo);
            RunDBUpgradeResolver(upgradeinfo);
            GenerateConfDBNode();
            return configuration;
        }

        private void InitDBNodeToLatestStruct(DBUpgradeInfo upgradeinfo)
        {
            // Nothing happens when upgradeinfo or its Sets is null, and set names with no entry in
            // dbNodeCollection are skipped.
            if (upgradeinfo != null && upgradeinfo.Sets != null && dbNodeCollection != null)
            {
                foreach (string setName in upgradeinfo.Sets)
                {
                    Dictionary<Guid, DBNode> uuidset;
                    if (dbNodeCollection.TryGetValue(setName, out uuidset) && uuidset != null)
                    {
                        foreach (var kvp in uuidset)
                        {
                            try
                            {
                                DBNode set = kvp.Value;
                                // The one-record wrapper is passed in, and the result is used only
                                // if it is a RefSet with at least one child.
                                var newset = upgrade.InitDBNodeToLatestStruct(set);
                                if (checkRefSet(newset))
                                {
                                    // Only the record inside the existing wrapper is swapped, so
                                    // the dictionary being enumerated is not modified and
                                    // GenerateConfDBNode later finds the new record at
                                    // ChildNodesList[0].
                                    uuidset[kvp.Key].ChildNodesList[0] = newset.ChildNodesList[0];
                                }
                            }
                            catch
                            {
                                // The configuration and record names are logged and the exception
                                // is rethrown, so one failing record stops the whole upgrade.
                                LogManager.GetLogger("Core_Logger").Error(string.Format("Fail Upgrade Legacy Configuration: {0} with Set: {1} when do Init", configuration.Name, kvp.Value.ChildNodesList[0].Name));
                                throw;
                            }
                        }
                    }
                }
            }
        }

        private void RunDBUpgradeResolver(DBUpgradeInfo upgradeinfo)
        {
            // Versions run in the order upgradeinfo lists them; each resolver request runs once
            // per wrapper of its master set type, so a master set of three records gives three
            // ResolveDBSet calls.
            foreach (BLVersion version in upgradeinfo.Versions)
            {
                foreach (var request in upgrade.GetDBUpgradeResolverSetRequests(version))
                {
                    Dictionary<Guid, DBNode> masterSets;
                    // Requests whose master set type has no entry in dbNodeCollection are skipped.
                    if (dbNodeCollection.TryGetValue(request.MasterSetType, out masterSets) && masterSets != null)
                    {
                        foreach (var masterdic in masterSets)
                        {
                            DBNode masterSet = masterdic.Value;
                            // The DBUpgradeSet is built before the try, so an exception while
                            // building it is not logged here.
                            var dbUpgradeSet = CreateDBUpgradeSet(request, masterSet);
                            try
                            {
                                DBUpgradeFactory.Instance(pac).ResolveDBSet(dbUpgradeSet);
                            }
                            catch
                            {
                                // The failing record's name is logged, then the exception is
                                // rethrown, which stops the remaining requests and versions.
                                LogManager.GetLogger("Core_Logger").Error(string.Format("Fail Upgrade Legacy Configuration: {0} with Set: {1} when run Resolver", configuration.Name, masterdic.Value.ChildNodesList[0].Name));
                                throw;
                            }
                        }
                    }
                }
            }
        }

        private void CreateInternalData()
        {
            // The sets are read from the first child of the configuration's DBNode, so that child
            // is required: with no children FirstOrDefault returns null and this line throws.
            foreach (var item in configuration.DBNode.ChildNodesList.FirstOrDefault().ChildNodesList)
            {
                // Only RefSets with at least one child are split; all other nodes get no entry in
                // dbNodeCollection.
                if (checkRefSet(item as RefSet))
                {
                    Dictionary<Guid, DBNode> uuidnode = new Dictionary<Guid, DBNode>();
                    foreach (var record in item.ChildNodesList)
                    {
                        // Children that are not Records get no wrapper, so they are never upgraded
                        // or written back.
                        if (record is Record)
                        {
                            Record setrecord = record as Record;
                            Guid uuid;
                            if (Guid.TryParse(setrecord.UUID, out uuid))
                            {
                                RefSet newset = new RefSet();
                                newset.Name = item.Name;
                                newset.AddChild(setrecord);
                                // A UUID that appears twice within one set makes this Add throw.
                                uuidnode.Add(uuid, newset);
                            }
                            else
                            {
                                // A record whose UUID does not parse gets a new Guid written into
                                // its UUID, so GenerateConfDBNode can parse it and find its
                                // wrapper later.
                                Guid autoid = Guid.NewGuid();
                                setrecord.UUID = autoid.ToString();
                                RefSet newset = new RefSet();
                                newset.Name = item.Name;
                                newset.AddChild(setrecord);
                                uuidnode.Add(autoid, newset);
                            }
                        }
                    }
                    // Two sets with the same name share one entry; a UUID present in both makes
                    // Add throw.
                    if (dbNodeCollection.ContainsKey(item.Name))
                    {
                        foreach (var kvp in uuidnode)
                        {
                            dbNodeCollection[item.Name].Add(kvp.Key, kvp.Value);
                        }
                    }
                    else
                        dbNodeCollection.Add(item.Name, uuidnode);
                }
            }

            // Force-load sets are attached only after every set has its wrappers, because the
            // handler looks records up across sets.
            attachForceLoadSet(dbNodeCollection);
        }

        /// <summary>
        /// Put the records of the internal dic back into their position in the configuration by uuid
        /// </summary>
        private void GenerateConfDBNode()
        {
            if (configuration != null && dbNodeCollection != null)
            {
                // Force-loaded children are removed before write-back so they are not left inside
                // the records put back.
                detachForceLoadSet(dbNodeCollection);

                foreach (var set in configuration.DBNode.ChildNodesList.FirstOrDefault().ChildNodesList)
                {
                    if (checkRefSet(set))
                    {
                        Dictionary<Guid, DBNode> uuidDic;
                        if (dbNodeCollection.TryGetValue((set as RefSet).Name, out uuidDic) && uuidDic != null)
                        {

                            // Records are replaced index by index, so each keeps its original
                            // position in its set.
                            for (int i = 0; i < set.ChildNodesList.Count; i++)
                            {
                                var setrecord = set.ChildNodesList[i];
                                Guid uuid;
                                // Entries that are not Records, or whose UUID does not parse, are
                                // left as they are.
                                if (setrecord is Record && Guid.TryParse((setrecord as Record).UUID, out uuid))
                                {
                                    DBNode refset;
                                    if (uuidDic.TryGetValue(uuid, out refset) && refset != null)
                                    {
                                        if (checkRefSet(refset))
                                        {
                                            // Puts back the record the wrapper now holds, which
                                            // may be the upgraded one Init swapped in.
                                            set.ChildNodesList[i] = refset.ChildNodesList[0];
                                        }
                                    }
                                    else
                                    {
                                        // A UUID with no wrapper is logged, the original record
                                        // stays, and the loop goes on.
                                        LogManager.GetLogger("Core_Logger").Error(string.Format("Fail to Get Record on internal DataStrucure from Recset: {0}, With Record {1}", set.Name, setrecord.Name));
                                    }
                                }                            
                            }
                        }
                        else
                        {
                            // A RefSet with no entry in dbNodeCollection is logged and left
                            // unchanged.
                            LogManager.GetLogger("Core_Logger").Error(string.Format("Fail to Get RefSet on internal DataStrucure from Configuration: {0}, With set {1}", configuration.Name, (set as RefSet).Name));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only for a non-null RefSet with at least one child; used for both whole sets and
        /// one-record wrappers.
        /// </summary>
        private bool checkRefSet(DBNode refset)
        {
            return refset != null && refset is RefSet && refset.ChildNodesList != null && refset.ChildNodesList.Count > 0;
        }

        /// <summary>
        /// Packs one master wrapper with the request's target version and its related sets.
        /// RelatedSets stays null when the request has no Relationship. Otherwise it holds at most
        /// one group per relationship type, with the In group before the Reference group and empty
        /// groups left out. Within one type, nodes from several relationships are merged by UUID,
        /// and the first one seen wins.
        /// </summary>
        public DBUpgradeSet CreateDBUpgradeSet(DBUpgradeResolverSetRequest request, DBNode masterSet)
        {
            DBUpgradeSet result = new DBUpgradeSet();
            result.MasterSet = masterSet;
            result.ToVersion = request.ToVersion;
            if (request.Relationship != null)
            {
                result.RelatedSets = new List<DBUpgradeRelatedSets>();
                Dictionary<Guid, DBNode> sameConfigDic = new Dictionary<Guid, DBNode>();
                Dictionary<Guid, DBNode> refUUIDs = new Dictionary<Guid, DBNode>();
                foreach (var rr in request.Relationship)
                {
                    if (rr.RelationshipType == SetRelationshipType.Reference)
                    {
                        foreach (var keyvalue in getRefRR(masterSet, rr as ResolverReferRelationship))
                        {
                            if (!refUUIDs.ContainsKey(keyvalue.Key))
                            {
                                refUUIDs[keyvalue.Key] = keyvalue.Value;
                            }
                        }
                    }
                    else if (rr.RelationshipType == SetRelationshipType.In)
                    {
                        foreach (var keyvalue in getSameConfig(rr as ResolverSameConfigRelationship))
                        {
                            if (!sameConfigDic.ContainsKey(keyvalue.Key))
                            {
                                sameConfigDic[keyvalue.Key] = keyvalue.Value;
                            }
                        }
                    }
                }
                if (sameConfigDic.Any())
                {
                    result.RelatedSets.Add(new DBUpgradeRelatedSets()
                    {
                        RelatedSets = new List<DBNode>(sameConfigDic.Values),
                        RelatedType = SetRelationshipType.In
                    });
                }
                if (refUUIDs.Any())
                {
                    result.RelatedSets.Add(new DBUpgradeRelatedSets()
                    {
                        RelatedSets = new List<DBNode>(refUUIDs.Values),
                        RelatedType = SetRelationshipType.Reference
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// Does nothing when the factory returns no handler for this pac; detachForceLoadSet below
        /// behaves the same way.
        /// </summary>
        private void attachForceLoadSet(Dictionary<string, Dictionary<Guid, DBNode>> dbNodeCollection) 
        {
            var pacSpeicalHandler = PacSpeicalHandlerFactory.GetInstance().Create(pac);
            if (pacSpeicalHandler != null)
                pacSpeicalHandler.AttachForceLoadSet(dbNodeCollection);
        }

        private void detachForceLoadSet(Dictionary<string, Dictionary<Guid, DBNode>> dbNodeCollection)
        {
            var pacSpeicalHandler = PacSpeicalHandlerFactory.GetInstance().Create(pac);
            if (pacSpeicalHandler != null)
                pacSpeicalHandler.DetachForceLoadSet(dbNodeCollection);
        }

        /// <summary>
        /// Collects every wrapper of each named set into one dictionary keyed by UUID; unknown set
        /// names are skipped. A set name listed twice, or a UUID found in two listed sets, makes
        /// Add throw.
        /// </summary>
        private Dictionary<Guid, DBNode> getSameConfig(ResolverSameConfigRelationship rr)
        {
            Dictionary<Guid, DBNode> result = new Dictionary<Guid, DBNode>();
            if (rr != null && rr.RelatedSets != null)
            {
                foreach (string setname in rr.RelatedSets)
                {
                    Dictionary<Guid, DBNode> setGuid;
                    if (dbNodeCollection.TryGetValue(setname, out setGuid) && setGuid != null)
                    {
                        foreach (Guid guid in setGuid.Keys)
                        {
                            result.Add(guid, setGuid[guid]);
                        }
                    }
                }
            }

            return result;
        }

        private Dictionary<Guid, DBNode> getRefRR(DBNode masterSet, ResolverReferRelationship rr)
        {
            return new Dictionary<Guid, DBNode>();
        }
    }
}
