using System.Collections.Generic;

namespace ASK.Interface
{
    /// <summary>
    /// Interface used by systems to specifiy basic security information applicable to
    /// a radio including any user systems it has access to (User systems will be
    /// System Type specific) and security information including: whether or not
    /// and ASK is required to read/write the radio, what type of unlimited ASK is
    /// required to backup the radio and which unlimited ASK is required to restore it
    /// (limited access ASKs may be used only when restoring if the radio is not write protected)
    /// </summary>
    public interface IRadioSecurityData
    {
        ProtectionOption ProtectionOptn { get; }
        bool ASKRequired { get; set; }
        int OwnerAdvancedKeyType { get; set; }
        int OwnerSystemID { get; set; }
        int OwnerWACNID { get; set; }
        bool WriteProtected { get; set; }
        bool IsConventionalOnly { get; }
        bool Is800MHzBandEnabled { get; }
        List<IAskSystem> Systems { get; }
        string AskProgLog { get; set; }
    }

    /// <summary>
    /// Protect Options
    /// </summary>
    public enum ProtectionOption
    {
        LEGACY_SW,
        HARDWARE,
        UNSPECIFIED,
        None,
        AnyAdvanced,
        OwnerAdvanced,
        OPTION_IMMEDIATE_WRITE,
    }
}
