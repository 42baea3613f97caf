namespace ASK.Interface
{
    /// <summary>
    /// Unlimited access key type
    /// </summary>
    public enum AccessLevelType
    {
        ReadOnly,
        Editable,
    }

    /// <summary>
    /// Interface for a class capable of validating radio (codeplug) data access given a security data object
    /// </summary>
    public interface IRadioAccessValidator
    {
        /// <summary>
        /// Validate if the current radio data access is allowed
        /// (e.g. An unlimited access key is required by Atro 25 3600 range and
        /// Unit ID may only be written using a limited access key allowing
        /// the radios existing Unit ID)
        /// </summary>
        bool ValidateAstroRadioWrite(IRadioSecurityData radSecData, IRadioSecurityData cpgSecurityData, int transportPreference, out bool bUpdated, out string stsMsg, bool isRMCWriteProtectChecked = false, bool writeProtectDevice = false, bool isFlashportFromCvnToTrk = false, bool isRestoreJob =false);

        bool ValidateAstroASKRequirement(int ownerAdvKeyType, int ownerId, ProtectionOption protectOpt, bool askRequired, out string stsMsg);

        bool ValidateAstroIndividualId(IAskSystem radioSys, bool askRequired, out string stsMsg);
    }
}
