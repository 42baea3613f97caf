// Stand-in for the outside library Pritatro.Common.CustomException: the exception that the parts throw.
using System;
using System.Runtime.Serialization;

namespace Pritatro.Common.CustomException
{
    /// <summary>
    /// The exception that the parts throw: an error code (of any of the code enums) and a message.
    /// </summary>
    [Serializable]
    public class CommonException : Exception
    {
        public CommonException(string message)
            : base(message)
        {
        }

        public CommonException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public CommonException(Enum errorCode)
            : this(errorCode, errorCode.ToString(), null)
        {
        }

        public CommonException(Enum errorCode, string message)
            : this(errorCode, message, null)
        {
        }

        public CommonException(Enum errorCode, Exception innerException)
            : this(errorCode, errorCode.ToString(), innerException)
        {
        }

        public CommonException(Enum errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
        }

        protected CommonException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            ErrorCode = (Enum)info.GetValue("ErrorCode", typeof(Enum));
        }

        /// <summary>
        /// The code the exception was raised with; null when it was raised with a message only.
        /// </summary>
        public Enum ErrorCode { get; private set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ErrorCode", ErrorCode, typeof(Enum));
        }
    }
}
