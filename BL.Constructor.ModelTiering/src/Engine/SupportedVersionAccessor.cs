/*
 * Supplies the catalogue of radio families and their supported versions. GetSupportedVersions
 * first checks the global feature test mode: in FakeData mode it returns a fixed in-memory
 * catalogue that is built anew on each call. Otherwise it loads the XML resource named by the
 * prefix plus "SupportedVersions.xml" from the repository manager for the given PACType. That
 * loaded result is kept in a static cache shared by all callers.
 */
using System;
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.RFHooks;
using BL.Utility;

namespace BL.Constructor.ModelTiering.Engine
{
	internal class SupportedVersionAccessor
	{
		/// <summary>
		/// Keyed by PACType and prefix, which together select the resource. A null load result is
		/// cached as well and never retried.
		/// </summary>
		private static Dictionary<Tuple<PACType, string>, SupportedVersions> _cache = new Dictionary<Tuple<PACType, string>, SupportedVersions>();

		/// <summary>
		/// GetFakeSupportedVersion always returns a new object, so in FakeData mode the repository
		/// resource is never loaded.
		/// </summary>
		public static SupportedVersions GetSupportedVersions(string resPerfixName, PACType targetPACType)
		{
			if (GlobalUtility.FeatureTestMode == TestModeEnum.FakeData)//For Test with Feature
			{
				SupportedVersions sv = GetFakeSupportedVersion();
				if (null != sv)
					return sv;
			}

			return GetRealSupportedVersion(resPerfixName, targetPACType);
		}

		private static SupportedVersions GetRealSupportedVersion(string resPerfixName, PACType targetPACType)
		{
			// Prefix and PACType together form the key, so the same prefix under two PACTypes
			// loads and caches two separate entries.
			Tuple<PACType, string> key = Tuple.Create(targetPACType, resPerfixName);
			// The load runs once per key; later calls read the stored entry, so changes to the
			// resource are not picked up while the process runs.
			if (!_cache.ContainsKey(key))
			{
				// The resource name is built by plain concatenation, e.g. prefix "Model" reads
				// "ModelSupportedVersions.xml".
				_cache[key] = RFHandlerFactory.Instance().GetRepositoryManager(targetPACType)
														.GetResourceData<SupportedVersions>(resPerfixName + "SupportedVersions.xml");
			}

			return _cache[key];
		}

		/// <summary>
		/// Builds a fresh catalogue on every call, so a caller that changes it does not affect
		/// later calls. Each family name is the ToString text of a ProductFamily member. Each entry
		/// pairs a version value with a release label; for some families the two strings match and
		/// for others they differ.
		/// </summary>
		private static SupportedVersions GetFakeSupportedVersion()
		{
			SupportedVersions result = new SupportedVersions
			{
				RadioFamily = new List<RadioFamily>
				{
					new RadioFamily
					{
						name = ProductFamily.MOTO_DIGITAL.ToString(),
						Version = new List<SupportVersion>
						{
								new SupportVersion{ value="R13.00.00", release = "R13.00.00"}
							,	new SupportVersion{ value="R13.01.00", release = "R13.01.00"}
						}
					},

					new RadioFamily
					{
						name = ProductFamily.XTS.ToString(),
						Version = new List<SupportVersion>
						{
								new SupportVersion{ value="R11.00.00", release = "R11.00.00"}
							,	new SupportVersion{ value="R11.01.01", release = "R11.01.01"}
						}
					},

					new RadioFamily
					{
						name = ProductFamily.XPR_7550E.ToString(),
						Version = new List<SupportVersion>
						{
								new SupportVersion{ value="13.00", release = "R2.6.0"}
						}
					},

					new RadioFamily
					{
						name = ProductFamily.MTP.ToString(),
						Version = new List<SupportVersion>
						{
								new SupportVersion{ value="06.00", release = "R2.3.0"}
							,	new SupportVersion{ value="06.01", release = "R2.3.A"}
							,	new SupportVersion{ value="07.07", release = "R2.4.0"}
							,	new SupportVersion{ value="08.04", release = "R2.4.A"}
						}
					},

					new RadioFamily
					{
						name = ProductFamily.MOTORELAY.ToString(),
						Version = new List<SupportVersion>
						{
								new SupportVersion{ value="07.07", release = "R2.4.0"}
							,	new SupportVersion{ value="08.00", release = "R2.4.A"}
						}
					},

					new RadioFamily
					{
						name = ProductFamily.XIR_M.ToString(),
						Version = new List<SupportVersion>
						{
								new SupportVersion{ value="13.00", release = "R2.3.0"}
						}
					},

					new RadioFamily
					{
						name = ProductFamily.XIR_PMXN.ToString(),
						Version = new List<SupportVersion>
						{
								new SupportVersion{ value="01.00", release = "R2.4.0"}
							,	new SupportVersion{ value="01.01", release = "R2.4.A"}
							,	new SupportVersion{ value="03.00", release = "R2.6.0"}
						}
					},

					new RadioFamily
					{
						name = ProductFamily.CDM.ToString(),
						Version = new List<SupportVersion>
						{
								new SupportVersion{ value="02.05", release = "R2.6.0"}
						}
					},

					new RadioFamily
					{
						name = ProductFamily.APX_HIGH.ToString(),
						Version = new List<SupportVersion>
						{
								new SupportVersion{ value="01.00", release = "R2.6.0"}
						}
					},

					new RadioFamily
					{
						name = ProductFamily.APX_LOW.ToString(),
						Version = new List<SupportVersion>
						{
								new SupportVersion{ value="01.00", release = "R2.6.0"}
						}
					}
				}
			};

			return result;
		}
	}
}
