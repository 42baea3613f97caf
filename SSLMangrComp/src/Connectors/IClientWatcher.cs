/*
 * Internal client contract that connects from a PNConnectionInfo, writes bytes and shuts down.
 */
namespace SSLMangrComp.Connectors
{

    internal interface IClientWatcher
    {
        void Connect(PNConnectionInfo connInfo);

        void ShutdownClient();

        void WriteData(byte[] dataToWrite);
    }
}
