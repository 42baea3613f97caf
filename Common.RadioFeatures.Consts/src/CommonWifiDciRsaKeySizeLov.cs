/*
 * Choice list of RSA key sizes in which the key is the bit count as text while the stored number
 * is an index: 1024 is 0, 2048 is 1 and 4096 is 2.
 */
namespace Common.RadioFeatures.Consts {
	using System;
	using System.Collections.Generic;
	using BL.Constructor.Interface;
	
	[Serializable]
	public class CommonWifiDciRsaKeySizeLov {
		public static KeyValuePair<string, int?> RSAKEYSIZE_1024 = new KeyValuePair<string, int?>("1024", (int)0);
		public static KeyValuePair<string, int?> RSAKEYSIZE_2048 = new KeyValuePair<string, int?>("2048", (int)1);
		public static KeyValuePair<string, int?> RSAKEYSIZE_4096 = new KeyValuePair<string, int?>("4096", (int)2);
	}
}
