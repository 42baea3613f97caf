using Pritatro.Common.CustomException;

namespace BL.Core.Interface
{
    /// <summary>
    /// The error codes that the constraint engine raises.
    /// </summary>
    public static class CPSErrorMessageProvider
    {
        /// <summary>
        /// An immediate validity check was started while another one was running.
        /// </summary>
        public const CommonErrorCode InvalidImmediateCheck = CommonErrorCode.InvalidImmediateCheck;
    }
}
