using System;
using System.Runtime.Serialization;

namespace SSLMangrComp.Packets
{
    [Serializable]
    [DataContract]
    public enum SubscriptionType
    {
        [EnumMember]
        Secure,

        [EnumMember]
        Reliable,

        [EnumMember]
        Unreliable
    };
}
