/*
 * Carries an IACommonErrorCode inside an exception, and optionally an IACommonExceptionData that
 * holds that code with string parameters. Each constructor picks the message: a wrapped
 * exception's message, the code's enum name, or text passed in. Binary serialization writes the
 * code under "ErrorID1" in GetObjectData and reads it back in the private constructor. IsError
 * reads the code's IAErrorCodeAttributes to tell retriable codes apart.
 */
using System;
using System.Runtime.Serialization;

namespace IACustomException
{
    [Serializable]
    public sealed class IACommonException : Exception, ISerializable
    {
        private IACommonErrorCode errorCode;
        private IACommonExceptionData commonExceptionData;

        public IACommonErrorCode ErrorCode
        {
            get { return errorCode; }
        }
        public IACommonExceptionData CommonExceptionData
        {
            get { return commonExceptionData; }
        }

        private IACommonException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key must match the one GetObjectData writes; only the code is read back, so
            // CommonExceptionData is null after deserialization.
            errorCode = (IACommonErrorCode)info.GetValue("ErrorID1", typeof(IACommonErrorCode));
        }

        /// <summary>
        /// systemException must not be null, since its Message becomes this message and it becomes
        /// the inner exception.
        /// </summary>
        public IACommonException(IACommonErrorCode errorID, Exception systemException)
            : base(systemException.Message, systemException)
        {
            errorCode = errorID;
        }

        /// <summary>
        /// The message is the enum name, e.g. "SSL_InvalidIP" for 1051; for a value with two names,
        /// such as 1069, either name may appear.
        /// </summary>
        public IACommonException(IACommonErrorCode errorID)
            : base(errorID.ToString())
        {
            errorCode = errorID;
        }

        public IACommonException(IACommonExceptionData commonExceptionData)
            : base(commonExceptionData.ErrorCode.ToString())
        {
            errorCode = commonExceptionData.ErrorCode;
            this.commonExceptionData = commonExceptionData;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ErrorID1", errorCode);
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Here and in the parameterless constructor errorCode stays 0, which no member names.
        /// </summary>
        public IACommonException(string message, Exception ex)
            : base(message, ex)
        {
        }

        public IACommonException()
            : base()
        {
        }

        public IACommonException(string message)
            : base(message)
        {
            errorCode = IACommonErrorCode.GenericError;
        }

        public IACommonException(IACommonErrorCode errorID, string message)
            : base(message)
        {
            errorCode = errorID;
        }

        public IACommonException(IACommonErrorCode errorID, string message, Exception ex)
            : base(message, ex)
        {
            errorCode = errorID;
        }

        /// <summary>
        /// Returns false only when the code's field carries an IAErrorCodeAttributes with Retriable
        /// true; a value with no name makes GetMember throw outside the try, and failures while
        /// reading attributes keep the result found so far.
        /// </summary>
        public static bool IsError(IACommonErrorCode errorCode)
        {
            bool retVal = true;
            Type type = typeof(IACommonErrorCode);
            string name = type.GetEnumName(errorCode);
            System.Reflection.MemberInfo[] member = type.GetMember(name);
            try
            {
                foreach (var item in member)
                {
                    var attribute = (IAErrorCodeAttributes[])item.GetCustomAttributes(typeof(IAErrorCodeAttributes), false);
                    if (attribute == null)
                    {
                        break;
                    }
                    foreach (var elem in attribute)
                    {
                        if (elem.Retriable)
                        {
                            retVal = false;
                        }
                    }
                }
            }
            catch
            {
            }
            return retVal;
        }


    }
}
