namespace BL.Core.Interface
{
    /// <summary>
    /// How a set of the metadata hangs under its parent (DBNode.Type of a set, compared by name): a set reached
    /// through a relationship from its parent's records (embedded), straight or overriding a shared set; a top set
    /// that the configuration contains, or one that it aggregates (one record).
    /// </summary>
    public enum RelationShipType
    {
        StraightRelationship,
        OverridingRelationship,
        Containment,
        Aggregation,
        // the names BL.Operations reads: a set embedded in its top set's records, the configuration's own set
        Relationship,
        SetTypeEmbededd,
        Configuration
    }
}
