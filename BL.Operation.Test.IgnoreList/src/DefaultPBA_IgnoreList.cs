using System.Collections.Generic;

namespace BL.Operation.Test.IgnoreList.ASTRO
{
    /// <summary>
    /// The fields of a default ASTRO PBA that a compile round trip may change. None is known to yet: a field
    /// found to change without a fault is added here.
    /// </summary>
    public static class DefaultPBA_IgnoreList
    {
        public static readonly List<IgnoreField> IgnoreFields = new List<IgnoreField>();
    }
}
