/*
 * Choice list of signature hash algorithms keyed by their usual written names. The keys keep the
 * hyphen even though the field names use underscores. The stored numbers are indexes 0 to 4, with
 * MD5 first and SHA-512 last.
 */
namespace Common.RadioFeatures.Consts {
	using System;
	using System.Collections.Generic;
	using BL.Constructor.Interface;
	
	[Serializable]
	public class CommonWifiDciSignatureHashAlgorithmLov {
		public static KeyValuePair<string, int?> MD5 = new KeyValuePair<string, int?>("MD5", (int)0);
		public static KeyValuePair<string, int?> SHA_1 = new KeyValuePair<string, int?>("SHA-1", (int)1);
		public static KeyValuePair<string, int?> SHA_256 = new KeyValuePair<string, int?>("SHA-256", (int)2);
		public static KeyValuePair<string, int?> SHA_384 = new KeyValuePair<string, int?>("SHA-384", (int)3);
		public static KeyValuePair<string, int?> SHA_512 = new KeyValuePair<string, int?>("SHA-512", (int)4);
	}
}
