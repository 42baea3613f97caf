/*
 * Choice list for the renew strategy setting: Rekey is stored as 0 and Renew as 1. Unlike most
 * lists here, the class is not sealed.
 */
using System;
using System.Collections.Generic;
using BL.Constructor.Interface;

namespace Common.RadioFeatures.Consts {
	[Serializable]
	public class CommonWifiDciRenewStrategyLov {
		public static KeyValuePair<string, int?> Rekey = new KeyValuePair<string, int?>("Rekey", (int)0);
		public static KeyValuePair<string, int?> Renew = new KeyValuePair<string, int?>("Renew", (int)1);
	}
}
