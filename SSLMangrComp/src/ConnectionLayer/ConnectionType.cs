namespace SSLMangrComp.ConnectionLayer
{
    // Length bytes in front of a received packet: 2 on a TCP/TLS stream, none in a UDP datagram
    public enum ConnectionType
    {
        Local = 0,
        TLS = 2
    }
}
