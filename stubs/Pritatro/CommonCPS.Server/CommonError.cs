// Stand-in for the outside library Pritatro.CommonCPS.Server: the server's error ids, as far as the constraint
// libraries post them. Each id is the CPSErrorCodes code of the same name.
using Pritatro.Common.CustomException;

namespace Pritatro.CommonCPS.Server
{
    public static class CommonError
    {
        public static class CommonErrorID
        {
            public const CPSErrorCodes ERR_INVALID_IP_ADDRESS = CPSErrorCodes.ERR_INVALID_IP_ADDRESS;
        }
    }
}
