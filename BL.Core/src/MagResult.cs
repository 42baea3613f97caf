/*
 * Carries an operation's outcome; it starts as success, and checks set Success and ErrorID when
 * they fail.
 */
namespace BL.Core
{
    using Pritatro.Common.CustomException;

    class MagResult
    {
        internal bool Success
        {
            get;
            set;
        }
        internal CommonErrorCode ErrorID
        {
            get;
            set;
        }
        internal MagResult()
        {
            this.Success = true;
            this.ErrorID = CommonErrorCode.Success;
        }
        /// <summary>
        /// Throws with the current ErrorID whatever Success holds.
        /// </summary>
        internal void ThrowException()
        {
            throw new CommonException(ErrorID);
        }
    }
}
