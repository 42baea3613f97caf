// Stand-in for the outside library Pritatro.Common.CustomException: the helper that turns any exception into the
// exception the parts throw.
using System;

namespace Pritatro.Common.CustomException
{
    public static class ExceptionHelper
    {
        /// <summary>
        /// A CommonException keeps its own code; any other exception is wrapped with the code given.
        /// </summary>
        public static CommonException ConvertToCommonException(CommonErrorCode errorCode, Exception ex)
        {
            CommonException commonException = ex as CommonException;
            if (commonException != null)
            {
                return commonException;
            }
            return new CommonException(errorCode, ex == null ? errorCode.ToString() : ex.Message, ex);
        }
    }
}
