/*
 * String field contract: value and default, a regular expression, a maximum length with its
 * constraint hook, flags for localized, IP address and general strings, a read-only SubType,
 * ForceSetValue, and string parsing.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.CustomException;
using System.Runtime.Serialization;
using System;

namespace BL.Core.Interface
{
    public interface IStrField : IField
    {
        void ForceSetValue(string value);
        string Value { get; set; }
        string Default { get; set; }
        string DefaultOriginal { get;}
        string RegExp { get; set; }
        int MaxLength { get; set; }        
        bool IsLocalizationField { get; set; }
       
        bool IsIPAddrField { get; set; }
        bool IsGeneralStringField { get; set; }

        SubTypeOfStrField SubType { get; }

        ConsMethodInfo ConMaxLengthConstraint { get; }

        bool TryParseStringValueToValue(string strValue, out string sValue);
    }

    /// <summary>
    /// A flags enum with GeneralString at 0. General and Localization are only second names for
    /// GeneralString (0) and Localized (0x02), and IPAddr|Localized gives 0x03.
    /// </summary>
    [DataContractAttribute]
    [FlagsAttribute]
    public enum SubTypeOfStrField
    { 
        [EnumMemberAttribute]
        GeneralString = 0x0,
        [EnumMemberAttribute]
        IPAddr = 0x01,
        [EnumMemberAttribute]
        Localized = 0x02,

        General = GeneralString,
        Localization = Localized
    }
}
