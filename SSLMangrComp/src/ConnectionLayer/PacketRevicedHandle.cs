/*
 * Declares the callback type that is handed incoming packets as PacketBase values.
 */
using SSLMangrComp.Packets;

namespace SSLMangrComp.ConnectionLayer
{
    public delegate void PacketRecivedHandle(PacketBase packet);
}
