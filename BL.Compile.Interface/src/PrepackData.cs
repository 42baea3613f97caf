using System.Collections.Generic;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Compile.Interface
{
    /// <summary>
    /// Groups package byte contents, a server radio and codeplug pair, the last PbaObject and an
    /// upgrade flag.
    /// </summary>
    public class PrepackData
    {
        public Dictionary<Package, byte[]> VAContent { get; set; }

        public KeyValuePair<Radio, Codeplug> EMRadioOnServer { get; set; }

        public PbaObject lastPba { get; set; }

        public bool IsUpgrade { get; set; }
    }
}
