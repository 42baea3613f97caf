namespace BL.Compile.Core.Ish.Layouts
{
    public enum ReferenceRelationship
    {
        Synchronization,
        Selection,
        PreviousNavigation,
        NextNavigation,
        Self,
        // a relationship of its own: a reference to the item that holds this one
        ReferenceUp
    }
}
