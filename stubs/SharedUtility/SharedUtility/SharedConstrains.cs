// Stand-in for the outside library SharedUtility: the constraint checks shared between product lines, as far as the
// Type II trunking system constraints call them.
using System.Globalization;
using Pritatro.Common.CustomException;
using SharedUtility.Arguments;

namespace SharedUtility
{
    public static class SharedConstrains
    {
        // A Type II unit id is a 16-bit id; 0 names no unit.
        private const int MinTypeIIUnitID = 1;
        private const int MaxTypeIIUnitID = 65535;

        /// <summary>
        /// Checks a Type II radio unit id: it must be a number in the Type II id range. Reports Success or
        /// CON_RADIO_RANGE_CHECK_BASED_ON_SYSTEM_TYPE.
        /// </summary>
        public static void ShareConstraint_ConUnitIDNotEqualASTRO25GroupIDAndRangeCheckBasedOnSystemType_TypeII_01(
            ArgOfConUnitIDNotEqualASTRO25GroupIDAndRangeCheckBasedOnSystemType_TypeII arg, out CommonErrorCode errCode)
        {
            int unitID;
            if (!int.TryParse(arg.UnitID_A12651, NumberStyles.Integer, CultureInfo.InvariantCulture, out unitID)
                || unitID < MinTypeIIUnitID || unitID > MaxTypeIIUnitID)
            {
                errCode = CommonErrorCode.CON_RADIO_RANGE_CHECK_BASED_ON_SYSTEM_TYPE;
                return;
            }

            errCode = CommonErrorCode.Success;
        }
    }
}

namespace SharedUtility.Arguments
{
    /// <summary>
    /// The values the Type II unit id check reads.
    /// </summary>
    public class ArgOfConUnitIDNotEqualASTRO25GroupIDAndRangeCheckBasedOnSystemType_TypeII
    {
        public string UnitID_A12651 { get; set; }
    }
}
