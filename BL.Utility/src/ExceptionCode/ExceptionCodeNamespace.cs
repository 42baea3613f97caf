namespace BL.Utility.ExceptionCode
{
    /// <summary>
    /// BL.Core imports this namespace and calls nothing in it: an empty marker type.
    /// </summary>
    internal static class ExceptionCodeNamespace
    {
    }
}
