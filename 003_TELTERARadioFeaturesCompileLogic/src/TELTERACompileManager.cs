using BL.Compile.Interface;
using BL.RFHooks;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace TELTERA.RadioFeatures.CompileLogic
{
    public class TELTERACompileManager : CompileManager
    {
        protected override PACType pacType => PACType.TELTERA;

        public override bool IsSupportedCPVersionForCompile(ProductFamily productFamily, string CPVersion, ICallbackService service)
        {
            return true;
        }
    }
}
