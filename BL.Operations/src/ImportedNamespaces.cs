namespace BL.Operations.Utility.Resource
{
    /// <summary>
    /// BL.Operations imports this namespace and takes no member of it; this marker keeps it declared.
    /// </summary>
    internal static class ResourceNamespace
    {
    }
}

namespace BL.Configurations
{
    /// <summary>
    /// BL.Operations imports this namespace and takes no member of it; this marker keeps it declared.
    /// </summary>
    internal static class ConfigurationsNamespace
    {
    }
}

namespace BL.Resource
{
    /// <summary>
    /// BL.Operations imports this namespace and takes no member of it; this marker keeps it declared.
    /// </summary>
    internal static class ResourceNamespace
    {
    }
}

namespace BL.RadioDataTranporter
{
    /// <summary>
    /// BL.Operations imports this namespace and takes no member of it; this marker keeps it declared.
    /// </summary>
    internal static class RadioDataTranporterNamespace
    {
    }
}

namespace BL.Operations.PacSpecialLogic.Interface
{
    /// <summary>
    /// BL.Operations imports this namespace and takes no member of it; this marker keeps it declared.
    /// </summary>
    internal static class InterfaceNamespace
    {
    }
}

namespace PCR.Upgrade.Operations
{
    /// <summary>
    /// BL.Operations imports this namespace and takes no member of it; this marker keeps it declared.
    /// </summary>
    internal static class OperationsNamespace
    {
    }
}
