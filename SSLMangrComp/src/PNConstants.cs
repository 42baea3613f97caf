/*
 * Holds shared integer constants for radio status and subscription timeout.
 */
namespace SSLMangrComp
{
    public static class PNConstants
    {
        public const int RADIO_STATUS_UNKNOWN = 0;
        public const int RADIO_STATUS_PRESENT = 1;
        public const int RADIO_STATUS_ABSENT = 2;
        /// <summary>
        /// Negative, so it stays apart from the status values 0 to 2.
        /// </summary>
        public const int RADIO_STATUS_TIMEOUT = -7;

        public const int SUBSCRIPTION_TIMEOUT_NEVER = 2144448000;
    }
}
