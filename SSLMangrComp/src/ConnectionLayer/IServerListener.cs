/*
 * Internal server-side contract that starts listening either on an address with a secure server
 * configuration and subscription mode, or on a bare port. It also shuts down, reports its state
 * and port, and accepts handlers for received packets and errors.
 */
using System.Net;
using SSLMangrComp.Packets;

namespace SSLMangrComp.ConnectionLayer
{
    internal interface IServerListener
    {
        void StartListner(IPAddress pnIPAddress, SecureServerConfiguration secureServerConfiguration,
            SubscriptionType LMode);

        void StartListner(int port);

        void ShutdownServer();

        bool IsServerRunning();

        int getPortNumber();

        void RegisterIncomingPacketHandler(PacketRecivedHandle hdl);

        void RegisterIncomingErrorHandler(ErrorReceivedHandle hdl);
    }
}
