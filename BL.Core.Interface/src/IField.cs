using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.ServiceModel;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Core.Interface
{
    [DataContractAttribute]
    [FlagsAttribute]
    public enum UnpackActions
    {
        [EnumMemberAttribute]
        None = 0,
        [EnumMemberAttribute]
        SetMVODynamic = 0x01,
        [EnumMemberAttribute]
        ResetTieredOutFields = 0x02,
        [EnumMemberAttribute]
        FullActions = SetMVODynamic|ResetTieredOutFields,
        [EnumMemberAttribute]
        SpellingCheck = 0x04,

        _Nothing = None,
        UnpackMVODynamicFields = SetMVODynamic,
        UnpackTieredOutValues = ResetTieredOutFields,
        _All = FullActions,
        _SpellCheck = SpellingCheck,
        NoPack = None
    }

    [DataContractAttribute]
    [FlagsAttribute]
    public enum PackActions
    {
        [EnumMemberAttribute]
        None = 0,
        [EnumMemberAttribute]
        ResetWeakTypeTieredOutFields = 0x01,
        [EnumMemberAttribute]
        FullActions = ResetWeakTypeTieredOutFields,

        ResetWeakType = ResetWeakTypeTieredOutFields,
        _All = FullActions
    }

    /// <summary>
    /// Represent one non-set field in one record
    /// </summary>
    [ServiceContract]
    public interface IField : INode
    {
        /// <summary>
        /// Gets or sets a value indicating whether Editable. 
        /// it is a immutable value, once the value is set to true, then the value is unmutable
        /// </summary>
        bool Editable { get; set; }

        /// <summary>
        /// finial value, to decide whether the field is UI editable or not
        /// </summary>
        bool UIEditable { get;}


        /// <summary>
        /// Gets or sets a value indicating whether is original Editable.
        /// it is an imutable value stand for the the first calculated editable value.
        /// </summary>
        bool EditableOrignial { get;}

        bool IsMVODynamic { get; set; }

        bool IsForceMVODynamic {get;set;}

        bool IsPossbileMVODynamic { get;  set; }
        
        //the possible mvo default values of this field, used to check that  if DefHard or DefSoft is applied on the field, one DefHard or DefSoft will be removed. 
        Dictionary<int, List<string>> PossbileFPSDefaultValue { get; set; }

        bool IsDefaultSensitiveIfTieredOut { get; set; }

        //temp value, for every next unpack will clear its value(depend upon the  current mvo)
        //true, mean tier out field's value(only for mvo dynamic), check the DefHard ValueData, if no define, then using the dynamic default value,(also no, using the default value)
        bool UseMVODefault { get; set; }

        //cover both sides
        //behavior
        //1) tier out, reset all datas, set KeyPair.Value to system default value            
        //2) change mvo configuration, check all datas, clear all mvodynamic defaultvalue, then set to new default value every record             
        bool IsKeyField { get; set; }

        //IsValueKeyFieldDefault && !IsTieredOut
        bool IsValueKeyFieldDefault { get; }

        //cover both sides
        //behavior
        //1) tier out, reset all datas, set KeyPair.Value to system default value            
        //2) change mvo configuration, check all datas, clear all mvodynamic defaultvalue, then set to new default value every record             
        bool IsLimitedKeyField { get; set; }

        bool IsNonCPSField { get; set; }

        bool CurValueIsDefaultValue { get; }
        
        /// <summary>
        /// every item in the list is a string of system default value, or mvo, or fps default value, or dynamic default value, every item have to been assigned to oen record, but the systerm value
        /// </summary>
        List<string> PossibleMVODefaultValueList { get; set; }
        string StrValueCultureInsensitive { get;}

        /// <summary>
        /// used for StrField  number field
        /// </summary>
        string ExpanderName { get; set; }

        /// <summary>
        /// set by document based on meta
        /// </summary>
        List<DefaultValuePerRecordObj> DefaultValuePerRecords { get; set; }

        /// <summary>
        /// valid value is in Range or in ValueChoiceMap, but with disorder value, when the value is wrong, we need a field to indicate that default value should be set is reset
        /// for key value triple, if the this value have a value, used this value to set the DefaultValuePerRecord/DefaultValuePerEmRecord
        /// only affect the pack process
        /// </summary>
        bool ForceValueInRange { get; set; }

        ProductFamily PackUsedProductFamily { get; set; }
        
        /// <summary>
        /// indicate whether it is copy protect field or not
        /// </summary>
        bool CopyProtected { get; set; }
        
        IList<ConsMethodInfo> ConEditable { get; }

        ConsMethodInfo ConWeakTypeTieredOut { get; }

        ConsMethodInfo ConPassiveValueSetter { get; }
        
        IList<ConsMethodInfo> ConPreCheck4SetValue { get; }

        ConsMethodInfo ConValueConvertBack { get; }

        ConsMethodInfo ConDefaultValue { get; }

        ConsMethodInfo ConValueMask { get; }

        /// <summary>
        /// initially BL value only exist in BL memory need to override this property to return value from BL memory.
        /// </summary>
        bool IsWeakTypeTieredOut { get; }

        object CPValue { get ; set; }

        void Reset();

        bool CanReset();

        void Reset(bool force);

        object GetFieldInternalValue();
        object GetFieldValue();
        void SetFieldValue(object val);
        void SetFieldInternalValue(object val);

        bool MVOApplicable { get; }

        bool IsAskProtected { get; set; }
    }
}
