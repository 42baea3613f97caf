/*
 * String and value helpers for record-set paths and codeplug data. Paths are set names joined by
 * '/', where '[n]' gives an index and the literal '[%d]' marks a set inside a structure whose
 * parent index is not yet fixed; the path helpers strip, read, replace and add these suffixes.
 * Other helpers pad and trim strings, print a ulong as hex, build an MD5-based hash, link a
 * reference field to a record, and turn a compact version string into dotted pairs. All members
 * are static and keep no state.
 */
using Pritatro.Common.Communication.Pba;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text;
using BL.Core.Interface;
using BL.Utility;

namespace BL.Compile.Interface
{
    public static class CompileUtility
    {
        /// <summary>
        /// Sentinel name and index of the virtual dummy choice exposed by
        /// Default_Virtual_CP_RefField_Lov.
        /// </summary>
        public const string Default_Virtual_CP_DUMMY_CHOICE = "__ID_DUMMY_CHOICE__"; //Begin with uppercase to comply with the C# naming convention

        public const int Default_Virtual_CP_DUMMY_CHOICE_INDEX = -2;
        public const string Default_Virtual_CP_LOV = "Default_Virtual_CP_RefField_Lov";

        //IBLRecSet name consists of 'blockName[index]'
        private const string VersionSeperator = ".";

        public const string PathSeparator = "/";

        private const int RASKEY_SIZE_IN_BYTES = 7;

        public static string RemoveIndex(this string path)
        {
            // Strips every numeric '[n]' anywhere in the path but leaves '[%d]', e.g.
            // 'A[2]/B[%d]/C[5]' becomes 'A/B[%d]/C'.
            return System.Text.RegularExpressions.Regex.Replace(path, @"\[\d+\]", "");
        }

        public static int GetIndex(string path)
        {
            // Expects a single trailing index: 'Zone[12]' strips to 'Zone', removing that from the
            // path leaves '[12]', and dropping the brackets gives 12. A path with no index leaves
            // an empty string, which Convert rejects.
            string pattern = RemoveIndex(path);
            string result = path.Replace(pattern, "").Replace("[", "").Replace("]", "");

            return Convert.ToInt32(result, CultureInfo.InvariantCulture);
        }

        public static string RemoveSpecialIndex(string path, string pattern)
        {
            string result = RemoveIndex(path);
            // Numeric indexes go first, so pattern is matched against the index-free path.
            return System.Text.RegularExpressions.Regex.Replace(result, pattern, "");
        }

        public static string ReplaceSpecialIndex(string path, string pattern, string replacement)
        {
            return System.Text.RegularExpressions.Regex.Replace(path, pattern, replacement);
        }

        public static string ReplaceLastIndex(this string rsName, int parentIndex)
        {
            // Swaps the text inside the last bracket pair, e.g. ('A[1]/B[%d]', 7) gives
            // 'A[1]/B[7]'; a name without brackets gives endIndex -1, and Substring throws.
            int begIndex = rsName.LastIndexOf("[", StringComparison.Ordinal) + 1;
            int endIndex = rsName.LastIndexOf("]", StringComparison.Ordinal);
            string prefix = rsName.Substring(0, begIndex);
            string postfix = rsName.Substring(endIndex, rsName.Length - endIndex);
            return prefix + parentIndex + postfix;
        }

        public static Queue<string> BreakBLPathForDefRecset(string rsPath)
        {
            // Drops the '[%d]' markers, then queues the segments in path order; numeric indexes
            // stay attached, and a leading or doubled '/' yields empty entries.
            rsPath = rsPath.Replace("[%d]", "");
            string[] setNames = rsPath.Split(PathSeparator[0]);
            var resultQueue = new Queue<string>();
            foreach (var item in setNames)
            {
                resultQueue.Enqueue(item);
            }
            return resultQueue;
        }

        /// <summary>
        ///  get the recset name according to the full path.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetRecSetNameFromFullPath(this string path)
        {
            // With no '/' LastIndexOf gives -1, so idx is 0 and the whole path is returned; a
            // trailing '/' returns an empty string.
            int idx = path.LastIndexOf(PathSeparator, StringComparison.Ordinal) + 1;
            return path.Substring(idx, path.Length - idx);
        }

