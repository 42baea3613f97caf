/*
 * Process-wide singleton that maps a layout standard to its item factory: V2 and V3 are supported,
 * and any other value throws PackUnpackException.
 */
using BL.Compile.Core.Ish;
using BL.Compile.Core.Ish.Exceptions;
using BL.Compile.Interface;

namespace BL.Compile.Core.ISHBasic {
    internal class IshItemFactoryCreator {
        private static IshItemFactoryCreator _self = new IshItemFactoryCreator();

        private IshItemFactoryCreator() {
        }

        public static IshItemFactoryCreator Instance() {
            return _self;
        }

        public IshItemFactory CreateIshItemFactory(CPLayout_Standard cpStd) {
            IshItemFactory factory = null;
            if (cpStd == CPLayout_Standard.CPL_STD_V2) {
                // A new factory is created on every call; none are cached.
                factory = new IshItemV2Factory();
            }
            else if (cpStd == CPLayout_Standard.CPL_STD_V3) {
                factory = new IshItemV3Factory();
            }
            else {
                throw new PackUnpackException("incorrect cp layout.");
            }
            return factory;
        }
    }
}
