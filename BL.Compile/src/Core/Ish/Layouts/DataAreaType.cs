namespace BL.Compile.Core.Ish.Layouts
{
    public enum DataAreaType
    {
        Composite,
        ListHeader,
        ListEntry,
        // the names the layouts and the unpacker read them under
        COMPOSITE = Composite,
        ListHeaderLayout = ListHeader,
        HeaderDataArea = ListHeader,
        ListEntryLayout = ListEntry,
        ListEntryDataArea = ListEntry,
        LIST_ENTRY = ListEntry,
        // an area of its own
        MASTER
    }
}
