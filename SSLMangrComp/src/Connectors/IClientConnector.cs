/*
 * Internal client contract: connect to an address and port, with or without a secure client
 * configuration, write raw bytes, and shut down.
 */
using System.Net;
using System.Net.Sockets;

namespace SSLMangrComp.Connectors
{
    internal interface IClientConnector
    {
        void Connect(IPAddress pnIPAddress, int portNumber, SecureClientConfiguration clientConfig);

        void Connect(IPAddress pnIPAddress, int portNumber);

        void ShutdownClient();

        void WriteData(byte[] dataToWrite);
    }
}
