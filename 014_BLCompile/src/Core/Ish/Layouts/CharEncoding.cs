namespace BL.Compile.Core.Ish.Layouts
{
    public enum CharEncoding
    {
        Unicode,
        Ascii,
        Bcd,
        Bch
    }
}
