/*
 * Keep-alive message kinds, with Request as 0 and Ack as 1.
 */
namespace SSLMangrComp.Packets
{
    public enum KeepAliveType
    {
        Request,
        Ack
    }
}
