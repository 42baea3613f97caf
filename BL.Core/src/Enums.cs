/*
 * Declares the flag enums for operation, reference-relationship and validation modes. Constructing
 * and AdminMode carry the value 0 of Construct, so all three names are one value, and a test for
 * one is true for the others.
 */
namespace BL.Core
{
    using System;
    using Interface;
    using System.Runtime.Serialization;

    [DataContract]
    [Flags]
    public enum OperationMode
    {
        [EnumMember]
        Construct = 0x00,

        [EnumMember]
        SetupDependency = 0x01,

        [EnumMember]
        Edit = 0x02,

        Constructing = Construct,
        AdminMode = Construct
    }


    [Flags]
    public enum ReferRelationshipType
    {
        Fixed = 0,
        Master = 1,
        MultipleTable = 2
    }

    [DataContract]
    [Flags]
    public enum ValidationMode
    {
        /// <summary>
        /// 包含校验,并可进行值设定
        /// </summary>
        [EnumMember]
        ValidateAndValueSetter = 0x00,

        /// <summary>
        /// 只校验
        /// </summary>
        [EnumMember]
        ValidateOnly = 0x01
    }



}
