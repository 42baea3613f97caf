using Pritatro.CommonCPS.Server.EntityModel;
using BL.Core.Interface;
using Pritatro.Common.Message;
using Pritatro.Common.CustomException;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Core
{
    public static class FieldTieredOutCheckingSingleton
    {
        private static FieldTieredOutChecking _instance = new FieldTieredOutChecking();

        public static FieldTieredOutChecking Instance { get { return _instance; } }


    }
    public class FieldTieredOutChecking
    {
        public bool IsKnownDataError(IField field, ProductFamily docFamily, BLVersion docCPVersion, string valueData)
        {
            return false;
        }
    }

    /// <summary>
    /// record product family, codeplug version, and for radio specific record models
    /// </summary>
    [DataContract(IsReference = true)]
    public class FieldTieredDataItem
    {
        public FieldTieredDataItem(string uriName, ProductFamily family, string version)
        {
            URIName = uriName;
            ProductFamily = family;
            CPVersion = new BLVersion(version);
        }

        [DataMember]
        public string URIName { get; set; }

        [DataMember]
        public ProductFamily ProductFamily { get; set; }

        [DataMember]
        public BLVersion CPVersion { get; set; }

        [DataMember]
        public string Models { get; set; }

        [DataMember]
        public string Comments { get; set; }

        /// <summary>
        /// for disabled variable, so that isChecked do not need to be serialized
        /// only used for in memory application
        /// </summary>
        public bool isChecked = false;
    }
}
