/*
 * Holds two process-wide CPRefConst instances, each created once when the type initialises. The
 * class carries no data, so the instances can only be told apart by reference, by comparing
 * against these static properties.
 */
namespace BL.Compile.Core.Definitions
{
    /// <summary>
    /// ContentPath Ref Const in seperate object
    /// </summary>
    public class CPRefConst
    {
        private static CPRefConst _cpSyncRefField = new CPRefConst();
        public static CPRefConst CPSyncRefField
        {
            get
            {
                return _cpSyncRefField;
            }
        }

        private static CPRefConst _cpRefClassifiedValue = new CPRefConst();
        public static CPRefConst CPRefClassifiedValue
        {
            get
            {
                return _cpRefClassifiedValue;
            }
        }
    }
}
