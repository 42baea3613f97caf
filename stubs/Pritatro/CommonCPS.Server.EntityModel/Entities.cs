// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: the entity classes that the parts name.
namespace Pritatro.CommonCPS.Server.EntityModel
{
    public class BLVersion
    {
    }

    public class HOption
    {
    }

    public class OptionsCollection
    {
    }

    public class ProductCPVersionSection
    {
    }

    public class ReleaseVersionSection
    {
    }
}
