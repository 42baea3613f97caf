/*
 * Tests a record set's RecSetType as top-level or embedded, or as top-level with MaxNum one, which
 * marks a single-instance top-level set.
 */
using BL.Core.Interface;

namespace BL.Compile.Service.Helper
{
    class BLPathHelper
    {
        internal static bool IsTopRecSet(IRecSet recset)
        {
            return recset.RecSetType == SetType.Top_Level;
        }

        internal static bool IsTopSingleInstanceRecSet(IRecSet recset)
        {
            return (IsTopRecSet(recset) && (recset.MaxNum == 1));
        }

        internal static bool IsEmbeddedRecSet(IRecSet recset)
        {
            return recset.RecSetType == SetType.Embedded_Set;
        }
    }
}
