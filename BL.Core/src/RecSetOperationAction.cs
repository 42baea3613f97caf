/*
 * Bit flags for record-set operations, so several can be reported together: Add | Del is 0x05, and
 * None (zero) means no action.
 */
namespace BL.Core
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    [Flags]
    public enum RecSetOperationAction
    {
        [DataMember]
        None = 0x00,

        [DataMember]
        Add = 0x01,

        [DataMember]
        AddFromZero = 0x02,

        [DataMember]
        Del = 0x04,

        [DataMember]
        ChangeOrder = 0x08,

        [DataMember]
        InnerAdd = 0x10,

        [DataMember]
        InnerDel = 0x20
    }

}
