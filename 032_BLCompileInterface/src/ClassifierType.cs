namespace BL.Compile.Interface
{
    public enum ClassifierType
    {
        CPRecord2BLRecord,
        CPListEntry2BLRecord,
        BLRecord2CPItem,
    }
}
