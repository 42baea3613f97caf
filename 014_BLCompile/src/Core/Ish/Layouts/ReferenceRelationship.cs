namespace BL.Compile.Core.Ish.Layouts
{
    public enum ReferenceRelationship
    {
        Synchronization,
        Selection,
        PreviousNavigation,
        NextNavigation,
        Self
    }
}
