// Stand-in for the outside library Pritatro.CommonCPS.Server.CommonDBConstants: the kinds of radio jobs.
namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    public enum OperationType
    {
        Read,
        Write,
        Import
    }
}
