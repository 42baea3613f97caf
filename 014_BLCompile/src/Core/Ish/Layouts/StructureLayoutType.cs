namespace BL.Compile.Core.Ish.Layouts
{
    public enum StructureLayoutType
    {
        Composite,
        List
    }
}
