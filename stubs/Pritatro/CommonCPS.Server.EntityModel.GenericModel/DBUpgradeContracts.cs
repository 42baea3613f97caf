// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel (GenericModel.DBNodeDataModels): what the
// BL and the server hand each other while the server's stored sets are upgraded to a newer data model (the versions
// and sets to upgrade, the resolver requests with the sets they need, the resolvers' changes), and the save data of an
// edit; only the members that the parts use.
using System;
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// What a save of an edited document hands the server: the record updates, the relationship changes and the sync data.
    /// </summary>
    public class BLEditSaveDataArg
    {
        public BLEditSaveDataArg()
        {
            UpdatedRecords = new List<DBUpdate>();
            RelationshipChanges = new List<RelationshipMap>();
            SyncRecords = new Dictionary<Guid, SyncDataSourceRecordDataCarrier>();
        }

        public List<DBUpdate> UpdatedRecords { get; set; }

        public List<RelationshipMap> RelationshipChanges { get; set; }

        public SyncData SyncData { get; set; }

        public Dictionary<Guid, SyncDataSourceRecordDataCarrier> SyncRecords { get; set; }

        /// <summary>The configuration's own node with its changed fields.</summary>
        public DBNode ConfigurationRootNodeChanges { get; set; }

        /// <summary>The UUIDs of the top records that the changes touch.</summary>
        public List<string> AllChangesImpactedTopSetUuids { get; set; }

        /// <summary>The ancestors of the changed records.</summary>
        public List<RecordSummary> ChangedAncestorRecordSumaries { get; set; }

        /// <summary>Whether the PCIs the configuration uses changed, and the ones it uses now.</summary>
        public bool UsedPCIsChanged { get; set; }

        public OptionsCollection UsedPCIs { get; set; }
    }

    public partial class RelationshipMap
    {
        public bool IsNeedSyncBLLData { get; set; }
    }
}

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels
{
    /// <summary>
    /// How the sets a resolver needs are related to its master set.
    /// </summary>
    public enum SetRelationshipType
    {
        /// <summary>In the same configuration.</summary>
        In,
        /// <summary>Referred to by the master set.</summary>
        Reference
    }

    /// <summary>
    /// The data model versions a stored version is upgraded through, and the sets that change on the way.
    /// </summary>
    public class DBUpgradeInfo
    {
        public List<BLVersion> Versions { get; set; }

        public List<string> Sets { get; set; }
    }

    /// <summary>
    /// The top sets to finalize after an upgrade.
    /// </summary>
    public class DBUpgradeFinalizeInfo
    {
        public List<string> TopSets { get; set; }
    }

    /// <summary>
    /// A set type whose records a resolver of a version upgrades, and the sets it needs beside them.
    /// </summary>
    public class DBUpgradeResolverSetRequest
    {
        public DBUpgradeResolverSetRequest()
        {
            Relationship = new List<DBResolverRelationship>();
        }

        public string MasterSetType { get; set; }

        public BLVersion ToVersion { get; set; }

        public List<DBResolverRelationship> Relationship { get; set; }
    }

    public abstract class DBResolverRelationship
    {
        public abstract SetRelationshipType RelationshipType { get; }
    }

    /// <summary>
    /// Sets of the same configuration that a resolver reads.
    /// </summary>
    public class ResolverSameConfigRelationship : DBResolverRelationship
    {
        public override SetRelationshipType RelationshipType
        {
            get { return SetRelationshipType.In; }
        }

        public List<string> RelatedSets { get; set; }
    }

    /// <summary>
    /// Sets that the master set refers to through a field.
    /// </summary>
    public class ResolverReferRelationship : DBResolverRelationship
    {
        public ResolverReferRelationship()
        {
            ReferMappings = new List<ReferMapping>();
        }

        public override SetRelationshipType RelationshipType
        {
            get { return SetRelationshipType.Reference; }
        }

        public List<ReferMapping> ReferMappings { get; set; }
    }

    /// <summary>
    /// A reference from a host set (top set, embedded set) through a field to a top set.
    /// </summary>
    public class ReferMapping
    {
        public KeyValuePair<string, string> HostSetType { get; set; }

        public string ReferTopSetType { get; set; }

        public string ReferField { get; set; }
    }

    /// <summary>
    /// One stored record of a set to upgrade to a version, with the records it needs.
    /// </summary>
    public class DBUpgradeSet
    {
        public DBNode MasterSet { get; set; }

        public BLVersion ToVersion { get; set; }

        public List<DBUpgradeRelatedSets> RelatedSets { get; set; }
    }

    public class DBUpgradeRelatedSets
    {
        public List<DBNode> RelatedSets { get; set; }

        public SetRelationshipType RelatedType { get; set; }
    }

    public enum ConfigRelationshipChangeType
    {
        Add,
        Remove
    }

    /// <summary>
    /// A record that a resolver added to or removed from the configuration.
    /// </summary>
    public class ConfigRelationshipChange
    {
        public RecordSummary Record { get; set; }

        public ConfigRelationshipChangeType ChangeType { get; set; }
    }

    /// <summary>
    /// What the resolvers of one upgrade set changed.
    /// </summary>
    public class DBResolverSaveData
    {
        public BLVersion ToVersion { get; set; }

        public Guid MasterId { get; set; }

        public List<DBUpdate> DBNodeChange { get; set; }

        public List<RelationshipMap> RelationshipChange { get; set; }

        public List<ConfigRelationshipChange> ConfigRelationshipChanges { get; set; }
    }
}
