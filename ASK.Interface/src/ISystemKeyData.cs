using System;
using System.Xml.Serialization;

namespace ASK.Interface
{
    /// <summary>
    /// Key Expiration Option
    /// </summary>
    public enum KeyExpirationType
    {
        Date,
        Counter,
        Both,
    }

    /// <summary>
    /// Hardware Key Family used to identify the hardware key type
    /// </summary>
    public enum HardwareKeyFamily
    {
        DS1994 = 0x04, // 4Kb NVRAM with clock type keys, 256 bytes/block
        DS1996 = 0x0C, // 64Kb NVRAM type keys, 1kbytes/block
        DS1963 = 0x18,
        Unknown = -1,
    };

    /// <summary>
    /// Hardware Key Status
    /// </summary>
    public enum HardwareKeyStatus
    {
        Valid = 1,
        Invalid,
        Expired,
        Unformatted,
    };

    public interface ISystemKeyData
    {
        string UuId { get; }
        int SystemID { get; }
        string SystemIDHex { get; }
        KeyType Type { get; }
        bool OtapEnabled { get; }
        bool WriteProtectEnabled { get; }
        string iBtnSerialNum { get; }
        KeyAccessLevelType AccessLevelType { get; }
        KeySource Source { get; }
    }

    /// <summary>
    /// Key Source
    /// </summary>
    public enum KeySource
    {
        HARDWARE,
        LEGACY_KEY_FILE,
        AZMAN,
        ASK,
        MERGED,
        LEGACY = LEGACY_KEY_FILE,
    }

    /// <summary>
    /// Key Access Level
    /// </summary>
    public enum KeyAccessLevelType
    {
        LIMITED_ACC,
        UNLM_ACC,
        UNLM_ACC_WITHOUT_WP,
        UNLIMITED,
        UNLIMITED_AND_WRITE_PROTECTED,
        FullAccess,
        KeyManagement,
    }

    /// <summary>
    /// Key Mode
    /// </summary>
    public enum OpenMode
    {
        IBTN_OPEN_READ = 1,
        IBTN_OPEN_WRITE,
        IBTN_OPEN_SET_PASSWORD,
    }

}
