/*
 * Extra operation modes as independent bit flags over Normal (zero); for example, AddiSuspend |
 * AddiTestMode is 0x03.
 */
namespace BL.Core
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    [Flags]
    public enum OperationAddiMode
    {
        [EnumMember]
        Normal = 0x00,

        [EnumMember]
        AddiSuspend = 0x01,

        [EnumMember]
        AddiTestMode = 0x02,

        [EnumMember]
        AddiUnpack = 0x04,

        [EnumMember]
        AddiPack = 0x08,

        [EnumMember]
        AddiMVODynInhibit = 0x10
    }
}
