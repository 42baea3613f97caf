// The program's own namespaces that BL.Core imports and that hold nothing it calls: one empty marker type each.
namespace BL.Core.Properties
{
    internal static class PropertiesNamespace
    {
    }
}

namespace BLL
{
    internal static class BLLNamespace
    {
    }
}

namespace BLL.LchCheckExtension
{
    internal static class LchCheckExtensionNamespace
    {
    }
}

namespace Common
{
    internal static class CommonNamespace
    {
    }
}
