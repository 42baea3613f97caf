namespace BL.Compile.Core.Ish.Layouts
{
    public enum FieldJustification
    {
        Left,
        Right,
        // the names the layouts read them under
        RIGHT = Right,
        // a justification of its own
        None
    }
}
