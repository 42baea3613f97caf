/*
 * Joins the client-connector and server-listener contracts into one internal interface and adds a
 * single timeout setter.
 */
using SSLMangrComp.Connectors;
using SSLMangrComp.Packets;

namespace SSLMangrComp.ConnectionLayer
{
    internal interface IClientServerConnector : IClientConnector, IServerListener
    {
        void SetTimeOutVal(int secsTime);
    }
}
