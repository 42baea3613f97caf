namespace ASTRO.RadioFeatures.Constraints.ASKControl
{
    using ASK.Interface;
    using ASKLib;
    using BL.Core.Interface;

    /// <summary>
    /// System key checks of the constraints.
    /// </summary>
    public static class ASKControl_Internal
    {
        /// <summary>
        /// True when a system key (ASK) for the system id in the field is loaded.
        /// </summary>
        /// <param name="systemIdField">The field holding the trunking system id.</param>
        /// <returns>true or false</returns>
        public static bool IsPermissionGranted(IIntegerField systemIdField)
        {
            if (systemIdField == null)
            {
                return false;
            }

            return SystemKeyManager.GetInstance().IsSystemKeyLoaded(systemIdField.Value, KeyType.SystemID, true);
        }
    }
}
