using System;
using System.Globalization;
using System.Linq;
using BL.Operation.Test.IgnoreList.ASTRO;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Operation.Test.IgnoreList
{
    /// <summary>
    /// Tells the compile round-trip tests which differences are no fault: the fields of the ignore lists, and
    /// values that differ only in their writing.
    /// </summary>
    public static class IgnoreListInterface
    {
        #region public method
        /// <summary>A difference at the path ("BLOCK[record]/FIELD") after compiling a default PBA.</summary>
        public static bool ShallIgnoreFieldForCompileDefaultPba(MVOEntry mvo, string path)
        {
            return IsListed(mvo, path);
        }

        /// <summary>A value difference that is no change: the same number, or the same text but for case and
        /// surrounding blanks.</summary>
        public static bool ShallIgnoreFieldForCompileDefaultPbaWithStringValue(MVOEntry mvo, string path, string oldValue, string newValue)
        {
            if (IsListed(mvo, path))
                return true;

            decimal oldNumber, newNumber;
            if (decimal.TryParse(oldValue, NumberStyles.Float, CultureInfo.InvariantCulture, out oldNumber)
                && decimal.TryParse(newValue, NumberStyles.Float, CultureInfo.InvariantCulture, out newNumber))
                return oldNumber == newNumber;

            return string.Equals((oldValue ?? string.Empty).Trim(), (newValue ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>A difference at the path after compiling a full default document of the MVO.</summary>
        public static bool ShallIgnoreFieldForCompileDefaultPbaWithMvo(MVOEntry mvo, string path)
        {
            return IsListed(mvo, path);
        }

        /// <summary>A field of that name that a new default document may set apart from the compiled one.</summary>
        public static bool ShallIgnoreFieldForNewDefault(MVOEntry mvo, string fieldName)
        {
            return IsListed(mvo, fieldName);
        }
        #endregion

        #region private method
        private static bool IsListed(MVOEntry mvo, string path)
        {
            ProductFamily productFamily = mvo == null ? ProductFamily.None : mvo.Productfamily;
            return DefaultPBA_IgnoreList.IgnoreFields.Any(f => (f.Path == path || path.EndsWith("/" + f.Path, StringComparison.Ordinal))
                && (productFamily == ProductFamily.None || f.AppliesTo(productFamily)));
        }
        #endregion
    }
}
