// Stand-in for the outside library Pritatro.Common.Communication.Pba: the PBA job file that the device layer reads from
// and writes to a radio. Only the members that the parts reached so far use.
using Pritatro.Common.Communication.CommonUtil;

namespace Pritatro.Common.Communication.Pba
{
    /// <summary>
    /// A PBA job file.
    /// </summary>
    public partial class PbaObject
    {
        /// <summary>True when the job restores a backup onto the radio.</summary>
        public bool IsRetoreJob { get; set; }

        [System.Xml.Serialization.XmlElement("Codeplug")]
        public CodeplugData CodeplugData { get; set; }
    }

    /// <summary>
    /// The codeplug part of a PBA.
    /// </summary>
    public partial class CodeplugData
    {
        public string CPVersion { get; set; }
    }

    /// <summary>
    /// A value that the radio checks before it takes a write.
    /// </summary>
    public partial class ValidationField
    {
    }

    /// <summary>
    /// A value read from a radio that a write is checked against.
    /// </summary>
    public partial class ValidationInfo
    {
    }

    /// <summary>
    /// What a job writes back to the device's records.
    /// </summary>
    public class UpdateDeviceData
    {
    }

    /// <summary>
    /// The outcome of an upgrade: the device and the PBA to write.
    /// </summary>
    public class RadioUpgradeResult
    {
        public DeviceInfo DeviceInfo { get; set; }

        public PbaObject Pba { get; set; }
    }
}
