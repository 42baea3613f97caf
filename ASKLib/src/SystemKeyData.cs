using System;
using ASK.Core;
using ASK.Interface;

namespace ASKLib
{
    /// <summary>
    /// A loaded system key: its system, key type, source, hardware key serial number, OTAP and write-protect
    /// flags and its access record (ACL).
    /// </summary>
    public class SystemKeyData : ISystemKeyData
    {
        public SystemKeyData(KeySource source, string serialNumber, int systemId, KeyType type,
                             bool otapEnabled, bool writeProtectEnabled, AccessRecord accessLevel)
        {
            UuId = Guid.NewGuid().ToString();
            Source = source;
            iBtnSerialNum = serialNumber;
            SystemID = systemId;
            Type = type;
            OtapEnabled = otapEnabled;
            WriteProtectEnabled = writeProtectEnabled;
            AccessLevel = accessLevel;
        }

        public string UuId { get; private set; }
        public int SystemID { get; private set; }
        public string SystemIDHex { get { return SystemID.ToString("X"); } }
        public KeyType Type { get; private set; }
        public bool OtapEnabled { get; private set; }
        public bool WriteProtectEnabled { get; private set; }
        public string iBtnSerialNum { get; private set; }
        public KeySource Source { get; private set; }

        /// <summary>
        /// Access record (ACL) of the key
        /// </summary>
        public AccessRecord AccessLevel { get; private set; }

        /// <summary>
        /// Access level of the key, from its access record
        /// </summary>
        public KeyAccessLevelType AccessLevelType
        {
            get { return AccessLevel == null ? KeyAccessLevelType.LIMITED_ACC : AccessLevel.GetKeyAccessLevelType(); }
        }
    }
}
