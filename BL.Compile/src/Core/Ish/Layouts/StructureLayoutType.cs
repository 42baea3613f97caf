namespace BL.Compile.Core.Ish.Layouts
{
    public enum StructureLayoutType
    {
        Composite,
        List,
        // the name the list layout reads it under
        DynamicStructure = List,
        CompositeBlock = Composite
    }
}
