// Stand-in for the outside library Pritatro.CommonCPS.Server.CommonDBConstants: the kinds of package that the package
// processors (016) read; only the members that the parts use.
namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// Kind of a package file.
    /// </summary>
    public enum PackageType
    {
        Unknown,
        Firmware
    }
}
