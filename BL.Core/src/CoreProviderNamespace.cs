namespace BL.Core.CoreProvider
{
    /// <summary>
    /// BL.DBUpgrade and BL.Operations import this namespace and take no member of it; this marker keeps it declared.
    /// </summary>
    internal static class CoreProviderNamespace
    {
    }
}
