/*
 * Data classes that XmlSerializer maps to the supported-versions XML: a root holding repeated
 * RadioFamily elements. Each family has a name attribute and repeated Version elements whose value
 * and release attributes fill SupportVersion.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BL.Constructor.ModelTiering.Engine
{
	[Serializable]
	[XmlInclude(typeof(RadioFamily))]
	[XmlInclude(typeof(SupportVersion))]
	public class SupportedVersions
	{
		[XmlElement("RadioFamily")]
		public List<RadioFamily> RadioFamily { get; set; }
	}

	[Serializable]
	[XmlInclude(typeof(SupportVersion))]
	public class RadioFamily
	{
		[XmlAttribute("name")]
		public string name { get; set; }
		[XmlElement("Version")]
		public List<SupportVersion> Version { get; set; }
	}

	[Serializable]
	public class SupportVersion : IComparable
	{
		[XmlAttribute("value")]
		public string value { get; set; }
		[XmlAttribute("release")]
		public string release { get; set; }

		/// <summary>
		/// Orders by value alone, parsed through BLVersion, and ignores release. This instance
		/// sorts before anything that is not a SupportVersion, including null.
		/// </summary>
		public int CompareTo(object obj)
		{
			SupportVersion dstVer = obj as SupportVersion;
			if (null == dstVer)
				return -1;

			Pritatro.CommonCPS.Server.EntityModel.BLVersion srcBLVer = new Pritatro.CommonCPS.Server.EntityModel.BLVersion(this.value);
			Pritatro.CommonCPS.Server.EntityModel.BLVersion dstBLVer = new Pritatro.CommonCPS.Server.EntityModel.BLVersion(dstVer.value);

			return srcBLVer.CompareTo(dstBLVer);
		}
	}
}
