namespace SSLMangrComp
{
    // Result of ConnectionManager.InitiateConnection, in the numbering of the PNConstants radio states
    public enum RetVal
    {
        Success = PNConstants.RADIO_STATUS_PRESENT,
        Absent = PNConstants.RADIO_STATUS_ABSENT,
        NullPresenceState = PNConstants.RADIO_STATUS_UNKNOWN,
        UnknownError = PNConstants.RADIO_STATUS_TIMEOUT
    }
}
