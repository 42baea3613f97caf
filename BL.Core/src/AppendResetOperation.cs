/*
 * Bit flags choosing which kinds of field reset to apply, combinable with bitwise OR and
 * serialized by data contract.
 */
namespace BL.Core
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    [Flags]
    public enum AppendResetOperation
    {
        [EnumMember]
        None = 0x0000,
        [EnumMember]
        ResetRealField = 0x0001,
        [EnumMember]
        ResetVirtualAndRadioField = 0x0002,
        [EnumMember]
        ResetAllFields = ResetRealField | ResetVirtualAndRadioField,
        [EnumMember]
        ResetOutOfRangeField = 0x0004,
        [EnumMember]
        ResetFixTableTypeField = 0x0008,
        [EnumMember]
        ResetKeyFieldIfValOutOfRangeAndModifyDate = 0x0010,
    }
}
