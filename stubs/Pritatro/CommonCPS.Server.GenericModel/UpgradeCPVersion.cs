// Stand-in for the outside library Pritatro.CommonCPS.Server (GenericModel): what a client hands the BL to move a radio's
// codeplug to a newer codeplug version, and the radio properties the BL answers to change; only the members that the
// parts use.
using System.Collections.Generic;

namespace Pritatro.CommonCPS.Server.GenericModel
{
    /// <summary>
    /// The codeplug version a radio is to be moved to.
    /// </summary>
    public class InputOfUpgradeCPVersion
    {
        public string NewCPVersion { get; set; }
    }

    /// <summary>
    /// The radio properties to set, by name, after the codeplug version is upgraded.
    /// </summary>
    public class ResultOfUpgradeCPVersion
    {
        public Dictionary<string, object> PropertiesNeedUpdated { get; set; }
    }
}
