using System.Collections.Generic;
using ASK.Interface;

namespace Security.Tests.Keys
{
    /// <summary>
    /// Radio or codeplug security data as the program hands it to the access validator.
    /// </summary>
    internal class SecurityData : IRadioSecurityData
    {
        public ProtectionOption ProtectionOptn { get; set; }
        public bool ASKRequired { get; set; }
        public int OwnerAdvancedKeyType { get; set; }
        public int OwnerSystemID { get; set; }
        public int OwnerWACNID { get; set; }
        public bool WriteProtected { get; set; }
        public bool IsConventionalOnly { get; set; }
        public bool Is800MHzBandEnabled { get; set; }
        public List<IAskSystem> Systems { get; set; }
        public string AskProgLog { get; set; }
    }
}
