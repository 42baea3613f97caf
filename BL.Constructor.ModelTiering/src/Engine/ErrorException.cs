/*
 * Exception that holds a numeric message id and a text message in public fields; each internal
 * constructor sets one or both, and the id-only constructor leaves the base message at its
 * default.
 */
using System;

namespace BL.Constructor.ModelTiering.Engine
{
	[Serializable]
	public class ErrorException : Exception
	{
		public string _message;
		public long _messageId;

		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
		}

		internal ErrorException(long MessageId, string Message)
			: base(Message)
		{
			_message = Message;
			_messageId = MessageId;
		}

		internal ErrorException(string Message)
			: base(Message)
		{
			_message = Message;
		}

		internal ErrorException(long MessageId)
		{
			_messageId = MessageId;
		}
	}
}
