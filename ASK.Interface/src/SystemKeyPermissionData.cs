/*
 * Holds one key permission record for both [Serializable] and [DataContract] serialization, with
 * Type and Source kept as plain ints.
 */
using System;
using System.Runtime.Serialization;

namespace ASK.Interface
{
    [Serializable]
    [DataContract]
    public class SystemKeyPermissionData
    {
        [DataMember]
        public Guid UuId { get; set; }

        [DataMember]
        public int SystemID { get; set; }

        [DataMember]
        public int Type { get; set; }

        [DataMember]
        public int Source { get; set; }

        [DataMember]
        public string SerialNumber { get; set; }

        [DataMember]
        public bool NeverExpires { get; set; }

        /// <summary>
        /// This is nullable, so a record can carry no date at all.
        /// </summary>
        [DataMember]
        public DateTime? ExpirationDate { get; set; }

        [DataMember]
        public string AccessLevel { get; set; }

        [DataMember]
        public byte[] CheckSum { get; set; }
    }
}
