/*
 * Loads and describes field definitions for radio configuration data. DeserializeFrom looks up the
 * common repository manifest for the one entry matching a set name, which it may first qualify by
 * PAC type, and deserializes that XML resource into a FieldAttribute holding CPField entries.
 * CPField maps one field's XML attributes, parses its Min/Max strings into typed ranges, and keeps
 * three nullable overrides written only when set. OriginalVersion gives per-family version records
 * value equality. Utility reads resource prefixes and paths from the PAC-specific or common
 * repository manager on each access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using BL.RFHooks;
using BL.Utility;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Constructor.Attribute
{
	[Serializable]
	[XmlInclude(typeof (CPField))]
	[XmlInclude(typeof (OriginalVersion))]
	public class FieldAttribute
	{
		private List<CPField> _fields;

		private PACType _curPac;
		[NonSerialized]
		private Utility utility;

		public List<CPField> Fields
		{
			get { return _fields; }
			set { _fields = value; }
		}

		/// <summary>
		/// Builds a matcher for manifest entries containing the keyword between dots, so
		/// "Common.Radios" matches an entry such as "Res.Common.Radios.xml" but not
		/// "Res.Common.RadiosX.xml".
		/// </summary>
		[NonSerialized] private Func<string, Func<string, bool>> stringContainer = keyword => str => str.Contains("." + keyword + ".");

		/// <summary>
		/// Instances built here have a default _curPac and a null utility.
		/// </summary>
		private FieldAttribute()
		{ }

		public FieldAttribute(PACType pacType)
		{
			_curPac = pacType;
			utility = new Utility(pacType);
		}

		/// <summary>
		/// Returns null when no manifest entry matches or the resource loads as null, and throws
		/// when the name matches more than one entry.
		/// </summary>
		public FieldAttribute DeserializeFrom(string setName)
		{
			List<string> manifest = RFHandlerFactory.Instance().GetCommonRepositoryManager().GetManifest(MetaDataType.FieldAttribute);
			// Only these five set names are qualified. XTS, Minitor and Select get "Common." and
			// PCR gets "PCR."; any other PAC type leaves the name as passed.
			if (new List<string> { "VirtualRadioModel", "VirtualRadioOptions", "ExtendedFields", "DeviceInfo", "Radios" }.Contains(setName) )
			{
				if (_curPac == PACType.XTSPAC || _curPac == PACType.APX_Minitor || _curPac == PACType.APX_Select)
				{
					setName = "Common." + setName;
				} else if (_curPac == PACType.PCRPAC )
				{
					setName = "PCR." + setName;
				}
			}
			// This check runs before FirstOrDefault, so an ambiguous name fails instead of
			// silently taking the first entry.
			if (manifest.Count(stringContainer(setName)) > 1)
			{
				throw new Exception("SetName is not unique");
			}

			string xml = manifest.FirstOrDefault(stringContainer(setName));
			if (string.IsNullOrEmpty(xml))
			{
				return null;
			}

			var ret = RFHandlerFactory.Instance().GetCommonRepositoryManager().GetResourceData<FieldAttribute>(xml);
			if (ret == null)
			{
				return null;
			}
			// The loaded instance does not bring this caller's PAC type with it, so it is copied
			// over. Its utility stays unset.
			ret._curPac = _curPac;
			return ret;
		}
	}

	[Serializable]
	[XmlInclude(typeof(OriginalVersion))]
	public class CPField
	{
		[NonSerialized] private string uiTag;
		/// <summary>
		/// Caches the tag's hash for EqualsUITag. It is refreshed by every UITag set, and a null
		/// tag throws there.
		/// </summary>
		[NonSerialized] internal int UITagHashCode;

		private List<OriginalVersion> _originalVersions;

		[XmlAttribute("UITag")]
		public string UITag
		{
			get { return uiTag; }
			set
			{
				uiTag = value;
				UITagHashCode = value.GetHashCode();
			}
		}

		[XmlAttribute("UIName")]
		public string UIName { get; set; }

		[XmlAttribute("Min")]
		public string Min { get; set; }

		/// <summary>
		/// Returns one [min, max] pair per section for Int or Numeric fields, and null for every
		/// other type. For example, Min "1;10" and Max "5;20" give [[1,5],[10,20]].
		/// </summary>
		public T[][] GetRangeSection<T>() where T : struct
		{
			if (FieldType == FieldTypes.Int.ToString() || FieldType == FieldTypes.Numeric.ToString())
			{
				double[] minArr;
				if (string.IsNullOrEmpty(Min))
				{
					// An empty Min yields a single section whose minimum is 0.
					minArr = new double[1];
				}
				else
				{
					minArr = Array.ConvertAll(Min.Split(';'), DoubleParseForLocaliztion);
				}

				double[] maxArr;
				if (string.IsNullOrEmpty(Max))
				{
					// An empty Max sets every section's maximum to 0, matching the count of Min
					// sections.
					maxArr = new double[minArr.Length];
				}
				else
				{
					string[] maxArrRaws = Max.Split(';');
					// Min and Max must have the same number of ';'-separated parts. Checking
					// before parsing stops sections from pairing up wrongly.
					if (minArr.Length != maxArrRaws.Length) throw new Exception("Field attribute definition error.");
					maxArr = Array.ConvertAll(maxArrRaws, DoubleParseForLocaliztion);
				}

				var ret = new T[minArr.Length][];

				for (int i = 0; i < minArr.Length; i++)
				{
					ret[i] = new[] { (T)Convert.ChangeType(minArr[i], typeof(T), System.Globalization.CultureInfo.InvariantCulture), (T)Convert.ChangeType(maxArr[i], typeof(T), System.Globalization.CultureInfo.InvariantCulture) };
				}

				return ret;
			}
			return null;
		}

		/// <summary>
		/// Parses with the invariant culture, so "1.5" reads the same on every machine locale.
		/// NumberStyles.Number accepts a sign, thousands separators and a decimal point, but not an
		/// exponent.
		/// </summary>
		public double DoubleParseForLocaliztion(string s)
		{
			return double.Parse(s, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture);
		}


		[XmlAttribute("Max")]
		public string Max { get; set; }

		[XmlAttribute("ForceValueInRange")]
		public bool ForceValueInRange { get; set; }

		[XmlAttribute("ForceReferToFirst")]
		public bool ForceReferToFirst { get; set; }

		[XmlAttribute("Step")]
		public double Step { get; set; }

		/// <summary>
		/// A zero Step is left out of the XML, following XmlSerializer's ShouldSerialize
		/// convention.
		/// </summary>
		public bool ShouldSerializeStep()
		{
			return Step != 0;
		}

		[XmlAttribute("ChoicesMap")]
		public string ChoicesMap { get; set; }

		public bool ShouldSerializeChoicesMap()
		{
			return !string.IsNullOrEmpty(ChoicesMap);
		}

		[XmlAttribute("PrependStrings")]
		public string PrependStrings { get; set; }

		public bool ShouldSerializePrependStrings()
		{
			return !string.IsNullOrEmpty(PrependStrings);
		}

		/// <summary>
		/// int.MaxValue is the default, and only other values are written.
		/// </summary>
		private int _MaxLength = int.MaxValue;
		[XmlAttribute("MaxLength")]
		public int MaxLength
		{
			get
			{
				return _MaxLength;
			}
			set
			{
				_MaxLength = value;
			}
		}

		public bool ShouldSerializeMaxLength()
		{
			return MaxLength != int.MaxValue;
		}

		[XmlAttribute("Applicable")]
		public bool Applicable { get; set; }

		/// <summary>
		/// Null means no override. The nullable is carried in XML through CPSApplicableSerialized
		/// and its Specified flag.
		/// </summary>
		public bool? CPSApplicable { get; set; }

		/// <summary>
		/// XmlSerializer cannot write a nullable attribute, so this non-nullable proxy is used. Its
		/// getter is read only when the Specified flag is true.
		/// </summary>
		[XmlAttribute("CPSApplicable")]
		public bool CPSApplicableSerialized
		{
			get
			{
				return CPSApplicable.Value;
			}
			set
			{
				CPSApplicable = value;
			}
		}

		/// <summary>
		/// Makes XmlSerializer omit the CPSApplicable attribute while the override is null.
		/// </summary>
		public bool CPSApplicableSerializedSpecified
		{
			get
			{
				return CPSApplicable != null;
			}
		}

		[XmlAttribute("Editable")]
		public bool Editable { get; set; }

		/// <summary>
		/// Uses the same nullable-plus-proxy pattern as CPSApplicable.
		/// </summary>
		public bool? CPSEditable { get; set; }

		[XmlAttribute("CPSEditable")]
		public bool CPSEditableSerialized
		{
			get
			{
				return CPSEditable.Value;
			}
			set
			{
				CPSEditable = value;
			}
		}

		public bool CPSEditableSerializedSpecified
		{
			get
			{
				return CPSEditable != null;
			}
		}

		[XmlAttribute("Visible")]
		public bool Visible { get; set; }

		/// <summary>
		/// Uses the same nullable-plus-proxy pattern as CPSApplicable.
		/// </summary>
		public bool? CPSVisible { get; set; }

		[XmlAttribute("CPSVisible")]
		public bool CPSVisibleSerialized
		{
			get
			{
				return CPSVisible.Value;
			}
			set
			{
				CPSVisible = value;
			}
		}

		public bool CPSVisibleSerializedSpecified
		{
			get
			{
				return CPSVisible != null;
			}
		}

		[XmlAttribute("Default")]
		public string DefaultValue { get; set; }

		[XmlAttribute("ResetReferenceTo")]
		public string ResetReferenceTo { get; set; }

		[XmlAttribute("FieldType")]
		public string FieldType { get; set; }

		[XmlAttribute("MasterField")]
		public string MasterField { get; set; }

		public bool ShouldSerializeMasterField()
		{
			return !string.IsNullOrEmpty(MasterField);
		}

		[XmlAttribute("ForceRefPool")]
		public bool ForceRefPool { get; set; }

		/// <summary>
		/// ORs together the families of versions not tiered out. If those families cast to 1 and 4,
		/// the result is 5, or 1 when the second is tiered out. A null list gives 0.
		/// </summary>
		[XmlIgnore]
		public int ProductFamily
		{
			get
			{
				var count = 0;
				if (OriginalVersions != null)
				{
					foreach (var version in OriginalVersions)
					{
						if (!version.FamilyTieredOut)
						{
							count |= (int)version.ProductFamily;
						}
					}
				}
				return count;
			}
		}

		[XmlAttribute("IsKeyField")]
		public bool IsKeyField { get; set; }

		[XmlAttribute("IsLimitedKeyField")]
		public bool IsLimitedKeyField { get; set; }

		[XmlAttribute("IsNonCPSField")]
		public bool IsNonCPSField { get; set; }

		public bool ShouldSerializeIsNonCPS()
        {
			return IsNonCPSField;
        }

		[XmlAttribute("IsPerIndexKeyField")]
		public bool IsPerIndexKeyField { get; set; }

		public bool ShouldSerializeIsPerIndexKeyField()
		{
			return IsPerIndexKeyField;
		}

		[XmlAttribute("IsRadioSpecified")]
		public bool IsRadioSpecified { get; set; }

		public bool ShouldSerializeIsRadioSpecified()
		{
			return IsRadioSpecified;
		}

		public List<OriginalVersion> OriginalVersions
		{
			get
			{
				return _originalVersions;
			}
			set
			{
				_originalVersions = value;
			}
		}

		[XmlAttribute("IsLocalizationField")]
		public bool IsLocalizationField { get; set; }

		[XmlAttribute("CopyProtected")]
		public bool CopyProtected { get; set; }

		/// <summary>
		/// The cached hash comparison rejects most mismatches cheaply before the ordinal string
		/// comparison. Callers pass otherHashCode from string.GetHashCode of otherUITag.
		/// </summary>
		public bool EqualsUITag(string otherUITag, int otherHashCode)
		{
			return UITagHashCode == otherHashCode && string.Equals(uiTag, otherUITag);
		}
	}

	[Serializable]
	public class OriginalVersion
	{
		[XmlAttribute("ProductFamily")]
		public ProductFamily ProductFamily { get; set; }

		[XmlAttribute("Version")]
		public string Version { get; set; }

		[XmlAttribute("IsDefaultSensitiveIfTieredOut")]
		public bool IsDefaultSensitiveIfTieredOut { get; set; }

		[XmlAttribute("FamilyTieredOut")]
		public bool FamilyTieredOut { get; set; }

		public bool ShouldSerializeFamilyTieredOut()
		{
			return FamilyTieredOut;
		}

		/// <summary>
		/// Two versions are equal when all four attributes match.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			var other = obj as OriginalVersion;
			if (other == null)
			{
				return false;
			}
			return ProductFamily == other.ProductFamily
				&& Version == other.Version
				&& IsDefaultSensitiveIfTieredOut == other.IsDefaultSensitiveIfTieredOut
				&& FamilyTieredOut == other.FamilyTieredOut;
		}

		/// <summary>
		/// Hashes the same four attributes through an anonymous type, so objects that compare equal
		/// share a hash code.
		/// </summary>
		public override int GetHashCode()
		{
			return new {ProductFamily, Version, IsDefaultSensitiveIfTieredOut, FamilyTieredOut }.GetHashCode();
		}

		/// <summary>
		/// Copies all four attributes into a new instance.
		/// </summary>
		public OriginalVersion Clone()
		{
			return new OriginalVersion { ProductFamily = ProductFamily, Version = Version, IsDefaultSensitiveIfTieredOut = IsDefaultSensitiveIfTieredOut, FamilyTieredOut = FamilyTieredOut };
		}
	}

	/// <summary>
	/// Each property queries the repository factory anew on every read, with nothing cached.
	/// </summary>
	public class Utility
	{
		private PACType _curPac;

		public Utility(PACType pacType)
		{
			_curPac = pacType;
		}


		public string FieldAttributeResPrefix
		{
			get
			{
				return RFHandlerFactory.Instance().GetRepositoryManager(_curPac).RetrieveAttributeResPrefix();
			}
		}

		public string DataModelSettingsResPrefix
		{
			get
			{
				return RFHandlerFactory.Instance().GetRepositoryManager(_curPac).RetrieveDataModelSettingsResPrefix();
			}
		}

		public string CommonFieldAttributeResPrefix
		{
			get
			{
				return RFHandlerFactory.Instance().GetCommonRepositoryManager().RetrieveAttributeResPrefix();
			}
		}

		public string ASKFieldMapPath
		{
			get
			{
				return RFHandlerFactory.Instance().GetRepositoryManager(_curPac).RetrieveASKFieldMapPath();
			}
		}

		public string CommonASKFieldMapPath
		{
			get
			{
				return RFHandlerFactory.Instance().GetCommonRepositoryManager().RetrieveASKFieldMapPath();
			}
		}

	}

	/// <summary>
	/// GetRangeSection compares FieldType with these names through ToString. XML values must
	/// therefore spell "Int" or "Numeric" exactly, case included, for a range to be produced.
	/// </summary>
	public enum FieldTypes
	{
		String,
		List,
		Refer,
		Bool,
		Int,
		Numeric,
		Binary,
		IPAddress
	}
}
