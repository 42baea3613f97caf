/*
 * Message contract that sends a message about an INode with a level, an error code and string
 * parameters, and exposes the collected messages.
 */
using BL.Core.Interface;

using Pritatro.Common.CustomException;

using System.Collections.Generic;

namespace BL.Compile.Interface
{
    public interface IMessageSender
    {
        void SendMessage(INode node, MessageLevel level, CPSErrorCodes errorCode, params string[] parameters);

        List<CPSMessage> Messages { get; }

    }
}
