/*
 * Turns a record list, or a single record, into a BLRecord array. The list form throws if an
 * element is not a BLRecord; the single form stores null instead.
 */
using System;
using System.Collections.Generic;
using BL.Core.Interface;

namespace BL.Core
{
	public static class BLElementExtension
	{
		public static BLRecord[] ToRecordsArray(this IList<IRecord> lstRecord)
		{
			BLRecord[] brr = new BLRecord[lstRecord.Count];
			lstRecord.CopyTo(brr, 0);
			return brr;
		}
		public static BLRecord[] ToRecordsArray(this IRecord record)
		{
			BLRecord[] brr = new BLRecord[1];
			brr[0] = record as BLRecord;
			return brr;
		}
	}
}
