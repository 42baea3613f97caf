namespace BL.Compile.Core.Ish.Layouts
{
    public enum StringEncoding
    {
        Unicode,
        Ascii,
        Bcd,
        Bch,
        LittenEndianUnicode,
        UTF8,
        LittenEndianUTF8
    }
}
