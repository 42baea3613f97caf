namespace BL.Compile.Core.Ish.Layouts
{
    public enum DataAreaType
    {
        Composite,
        ListHeader,
        ListEntry
    }
}
