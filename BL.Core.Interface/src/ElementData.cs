/*
 * Supplies shared building blocks of the node model. Extension methods name nodes by walking their
 * enclosing sets and derive key-field values from the record position. Attributes mark constraint
 * classes and methods with their set, level, type and run-mode flags, and ConsMethodInfo turns
 * such data into a sortable descriptor that carries its MethodInfo through serialization via
 * SerializerUtility. Value-choice lookups map between numbers and display names, and tolerant
 * numeric comparisons and pair-array conversions round this out. A change log records what a
 * document edit touched, and a visitor routes three node kinds into one operation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pritatro.Common.CustomException;
using CommonDBConstants = Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using System.Globalization;

namespace BL.Core.Interface
{
    public static class ElementDataExtension
    {
        /// <summary>
        /// Builds a dotted name from the node's name and its enclosing set names, choosing the
        /// builder by node kind. A node that is neither a field, record set nor record falls back
        /// to its plain Name. Fields are tested first, so a node implementing several of these
        /// interfaces is named as a field.
        /// </summary>
        public static string URIName(this INode blNode)
        {
            if (blNode is IField)
            {
                return BuildFieldURIName(blNode as IField);
            }

            if (blNode is IRecSet)
            {
                return BuildRecSetURIName(blNode as IRecSet);
            }

            if (blNode is IRecord)
            {
                return BuildRecordURIName(blNode as IRecord);
            }

            return blNode.Name;
        }

        /// <summary>
        /// A record is named after its holding set plus the literal "Record". A record in embedded
        /// set B whose parent A is not embedded gives "A.B.Record". When A is itself embedded
        /// inside C, the result is "C.A.B.Record". A record in non-embedded set S gives "S.Record".
        /// At most two levels of embedding are walked.
        /// </summary>
        private static string BuildRecordURIName(IRecord record)
        {
            IRecSet recSet = record.Parent as IRecSet;

            if (recSet.RecSetType == SetType.EmbededSet)
            {
                if (recSet.RecSet.RecSetType != SetType.EmbededSet)
                {
                    return String.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", recSet.RecSet.Name, recSet.Name, "Record");
                }
                else
                {
                    return String.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", recSet.RecSet.RecSet.Name, recSet.RecSet.Name, recSet.Name, "Record");
                }
            }
            else
            {
                return String.Format(CultureInfo.InvariantCulture, "{0}.{1}", recSet.Name, "Record");
            }
        }

        /// <summary>
        /// Same walk as for records without the trailing "Record". Embedded B under A gives "A.B",
        /// and if A is embedded in C it gives "C.A.B". A non-embedded set keeps its own name.
        /// </summary>
        private static string BuildRecSetURIName(IRecSet recSet)
        {
            if (recSet.RecSetType == SetType.EmbededSet)
            {
                if (recSet.RecSet.RecSetType != SetType.EmbededSet)
                {
                    return String.Format(CultureInfo.InvariantCulture, "{0}.{1}", recSet.RecSet.Name, recSet.Name);
                }
                else
                {
                    return String.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", recSet.RecSet.RecSet.Name, recSet.RecSet.Name, recSet.Name);
                }
            }
            else
            {
                return String.Format(CultureInfo.InvariantCulture, "{0}", recSet.Name);
            }
        }

        /// <summary>
        /// Only one level is walked here. Field F in embedded set B under A gives "A.B.F", even
        /// when A is itself embedded, and a field F in non-embedded set S gives "S.F".
        /// </summary>
        private static string BuildFieldURIName(IField blField)
        {
            if (blField.RecSet.RecSetType == SetType.EmbededSet)
            {
                return String.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", blField.RecSet.RecSet.Name, blField.RecSet.Name, blField.Name);
            }
            else
            {
                return String.Format(CultureInfo.InvariantCulture, "{0}.{1}", blField.RecSet.Name, blField.Name);
            }
        }

        /// <summary>
        /// Uses the field's Default as a composite format string and fills {0} with the parent
        /// record's RecNum plus one. For example, Default "Zone {0}" on the record with RecNum 2
        /// yields "Zone 3". The parent must be a record, and a Default with no placeholder comes
        /// back unchanged.
        /// </summary>
        public static string GetFormattedKeyFieldValue(this IStrField field)
        {
            return String.Format(CultureInfo.InvariantCulture, field.Default, (field.Parent as IRecord).RecNum + 1);
        }

        /// <summary>
        /// Integer key fields take the parent record's RecNum plus one, the same number the string
        /// overload formats in.
        /// </summary>
        public static int GetFormattedKeyFieldValue(this IIntegerField field)
        {
            return (field.Parent as IRecord).RecNum + 1;
        }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class ConstraintSettingClassAttribute : System.Attribute
    {
        /// <summary>
        /// The parameterless form leaves SetName null and ConLevel at the enum's default value.
        /// </summary>
        public ConstraintSettingClassAttribute() { }
        // A class that names its set alone reads its own top record only.
        public ConstraintSettingClassAttribute(string setName)
            : this(setName, ConstraintLevel.Internal)
        {
        }
        public ConstraintSettingClassAttribute(string setName, ConstraintLevel constraintLevel)
        {
            this.SetName = setName;
            this.ConLevel = constraintLevel;
        }
        public string SetName
        {
            get;
            set;
        }
        public ConstraintLevel ConLevel
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Constraint Method Attribute definition
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    [DataContract(IsReference = true)]
    public class HostNodeAttribute : System.Attribute
    {
        //This is used for new record, the constraint is a record constraint, and he add the new record set in the cons.
        [DataMember]
        public bool Overwritable = false;

        // This is a Cons Key Attribute, name can be summerized as : ConsExceptionType
        [DataMember]
        public string ConType { get; set; }

        // This is attribute specified to indicate the Overwrite method of the Attribute
        [DataMember]
        public string FieldName { get; set; }
        
        // Specify witch record should keep appear
        // This record will keep in top set whiteout user source mode 
        // e.g. ChannelConfigurationInformation , RRSDevice
        [DataMember]
        private int _recordPos = -1;
        /// <summary>
        /// Stays -1 unless a position is assigned.
        /// </summary>
        public int RecordPos
        {
            get { return _recordPos; }
            set { _recordPos = value;} 
        }


        //  This attribute used to switch a constriant on and off
        [DataMember]
        public bool Enforced = true;

        // This is an attribute indicate whether this cons will be executed in the common / basic mode.
        [DataMember]
        public bool EnabledInRMMode = true;

        // This is an attribute indicate whether this cons will be executed in the expert mode.
        [DataMember]
        public bool EnabledInCPSMode = true;

        /// <summary>
        /// Only the constraint type and field name are set here. Overwritable, RecordPos, Enforced
        /// and the two mode flags keep their declared defaults unless given as named arguments, for
        /// example Enforced = false.
        /// </summary>
        public HostNodeAttribute(string conType, string fieldName)
        {
            this.ConType = conType;
            this.FieldName = fieldName;
        }
    }

    /// <summary>
    /// Constraint Cons method exception indicator, to help identify whether the exception need handler.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    [DataContract(IsReference = true)]
    public class ConsExceptionAttribute : System.Attribute
    {
        /// <summary>
        /// The backing field, not the property, carries the DataMember mark, so the value
        /// serializes under the field's name.
        /// </summary>
        [DataMember]
        private ConsExceptionType consExceptionType;
        public ConsExceptionType Source
        {
            get { return consExceptionType; }
            set { consExceptionType = value;}
        }
    }

    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    [DataContract(IsReference = true)]
    public class ReferSetAttribute : System.Attribute
    {
        [DataMember]
        public string SetName { get; set; }

        [DataMember]
        private bool _optional;
        public bool Optional
        {
            get { return _optional; }
            set { _optional = value;}
        }

        /// <summary>
        /// Optional stays false unless it is set as a named argument.
        /// </summary>
        public ReferSetAttribute(string setName)
        {
            this.SetName = setName;
        }

    }

    /// <summary>
    /// Wraps a byte array for ordering and printing, with ToString delegating to DataCvt's
    /// byte-array-to-hex conversion. Both implicit conversions hand over the same array reference
    /// without copying, and a default instance holds null.
    /// </summary>
    [Serializable]
    [DataContract]
    public struct BinaryData : IComparable<BinaryData>
    {
        [DataMember]
        private byte[] _value;

        private BinaryData(byte[] data)
        {
            _value = data;
        }

        public static implicit operator BinaryData(byte[] temp)
        {
            return new BinaryData(temp);
        }

        public static implicit operator byte[](BinaryData c)
        {
            return c._value;
        }

        public override string ToString()
        {
            return BL.Utility.DataCvt.ConvertByteArrayToHexString(_value);
        }

        /// <summary>
        /// Orders null before any array, then shorter before longer regardless of content, then
        /// byte by byte. For example, the one-byte array 0xFF sorts before the two-byte array 0x00
        /// 0x00, while 0x01 0x02 sorts before 0x01 0x03 at the second byte.
        /// </summary>
        public int CompareTo(BinaryData obj)
        {
            byte[] target = (byte[])obj;
            byte[] source = (byte[])this._value;

            if (source == null && target == null)
            {
                return 0;
            }
            else if (source == null)
            {
                return -1;
            }
            else if (target == null)
            {
                return 1;
            }
            else if (source.Length < target.Length)
            {
                return -1;
            }
            else if (source.Length > target.Length)
            {
                return 1;
            }
            else
            {
                for (int i = 0; i < source.Length; i++)
                {
                    int r = source[i].CompareTo(target[i]);
                    if (r != 0)
                    {
                        return r;
                    }
                }
                return 0;
            }
        }
    }

    public class BLFeatureOption
    {
        public string FeatureName
        {
            get;
            set;
        }

        public CommonDBConstants.RadioFeatureStatus FeatureStatus
        {
            get;
            set;
        }

        public bool IsMismatchNeedFix
        {
            get;
            set;
        }

    }

    /// <summary>
    /// As the Name the class Convert Constaint attribute into class
    /// </summary>
    [Serializable]
    [DataContract(IsReference=true)]
    public class ConsMethodInfo : IComparable<ConsMethodInfo>, ICloneable
    {
        //This is used for new record, the constraint is a record constraint, and he add the new record set in the cons.
        [DataMember]
        public bool Overwritable = false;

        // This is a Cons Key Attribute, name can be summerized as : ConsExceptionType
        [DataMember]
        public ConsExceptionType ConstraintExceptionType;

        // This is the main Attribut of this class, indicate the Constraint level
        [DataMember]
        public ConstraintLevel ConstraintLevel { get; set; }

        // This Cons method denpended list involved elements, would be used to sort the trigger.
        [DataMember]
        public List<string> MustLstDepSets { get; set; }

        /// <summary>
        /// Must be non-null when the level is CrossSet, because the constructor scans it for the
        /// three set names.
        /// </summary>
        [DataMember]
        public List<string> LstDepSets { get; set; }

        // This used to identify related cons method from the same constraint class.
        [DataMember]
        public string ClassName { get; set; }

        // name of the acting set.
        [DataMember]
        public string SetName { get; set; }

        /// <summary>
        /// Not filled by the constructor; stays null until assigned.
        /// </summary>
        [DataMember]
        public IList<TriggerData> TriggerNames { get; set; }
        
        // Specify witch record should keep appear
        // This record will keep in top set whiteout user source mode 
        // e.g. ChannelConfigurationInformation , RRSDevice
        [DataMember]
        private int _recordPos = -1;
        public int RecordPos
        {
            get { return _recordPos; }
            set { _recordPos = value; }
        }


        //  This attribute used to switch a constriant on and off
        [DataMember]
        public bool Enforced = true;

        // This is an attribute indicate whether this cons will be executed in the common / basic mode.
        [DataMember]
        public bool EnabledInRMMode = true;

        // This is an attribute indicate whether this cons will be executed in the expert mode.
        [DataMember]
        public bool EnabledInCPSMode = true;

        /// <summary>
        /// Stores the level, possibly promoted by the dependency list. A Set-level method with any
        /// dependency sets becomes IntraTopSet. A CrossSet method depending on VirtualRadioModel,
        /// VirtualRadioOptions or Radios becomes CrossMVOSet, which gives it its own place when
        /// sorting by level. For example, level Set with dependencies {"Radios"} ends as
        /// IntraTopSet, not CrossMVOSet, because the first promotion already took it out of Set and
        /// the second check only applies to CrossSet.
        /// </summary>
        public ConsMethodInfo(ConstraintLevel level, List<String> mustLstDepSets, List<String> lstDepList, 
            System.Reflection.MethodInfo method, string className, string setName)
        {
            ConstraintLevel = level;
            LstDepSets = lstDepList;
            MustLstDepSets = mustLstDepSets;
            if (this.ConstraintLevel == ConstraintLevel.Set
                && LstDepSets != null && LstDepSets.Count > 0)
            {
                this.ConstraintLevel = ConstraintLevel.IntraTopSet;
            }

            if (ConstraintLevel==ConstraintLevel.CrossSet)
            { 
                // if depand on VirtualRadioModel/VirtualRadioOptions/Radios elment, or
                // set prepend element(set manschans depand on MVOChannel or set manuexpert read Radios element);
                // it should be execute after above cons.
                if (LstDepSets.Where(item=>item == "VirtualRadioModel" || item == "VirtualRadioOptions" || item == "Radios").Any())
                {
                    ConstraintLevel = ConstraintLevel.CrossMVOSet;
                }
            }

            MethodInfo = method;
            ClassName = className;
            SetName = setName;
        }

        /// <summary>
        /// Joins class and method names with an underscore, so class Alpha with method Check gives
        /// "Alpha_Check". With no MethodInfo the result is just "Alpha_".
        /// </summary>
        public string MethodName
        {
            get
            {
                if (MethodInfo != null)
                {
                    return String.Format(CultureInfo.InvariantCulture, "{0}_{1}", ClassName, MethodInfo.Name);
                }
                else
                {
                    return String.Format(CultureInfo.InvariantCulture, "{0}_", ClassName);
                }
            }
        }

        #region MethodInfo

        /// <summary>
        /// MethodInfo is not a data member, so just before serialization it is turned into text in
        /// MethodInfoData through SerializerUtility.
        /// </summary>
        [System.Runtime.Serialization.OnSerializing]
        private void OnSerializedMethodInfo(StreamingContext context)
        {
            MethodInfoData = SerializerUtility.Serialize(MethodInfo);
        }

        /// <summary>
        /// After deserialization the text is turned back into an object and assigned only when it
        /// is a MethodInfo; otherwise MethodInfo is left unset.
        /// </summary>
        [OnDeserialized]
        void OnDeserializedMethodInfo(StreamingContext context)
        {
            var obj = SerializerUtility.Deserialize(MethodInfoData);
            if (obj != null && obj is System.Reflection.MethodInfo)
            {
                MethodInfo = obj as System.Reflection.MethodInfo;
            }
        }

        [DataMember]
        public string MethodInfoData { get; set; }

        public System.Reflection.MethodInfo MethodInfo
        {
            get;
            set;
        }
        #endregion //MethodInfo

        [DataMember]
        public List<ProductCPVersionSection> LstProductCPVersion { get; set; }

        [DataMember]
        public ReleaseVersionSection LstReleaseVersion { get; set; }

        /// <summary>
        /// Creates the list on first use, so callers can add sections without a null check;
        /// repeated sections are all kept.
        /// </summary>
        public void AddProductCPVersionSection(ProductCPVersionSection section)
        {
            if (this.LstProductCPVersion == null)
            {
                this.LstProductCPVersion = new List<ProductCPVersionSection>();
            }
            this.LstProductCPVersion.Add(section);
        }

        /// <summary>
        /// Unlike the product list, only one release section is held, and each call replaces the
        /// previous one.
        /// </summary>
        public void AddReleaseVersionSection(ReleaseVersionSection section)
        {
            this.LstReleaseVersion = section;
        }

        /// <summary>
        /// Ordering follows only the underlying order of ConstraintLevel values. A sort therefore
        /// groups methods level by level and leaves methods of equal level in no guaranteed order.
        /// </summary>
        public int CompareTo(ConsMethodInfo other)
        {
            return this.ConstraintLevel.CompareTo(other.ConstraintLevel);
        }

        /// <summary>
        /// Shallow copy: the clone shares the dependency lists, trigger list, version sections and
        /// MethodInfo with the original, so changing one of those lists affects both.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    public static class BLElementsConst
    {
        /// <summary>
        /// Both markers hold the same pair, text "NULL" with value -1, so they cannot be told apart
        /// by content. The lookups below return ChoiceNotFound's Key or Value when nothing matches.
        /// </summary>
        public static KeyValuePair<String, int> NoValidSelection = new KeyValuePair<String, int>("NULL", -1);
        public static KeyValuePair<String, int> ChoiceNotFound = new KeyValuePair<String, int>("NULL", -1);
    }

    public static class ElementValueExtensions
    {
        /// <summary>
        /// Finds the display name for a number. A single match returns its name. Several matches
        /// prefer the first visible one and otherwise take the first. No match returns "NULL". For
        /// example, entries (1, Low, hidden) and (1, Lowest, visible) give "Lowest" for 1.
        /// </summary>
        public static String FindStringValueByCPValue(this IList<KeyValuePair<Int32, ValueChoiceInfo>> map,
            Int32 cpValue)
        {
            var result = map.Where(x => x.Key == cpValue).Select(x => x.Value);

            var count = result.Count();
            if (count == 1)
                return result.First().Name;

            else if (count > 1)
            {
                var validSelection = result.FirstOrDefault(x => x.Visibility);
                if (validSelection != null)
                    return validSelection.Name;
                else
                    return result.First().Name;
            }
            else
            {
                return BLElementsConst.ChoiceNotFound.Key;
            }
        }

        /// <summary>
        /// Maps a display name back to its number. The first matching entry that is visible wins at
        /// once. If none is visible, a single match is returned, but two or more hidden matches,
        /// like no match, give -1. For example, (4, High, hidden) and (5, High, hidden) give -1,
        /// while adding (6, High, visible) anywhere gives 6.
        /// </summary>
        public static Int32 FindCPValueByStringValue(this IList<KeyValuePair<Int32, ValueChoiceInfo>> map,
            string stringValue)
        {
            List<Int32> cpValues = new List<Int32>();

            for (int i = 0; i < map.Count; i++)
            {
                if (map[i].Value.Name == stringValue)
                {
                    cpValues.Add(map[i].Key);

                    // If the valid flag is true, consider this setting is specified by cps 2.0 code not
                    // imported from xml.
                    if (map[i].Value.Visibility)
                    {
                        return map[i].Key;
                    }
                }
            }

            // if only one record do not have valid flag,return it
            // else, do not confuse which one, returen "not found"
            if (cpValues.Count == 1)
            {
                return cpValues[0];
            }

            return BLElementsConst.ChoiceNotFound.Value;
        }

        /// <summary>
        /// Unlike FindCPValueByStringValue, this takes the first entry whose name matches, ignoring
        /// visibility and duplicates, and gives -1 when none matches.
        /// </summary>
        public static Int32 FindCPValueByStringValueDirectly(this IList<KeyValuePair<Int32, ValueChoiceInfo>> map, string stringValue)
        {
            for (int i = 0; i < map.Count; i++)
            {
                if (map[i].Value.Name == stringValue)
                {
                     return map[i].Key;
                }
            }
            return BLElementsConst.ChoiceNotFound.Value;
        }


        /// <summary>
        /// True only when the text parses as a GUID in a format Guid.TryParse accepts; null or
        /// empty text gives false.
        /// </summary>
        public static bool IsUnqiueRecordIdentifier(this string strValue)
        {
            Guid guid;
            return Guid.TryParse(strValue, out guid);
        }

        /// <summary>
        /// precision, default is 0.0000001
        /// </summary>
        public static readonly double PRECISION = 0.0000001;

        /// <summary>
        /// Compares an integer and a double with an absolute tolerance strictly below PRECISION. So
        /// 3 equals 3.00000005, but 3 does not equal 3.0000002.
        /// </summary>
        public static bool IsEquals(this Int32 iValue, double dValue)
        {
            return Math.Abs(dValue - (double)iValue) < PRECISION;
        }

        public static bool IsEquals(this double dValue, Int32 iValue)
        {
            return IsEquals(iValue, dValue);
        }

        /// <summary>
        /// Uses the same absolute tolerance for two doubles. This equality is not transitive: a and
        /// b, and b and c, can each lie within PRECISION while a and c do not.
        /// </summary>
        public static bool IsEquals(this double dValue1, double dValue2)
        {
            return Math.Abs(dValue1 - dValue2) < PRECISION;
        }

        /// <summary>
        /// Requires both arrays to have the same runtime type and the same length, so an int[]
        /// never equals a long[] holding the same numbers. It then compares elements with Equals
        /// and treats two nulls as equal. Nested arrays are compared by reference, not content, and
        /// both arguments must be non-null.
        /// </summary>
        public static bool IsArrayEquals(Array array1, Array array2)
        {
            if (array1.GetType() != array2.GetType())
            {
                return false;
            }

            if (array1.GetLength(0) != array2.GetLength(0))
            {
                return false;
            }

            for (int i = 0; i < array1.GetLength(0); i++)
            {
                object obj1 = array1.GetValue(i);
                object obj2 = array2.GetValue(i);

                if (obj1 == null && obj2 == null)
                {
                    continue;
                }
                else if ((obj1 == null && obj2 != null) || (obj1 != null && obj2 == null))
                {
                    return false;
                }
                else
                {
                    if (!obj1.Equals(obj2))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Converts an array of pairs. Each inner array must have at least two elements, and only
        /// the first two are kept. Convert.ToInt32 rounds to the nearest integer with halves going
        /// to the even neighbour, so {2.5, 3.5} becomes {2, 4}. A null input returns null.
        /// </summary>
        public static Int32[][] ConvertToInt(this double[][] dValues)
        {
            if (dValues == null)
            {
                return null;
            }

            Int32[][] iValues = new Int32[dValues.Length][];

            if (dValues != null)
            {
                for (int i = 0; i < dValues.Length; i++)
                {
                    iValues[i] = new Int32[] { Convert.ToInt32(dValues[i][0]), Convert.ToInt32(dValues[i][1]) };
                }
            }

            return iValues;
        }

        /// <summary>
        /// Widens each pair back to doubles, again keeping only the first two elements of each
        /// inner array; null stays null.
        /// </summary>
        public static double[][] ConvertToDouble(this Int32[][] iValues)
        {
            if (iValues == null)
            {
                return null;
            }

            double[][] dValues = new double[iValues.Length][];

            if (iValues != null)
            {
                for (int i = 0; i < iValues.Length; i++)
                {
                    dValues[i] = new double[] { (double)iValues[i][0], (double)iValues[i][1] };
                }
            }

            return dValues;
        }

        /// <summary>
        /// Values pass through Convert.ToInt32 before becoming decimal, so fractions are rounded
        /// away: {1.7, 2.5} turns into {2, 2}.
        /// </summary>
        private static decimal[][] ConvertToDecimal(this double[][] dValues)
        {
            if (dValues == null)
            {
                return null;
            }

            decimal[][] dcValues = new decimal[dValues.Length][];

            if (dValues != null)
            {
                for (int i = 0; i < dValues.Length; i++)
                {
                    dcValues[i] = new decimal[] { (decimal)Convert.ToInt32(dValues[i][0]), (decimal)Convert.ToInt32(dValues[i][1]) };
                }
            }

            return dcValues;
        }

        private static double[][] ConvertToDouble(this decimal[][] dcValues)
        {
            if (dcValues == null)
            {
                return null;
            }

            double[][] dValues = new double[dcValues.Length][];

            if (dcValues != null)
            {
                for (int i = 0; i < dcValues.Length; i++)
                {
                    dValues[i] = new double[] { (double)dcValues[i][0], (double)dcValues[i][1] };
                }
            }

            return dValues;
        }
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class DocChangedLog
    {
        /// <summary>
        /// Counts add, delete, select and unselect entries plus changed reference fields, and
        /// IsChanged combines this with value and order changes. ValueChangedChilds is checked by
        /// none of these flags, so entries there alone leave IsChanged false.
        /// </summary>
        public bool IsParentRelationshipChanged
        {
            get { return AddRecods.Count > 0 || DelRecords.Count > 0 || SelectRecords.Count > 0 || UnSelectRecords.Count > 0 || ReferChangedFields.Count > 0; }
        }

        public bool IsValueChanged
        {
            get { return ValueChangeRecords.Count > 0; }
        }

        public bool IsOrderChanged
        {
            get { return OrderChangedRecords.Count > 0; }
        }

        public bool IsChanged
        {
            get { return IsValueChanged || IsParentRelationshipChanged || IsOrderChanged; }
        }

        [DataMember]
        public Dictionary<string, IRecord> AddRecods = new Dictionary<string, IRecord>();

        [DataMember]
        public Dictionary<string, IRecord> DelRecords = new Dictionary<string, IRecord>();

        [DataMember]
        public Dictionary<string, IRecord> SelectRecords = new Dictionary<string, IRecord>();

        [DataMember]
        public Dictionary<string, IRecord> UnSelectRecords = new Dictionary<string, IRecord>();

        [DataMember]
        public Dictionary<string, IRecord> ValueChangeRecords = new Dictionary<string, IRecord>();

        [DataMember]
        public IList<IRefField> ReferChangedFields = new List<IRefField>();

        [DataMember]
        public Dictionary<string, IRecord> OrderChangedRecords = new Dictionary<string, IRecord>();

        [DataMember]
        public Dictionary<string, List<INode>> ValueChangedChilds = new Dictionary<string, List<INode>>();

    }

    /// <summary>
    /// Sends field, record and record-set visits to the single SameOperation method. The header and
    /// root-node visits stay the base no-ops.
    /// </summary>
    public abstract class SameOperationVisitor : Visitor
    {
        protected abstract void SameOperation(INode node);

        public override void VisitField(IField a)
        {
            SameOperation(a);
        }

        public override void VisitRecord(IRecord set)
        {
            SameOperation(set);
        }

        public override void VisitRecSet(IRecSet set)
        {
            SameOperation(set);
        }
    }

    [DataContract(IsReference = true)]
    public class DefaultValuePerRecordObj
    {
        public const int ConstIgnoreTopRecordNum = -1;

        [DataMember]
        public int TopRecordNumber
        {
            get;
            set;
        }

        [DataMember]
        public Dictionary<int, string> DefaultValues
        {
            get;
            set;
        }
    }

    [DataContract(IsReference = true)]
    public class ValueChoiceInfo
    {
        /// <summary>
        /// Display String 
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// if current value visible in cps UI
        /// </summary>
        [DataMember]
        public bool Visibility { get; set; }

        /// <summary>
        /// Two choices are equal only when both the display name and the visibility flag match, and
        /// the hash mixes the same two parts. A visible and a hidden entry with the same name
        /// therefore count as different.
        /// </summary>
        public override bool Equals(object obj)
        {
            ValueChoiceInfo other = obj as ValueChoiceInfo;
            return other != null && this.Name == other.Name && this.Visibility == other.Visibility;
        }

        public override int GetHashCode()
        {
            return (this.Name == null ? 0 : this.Name.GetHashCode()) ^ this.Visibility.GetHashCode();
        }
    }
}
