/*
 * Names seven ways an integer value can be used, numbered 0 through 6.
 */
namespace BL.Compile.Core.Ish.Layouts
{
    public enum IntegerUse
    {
        Value,
        Enumerated,
        Calculated,
        EnumeratedCalculated,
        Index,
        IPAddress,
        ItemReference
    }
}
