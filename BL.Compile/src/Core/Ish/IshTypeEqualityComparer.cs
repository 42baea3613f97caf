/*
 * Treats two IshTypes as equal when they share a Value and the same Partition. Hashing uses Value
 * alone, which stays consistent because equal types always share it. Both arguments must be
 * non-null.
 */
namespace BL.Compile.Core.Ish
{
    using System.Collections.Generic;

    public class IshTypeEqualityComparer : EqualityComparer<IshType>
    {
        public IshTypeEqualityComparer() { }

        public override bool Equals(IshType x, IshType y)
        {
            if (x.Value != y.Value) {
                return false;
            }
            if (x.Partition != y.Partition) {
                return false;
            }
            return true;
        }

        public override int GetHashCode(IshType obj)
        {
            return obj.Value;
        }
    }
}
