/*
 * Internal server contract like IServerListener, but started from a port or a PNConnectionInfo,
 * with an added call to signal stream closing.
 */
namespace SSLMangrComp.ConnectionLayer
{
    internal interface IServerWatcher
    {
        void StartListener(int port);

        void StartListener(PNConnectionInfo connInfo);

        void ShutdownServer();

        void SignalCloseStream();

        bool IsServerRunning();

        int getPortNumber();

        void RegisterIncomingPacketHandler(PacketRecivedHandle hdl);

        void RegisterIncomingErrorHandler(ErrorReceivedHandle hdl);
    }
}
