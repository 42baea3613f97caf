/*
 * Serializable bag of per-field settings: key-field, MVO and protection flags, a typed default
 * value, per-record defaults and an integer-keyed value-choice map. IsReference lets one shared
 * instance be serialized once and referenced wherever it appears.
 */
using System;
using System.Collections.Generic;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CPS.ReferenceResource;
using Pritatro.Common.Utility;
using BL.Core.Interface;
using System.Runtime.Serialization;
using System.Collections;
namespace BL.Core
{
	[Serializable]
	[DataContract(IsReference = true)]
	public class BLFieldConstData<T> where T : IComparable<T>
	{
		[DataMember] public string _ExpanderName { get; set; }
		[DataMember] public bool _isKeyField { get; set; }
		[DataMember] public bool _isKeyFieldDefault;
		[DataMember] public bool _IsLimitedKeyField { get; set; }
		[DataMember] public bool _IsMVODynamic { get; set; }
		[DataMember] public bool _AskProtected;
		[DataMember] public bool _IsForceMVODynamic { get; set; }
		[DataMember] public bool _IsPossbileMVODynamic { get; set; }
		[DataMember] public Dictionary<int, List<string>> _PossbileFPSDefaultValue { get; set; }
		[DataMember] public bool _IsDefaultSensitiveIfTiredOut { get; set; }
		[DataMember] public bool _forceValueInRange;
		/// <summary>
		/// Excluded from binary serialization, and without DataMember it is also skipped by the
		/// data contract serializer, so it is null after either kind of deserialization.
		/// </summary>
		[NonSerialized]
		public DefaultDynProperty _defaultDynProperty;
		[DataMember] public bool _IsNonCPSField { get; set; }
		[DataMember] public bool _CopyProtected { get; set; }
		/// <summary>
		/// Private but marked DataMember, so it is still serialized; code reads and writes it
		/// through DefaultValue.
		/// </summary>
		[DataMember]
		private T _defaultValue;
		/// <summary>
		/// The data contract serializer runs no constructors or initializers, so if the payload
		/// lacks this member it deserializes as false, not true.
		/// </summary>
		[DataMember]
		public bool _Editable = true;

		[DataMember] public List<string> _PossibleMVODefaultValueList { get; set; }
		[DataMember] public List<DefaultValuePerRecordObj> _defaultValuePerRecords { get; set; }
		[DataMember] public IList<KeyValuePair<int, ValueChoiceInfo>> _valueChoiceMap { get; set; } 	
		
		public T DefaultValue
		{
			get
			{
				return this._defaultValue;
			}
			set
			{
				_defaultValue = value;
			}
		}

		[DataMember] public ProductFamily _packUsedProductFamily { get; set; }

		/// <summary>
		/// Temporary list that neither serializer keeps.
		/// </summary>
		[NonSerialized]
		public IList<string> tmpLogList;
	}
}
