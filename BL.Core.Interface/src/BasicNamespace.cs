namespace BL.Core.Interface.Basic
{
    /// <summary>
    /// BL.Operations imports this namespace and takes no member of it; this marker keeps it declared.
    /// </summary>
    internal static class BasicNamespace
    {
    }
}
