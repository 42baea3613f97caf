// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel.BinaryConstructorCommons: the parts name
// the class in an alias and use none of its members.
namespace Pritatro.CommonCPS.Server.EntityModel.BinaryConstructorCommons
{
    public class EntityModelConstructor
    {
    }
}
