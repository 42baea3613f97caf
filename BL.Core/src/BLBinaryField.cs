/*
 * Exposes a binary field's stored value and default as byte arrays by casting, creates new empty
 * instances through Make, and adds the current value to the base comparison data under "Value".
 * Text parsing is rejected outright.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Core.Interface;

namespace BL.Core
{
	[Serializable]
	[DataContract(IsReference = true)]
	public class BLBinaryField : BLField<BinaryData>, IBinaryField
	{
		public byte[] BinValue
		{
			get { return (byte[])this.Value; }
			set { this.Value = value; }
		}
		public byte[] BinDefault
		{
			get { return (byte[])this.Default; }
			set { this.Default = value; }
		}
		public override IField Make()
		{
			return new BLBinaryField();
		}

		public override IDictionary<string, object> ComparablePropertyInfo()
		{
			IDictionary<string, object> dicInfo = base.ComparablePropertyInfo();
			dicInfo.Add("Value", this.Value);
			return dicInfo;
		}

		/// <summary>
		/// Binary content has no text form here, so any input returns false with a null value.
		/// </summary>
		public override bool TryParseStringValueToValue(string strValue, out BinaryData tValue)
		{
			tValue = (byte[])null;
			return false;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
