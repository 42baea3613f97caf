namespace BL.Core
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Text;
    using BL.Core.Interface;
    using BL.Utility;
    using Pritatro.Common.CustomException;
    using Pritatro.CommonCPS.Server.CommonDBConstants;

    /// <summary>
    /// the base type of all kind of field
    /// </summary>
    /// <typeparam name="T">The value type of the field.</typeparam>
    [Serializable]
    [KnownType(typeof(BLBinaryField))]
    [KnownType(typeof(BLBoolField))]
    [KnownType(typeof(BLListField))]
    [KnownType(typeof(BLStringField))]
    [KnownType(typeof(BLRefField))]
    [KnownType(typeof(BLIntegerField))]
    [KnownType(typeof(BLDecimalField))]
    [DataContract(IsReference = true)]
    public class BLField<T> : BLNode, IFieldHelper where T : IComparable<T>
    {
        [DataMember]
        protected BLFieldConstData<T> _blFieldInternal = new BLFieldConstData<T>();

        // the data for a cp to save
        private object cpData;

        /// <summary>
        /// use MVO default value of this field
        /// </summary>
        [DataMember]
        protected bool _useMVODefault;

        [DataMember]
        private string lastPossibleErrorLog = string.Empty;

        /// <summary>
        /// tempary variable to record a ModifyCommand, used to combine ModifyCommand
        /// if new ModifyCommand is the same type as lastModifyCmd, will combine them
        /// </summary>
        private ModifyCommand<T> lastModifyCmd;

        /// <summary>
        /// Initializes a new instance of the <see cref="BLField<T>" /> class.
        /// this ctor is for serialization
        /// </summary>
        public BLField()
            : base(string.Empty)
        {
        }

        /// <summary>
        /// Gets the lowest public property.
        /// </summary>
        /// <param name="type">The type what we will search.</param>
        /// <param name="name">The property name.</param>
        /// <param name="isGet">get property or set property.</param>
        /// <returns>return the first match public and not static property.</returns>
        internal static PropertyInfo GetLowestPublicProperty(Type type, string name, bool isGet)
        {
            while (type != null)
            {
                PropertyInfo retPropertyInfo = type.GetProperty(name, BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance);
                if (retPropertyInfo != null)
                {
                    if (isGet && retPropertyInfo.CanRead)
                    {
                        return retPropertyInfo;
                    }

                    if (!isGet && retPropertyInfo.CanWrite)
                    {
                        return retPropertyInfo;
                    }
                }

                type = type.BaseType;
            }

            return null;
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The internal.</value>
        [IgnoreDataMember]
        internal T InternalValue { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The internal value.</value>
        [DataMember]
        private T _internalValue
        {
            get
            {
                return this.InternalValue;
            }

            set
            {
                this.InternalValue = value;
            }
        }

        /// <summary>
        /// Checks if in fixed range for invalid field.
        /// </summary>
        /// <returns>value <c>true</c> if current Field is satisfy the requirement.</returns>
        public virtual bool CheckIfInFixedRangeForInvalidField()
        {
            return true;
        }

        /// <summary>
        /// Checks the value in current range.
        /// </summary>
        /// <returns>value <c>true</c> if current Field is satisfy the requirement.</returns>
        public virtual bool CheckIfFieldValueInRange()
        {
            return true;
        }

        /// <summary> Gets or sets the default value of the field. </summary>
        /// <value> the default value of the field.</value>
        /// <exception cref="BL.Core.Exceptions.CommonException" />
        /// <exception cref="System.InvalidOperationException"> Set property error. </exception>
        public virtual T Default
        {
            get
            {
                this.CheckAccessPropertyOfDefaultNode("Default");
                var defaultValue = this._blFieldInternal.DefaultValue;
                defaultValue = this.ProcessDefaultValuePerRecord(defaultValue);
                if (this.ConDefaultValue != null)
                {
                    this.CallConstraint(this.ConDefaultValue, "Default", ref defaultValue, Interface.ConstraintLevel.FieldType);
                }

                return defaultValue;
            }

            set
            {
                if (!this.IsDefaultNode && this.Parent != null)
                {
                    if (!this.IsVirtualOrRadioSpecific)
                    {
                        throw new InvalidOperationException("Set property error");
                    }
                }
                else
                {
                    this._blFieldInternal.DefaultValue = value;
                }
            }
        }

        /// <summary>
        /// create field in the same type of this field
        /// </summary>
        /// <returns> brand new field instance</returns>
        public virtual IField Make()
        {
            var type = this.GetType();
            return type.Assembly.CreateInstance(type.FullName) as IField;
        }

        /// <summary>
        /// Pres the check by element.
        /// </summary>
        /// <param name="setValue">The set value.</param>
        /// <returns>
        ///   <c>true</c> if the value passes the element check.
        /// </returns>
        protected virtual bool DoPreCheckByElement(ref T setValue)
        {
            return true;
        }

        /// <summary>
        /// parse the string to value
        /// </summary>
        /// <param name="strValue">the value in string format</param>
        /// <param name="tValue">output parameter of the value</param>
        /// <returns> sucess or fail</returns>
        public virtual bool TryParseStringValueToValue(string strValue, out T tValue)
        {
            tValue = default(T);
            return false;
        }

        internal virtual ArrayList GetUndoAdditionalInfor()
        {
            ArrayList informations = new ArrayList();
            return informations;
        }

        internal virtual void RestoreUndoAdditionalInfor(ArrayList infors)
        {
        }

        protected void CheckAccessPropertyOfDefaultNode(string property)
        {
            if (this.IsDefaultNode && property == "Default")
            {
                throw new CommonException(CommonErrorCode.AccessProtectedProperty, string.Format(CultureInfo.InvariantCulture, "try to get {0} from default Node", property));
            }
        }

        #region properties from FldType

        public bool EditableOrignial
        {
            get
            {
                return this._blFieldInternal._Editable;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether editable.
        /// </summary>
        /// <value><c>true</c> if editable; otherwise, <c>false</c>.</value>
        public bool Editable
        {
            get
            {
                if (this.IsVirtualOrRadioSpecific)
                {
                    return false;
                }

                if (this.ConEditable != null)
                {
                    if (this.ConEditable.Count > 0)
                    {
                        bool ret = true;
                        if (this.CallConstraintSetPerAndRelationship(this.ConEditable, "Editable", ref ret, Interface.ConstraintLevel.FieldType))
                        {
                            return ret;
                        }
                    }
                }

                return this._blFieldInternal._Editable;
            }

            set
            {
                this._blFieldInternal._Editable = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the expander.
        /// </summary>
        /// <value>The name of the expander.</value>
        public string ExpanderName
        {
            get
            {
                return this._blFieldInternal._ExpanderName;
            }

            set
            {
                this._blFieldInternal._ExpanderName = value;
            }
        }

        /// <summary>
        /// Gets the analyed passive value setter.
        /// </summary>
        /// <value>The analyed passive value setter.</value>
#pragma warning disable 0618 // We will not force this warning anymore
        [Constraint("PassiveValueSetter")]
#pragma warning restore 0618 // We will not force this warning anymore
        public ConsMethodInfo ConPassiveValueSetter
        {
            [DebuggerStepThrough]
            get { return this.RetrieveSingleConsMethodInfo("PassiveValueSetter"); }
        }

        /// <summary>
        /// Gets the analyed WeakTypeTieredOut.
        /// </summary>
        /// <value>The An <see cref="BL.Core.Interface.ConsMethodInfo" /> Delegate instance.</value>
#pragma warning disable 0618 // We will not force this warning anymore
        [Constraint("WeakTypeTieredOut")]
#pragma warning restore 0618 // We will not force this warning anymore
        public ConsMethodInfo ConWeakTypeTieredOut
        {
            [DebuggerStepThrough]
            get { return this.RetrieveSingleConsMethodInfo("WeakTypeTieredOut"); }
        }

        /// <summary>
        /// Gets the con default value.
        /// </summary>
        /// <value>The con default value.</value>
#pragma warning disable 0618 // We will not force this warning anymore
        [Constraint("Default")]
#pragma warning restore 0618 // We will not force this warning anymore
        public ConsMethodInfo ConDefaultValue
        {
            [DebuggerStepThrough]
            get { return this.RetrieveSingleConsMethodInfo("Default"); }
        }

        /// <summary>
        /// Gets the meth value mask.
        /// </summary>
        /// <value>The meth value mask.</value>
#pragma warning disable 0618 // We will not force this warning anymore
        [Constraint("ValueMask")]
#pragma warning restore 0618 // We will not force this warning anymore
        public ConsMethodInfo ConValueMask
        {
            [DebuggerStepThrough]
            get { return this.RetrieveSingleConsMethodInfo("ValueMask"); }
        }

        /// <summary>
        /// Gets the value convert back.
        /// </summary>
        /// <value>The value convert back.</value>
#pragma warning disable 0618 // We will not force this warning anymore
        [Constraint("ValueConverterToSetValue")]
#pragma warning restore 0618 // We will not force this warning anymore
        public ConsMethodInfo ConValueConvertBack
        {
            [DebuggerStepThrough]
            get { return this.RetrieveSingleConsMethodInfo("ValueConverterToSetValue"); }
        }

        /// <summary>
        /// Gets the meth edit rule.
        /// </summary>
        /// <value>The meth edit rule.</value>
#pragma warning disable 0618 // We will not force this warning anymore
        [Constraint("Editable")]
#pragma warning restore 0618 // We will not force this warning anymore
        public IList<ConsMethodInfo> ConEditable
        {
            [DebuggerStepThrough]
            get { return this.RetrieveMulitpleConsMethodInfo("Editable"); }
        }

        /// <summary>
        /// Gets the meth setter check.
        /// </summary>
        /// <value>The meth setter check.</value>
#pragma warning disable 0618 // We will not force this warning anymore
        [Constraint("PreCheck4SetValue")]
#pragma warning restore 0618 // We will not force this warning anymore
        public IList<ConsMethodInfo> ConPreCheck4SetValue
        {
            [DebuggerStepThrough]
            get { return this.RetrieveMulitpleConsMethodInfo("PreCheck4SetValue"); }
        }

        /// <summary>
        /// Gets or sets the guilimit.
        /// </summary>
        /// <value>The guilimit.</value>
        public bool ForceValueInRange
        {
            get
            {
                return this._blFieldInternal._forceValueInRange;
            }

            set
            {
                this._blFieldInternal._forceValueInRange = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is key field.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is key field; otherwise, <c>false</c>.
        /// </value>
        public bool IsKeyField
        {
            get
            {
                return this._blFieldInternal._isKeyField || this.IsLimitedKeyField;
            }

            set
            {
                this._blFieldInternal._isKeyField = value;
            }
        }

        /// <summary>
        /// Determines whether the current field is typefield.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if the indicated field is typefield; otherwise, <c>false</c>.
        /// </returns>
        public bool IsTypeField
        {
            get
            {
                if (this.RecSet.IsWeakTypeTable)
                {
                    if (this.RecSet.WeakTypeFieldName == this.Name)
                    {
                        return true;
                    }
                }
                else if (this.RecSet.IsPerFixedTypeTable && this.RecSet.FixedTypeTableFieldName == this.Name)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is key field default.
        /// </summary>
        /// <value><c>true</c> if this instance is key field; otherwise, <c>false</c>.</value>
        public bool IsValueKeyFieldDefault
        {
            get
            {
                return this._blFieldInternal._isKeyFieldDefault;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is Limited key field.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is key field; otherwise, <c>false</c>.
        /// </value>
        public bool IsLimitedKeyField
        {
            get
            {
                return this._blFieldInternal._IsLimitedKeyField;
            }

            set
            {
                this._blFieldInternal._IsLimitedKeyField = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is possble mvo field.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is key field; otherwise, <c>false</c>.
        /// </value>
        public bool IsPossbileMVODynamic
        {
            get
            {
                return this._blFieldInternal._IsPossbileMVODynamic;
            }

            set
            {
                this._blFieldInternal._IsPossbileMVODynamic = value;
            }
        }

        /// <summary>
        /// Gets or sets the possble mvo value.
        /// </summary>
        /// <value>The possble mvo value.</value>
        public Dictionary<int, List<string>> PossbileFPSDefaultValue
        {
            get
            {
                return this._blFieldInternal._PossbileFPSDefaultValue;
            }

            set
            {
                this._blFieldInternal._PossbileFPSDefaultValue = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is default sensitive if tieredout.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is default sensitive if tieredout; otherwise, <c>false</c>.
        /// </value>
        public bool IsDefaultSensitiveIfTieredOut
        {
            get
            {
                return this._blFieldInternal._IsDefaultSensitiveIfTiredOut;
            }

            set
            {
                this._blFieldInternal._IsDefaultSensitiveIfTiredOut = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is mvo dynamic.
        /// </summary>
        /// <value><c>true</c>, if check the default is sutable.</value>
        public bool IsMVODynamic
        {
            get
            {
                return this._blFieldInternal._IsMVODynamic;
            }

            set
            {
                this._blFieldInternal._IsMVODynamic = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is mvo dynamic.
        /// </summary>
        /// <value><c>true</c>, if check the default is sutable.</value>
        public bool IsForceMVODynamic
        {
            get
            {
                return this._blFieldInternal._IsForceMVODynamic;
            }

            set
            {
                this._blFieldInternal._IsForceMVODynamic = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is non cps field.
        /// </summary>
        /// <value>
        ///   <c>true</c> then the field should not be send to radio.
        /// </value>
        public bool IsNonCPSField
        {
            get
            {
                return this._blFieldInternal._IsNonCPSField;
            }

            set
            {
                this._blFieldInternal._IsNonCPSField = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether cur value is default value.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if current value is same as the defined default value in CSV, otherwise, <c>false</c>.
        /// </value>
        public bool CurValueIsDefaultValue
        {
            get
            {
                if (this.ConManager.LastConsMethodInfoCheckProperty == "Valid")
                {
                    return this.CheckIfValueEqualDefaultValue();
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets or sets the possible mvo default value list
        /// </summary>
        /// <value>
        /// list of possible mvo default value
        /// </value>
        public List<string> PossibleMVODefaultValueList
        {
            get
            {
                return this._blFieldInternal._PossibleMVODefaultValueList;
            }

            set
            {
                this._blFieldInternal._PossibleMVODefaultValueList = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is ask protected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is ask protected; otherwise, <c>false</c>.
        /// </value>
        public bool IsAskProtected
        {
            get
            {
                return this._blFieldInternal._AskProtected;
            }

            set
            {
                this._blFieldInternal._AskProtected = value;
            }
        }

        /// <summary>
        /// Gets or sets the dynamic default property.
        /// </summary>
        /// <value>
        /// The dynamic default property.
        /// </value>
        public Interface.DefaultDynProperty DefaultDynProperty
        {
            get
            {
                return this._blFieldInternal._defaultDynProperty;
            }

            set
            {
                this._blFieldInternal._defaultDynProperty = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is copy protected.
        /// </summary>
        /// <value><c>true</c> if this instance is copy protected; otherwise, <c>false</c>.</value>
        public bool CopyProtected
        {
            get
            {
                return this._blFieldInternal._CopyProtected;
            }

            set
            {
                this._blFieldInternal._CopyProtected = value;
            }
        }

        public IList<string> TmpLog
        {
            get
            {
                if (this._blFieldInternal.tmpLogList == null
                    || this._blFieldInternal.tmpLogList.Count == 0)
                {
                    return null;
                }

                return this._blFieldInternal.tmpLogList;
            }
        }

        #endregion properties from FldType

        /// <summary>
        /// Gets or sets the ProductFamily pack used
        /// </summary>
        public ProductFamily PackUsedProductFamily
        {
            get
            {
                return this._blFieldInternal._packUsedProductFamily;
            }

            set
            {
                this._blFieldInternal._packUsedProductFamily = value;
            }
        }

        /// <summary>
        /// add to temp log.
        /// </summary>
        /// <param name="log">The log.</param>
        [Conditional("DEBUG")]
        public void AddToTempLog(string log)
        {
            IList<string> logList = null;
            if (this._blFieldInternal.tmpLogList == null)
            {
                this._blFieldInternal.tmpLogList = new List<string>();
            }

            logList = this._blFieldInternal.tmpLogList;
            if (logList.Contains(log))
            {
                return;
            }

            logList.Add(log);
        }

        /// <summary> Gets or sets the cp value. </summary>
        /// <value> the cp value.</value>
        public object CPValue
        {
            get
            {
                CheckIfAllowToAccessCPValueProperty(this);
                return this.cpData;
            }

            set
            {
                CheckIfAllowToAccessCPValueProperty(this);
                this.cpData = ConvertCpValue(value, this.cpData);
            }
        }

        /// <summary>
        /// Checks if call cpvalue in cons get, which should be nice not allow.
        /// </summary>
        /// <param name="blNode">The bl node.</param>
        /// <exception cref="CommonException">Access Value In Se to be false.</exception>
        private static void CheckIfAllowToAccessCPValueProperty(BLNode blNode)
        {
            if (blNode.IsNodesValidatingOngoing)
            {
                throw new CommonException(CommonErrorCode.AccessProtectedProperty, string.Format(CultureInfo.InvariantCulture, "[ConsChecking- BC2004] Access CP Value in Constraint should not be allowed. {0}", blNode.FullPath));
            }
        }

        /// <summary>
        /// Converts a number to the given numeric type.
        /// </summary>
        /// <param name="value">The value to be converted.</param>
        /// <param name="legacyType">The target type.</param>
        /// <returns>The converted value.</returns>
        private static object ConvertNumber(object value, Type legacyType)
        {
            if (legacyType == typeof(byte))
            {
                return System.Convert.ToByte(value, CultureInfo.InvariantCulture);
            }

            if (legacyType == typeof(sbyte))
            {
                return System.Convert.ToSByte(value, CultureInfo.InvariantCulture);
            }

            if (legacyType == typeof(short))
            {
                return System.Convert.ToInt16(value, CultureInfo.InvariantCulture);
            }

            if (legacyType == typeof(ushort))
            {
                return System.Convert.ToUInt16(value, CultureInfo.InvariantCulture);
            }

            if (legacyType == typeof(int))
            {
                return System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }

            if (legacyType == typeof(uint))
            {
                return System.Convert.ToUInt32(value, CultureInfo.InvariantCulture);
            }

            if (legacyType == typeof(ulong))
            {
                return System.Convert.ToUInt64(value, CultureInfo.InvariantCulture);
            }

            if (legacyType == typeof(long))
            {
                return System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }

            return System.Convert.ChangeType(value, legacyType, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Copies the source bytes into the destination array.
        /// A longer destination whose length is a multiple of the source length is filled by repeating the source;
        /// a shorter destination receives the trailing bytes of the source.
        /// </summary>
        /// <param name="destArray">The destination array.</param>
        /// <param name="sourceArray">The source array.</param>
        private static void CopyArray(byte[] destArray, byte[] sourceArray)
        {
            if (sourceArray.Length == 0)
            {
                return;
            }

            if (destArray.Length > sourceArray.Length)
            {
                if (destArray.Length % sourceArray.Length == 0)
                {
                    for (int index = 0; index < destArray.Length; index++)
                    {
                        destArray[index] = sourceArray[index % sourceArray.Length];
                    }

                    return;
                }

                Array.Copy(sourceArray, 0, destArray, 0, sourceArray.Length);
                return;
            }

            Array.Copy(sourceArray, sourceArray.Length - destArray.Length, destArray, 0, destArray.Length);
        }

        /// <summary>
        /// Converts a string in boolean or integer format to a boolean.
        /// </summary>
        /// <param name="strVal">The string value.</param>
        /// <returns>The boolean value.</returns>
        private static bool ConvertBoolStr(string strVal)
        {
            bool result;
            if (bool.TryParse(strVal, out result))
            {
                return result;
            }

            return int.Parse(strVal, CultureInfo.InvariantCulture) != 0;
        }

        /// <summary>
        /// Convert a value into the type of the legacy cp value.
        /// </summary>
        /// <param name="value">The value to be converted.</param>
        /// <param name="legacyCpValue">The legacy cp value whose type <paramref name="value"/> will be converted to.</param>
        /// <returns>The original value converted to the type of <paramref name="legacyCpValue"/>.</returns>
        /// <remarks>
        /// The cross conversion types which are allowed are:<br/>
        /// 1. string, number or byte array to Boolean (a byte array is true when any byte is not 0);<br/>
        /// 2. Boolean or number to byte array;<br/>
        /// 3. Boolean, string, number or byte array to number.
        /// </remarks>
        /// <exception cref="OverflowException">value is outside the range of the legacy type.</exception>
        /// <exception cref="CommonException">Requested conversion to or from string is not allowed.</exception>
        private static object ConvertCpValue(object value, object legacyCpValue)
        {
            if (value == null)
            {
                return null;
            }

            if (legacyCpValue == null)
            {
                return value;
            }

            if (object.ReferenceEquals(value, legacyCpValue) || value.Equals(legacyCpValue))
            {
                return legacyCpValue;
            }

            byte[] bValue = value as byte[];
            Type legacyType = legacyCpValue.GetType();
            Type newType = value.GetType();
            byte[] legacyCpBytes = legacyCpValue as byte[];

            if (legacyType == newType)
            {
                if (newType == typeof(byte[]))
                {
                    var ret = legacyCpBytes.Clone() as byte[];
                    var value4copy = bValue;
                    CopyArray(ret, value4copy);
                    return ret;
                }

                return value;
            }

            if (legacyType == typeof(Boolean))
            {
                if (newType == typeof(string))
                {
                    return ConvertBoolStr(value.ToString());
                }

                if (newType == typeof(byte[]))
                {
                    foreach (var item in bValue)
                    {
                        if (item != 0)
                        {
                            return true;
                        }
                    }

                    return false;
                }

                return System.Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
            }
            else if (legacyType == typeof(string))
            {
                throw new CommonException(CommonErrorCode.ErrorCpvalue, "do not know how to conert CP Value: legacyType == typeof(string)");
            }
            else if (legacyType == typeof(byte[]))
            {
                if (legacyCpBytes.Length == 0)
                {
                    return legacyCpBytes;
                }

                if (newType == typeof(Boolean))
                {
                    if ((Boolean)value)
                    {
                        legacyCpBytes[legacyCpBytes.Length - 1] = 1;
                    }
                    else
                    {
                        legacyCpBytes[legacyCpBytes.Length - 1] = 0;
                    }
                }
                else if (newType == typeof(string))
                {
                    throw new CommonException(CommonErrorCode.ErrorCpvalue, "do not know how to conert CP Value: newType == typeof(string)");
                }
                else
                {
                    DataCvt.ConvertNum2ByteArray(value, legacyCpBytes);
                }

                return legacyCpBytes;
            }
            else if (Type.GetTypeCode(legacyType) == TypeCode.Object)
            {
                return value;
            }
            else
            {
                if (newType == typeof(Boolean))
                {
                    byte legacyByte = (byte)((Boolean)value ? 1 : 0);
                    return ConvertNumber(legacyByte, legacyType);
                }
                else if (newType == typeof(string))
                {
                    return System.Convert.ChangeType(value, legacyType, CultureInfo.InvariantCulture);
                }
                else if (newType == typeof(byte[]))
                {
                    return DataCvt.ConvertByteArray2Num(bValue, legacyType);
                }
                else if (Type.GetTypeCode(newType) == TypeCode.Object)
                {
                    return value;
                }
                else
                {
                    return ConvertNumber(value, legacyType);
                }
            }
        }

        /// <summary> Gets a value indicating whether cur value is default value. </summary>
        /// <value>
        /// <c>true</c> if current value is same as the defined default value in CSV, otherwise, <c>false</c>.
        /// </value>
        /// <exception cref="BL.Core.Exceptions.CommonException" />
        public bool IsCurValueIsDefaultValue
        {
            get
            {
                if (this.UseMVODefault)
                {
                    return true;
                }

                return this.CheckIfValueEqualDefaultValue();
            }
        }

        /// <summary> Gets a value indicating whether editable in the UI. </summary>
        /// <value> <c>true</c> if [UI editable]; otherwise, <c>false</c>. </value>
        /// <exception cref="BL.Core.Exceptions.CommonException" />
        public bool UIEditable
        {
            get
            {
                this.DocumentHelper.CheckIfLockByOthers();
                if (this.DocumentHelper.IsLocked)
                {
                    return false;
                }

                if (this.IsVirtualOrRadioSpecific)
                {
                    return false;
                }

                if (this.Applicable)
                {
                    if (this.Editable)
                    {
                        return true;
                    }

                    if (!this.UIValid)
                    {
                        if (this.UIVisible)
                        {
                            if (this.EditableOrignial)
                            {
                                if (!this.IsKeyField)
                                {
                                    if (!this.IsTypeField)
                                    {
                                        if (this.ConPassiveValueSetter == null)
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Check if tieed out and need to Check if Default Value of Tiered out field is sensitive.
        /// </summary>
        /// <returns>true if condition valid</returns>
        /// <exception cref="BL.Core.Exceptions.CommonException" />
        public bool IsTieredOutAndTieredOutDefaultValueSensitive()
        {
            if (!this.IsDefaultSensitiveIfTieredOut)
            {
                return false;
            }

            if (!this.Document.IsCurConfiguationWiMVO)
            {
                return false;
            }

            if (this.IsNonCPSField)
            {
                return false;
            }

            if (!this.TieredOut && !PropertyUtility.GetTieredOutPropertyFromRecSet(this))
            {
                return false;
            }

            if (this.IsVirtual)
            {
                return false;
            }

            if (this is IRefField && (!(this as IRefField).IsCurDefaultValuePrependValue()))
            {
                return false;
            }

            if (this is IStrField)
            {
                if (!(this as IStrField).IsIPAddrField)
                {
                    return false;
                }

                if ((this as IStrField).IsKeyField)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Determines whether current value has the possible value for FPS (but not add MVO yet).
        /// The parent should be the record with index, and the dictionory is probided by the INodeCallback.
        /// </summary>
        /// <returns>
        /// return true if the possible value, else return false
        /// </returns>
        /// <exception cref="BL.Core.Exceptions.CommonException" />
        public bool IsFPSPossibleDefaultValue()
        {
            if (this.PossbileFPSDefaultValue == null || this.PossbileFPSDefaultValue.Count == 0)
            {
                return false;
            }

            int recIndex = (this.Parent as IRecord).RecNum + 1;
            if (this.PossbileFPSDefaultValue.ContainsKey(recIndex))
            {
                return this.CheckSourceIsInTarget(this.PossbileFPSDefaultValue[recIndex], this.StrValueCultureInsensitive);
            }

            if (this.PossbileFPSDefaultValue.ContainsKey(-1))
            {
                return this.CheckSourceIsInTarget(this.PossbileFPSDefaultValue[-1], this.StrValueCultureInsensitive);
            }

            return false;
        }

        /// <summary>
        /// Determines whether the source is in target.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="source">The source.</param>
        /// <returns>
        ///   <c>true</c> if [is source in target] [the specified target]; otherwise, <c>false</c>.
        /// </returns>
        private bool CheckSourceIsInTarget(List<string> target, string source)
        {
            if (this is BLDecimalField) // for decimal only use decimal of math value
            {
                var ret = false;
                foreach (var item in target)
                {
                    ret = decimal.Compare(item.TryParseEx<decimal>(), source.TryParseEx<decimal>()) == 0;
                    if (ret)
                    {
                        return true;
                    }
                }

                return ret;
            }
            else
            {
                var ret = false;
                foreach (var item in target)
                {
                    ret = item.Equals(source, StringComparison.Ordinal);
                    if (ret)
                    {
                        return true;
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// Check the default value handling if if tiered out.
        /// </summary>
        /// <returns> <c>true</c> if variance is acceptable, otherwise, return false. </returns>
        public bool CheckDefaultValueHandlingIfTieredOut()
        {
            string debuginfo = string.Format(CultureInfo.InvariantCulture, "          //Value: [{0}]  Default: [{1}]", this.Value, this.DefaultOriginal);
            if (this.IsRadioSpecific)
            {
                return true;
            }

            if (this.IsCurValueIsDefaultValue || this.IsFPSPossibleDefaultValue())
            {
                return true;
            }

            if ((this.ResideProductFamily & this.Document.ProductLine) != ProductFamily.None)
            {
                // Real Error: tiered out value is different from default, and different from mvo default
                this.SetInvalidErrorInternal(CPSErrorCodes.ValueInvalidOfTieredOutWiDefaultDif);
            }
            else
            {
                // ignore case: for field not reside current packs
                this.SetInvalidErrorInternal(CPSErrorCodes.ValueInvalidOfTieredOutWiDefaultDif_NotResideCurSw);
            }

            return false;
        }

        /// <summary> Gets a value indicating whether this instance is ui valid. WARNING: (DO NOT TOUCH IT) </summary>
        /// <value><c>true</c> if this instance is ui valid; otherwise, <c>false</c>.</value>
        ///   Handles MYWSPM01988541 - Improve display time for fetching GFP data.
        ///   This method is called to calculate number of errors generated - invoked from UIEditable for every field.
        ///   - Valid property is checked , then value is fetched for validation.
        ///   - If possibility of returning earlier abrupt lead to some issue [Please do study the call flow before taking any  [out] decesion.]
        ///   - At least once we have fetch the value for validation, so that no issue happens.
        public override bool UIValid
        {
            get
            {
                if (this.IsRadioSpecific && !this.Document.IsCurConfiguationWiMVO)
                {
                    return true;
                }

                if (this.IsNonCPSField)
                {
                    return true;
                }

                if (!this.IsPackPBAUsed)
                {
                    return true;
                }

                if (this.Document.DocMode == DocMode.Single && !this.IsInheritedPBAUsed)
                {
                    return true;
                }

                bool isVal = this.Valid; // Fetch the Valid condition.
                if (!isVal && !this.IsCurDocumentUsed)
                {
                    return true;
                }

                if (this.Document.IsCurConfiguationWiMVO && this.IsTieredOutAndTieredOutDefaultValueSensitive())
                {
                    // Sim usage mode QTP case need invalid for it also
                    if (this.CheckDefaultValueHandlingIfTieredOut())
                    {
                        return true;
                    }

                    this._uiInvalidError = this._tempInvalidError;
                    this._tempInvalidError = null;

                    return false;
                }

                // Need to do statement here when tieredout check is OK
                this._uiInvalidError = null;

                this.DocumentHelper.CheckIfLockByOthers();
                if (isVal)
                {
                    return true;
                }

                if (this.Applicable)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary> Gets or sets the value of the field.</summary>
        /// <value> the value of the field.</value>
        /// <remarks> Value should be always not null, retrieve a null number field(IntegerField, DecimalField, BitField) will raise exception.
        /// Use Limited<T> class if your field value can be null.</remarks>
        /// <exception cref="BL.Core.Exceptions.CommonException" />
        /// <exception cref="System.ArgumentNullException"> Raise if value retrieved is null. </exception>
        /// <exception cref="BL.Core.Exceptions.CommonException">
        /// Raise if value to be set is null.
        /// </exception>
        /// <exception cref="BL.Core.Exceptions.CommonException">
        /// Raise if store read only document.
        /// </exception>
        /// <exception cref="System.InvalidCastException"> </exception>
        /// <exception cref="System.NotSupportedException">database restored from a dump date only allow read</exception>
#pragma warning disable 0809 // Obsolete member overrides non-obsolete member
        public T Value
#pragma warning restore 0809 // Obsolete member overrides non-obsolete member
        {
            get
            {
                this.CheckIfAllowToAccessValue();

                this.CheckAndAddDependency();

                if (this.UseMVODefault)
                {
                    return this.Default;
                }

                if (this.ConValueMask != null)
                {
                    this.ConManager.ConsChecking.CheckIfAllowToAccessValueOfValueMaskField(this, this.ConManager.LastConsMethodInfo);
                    var value = this.Default;
                    this.CallConstraint(this.ConValueMask, "ValueMask", ref value, Interface.ConstraintLevel.FieldType);
                    return value;
                }

                return this.InternalValue;
            }

            set
            {
                this.ConManager.ConsChecking.CheckIfAllowToChangeFieldsValueByElementChecking(this);
                if (this.IsNodesValidatingOngoing)
                {
                    // do additional cons checking (only for cons-method invoked in the current validation context)
                    this.ConManager.ConsChecking.CheckIfAllowToChangeValue(this, this.ConManager.checkNode, this.ConManager.LastConsMethodInfo, this.ConManager.LastConsMethodInfoCheckProperty);
                }

                this.ActionSetFieldValue(value, false);
            }
        }

        /// <summary>
        /// Validates XXXX.
        /// </summary>
        /// <exception cref="AccessProtectedProperty">The Value/StrValue and InvalidError can not use in PreCheck4SetValue cons during the setup of dependencies in any Constraint Mode<see cref="Interface.ConstraintMode"/></exception>
        /// <exception cref="AccessProtectedProperty">The Value/StrValue and InvalidError can not use in InvalidError cons during the setup of dependencies in any Constraint Mode<see cref="Interface.ConstraintMode"/></exception>
        private void CheckIfAllowToAccessValue()
        {
            this.ConManager.ConsChecking.CheckIfAllowToAccessFieldsValueByElementChecking(this);
            this.ConManager.ConsChecking.LogAccessValue(this);
            if (this.ConManager.LastConsMethodInfo != null)
            {
                if (this.UseMVODefault && !((IBLDocument)this.DocumentHelper).IsCurConfiguationWiMVO)
                {
                    this.ConManager.FlagConsLogicAccessMVODefaultFields = true;
                }

                this.ConManager.ConsChecking.CheckIfAllowToAccessValue(this, this.ConManager.checkNode, this.ConManager.LastConsMethodInfo,  this.ConManager.LastConsMethodInfoCheckProperty);
            }
        }

        /// <summary>
        ///    <para>Sets the value of the field, without any check.</para>
        /// </summary>
        /// <param name="val">The new value of field.(Please refer to <see cref="Value" /> for sets value normally)</param>
        /// <remarks> This method will set field to new value, even if the new value is not satisfied current
        /// constraint. This method should be used carefully.</remarks>
        public virtual void ForceSetValue(T val)
        {
            this.ActionSetFieldValue(val, true);
        }

        /// <summary>
        /// register for change.
        /// </summary>
        /// <exception cref="AccessProtectedProperty">The Value can not use in Cons during the setup of dependencies in a Checker</exception>
        /// <exception cref="AccessProtectedProperty">The checker of the Value can not use in Cons during the setup of dependencies in a Checker</exception>
#pragma warning disable CA1502 // AvoidExcessiveComplexity
        public override void RegisterForChangeInternal()
#pragma warning restore CA1502 // AvoidExcessiveComplexity
        {
            // Check if it's allowed to access the value of this field.
            this.CheckIfAllowToAccessValue();

            // According to the rule, step 6) 2., a field should be exposed into the checking order.
            this.CheckAndAddDependency();
        }

        /// <summary>
        /// do check for setUpdepMode.
        /// </summary>
        /// <returns>true if condition valid</returns>
        private bool DoPreCheckUponSetupDepMode()
        {
            if (this.IsNodesValidatingOngoing && this.ConManager.ConsValidationMode.HasFlag(ValidationMode.ValidateOnly))
            {
                if (!this.IsVirtualOrRadioSpecific)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// do check for resEditEule.
        /// </summary>
        /// <returns>true if condition valid</returns>
        private bool DoPrecheckUponResEditRule()
        {
            // NOT check document/node edit mode for internal setting, NodesValidatingOngoing means value setting from cons method
            return this.IsNodesValidatingOngoing || this.DocumentHelper.CheckIfSatisfyRestrictedEditRule(this);
        }

        /// <summary>
        /// Actions the set field value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="skipPreCheck">if set to <c>true</c> [skip pre check].</param>
        /// <exception cref="CommonException"> If set value error raise this exception.</exception>
        private void ActionSetFieldValue(T value, bool skipPreCheck)
        {
            if (!this.DoPrecheckUponResEditRule())
            {
                return;
            }

            // no need to call set value, as the old value equal to target value
            if (!this.IsDifferentValue(value))
            {
                return;
            }

            try
            {
                // RFSetup:10  Starting from document edit operation, all nodes shall not be ready to edit, including nodes in DUAL CPS and 2nd CPS
                // RFSetup:11  This shall be valid for as well in case the nodes already in tiered out status. When nodes are tiered out, Cons logics still need to access data.
                // RFSetup:12  Starting from document edit operation, all nodes shall not be ready to edit, including nodes in DUAL CPS and2nd CPS
                this.DocumentHelper.Lock();

                if (!this.DoInternalPreCheck(ref value))
                {
                    return;
                }

                if (!this.IsNodesValidatingOngoing && !skipPreCheck)
                {
                    if (!this.DoPreCheckByCons(value))
                    {
                        return;
                    }

                    // Execute Value converter back to set value constraint if possible
                    this.DoValueConverterBackToSetValueIfNeed(ref value);
                }

                try
                {
                    this.DoSetValue(value);
                }
                catch (Exception e)
                {
                    // Can not set value
                    throw new CommonException(CommonErrorCode.NotAllowToSetValue, e);
                }
            }
            finally
            {
                // RFSetup:10  Starting from document edit operation, all nodes shall not be ready to edit, including nodes in DUAL CPS and 2nd CPS
                // RFSetup:11  This shall be valid for as well in case the nodes already in tiered out status. When nodes are tiered out, Cons logics still need to access data.
                // RFSetup:12  Starting from document edit operation, all nodes shall not be ready to edit, including nodes in DUAL CPS and 2nd CPS
                this.DocumentHelper.Unlock();
            }
        }

        /// <summary>
        /// do set value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <exception cref="CommonException">Dep Invalid Error.</exception>
        /// <exception cref="CommonException">Do Not allowed Ongoing validation to setup dependency</exception>
        /// <exception cref="CommonException">Forbidden to do establish dependency</exception>
        /// <exception cref="CommonException">Forbidden to do establish dependency</exception>
        /// <exception cref="CommonException">Forbidden to do establish dependency</exception>
        /// <exception cref="CommonException">Forbidden to do establish dependency</exception>
        protected void DoSetValue(T value)
        {
            IRecord oldRecord = null;

            if (this is IRefField)
            {
                oldRecord = (this as BLRefField).selRecord;
            }

            if (this.MarkForUndo)
            {
                this.lastModifyCmd = new ModifyCommand<T>(this, value);
                this.DocumentHelper.RecordCmd(this.lastModifyCmd);
            }
            else
            {
                this.InternalValue = value;
            }

            if (this is IRefField)
            {
                (this as BLRefField).UpdateSelRecord();
            }

            if (this.DocOperationMode != OperationMode.Construct)
            {
                if (this.ConManager != null)
                {
                    this.ConManager.WillValidCheck(this, this);

                    if (this.IsNodesValidatingOngoing)
                    {
                        this.IsValueChangedDuringValueSetter = true;
                    }

                    this.TriggerDependency();
                    if (this.IsKeyField)
                    {
                        (this.RecSet as BLRecSet).SetKeyFieldsMgr.ValidateRecSetShallCheckKeyFields(this.RecSet as BLRecSet, this);
                    }

                    if (this is IRefField)
                    {
                         var blRef = this as BLRefField;

                         if (oldRecord != null)
                         {
                             (oldRecord.RecSet as BLRecSet).TriggerRefRecordSenstiveField(this, oldRecord.UUID);
                         }

                         if (blRef.selRecord != null)
                         {
                            (blRef.selRecord.RecSet as BLRecSet).TriggerRefRecordSenstiveField(this, blRef.InternalValue);
                         }
                    }
                }

                if (!this.IsNodesValidatingOngoing)
                {
                    this.CheckConstraints();
                }
            }
        }

        /// <summary>
        /// do internal check.
        /// </summary>
        /// <param name="Value">The value.</param>
        /// <returns>true if condition valid</returns>
        private bool DoInternalPreCheck(ref T Value)
        {
            if (!this.DoPreCheckUponSetupDepMode())
            {
                return false;
            }

            if (this.DocumentHelper.OperationMode == OperationMode.Edit
                && !this.IsNodesValidatingOngoing
                && !((BLDocument)this.Document).IsInEditSuspendMode
                && !this.DoPreCheckByElement(ref Value))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// do pre check.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>true if condition valid</returns>
        /// <exception cref="CommonException">PC Error</exception>
        private bool DoPreCheckByCons(T value)
        {
            // Execute cons method "PreCheck4SetValue" if any when outside all cons methods.
            if (this.ConPreCheck4SetValue != null && !this.IsInConstructMode)
            {
                try
                {
                    this.DisableDepReg();
                    bool ret = true;
                    if (this.ConPreCheck4SetValue.Count > 0)
                    {
                        this.CallConstraintSetPerAndRelationship(this.ConPreCheck4SetValue, "PreCheck4SetValue", ref ret, value, Interface.ConstraintLevel.FieldType);
                        return ret;
                    }
                    else
                    {
                        return ret;
                    }
                }
                catch (Exception e)
                {
                    var log = LogManager.GetLogger("Core_Logger");
                    log.Error(e, "[ConsChecking - BC2014] {0}: PreCheck4SetValue  error", this.FullRelPath);
                    if (this.Document.IsTestMode)
                    {
                        throw;
                    }

                    return false;
                }
                finally
                {
                    this.EnableDepReg();
                }
            }

            return true;
        }

        /// <summary>
        /// do Value Converter Back to Set Value if need.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <exception cref="CommonException">Set Value convert back error</exception>
        /// <exception cref="CommonException">Set Value convert back error</exception>
        private void DoValueConverterBackToSetValueIfNeed(ref T value)
        {
            if (this.ConValueConvertBack != null && !this.IsInConstructMode)
            {
                try
                {
                    this.DisableDepReg();
                    var convertedValue = value;
                    this.CallConstraint(this.ConValueConvertBack, "ValueConverterToSetValue", ref convertedValue, new object[] { value }, Interface.ConstraintLevel.FieldType);
                    value = convertedValue;
                    return;
                }
                catch (Exception e)
                {
                    var log = LogManager.GetLogger("Core_Logger");
                    log.Error(e, "[ConsChecking - BC2014] {0}: Value Convertor Back to set Value  error", this.FullPath);
                    if (this.Document.IsTestMode)
                    {
                        throw;
                    }

                    return;
                }
                finally
                {
                    this.EnableDepReg();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether mvo applicable.
        /// </summary>
        /// <value><c>true</c> if [MVO applicable]; otherwise, <c>false</c>.</value>
        public bool MVOApplicable
        {
            [DebuggerStepThrough]
            get
            {
                this.ConManager.ConsChecking.CheckIfAllowToAccessMVOApplicableProperty(this.ConManager.LastConsMethodInfo, this.ConManager.LastConsMethodInfoCheckProperty, this);
                bool curState = this.ConManager.lastConsManager.AllowMultipileCons;
                try
                {
                    this.ConManager.lastConsManager.AllowMultipileCons = true; // any element depends node not valid, will cause un-edit this, so this kind of errors should be ignored when retrieve applicable property.
                    return this.Applicable;
                }
                finally
                {
                    this.ConManager.lastConsManager.AllowMultipileCons = curState;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [mark for undo].
        /// </summary>
        /// <value><c>true</c> if [mark for undo]; otherwise, <c>false</c>.</value>
        internal override bool MarkForUndo
        {
            [DebuggerStepThrough]
            get
            {
                if (this._documentBase != null)
                {
                    if (((BLDocument)this.Document).IsInEditSuspendMode)
                    {
                        return false;
                    }

                    return this.DocumentHelper.MarkForUndo;
                }

                return false;
            }
        }

        /// <summary>
        /// Processes the default value per record.
        /// </summary>
        /// <param name="tempDefaultValue">The temp default value.</param>
        /// <returns>The current defalut value</returns>
        protected T ProcessDefaultValuePerRecord(T tempDefaultValue)
        {
            if (this.DefaultValuePerRecords != null)
            {
                foreach (DefaultValuePerRecordObj defaultValueConstraintObj in this.DefaultValuePerRecords)
                {
                    if (defaultValueConstraintObj.TopRecordNumber == -1 || defaultValueConstraintObj.TopRecordNumber == this.TopRecord.RecNum)
                    {
                        if (this.Parent == this.TopRecord)
                        {
                            if (defaultValueConstraintObj.DefaultValues.Count > 1)
                            {
                                throw new CommonException(CommonErrorCode.InitializeError, " default value error");
                            }

                            return (T)Convert.ChangeType(defaultValueConstraintObj.DefaultValues[0], typeof(T), CultureInfo.InvariantCulture);
                        }

                        foreach (KeyValuePair<int, string> keyPairValue in defaultValueConstraintObj.DefaultValues)
                        {
                            if ((this.Parent as IRecord).RecNum == keyPairValue.Key)
                            {
                                return (T)Convert.ChangeType(keyPairValue.Value, typeof(T), CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
            }

            return tempDefaultValue;
        }

        /// <summary>
        /// Returns the original default value directly from the CSV - w/o considering default value per record.
        /// </summary>
        public T DefaultOriginal
        {
            get
            {
                var defaultValue = this._blFieldInternal.DefaultValue;
                defaultValue = this.ProcessDefaultValuePerRecord(defaultValue);
                return defaultValue;
            }
        }

        /// <summary>
        /// Sets the MVO default internal.
        /// </summary>
        /// <param name="newValue">if set to <c>true</c> [new value].</param>
        public void SetMVODefaultInternal(bool newValue)
        {
            this._useMVODefault = newValue;
        }

        /// <summary> Gets the string value of the field in Invariant culture, used by ConsMethod.  </summary>
        /// <value> the string value of the field in Invariant culture. </value>
        public string StrValueCultureInsensitive
        {
            get
            {
                this.ConManager.ConsChecking.checkIfAccessFromConsMethod(this, this.ConManager.checkNode, this.ConManager.LastConsMethodInfo, "StrValue");
                return Convert.ToString(this.Value, CultureInfo.InvariantCulture);
            }
        }

        public bool IsWeakTypeTieredOut
        {
            get
            {
                if (this.IsDefaultNode)
                {
                    return false;
                }

                if (this.ConWeakTypeTieredOut != null)
                {
                    bool ret = false;
                    var b = this.CallWeakTypeConsIfHas(ref ret);
                    if (b)
                    {
                        return ret;
                    }
                }

                return false;
            }
        }

        public bool CallWeakTypeConsIfHas(ref bool ret)
        {
            if (this.IsDefaultNode)
            {
                return false;
            }

            if (this.ConWeakTypeTieredOut == null)
            {
                return false;
            }

            IListField weakTypeField = null;
            bool b = false;
            weakTypeField = this.GetWeakTypeFieldOfSet();
            if (weakTypeField != null)
            {
                b = this.CallConstraint(this.ConWeakTypeTieredOut, "WeakTypeTieredOut", ref ret, new object[] { weakTypeField.Value }, Interface.ConstraintLevel.FieldType);
            }

            return b;
        }

        private IListField GetWeakTypeFieldOfSet()
        {
            IListField weakTypeField = null;
            if (this.RecSet.IsWeakTypeTable)
            {
                weakTypeField = this.GetSibling(this.RecSet.WeakTypeFieldName) as IListField;
            }
            else if (this.TopRecSet.IsWeakTypeTable)
            {
                Debug.Assert(this.TopRecord != null, "Weak set must belongs to some record.");
                weakTypeField = (this.TopRecord as INodePath).GetField(this.TopRecSet.WeakTypeFieldName) as IListField;
            }

            return weakTypeField;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use MVO default].
        /// </summary>
        /// <value><c>true</c> if [use MVO default]; otherwise, <c>false</c>.</value>
        public bool UseMVODefault
        {
            [DebuggerStepThrough]
            get
            {
                return this._useMVODefault;
            }

            [DebuggerStepThrough]
            set
            {
                var newValue = value;
                if (newValue == this._useMVODefault)
                {
                    return;
                }

                if (this.MarkForUndo)
                {
                    UseMVODefaultCommand cmd = new UseMVODefaultCommand(this, value);
                    this.DocumentHelper.RecordCmd(cmd);
                }
                else
                {
                    this._useMVODefault = value;
                }

                this.DoSetValue(this.Default);
            }
        }

        public List<DefaultValuePerRecordObj> DefaultValuePerRecords
        {
            get
            {
                return this._blFieldInternal._defaultValuePerRecords;
            }

            set
            {
                this._blFieldInternal._defaultValuePerRecords = value;
            }
        }

        /// <summary> Reset current field value to  default value.</summary>
        /// <remarks>
        /// if field can't be set to default value, this method will do nothing.
        /// </remarks>
        /// <exception cref="BL.Core.Exceptions.CommonException" />
        /// <exception cref="BL.Core.Exceptions.CommonException">
        /// This field value is restricted by other products.
        /// </exception>
        /// <exception cref="BL.Core.Exceptions.CommonException">
        /// This method shouldn't be called inside constructing mode.
        /// </exception>
        public void Reset()
        {
            try
            {
                this.ConManager.ConsChecking.DisableConsChecking();
                this.Reset(false);
            }
            finally
            {
                this.ConManager.ConsChecking.EnableConsChecking();
            }
        }

        /// <summary>
        /// Reset
        /// </summary>
        /// <param name="force">ignore edit mode(accespt only)</param>
        public void Reset(bool force)
        {
            if (this.IsMVODynamic)
            {
                this.UseMVODefault = true;
                return;
            }
            else
            {
                this.ActionSetFieldValue(this.Default, force);
            }
        }

        /// <summary>
        /// Determines whether this instance [can reset].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can reset]; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="BL.Core.Exceptions.CommonException">
        /// This method shouldn't be called inside constructing mode.
        /// </exception>
        /// <exception cref="BL.Core.Exceptions.CommonException" />
        public bool CanReset()
        {
            if (this.DocOperationMode == OperationMode.Construct)
            {
                throw new CommonException(CommonErrorCode.CanNotInvokeCallInTargetOperMode, "Not call can reset during construct mode");
            }

            if (this.UseMVODefault)
            {
                return false;
            }

            if (this.IsVirtualOrRadioSpecific)
            {
                return false;
            }

            if (this.Value == null)
            {
                if (this.Default != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (this.Default == null)
                {
                    return false;
                }
                else
                {
                    if (this.Default.ToString() == this.Value.ToString())
                    {
                        return false;
                    }
                    else
                    {
                        if (this.IsKeyField || this.IsTypeField || this.ConPassiveValueSetter != null)
                        {
                            if (this.Editable)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks if value equal default value.
        /// </summary>
        /// <returns>Returns True if the value is equal to default value</returns>
        public bool CheckIfValueEqualDefaultValue()
        {
            if (this.Value == null)
            {
                if (this.Default != null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                if (this.Default == null)
                {
                    if (this.Value != null)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    if (this.Default.ToString() == this.Value.ToString())
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the debug value data.
        /// </summary>
        /// <returns>the string for debugging</returns>
        public string GetDebugValueData()
        {
            string debugInfo = string.Format(CultureInfo.InvariantCulture, "  Product Line [{0}], Field [{1}]   Cur Value: [{2}]  Default: [{3}] TieredOut: [{4}], FamilyTieredOut[{5}]",
                this.Document.ProductLine, this.URIName(), this.Value, this.Default, this.TieredOut, (this.ResideProductFamily & this.Document.ProductLine) == 0);

            return debugInfo;
        }

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <param name="v">The visitor.</param>
        public override void Accept(Visitor v)
        {
            v.VisitField(this);
        }

        /// <summary>
        /// Accepts from leaf2 top.
        /// </summary>
        /// <param name="v">The visitor.</param>
        public override void AcceptFromLeaf2Top(Visitor v)
        {
            v.VisitField(this);
            (this.Parent as BLNode).AcceptFromLeaf2Top(v);
        }

        /// <summary>
        /// Determines whether a readable public property with the given name exists.
        /// </summary>
        /// <param name="key">The property name.</param>
        /// <returns><c>true</c> if the property exists; otherwise, <c>false</c>.</returns>
        public bool PropertyExist(string key)
        {
            PropertyInfo propertyInfo = GetLowestPublicProperty(this.GetType(), key, true);
            return propertyInfo != null;
        }

        /// <summary>
        /// Gets the value of the property with the given name.
        /// </summary>
        /// <typeparam name="V">The property type.</typeparam>
        /// <param name="key">The property name.</param>
        /// <returns>The property value.</returns>
        public V GetValue<V>(string key)
        {
            return (V)this.GetValue(key);
        }

        /// <summary>
        /// Sets the value of the property with the given name.
        /// </summary>
        /// <typeparam name="V">The property type.</typeparam>
        /// <param name="key">The property name.</param>
        /// <param name="val">The new value.</param>
        /// <exception cref="CommonException">The value type does not match the property type.</exception>
        public void SetValue<V>(string key, V val)
        {
            PropertyInfo propertyInfo = GetLowestPublicProperty(this.GetType(), key, false);
            if (typeof(V) != propertyInfo.PropertyType)
            {
                throw new CommonException(CommonErrorCode.NotAllowToSetValue, "SetValue: value type is not match");
            }

            propertyInfo.SetValue(this, val, null);
        }

        /// <summary>
        /// Gets the value of the property with the given name.
        /// </summary>
        /// <param name="key">The property name.</param>
        /// <returns>The property value.</returns>
        public object GetValue(string key)
        {
            PropertyInfo propertyInfo = GetLowestPublicProperty(this.GetType(), key, true);
            return propertyInfo.GetValue(this, null);
        }

        /// <summary>
        /// Sets the value of the property with the given name, converting it to the property type if needed.
        /// </summary>
        /// <param name="key">The property name.</param>
        /// <param name="val">The new value.</param>
        /// <exception cref="CommonException">The value can not be set.</exception>
        public void SetValue(string key, object val)
        {
            try
            {
                PropertyInfo propertyInfo = GetLowestPublicProperty(this.GetType(), key, false);
                if (val.GetType() != propertyInfo.PropertyType)
                {
                    val = Convert.ChangeType(val, propertyInfo.PropertyType, CultureInfo.InvariantCulture);
                }

                propertyInfo.SetValue(this, val, null);
            }
            catch (Exception e)
            {
                throw new CommonException(CommonErrorCode.NotAllowToSetValue, e);
            }
        }

        /// <summary>
        /// Gets the value of the field.
        /// </summary>
        /// <returns>The field value.</returns>
        public object GetFieldValue()
        {
            return this.Value;
        }

        /// <summary>
        /// Gets the internal value of the field.
        /// </summary>
        /// <returns>The internal value.</returns>
        public object GetFieldInternalValue()
        {
            return this.InternalValue;
        }

        /// <summary>
        /// Sets the internal value of the field without any check.
        /// </summary>
        /// <param name="val">The new value.</param>
        public void SetFieldInternalValue(object val)
        {
            if (typeof(T) != val.GetType())
            {
                val = Convert.ChangeType(val, typeof(T), CultureInfo.InvariantCulture);
            }

            this.InternalValue = (T)val;
        }

        /// <summary>
        /// Sets the value of the field.
        /// </summary>
        /// <param name="val">The new value.</param>
        public void SetFieldValue(object val)
        {
            if (typeof(T) != val.GetType())
            {
                val = Convert.ChangeType(val, typeof(T), CultureInfo.InvariantCulture);
            }

            this.Value = (T)val;
        }

        /// <summary>  Gets the children of this node. </summary>
        /// <value> The children of this node. </value>
        /// <exception cref="BL.Core.Exceptions.CommonException" />
        public override INode[] Children
        {
            get { return new INode[0]; }
        }

        /// <summary>  Gets the child node with given name. </summary>
        /// <param name="name">the name of the child.</param>
        /// <returns>
        ///     the child node<br />
        ///     null if children don't have one with given name.
        ///   </returns>
        ///   <exception cref="BL.Core.Exceptions.CommonException" />
        /// <exception cref="BL.Core.Exceptions.CommonException">
        /// field can't have child
        /// </exception>
        public override INode GetChild(string name)
        {
            throw new CommonException(CommonErrorCode.AccessProtectedProperty, "field can't have child");
        }

        /// <summary>  Determines whether there is an existing child node with a given name. </summary>
        /// <param name="name">the name of the child.</param>
        /// <returns>
        ///     return true if the child exists<br />
        ///     return false if the child node doesn't exist
        ///   </returns>
        public override bool IsExistingChild(string name)
        {
            return false;
        }

        /// <summary>  Get the name for inode path. Normally, this is the same as
        /// the value returned from <c>INode.Name</c>. However, for elements
        /// such as anonymous records inside of anonymous recordsets, it can
        /// return the record's index within the recordset as the name for the path. </summary>
        /// <param name="builder">the StringBuilder builder</param>
        public override void GetMyNameForPath(StringBuilder builder)
        {
            base.GetMyNameForPath(builder);
        }

        /// <summary>
        /// Croweses the document property info.
        /// </summary>
        /// <returns>return the all other document's configuation used.</returns>
        public override IDictionary<string, object> ComparablePropertyInfo()
        {
            IDictionary<string, object> retList = base.ComparablePropertyInfo();

            retList.Add("Applicable", this.Applicable);
            retList.Add("Editable", this.Editable);
            retList.Add("Visible", this.Visible);
            retList.Add("StrValue", this.StrValueCultureInsensitive);

            return retList;
        }

        /// <summary>
        /// Resets the field to its initial status by clearing its dependencies.
        /// </summary>
        internal override void Reset2InitStatus()
        {
            this.ClearDependency();
        }

        /// <summary>
        /// Adds the currently validating object as a dependency of this field during validation.
        /// </summary>
        protected void CheckAndAddDependency()
        {
            if (this.IsNodesValidatingOngoing && !this.IsDisableDepReg && !object.ReferenceEquals(this, this.CurrentValidatingObj))
            {
                this.AddDependency(this.CurrentValidatingObj);
                this.ConManager.ConsChecking.CheckIfDependsSetCorrect(this.ConManager.checkNode, this, ConsCheckType.Field, this.ConManager.LastConsMethodInfo, this.ConManager.LastConsMethodInfoCheckProperty);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Determines whether [is different value] [the specified value].
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>true</c> if [is different value] [the specified value]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsDifferentValue(T value)
        {
            if (this.InternalValue == null)
            {
                return value != null;
            }

            if (this.InternalValue.Equals(value) || this.InternalValue.CompareTo(value) == 0)
            {
                return false;
            }

            return true;
        }

        private void ConsCheckingOnValueSetterOfTestCase()
        {
            if (this.Document.IsTestMode
                && !this.IsNodesValidatingOngoing
                && this.DocOperationMode == OperationMode.Edit
                && this.ConPassiveValueSetter != null)
            {
                var consInfo = this.ConPassiveValueSetter;
                if (consInfo.Enforced)
                {
                    // this is a problem cons, should be remove
                    StackTrace stackTrace = new StackTrace();
                    this.lastPossibleErrorLog = stackTrace.ToString();
                    return;
                }
                else
                {
                    if (!this.Editable)
                    {
                        // this is a okay; but checker may have problem
                        StackTrace stackTrace = new StackTrace();
                        this.lastPossibleErrorLog = stackTrace.ToString();
                    }
                }
            }
        }
    }
}
