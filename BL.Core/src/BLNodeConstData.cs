/*
 * Holds a node's fixed settings as public fields, each marked for data-contract serialization so
 * the object can be written out and read back; the class has no behavior of its own.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Core
{
    /// <summary>
    /// IsReference makes the serializer write each shared instance once and refer back to it, so an
    /// object reached from several places stays one object after reading.
    /// </summary>
    [Serializable()]
    [DataContract(IsReference = true)]
    public class BLNodeConstData
    {
        [DataMember]
        public bool _IsVirtual;
        [DataMember]
        public string _Name = string.Empty;
        [DataMember]
        public bool _IsRadioSpecific;
        [DataMember]
        public ProductFamily _UsedProductFamily;
        /// <summary>
        /// These true defaults come from field initializers, which data-contract deserialization
        /// does not run, so a member missing from the data reads back as false.
        /// </summary>
        [DataMember]
        public bool _Visible = true;
        [DataMember]
        public bool _Applicable = true;
        [DataMember]
        public bool _PackPBAUsed = true;
        /// <summary>
        /// Unlike the dictionary below, this list starts as null and must be assigned before use.
        /// </summary>
        [DataMember]
        public IList<KeyValuePair<string, ConsMethodInfo>> _ConsData;
        [DataMember]
        public string _UIName = string.Empty;
        [DataMember]
        public List<String> senstiveDepSet;
        [DataMember]
        public bool PossibleFamilyTieredOut;
        [DataMember]
        public bool PossibleMVOStaticTieredOut;
        [DataMember]
        public bool PossibleMVOTieredOutOnlyByOptions;
        [DataMember]
        public bool _TieredOut;
        [DataMember]
        public bool _bTriggerSensitive;
        [DataMember]
        public Dictionary<string, List<ConsMethodInfo>> _consDataHighPerformance = new Dictionary<string, List<ConsMethodInfo>> ();
        [DataMember]
        public string _OriginalVersion = string.Empty;
    }
}