        /// <summary>
        /// get parent index from full path. default value:0
        /// For e.g.: RecordRoot/Contacts[30]/QuickCallII ==> 30
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static int GetParentIndexByFullName(this string path)
        {
            // Reads the last bracket pair anywhere in the path, so 'A[3]/B[4]' gives 4. A path
            // with no brackets makes Substring throw.
            int begIndex = path.LastIndexOf("[", StringComparison.Ordinal) + 1;
            int endIndex = path.LastIndexOf("]", StringComparison.Ordinal);
            string result = path.Substring(begIndex, (endIndex - begIndex));

            //if the parent record is not created, here return 0.
            if (result == "%d")
            {
                return 0;
            }
            return Convert.ToInt32(result, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// function to judge if the srt is numeric
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static bool IsNumeric(object expression)
        {
            if (expression == null)
            {
                return false;
            }
            double retNum;
            // Round-trips the object through invariant-culture text and accepts any number style,
            // so thousands separators, signs, parentheses, exponents and surrounding spaces all
            // count as numeric.
            return Double.TryParse(Convert.ToString(expression, CultureInfo.InvariantCulture),
                                   System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out retNum);
        }

        public static string RemoveLastIndex(this string path)
        {
            // Only an index at the very end is removed; 'A[1]/B' is unchanged.
            return System.Text.RegularExpressions.Regex.Replace(path, @"\[\d+\]$", "");
        }

        public static string AddLastIndex(string path, int index)
        {
            return path + "[" + index + "]"; //e.g.: aa/bbb[10]/[3], the 3 is index
        }

        public static string CombineBLPath(string head, string tail)
        {
            return head + PathSeparator + tail;
        }

        /// <summary>
        /// NOTE: []: means the set is a 'list set', in dicussion
        /// </summary>
        /// <param name="recset"></param>
        /// <returns></returns>
        public static bool IsRecsetInStructure(this IRecSet recset)
        {
            return IsRecsetInStructure(recset.FullName);
        }

        public static bool IsRecsetInStructure(this string fullName)
        {
            // A set counts as inside a structure only when its full name holds the unresolved
            // '[%d]' placeholder.
            return fullName.Contains("[%d]");
        }

        public static string AppendBLPathSeperator(this string path)
        {
            return path + PathSeparator;
        }

        public static string[] TrimSpaceForStringArray(this string[] arr)
        {
            return TrimStringArray(arr, ' ');
        }

        public static string[] TrimStringArray(string[] array, char ch)
        {
            string[] result = new string[array.Length];
            for (int i = 0; i < array.Length; ++i)
            {
                // Removes every leading and trailing ch from each element into a new array; a null
                // element throws.
                result[i] = array[i].TrimStart(ch);
                result[i] = result[i].TrimEnd(ch);
            }
            return result;
        }

        public static string ToHexString(this ulong value)
        {
            // On a little-endian machine the reversal puts the most significant byte first;
            // leading zeros are then stripped down to one digit, so 255 gives 'FF' and 0 gives
            // '0'.
            string hex = BitConverter.ToString(BitConverter.GetBytes(value).Reverse().ToArray()).Replace("-", string.Empty);

            while (hex.Length > 1 && hex.Substring(0, 1) == "0")
            {
                hex = hex.Substring(1);
            }

            return hex;
        }

        public static string PadLeftWithZero(string str, int totalLen)
        {            
            // Strings already at or over totalLen are returned unchanged, never truncated.
            if (str.Length < totalLen)
            {
                str = str.PadLeft(totalLen, '0');
            }

            return str;
        }

        public static string PadLeftWithChar(string str, int totalLen, char pChar)
        {
            if (str.Length < totalLen)
            {
                return str.PadLeft(totalLen, pChar);
            }

            return str;
        }

        public static void SetupCompileReference(IRefField refFld, IRecord refRecord)
        {
            // The BL reference is written first, and it throws on an empty UUID before CPValue is
            // touched; only then is the compile-side value marked as resolved to that record.
            SetupBLReference(refFld, refRecord);
            refFld.CPValue = new ReferenceValue { ResolveStatus = ResolvedStatus.Resolved, ReferRecord = refRecord };
        }

        public static void SetupBLReference(IRefField refFld, IRecord refRecord)
        {
            string uuid = refRecord.UUID;

            if (string.IsNullOrEmpty(uuid))
            {
                throw new Exception("invalid UUID");
            }

            // Stores the referred record's parent set name with its UUID, so the record needs a
            // non-null Parent.
            refFld.ForceSetValue(refRecord.Parent.Name, uuid);
        }

        public static ulong GetHashValue(string guiValue)
        {
            ulong hashValue = 0;
            using (MD5 md5 = MD5.Create())
            {
                var md5Bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(guiValue));//md5Bytes length is 16 bytes

                var bits = new byte[8];
                // MD5 bytes 0-6 go to positions 1-7 and byte 0 stays zero, so read big-endian the
                // array is a 56-bit number with MD5 byte 0 most significant.
                Array.Copy(md5Bytes, 0, bits, 1, 7);

                // bits[7] ends up as the least significant byte of the hash; only its low five
                // bits are kept for the test below.
                byte first3Bits = bits[bits.Length - 1];
                first3Bits &= 0x1F;

                // Reversing on little-endian machines makes ToUInt64 read the array big-endian on
                // any platform.
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(bits);
                }
                hashValue = BitConverter.ToUInt64(bits, 0);

                // Example: MD5 bytes 01 02 03 04 05 06 20 give 0x01020304050620; 0x20 & 0x1F is 0,
                // so 0x01020304050622 is returned.
                if (first3Bits == 0 || first3Bits == 0x1F) //if the first three bits of the hash value is 0x000 or 0x111, then, it's conflict with the invalid part of bin file,so we plus 2
                {
                    hashValue += 2;
                }
            }
            return hashValue;
        }

        public static string GetPbaCPVersion(PbaObject pba)
        {
            // Dotted versions pass through unchanged. Otherwise the version tag is removed and the
            // rest is cut into two-character groups joined by dots, e.g. '010203' becomes
            // '01.02.03' and '12345' becomes '12.34.5'. An empty remainder makes Remove throw.
            string result = pba.CodeplugData.CPVersion;
            if (!result.Contains(VersionSeperator))
            {
                result = GlobalUtility.RemoveVersionTag(result);
                string[] verArray = BreakStringByLength(result, 2);
                result = string.Empty;
                foreach (var str in verArray)
                {
                    result = result + str + VersionSeperator;
                }
                result = result.Remove(result.Length - 1);
            }
            return result;
        }

        private static string[] BreakStringByLength(string str, int length)
        {
            // The piece count is rounded up so a short last piece holds the leftover characters;
            // each character is appended to piece i / length, and the null start of each piece
            // concatenates as empty.
            int divLength = str.Length / length;
            if (str.Length % length != 0)//in the case the str length is indivisible for length
            {
                divLength++;//need one more item to hold the rest chars.
            }
            string[] results = new string[divLength];
            for (int i = 0; i < str.Length; i++)
            {
                results[i / length] += str[i];
            }
            return results;
        }
    }
}
