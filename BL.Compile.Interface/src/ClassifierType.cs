namespace BL.Compile.Interface
{
    public enum ClassifierType
    {
        CPRecord2BLRecord,
        CPListEntry2BLRecord,
        BLRecord2CPItem,
        // the names the callback factory reads them under
        CPRecordValueResolverCallback = CPRecord2BLRecord,
        CPListEntryValueResolverCallback = CPListEntry2BLRecord,
        BLRecordValueResolverCallback = BLRecord2CPItem,
    }
}
