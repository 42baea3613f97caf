using System.Collections.Generic;
using BL.Core.Interface;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// Options for an import. IsPasswordRequired starts true, so a caller has to clear it
    /// explicitly to skip the check.
    /// </summary>
    public class ImportParameter
    {
        public string Password;
        //if ignore "RASInfoVA(PIN Code)" while importing
        public bool IsPasswordRequired = true;
    }

    /// <summary>
    /// Outcome of a PBA import. The radio and codeplug pair travels together with the unpacked
    /// document and the option counts.
    /// </summary>
    public class ResultOfImportPBA
    {
        //Contains items that equal to the designated PBA's accessories  
        public KeyValuePair<Radio, Codeplug> EMRadio { get; set; }

        public Configuration ConfigColumn { get; set; }

        //flag tag to indicate whether to delete original radio object
        public bool HasInvalidFields { get; set; }                                                                                                          

        public Dictionary<int, int> OptionCount { get; set; }

        public IBLDocument UnpackedDoc { get; set; }
    }
}
