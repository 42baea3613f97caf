namespace BL.Utility.Base
{
    /// <summary>
    /// BL.RFHooks imports this namespace and uses none of its members: it holds this empty marker type only.
    /// </summary>
    internal static class BaseNamespace
    {
    }
}
