namespace BL.Core.BLRecordSet
{
    /// <summary>
    /// BL.Compile.Service imports this namespace and uses none of its members: it holds this empty marker type only.
    /// </summary>
    internal static class BLRecordSetNamespace
    {
    }
}
