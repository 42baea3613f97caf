/*
 * Numbers packet attribute kinds; values 10 to 13 and 15 equal the same-named EntitiesTypes
 * members.
 */
namespace SSLMangrComp.Packets
{
    public enum AttributeTypes
    {
        Expires = 1,
        Event = 2,
        SubscriptionState = 3,
        PortNumber = 4,
        DeviceID = 10,
        DeviceName = 11,
        UserName = 12,
        IPv4 = 13,
        Presence = 14,
        TalkGroupID = 15,
        IMSI_ATTRIB = 16,
        CSBK =29
    }
}
