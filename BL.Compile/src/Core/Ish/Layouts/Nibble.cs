namespace BL.Compile.Core.Ish.Layouts
{
    public enum Nibble
    {
        Upper = 0x07,
        Lower = 0x03,
        // the names the encoders read them under
        UPPER = Upper,
        High = Upper,
        Low = Lower
    };
}
