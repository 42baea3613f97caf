namespace BL.DBUpgrade.Interface
{
    /// <summary>
    /// BL.Operations imports this namespace and takes no member of it; this marker keeps it declared.
    /// </summary>
    internal static class InterfaceNamespace
    {
    }
}

namespace BL.DBUpgrade.Service
{
    /// <summary>
    /// BL.Operations imports this namespace and takes no member of it; this marker keeps it declared.
    /// </summary>
    internal static class ServiceNamespace
    {
    }
}
