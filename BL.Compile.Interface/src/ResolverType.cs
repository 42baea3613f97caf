namespace BL.Compile.Interface
{
    public enum ResolverType
    {
        CPRecord2BLRecord,
        CPListEntry2BLRecord,
        BLRecord2CPItem,
        // the names the callback factory reads them under
        CPRecordResolverCallback = CPRecord2BLRecord,
        CPListEntryResolverCallback = CPListEntry2BLRecord,
        BLRecordResolverCallback = BLRecord2CPItem,
    }
}
