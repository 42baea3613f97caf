/*
 * Exception that carries a caller-supplied message string; Message returns that string, or null
 * after the parameterless constructor.
 */
using System;

namespace SSLMangrComp.Connectors
{
    class ClientConnectionException : System.Exception
    {
        private string m_message;
        public ClientConnectionException()
        { }

        public ClientConnectionException(string message)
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
