/*
 * Distinguishes IPv4 from IPv6 addresses; the members take the values 0 and 1.
 */
namespace BL.Compile.Core.Ish.Layouts
{
    public enum IPAddressType
    {
        IPv4,
        IPv6
    }
}
