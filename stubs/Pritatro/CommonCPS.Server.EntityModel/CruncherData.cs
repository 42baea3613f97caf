// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: what a read or write job brings back from
// a radio; only the members that the parts use.
namespace Pritatro.CommonCPS.Server.EntityModel
{
    public class CruncherData
    {
        /// <summary>The PBA file that a restore job writes; null for other jobs.</summary>
        public string RestoreTargetPbaFile { get; set; }

        /// <summary>The radio row and its codeplug row that the job fills.</summary>
        public Radio Radio { get; set; }

        public Codeplug Codeplug { get; set; }
    }
}
