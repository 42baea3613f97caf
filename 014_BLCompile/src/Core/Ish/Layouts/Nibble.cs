namespace BL.Compile.Core.Ish.Layouts
{
    public enum Nibble
    {
        Upper = 0x07,
        Lower = 0x03
    };
}
