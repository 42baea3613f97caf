namespace BL.Core.Interface
{
    /// <summary>
    /// How a set of the metadata hangs under its parent (DBNode.Type of a set, compared by name): a top set
    /// reached straight from the configuration, or one that overrides a shared set; a set held inside its parent's
    /// records, or one that the parent's records aggregate (one record).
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
