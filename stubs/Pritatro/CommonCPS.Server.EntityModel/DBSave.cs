// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: the objects in which the BL hands its
// changes to the DB layer (record updates and relationship changes); only the members that the parts use.
using System;
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    public enum RecordModifier
    {
        add,
        delete,
        modify,
        NotChanged,
        // the other parts' names of the same values
        Add = add,
        Create = add,
        Delete = delete,
        DELETE = delete,
        Modify = modify
    }

    public enum RelationshipModifier
    {
        add,
        delete,
        order,
        refer,
        GlobalRefer,
        // the other parts' names of the same values
        Add = add,
        CREATE = add,
        DELETE = delete,
        Remove = delete,
        Reorder = order,
        Change = refer,
        UPDATE = refer
    }

    /// <summary>
    /// One record to add, delete or modify.
    /// </summary>
    public class DBUpdate
    {
        public RecordModifier recordModifier { get; set; }

        public DBNode node { get; set; }

        public bool IsSetNameModified { get; set; }

        public Dictionary<ProductFamily, string> ImpactedProductFamilyAndVersion { get; set; }
    }

    /// <summary>
    /// A record named by set and UUID, with its common properties.
    /// </summary>
    public class RecordSummary : IRecordSummary
    {
        public string RecordType { get; set; }

        public string UUID { get; set; }

        public byte[] Timestamp { get; set; }

        public RSExtentions Extention { get; set; }

        public string SetName { get; set; }

        public string Comments { get; set; }

        public DateTime LastModifiedDate { get; set; }
    }

    /// <summary>
    /// A change of the relationship between a parent record and a child record.
    /// </summary>
    public partial class RelationshipMap
    {
        public RecordSummary Parent { get; set; }

        public RecordSummary Child { get; set; }

        public RelationshipModifier RelationshipChange { get; set; }

        public string RelationshipName { get; set; }

        public int Order { get; set; }

        public bool IsNeedCheckRelationShip { get; set; }
    }
}
