/*
 * Public callback and enum types for presence notifications and error reports. Both callbacks take
 * their argument by ref, and both enums are serializable data contracts numbered from zero.
 */
using System;
using System.Runtime.Serialization;

namespace SSLMangrComp
{
    public delegate void PresenceInfo_CallBack(ref PresenceNotification Pn);

    public delegate void ReportOnError_CallBack(ref ErrorReport ErrorRep);

    [Serializable]
    [DataContract]
    public enum RequestEvent
    {
        [EnumMember]
        Ack = 0,

        [EnumMember]
        Presence,

        [EnumMember]
        Absence,

        /// <summary>
        /// Unknown is 3 in this enum, while PresenceState.Unknown is 0.
        /// </summary>
        [EnumMember]
        Unknown
    };

    [Serializable]
    [DataContract]
    public enum PresenceState
    {
        [EnumMember]
        Unknown = 0,

        [EnumMember]
        Present,

        [EnumMember]
        Absent,

        [EnumMember]
        Null
    };
}
