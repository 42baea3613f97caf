namespace BL.Constructor.Interface.ExportSpecificationFile
{
    /// <summary>
    /// BL.Operations imports this namespace and takes no member of it; this marker keeps it declared.
    /// </summary>
    internal static class ExportSpecificationFileNamespace
    {
    }
}

namespace BL.Constructor.Interface.MinimalBaseline
{
    /// <summary>
    /// BL.Operations imports this namespace and takes no member of it; this marker keeps it declared.
    /// </summary>
    internal static class MinimalBaselineNamespace
    {
    }
}
