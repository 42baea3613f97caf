/*
 * Decimal field that parses invariant-culture text and validates values against inclusive range
 * sections, optionally on a step grid. It also projects choice-map entries into visible key/name
 * pairs. SetFieldRange writes the sections and step into the shared numeric internals that
 * validation reads.
 */
using System;
using System.Collections;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System.Collections.Generic;
using System.Linq;
using Pritatro.Common.CustomException;
using System.Globalization;
using BL.Core.Interface;
using System.Runtime.Serialization;
using Pritatro.Common.Utility;

namespace BL.Core
{
	[Serializable]
	[DataContract(IsReference = true)]
	public sealed class BLDecimalField : BLNumericField<Decimal>, IDecimalField
	{
		#region choice

		public IList<KeyValuePair<Decimal, ValueChoiceInfo>> CustomValueChoiceMapData
		{
			get
			{
				return this.BLNumericFieldInternal._customValueChoiceMapData;
			}
			set
			{
				this.BLNumericFieldInternal._customValueChoiceMapData = value;
			}
		}

		/// <summary>
		/// Keeps only entries whose Visibility is true, paired with their Name; returns null only
		/// when no choice data is set, otherwise a possibly empty list.
		/// </summary>
		public IList<KeyValuePair<decimal, string>> CustomValueChoiceMap
		{
			get
			{
				if (this.CustomValueChoiceMapData == null)
				{
					return null;
				}

				IEnumerable<KeyValuePair<decimal, ValueChoiceInfo>> tempResult = this.CustomValueChoiceMapData.Where(item => item.Value.Visibility);

				if (tempResult != null)
				{
					IList<KeyValuePair<decimal, string>> result = new List<KeyValuePair<decimal, string>>();
					foreach (KeyValuePair<decimal, ValueChoiceInfo> item in tempResult)
					{
						result.Add(new KeyValuePair<decimal, string>(item.Key, item.Value.Name));
					}

					return result;
				}

				return null;
			}
		}

		#endregion		

		public override IField Make()
		{
			return new BLDecimalField();
		}

		public override bool TryParseStringValueToValue(string strValue, out decimal tValue)
		{
			tValue = 0;
			// Invariant culture with NumberStyles.Number accepts sign, decimal point and group
			// separators, so "1,234.50" yields 1234.50; exponents are rejected.
			if (decimal.TryParse(strValue, NumberStyles.Number, CultureInfo.InvariantCulture, out tValue))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// A value passes if any section contains it, inclusively, and, when step is positive, it
		/// lies on that section's min + k*step grid. With [[0,10]] and step 2.5, 7.5 passes and 7
		/// fails. An empty section array always fails.
		/// </summary>
		protected override bool ValidateValueInDefinedRange(decimal[][] checkRangeSections, decimal step, decimal checkVal)
		{
			bool isValidataSucceed = false;

			for (int i = 0; i < checkRangeSections.Length; i++)
			{
				decimal min = checkRangeSections[i][0];
				decimal max = checkRangeSections[i][1];
				if (checkVal >= min && checkVal <= max)
				{
					if (step > 0)
					{
						isValidataSucceed = isValidataSucceed || ValidateValueInStep(checkVal, min, max, step);
					}
					else
					{
						isValidataSucceed = true;
					}
				}
			}

			return isValidataSucceed;
		}

		/// <summary>
		/// Each inner array is read as [min, max] through indices 0 and 1, so every section needs
		/// at least two elements.
		/// </summary>
		public void SetFieldRange(decimal[][] rangeSection, decimal step)
		{
			this.BLNumericFieldInternal.rangeSections = rangeSection;
			this.BLNumericFieldInternal.step = step;
		}

		/// <summary>
		/// Divides the offset from min by step, rounds it to a whole count with Convert.ToInt64
		/// (ties go to even), multiplies back and requires an exact match. For min 0, step 2.5 and
		/// val 7: 2.8 rounds to 3, giving 7.5, which is not 7, so false. A quotient beyond the
		/// Int64 range throws OverflowException.
		/// </summary>
		private static bool ValidateValueInStep(Decimal val, Decimal min, Decimal max, Decimal step)
		{
			if (val >= min && val <= max)
			{
				Int64 intValInTermsOfStep = Convert.ToInt64((val - min) / step);
				Decimal valInTermsOfStep = intValInTermsOfStep * step;

				if (val - min == valInTermsOfStep)
				{
					return true;
				}
			}

			return false;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
