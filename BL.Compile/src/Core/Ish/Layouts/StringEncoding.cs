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
        LittenEndianUTF8,
        // an encoding of its own
        BigEndianUnicode,
        // the names the encoding factory and the char layouts read them under: binary coded decimal (Bcc) and
        // binary coded hexadecimal (LittleEndianBcc) characters
        ASCII = Ascii,
        BCD = Bcd,
        BCH = Bch,
        Bcc = Bcd,
        LittleEndianBcc = Bch
    }
}
