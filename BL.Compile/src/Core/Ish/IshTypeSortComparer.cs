/*
 * Orders IshTypes by ascending Value and ignores partition; e.g. Compare(7, 3) returns 1, so the
 * type with value 3 sorts first.
 */
namespace BL.Compile.Core.Ish {
    using System.Collections.Generic;

    public class IshTypeSortComparer : IComparer<IshType> {
        public IshTypeSortComparer() { }

        public int Compare(IshType x, IshType y) {
            if (x.Value > y.Value) {
                return 1;
            }
            if (x.Value < y.Value) {
                return -1;
            }
            return 0;
        }
    }
}
