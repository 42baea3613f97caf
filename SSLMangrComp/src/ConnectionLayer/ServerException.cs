/*
 * Exception that carries a caller-supplied message string; Message returns that string, or null
 * after the parameterless constructor.
 */
using System;
using System.Net.Sockets;

namespace SSLMangrComp.ConnectionLayer
{
    class ServerException : System.Exception
    {
        private string m_message;
        public ServerException()
        { }

        public ServerException(string message)
        {
            m_message = message;
        }
        public override string Message
        {
            get
            {
                return m_message;
            }
        }
    }
}
