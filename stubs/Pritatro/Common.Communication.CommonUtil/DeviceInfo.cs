// Stand-in for the outside library Pritatro.Common.Communication.CommonUtil: what the device layer tells of a
// connected radio. Only the members that the parts use.
namespace Pritatro.Common.Communication.CommonUtil
{
    public class DeviceInfo
    {
        /// <summary>The name of the radio family as the device layer reports it (e.g. "TELTERA").</summary>
        public string Family { get; set; }
    }
}
