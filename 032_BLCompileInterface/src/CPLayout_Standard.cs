namespace BL.Compile.Interface
{
    public enum CPLayout_Standard
    {
        Undefined,
        ISH_Version_20,
        ISH_Version_30,
        SQL_LITE,
        XML
    }
}
