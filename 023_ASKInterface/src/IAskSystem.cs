namespace ASK.Interface
{
    public interface IAskSystem
    {
        string Name { get; }
        int SystemId { get; }
        int WacnId { get; }
        int RadioId { get; }
        AskSystemType SystemType { get; }
        AskSystemSubType SystemSubType { get; }
        AskTrkSysCoverageType CoverageType { get; }
        KeyType SystemKeyType { get; }

        bool ExpandedMDCIDRange { get; }
        bool ShuffledBandPlan { get; }
    }

    public enum KeyType
    {
        UNDEFINED_KEY = 0xFE,
        ADVANCED_SYSTEM_KEY = 0,
        ADVANCED_WACN_KEY,
        ADVANCED_CONV_SYSTEM_KEY,
        NONE = 0xFF
    }

    public enum AskSystemType
    {
        TRUNCKING,
        CONVENTIONAL,
        BROADBANDONLY,
        CONVENTIONALBROADBAND,
        TRUNKINGBROADBAND
    }

    public enum AskSystemSubType
    {
        ASTRO,
        MDC,
        TYPEII,
        DVRS,
        ASTRO25,
        QCII
    }

    public enum AskTrkSysCoverageType
    {
        Disabled = 0x00,
        SmartZone = 0x03,
        SmartZoneOmniLink = 0x07,
        IntraWACNRoaming = 0x05,
        InterWACNRoaming = 0x06
    }
}
