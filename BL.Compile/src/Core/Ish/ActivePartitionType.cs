/*
 * Gives each partition kind a fixed numeric code: active codes are even (208, 210, 212), and each
 * inactive code is its active counterpart plus one.
 */
namespace BL.Compile.Core.Ish
{
    public enum ActivePartitionType
    {
        Application = 208,
        ExtendedUcl = 210,
        Security = 212
    }

    public enum InactivePartitionType
    {
        Application = 209,
        ExtendedUcl = 211,
        Security = 213
    }
}
