// Stand-in for the outside library Pritatro.Common.Communication.CommonUtil: what the device layer tells of a
// connected radio. Only the members that the parts use.
namespace Pritatro.Common.Communication.CommonUtil
{
    [System.Serializable]
    public class DeviceInfo
    {
        /// <summary>The name of the radio family as the device layer reports it (e.g. "TELTERA").</summary>
        public string Family { get; set; }

        public string ModelNumber { get; set; }

        public string SerialNumber { get; set; }

        public string IMEI { get; set; }

        public string CodeplugVersion { get; set; }

        public string SoftwareVersion { get; set; }

        /// <summary>The radio's electronic serial number (the key its connection is ciphered with).</summary>
        public string ESN { get; set; }

        /// <summary>Where the radio is reached.</summary>
        public ConnectionInfo ConnectionInfo { get; set; }
    }

    /// <summary>
    /// A broadband (Android-based) device: its maker as well.
    /// </summary>
    [System.Serializable]
    public class TELTERADeviceInfo : DeviceInfo
    {
        public string ManufacturerName { get; set; }
    }

    /// <summary>
    /// An ASTRO radio.
    /// </summary>
    [System.Serializable]
    public class AstroDeviceInfo : DeviceInfo
    {
    }

    /// <summary>
    /// A PCR radio: whether it is of the 32M platform.
    /// </summary>
    [System.Serializable]
    public class PCRDeviceInfo : DeviceInfo
    {
        public bool Is32MPlatform { get; set; }
    }

    /// <summary>
    /// How the device layer reaches a radio.
    /// </summary>
    [System.Serializable]
    public class ConnectionInfo
    {
        /// <summary>The radio's address on its link (e.g. its IP address).</summary>
        public string UniqueAddress { get; set; }
    }
}
