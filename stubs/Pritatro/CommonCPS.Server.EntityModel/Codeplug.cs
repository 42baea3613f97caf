// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: the DB's radio and codeplug rows; only the
// members that the parts use.
namespace Pritatro.CommonCPS.Server.EntityModel
{
    public partial class Codeplug
    {
        public string CodeplugVersion { get; set; }

        /// <summary>Bits of what changed since the last write.</summary>
        public int? ChangeIndicator { get; set; }

        /// <summary>The CFS licence document (XML) of the codeplug.</summary>
        public string CFS { get; set; }
    }

    public partial class Radio
    {
    }
}
