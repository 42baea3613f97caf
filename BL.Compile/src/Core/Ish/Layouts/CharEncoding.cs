namespace BL.Compile.Core.Ish.Layouts
{
    public enum CharEncoding
    {
        Unicode,
        Ascii,
        Bcd,
        Bch,
        // the names the char layouts read them under
        ASCII = Ascii,
        BCD = Bcd,
        BCH = Bch
    }
}
