/*
 * Placeholder item that carries only a numeric type value and an id, with null passed for the
 * base's third argument; reading its Length always throws.
 */
using BL.Compile.Core.Ish;
using BL.Compile.Interface;

namespace BL.Compile.Core.ISHBasic {
    public class DummyItem : IshItem {
        public DummyItem(int ishType, int id)
            : base(new DummyItemType(ishType), id, null) {
        }

        public override int Length {
            get { throw new System.InvalidOperationException(); }
        }
    }

    internal class DummyItemType : IshType {
        public DummyItemType(int value)
            : base("Dummy", value, false) {
        }
    }
}
