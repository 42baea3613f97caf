// Stand-in for the outside resource repository as BL.Operations names it (BL.RFResourceRepository): the call that readies
// a product line's localized texts before a document is opened. The stand-in holds no localized texts (see
// RFResourceHelper.cs), so there is nothing to ready.
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.RFResourceRepository
{
    public static class RFResourceHelper
    {
        public static void Init(PACType pacType)
        {
        }
    }
}
