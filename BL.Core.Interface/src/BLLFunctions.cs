/*
 * Defines the data carried around constraint evaluation. TriggerAttribute lets one method name
 * several set/field pairs that trigger it, and TriggerData holds one such pair in serializable
 * form. CPSMessage reports a problem about one node with a level, an error code and optional
 * format parameters. It derives the node's path and a text form of its value on demand from Item,
 * so both follow whatever node Item currently holds.
 */
using System;
using System.Runtime.Serialization;
using Pritatro.Common.CustomException;
using CommonDBConstants = Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using System.Globalization;

namespace BL.Core.Interface
{
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    [DataContract(IsReference = true)]
    public class TriggerAttribute : System.Attribute
    {
        [DataMember]
        public string SetName { get; set; }

        [DataMember]
        public string FieldName { get; set; }
    }

    [DataContract(IsReference = true)]
    public class TriggerData
    {
        [DataMember]
        public string Set { get; set; }

        [DataMember]
        public string Field { get; set; }

        public TriggerData(string setName, string fieldName)
        {
            Set = setName;
            Field = fieldName;
        }
    }

    public class CPSMessage
    {
        public CPSMessage(INode blNode, MessageLevel msgLevel, CPSErrorCodes msgCode)
        {
            MessageLevel = msgLevel;
            MsgCode = msgCode;
            Item = blNode;
        }

        private CPSMessage()
        {
        }

        public CPSMessage(INode blNode, MessageLevel messageLevel, CPSErrorCodes errorCodeID, string[] parameters)
        {
            Item = blNode;
            MessageLevel = messageLevel;
            MsgCode = errorCodeID;
            this.parameters = parameters;
        }

        private bool _IsInternalError;
        public bool IsInternalError
        {
            get { return _IsInternalError; }
            set { this._IsInternalError = value; }
        }

        /// <summary>
        /// Error is the level a message keeps when built through the parameterless constructor;
        /// both public constructors overwrite it.
        /// </summary>
        private MessageLevel _messageLevel = MessageLevel.Error;
        public MessageLevel MessageLevel
        {
            get {  return _messageLevel; }
            set { _messageLevel = value; }
        }

        /// <summary>
        /// Message Code
        /// </summary>
        public CPSErrorCodes MsgCode
        {
            get;
            private set;
        }

        /// <summary>
        /// Parameters need to formate.
        /// </summary>
        public String[] parameters
        {
            get;
            set;
        }

        /// <summary>
        /// The item path whose value is incorrect 
        /// </summary>
        public string ItemPath
        {
            get
            {
                String retVal = null;
                if (Item != null)
                {
                    retVal = Item.FullName;
                }
                return retVal;
            }
        }

        /// <summary>
        /// the value of item that is incorrect
        /// </summary>
        public string ItemValue
        {
            get
            {
                String retVal = null;
                if (Item != null)
                {
                    // The value text depends on the node kind: list fields give ToString of their
                    // internal value, other fields give their culture-insensitive string, records
                    // give their UUID and record sets give their name. Any other node kind throws
                    // NotSupportedException, while a null Item yields null.
                    if (Item is IListField)
                    {
                        retVal = (Item as IField).GetFieldInternalValue().ToString();
                    }
                    else if (Item is IField)
                    {
                        retVal = ((IField)Item).StrValueCultureInsensitive;
                    }
                    else if (Item is IRecord)
                    {
                        retVal = ((IRecord)Item).UUID;
                    }
                    else if (Item is IRecSet)
                    {
                        retVal = ((IRecSet)Item).Name;
                    }
                    else
                    {
                        throw new NotSupportedException("unknown type.");
                    }
                }
                return retVal;
            }
        }

        /// <summary>
        /// Item that is incorrect
        /// </summary>
        public INode Item { get; set; }

        /// <summary>
        /// Transfer message info to string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Gives only the level and the code's enum name with a leading space, such as " Error:
            // " followed by the code; parameters and the item path are left out.
            return string.Format(CultureInfo.InvariantCulture, " {0}: {1}", MessageLevel.ToString(), MsgCode.ToString());
        }
    }
}
