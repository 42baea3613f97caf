// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: the TELTERA radio and codeplug rows; only
// the members that the parts use.
namespace Pritatro.CommonCPS.Server.EntityModel
{
    public class TELTERARadio : Radio
    {
    }

    public class TELTERACodeplug : Codeplug
    {
    }
}
