/*
 * Subscription outcomes numbered 1 to 4, Terminated being 3; no member is zero.
 */
namespace SSLMangrComp.Packets
{
    public enum SubscriptionState
    {
        Rejected = 1,
        Accepted = 2,
        Terminated,
        RefreshAccepted
    }
}
