/*
 * Holds an error code with optional string parameters, marked for both binary and data-contract
 * serialization, with the code and parameters as data members.
 */
using System;
using System.Runtime.Serialization;

namespace IACustomException
{
    [Serializable]
    [DataContract]
    public class IACommonExceptionData
    {
        public IACommonExceptionData(IACommonErrorCode errorCode, string[] Paramters)
        {
            this.ErrorCode = errorCode;
            this.Paramters = Paramters;
        }

        /// <summary>
        /// Paramters stays null with this constructor.
        /// </summary>
        public IACommonExceptionData(IACommonErrorCode errorCode)
        {
            this.ErrorCode = errorCode;
        }

        [DataMember]
        public IACommonErrorCode ErrorCode { get; set; }
        [DataMember]
        public string[] Paramters { get; set; }
    }
}
