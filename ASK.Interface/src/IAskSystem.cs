/*
 * Describes one radio system for key checks: its identifiers, system type, subtype, trunking
 * coverage and the kind of key that guards it, plus two band-plan flags. Several enums give more
 * than one name to a number, so values should be compared by number, not by name.
 */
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
        NONE = 0xFF,
        /// <summary>
        /// SystemID and WACNID are aliases for 0 and 1, so they equal ADVANCED_SYSTEM_KEY and
        /// ADVANCED_WACN_KEY; REGULAR restarts at 3 and the next four follow as 4 through 7.
        /// </summary>
        SystemID = ADVANCED_SYSTEM_KEY,
        WACNID = ADVANCED_WACN_KEY,
        REGULAR = 3,
        WACN,
        CustomerProgram,
        AdvancedCustomer,
        Normal
    }

    /// <summary>
    /// Owner advanced key type of a radio (IRadioSecurityData.OwnerAdvancedKeyType)
    /// </summary>
    public enum OwnerKeyType
    {
        OwnerKeyTypeSystemID = KeyType.SystemID,
        OwnerKeyTypeWacnID = KeyType.WACNID
    }

    public enum AskSystemType
    {
        TRUNCKING,
        CONVENTIONAL,
        BROADBANDONLY,
        CONVENTIONALBROADBAND,
        TRUNKINGBROADBAND,
        /// <summary>
        /// Trunking shares 0 with TRUNCKING; ASTRO is pinned to 5 and CNS follows as 6.
        /// </summary>
        Trunking = TRUNCKING,
        ASTRO = 5,
        CNS
    }

    public enum AskSystemSubType
    {
        ASTRO,
        MDC,
        TYPEII,
        DVRS,
        ASTRO25,
        QCII,
        NonOlngTrsbs
    }

    public enum AskTrkSysCoverageType
    {
        Disabled = 0x00,
        SmartZone = 0x03,
        SmartZoneOmniLink = 0x07,
        IntraWACNRoaming = 0x05,
        InterWACNRoaming = 0x06,
        WIDEAREA = 0x01,
        ZCIDCwacnIDCsiteID = 0x02
    }
}
