namespace BL.Compile.Interface
{
    public enum ResolverType
    {
        CPRecord2BLRecord,
        CPListEntry2BLRecord,
        BLRecord2CPItem,
    }
}
