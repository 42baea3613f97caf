namespace BL.Compile.Core.Ish.Layouts
{
    /// <summary>
    /// The top three bits of a field layout's id; bool layouts put their bit offset there instead.
    /// </summary>
    public enum FieldPrefix
    {
        Valid = 0
    }
}
