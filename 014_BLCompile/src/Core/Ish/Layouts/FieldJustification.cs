namespace BL.Compile.Core.Ish.Layouts
{
    public enum FieldJustification
    {
        Left,
        Right,
    }
}
