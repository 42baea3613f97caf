/*
 * Keeps record-set names unique. A new value for a string field named SetName is rejected if it is
 * blank or already used by a sibling record, and fields with other names always pass.
 */
namespace BL.Core
{
    using System.Collections.Generic;
    using System.Linq;
    using BL.Core.Interface;

    /// <summary>
    /// 集合记录中的集合名不能重复
    /// </summary>
    public class SetNameManager
    {
        private const string ConstSetName = "SetName";

        /// <summary>
        /// 集合名称查重
        /// </summary>
        public static bool PreCheckSetName(IStrField setNameField, string newValue)
        {
            if (setNameField.Name != ConstSetName)
            {
                return true;
            }

            if (string.IsNullOrEmpty(newValue))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(newValue))
            {
                return false;
            }

            // For a non-Global set only the field's own set is searched. The edited record is
            // among its records, so re-entering its current name returns false.
            var record = setNameField.Parent as IRecord;
            if (record.RecSet.RecSetType != SetType.Global)
            {
                GetDistinctSetName(((record.RecSet as BLRecSet).recArray), ConstSetName, _distValueList);
                if (_distValueList.Contains(newValue))
                {
                    return false;
                }
                return true;
            }
            else
            {
                // For a Global set it walks every record of the enclosing set and checks the
                // same-named child set of each, failing at the first that already holds the name.
                var doc = ((record.RecSet as IRecSet).RecSet as BLRecSet);
                foreach (BLRecord rec in doc.recArray)
                {
                    var set = rec.GetChild((record.RecSet as IRecSet).Name) as BLRecSet;
                    GetDistinctSetName(set.recArray, ConstSetName, _distValueList);
                    if (_distValueList.Contains(newValue))
                    {
                        return false;
                    }
                }
                return true;
            }

        }

        /// <summary>
        /// Clears the given set and refills it with each record's non-empty SetName value, read
        /// through IStrField.
        /// </summary>
        private static void GetDistinctSetName(IList<BLRecord> recordList, string keyField, HashSet<string> distValueList)
        {
            distValueList.Clear();
            foreach (var record in recordList)
            {
                var value = ((record.GetField(ConstSetName)) as IStrField).Value;
                if (!string.IsNullOrEmpty(value))
                {
                    distValueList.Add(value);
                }
            }
        }

        /// <summary>
        /// One set reused by every call; each check clears it before filling it.
        /// </summary>
        private static HashSet<string> _distValueList = new HashSet<string>();

    }
}
