/*
 * Data-contract entity kinds whose numbers equal the same-named AttributeTypes members; Unknown,
 * at zero, is the default value.
 */
using System.Runtime.Serialization;

namespace SSLMangrComp.Packets
{
    [DataContract]
    public enum EntitiesTypes
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        DeviceID = 10,
        [EnumMember]
        DeviceName = 11,
        [EnumMember]
        UserName = 12,
        [EnumMember]
        IPv4 = 13,
        [EnumMember]
        TalkGroupID = 15
    }
}
