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
        Unreliable,

        // the TLS transport under the names the link managers use for it
        SecureReliable = Secure,

        Notify = Secure
    };
}
