// Stand-in for the outside library Pritatro.CommonCPS.ResourceRepository: Resources, the localized messages
// that ASKLib shows. Only the messages it uses, in English.
namespace Pritatro.CommonCPS.ResourceRepository
{
    /// <summary>
    /// Each property returns a fixed English string whatever the current UI culture. A resource
    /// class generated from a .resx file instead looks each message up through its ResourceManager,
    /// so it follows the culture and gives a satellite assembly's translation where one exists.
    /// </summary>
    public static class Resources
    {
        public static string Advanced_System_key_of_the_Radio_Owner_System_ID_must_be_loaded { get { return "The Advanced System Key of the radio's owner system ID must be loaded."; } }
        public static string Default_Unlimited { get { return "Default Unlimited"; } }
        public static string Internal_Error { get { return "Internal error."; } }
        public static string Loaded_System_Key_does_not_grant_access_to_Unit_ID_value { get { return "The loaded System Key does not grant access to the Unit ID value."; } }
        public static string None_Id { get { return "None"; } }
        public static string Operation_not_applicable_for_codeplug { get { return "The operation is not applicable to this codeplug."; } }
        public static string Permission_Denied_ASK_Loaded_OTAP_Enabled { get { return "Permission denied: an OTAP-enabled Advanced System Key of a trunking system in the codeplug must be loaded."; } }
        public static string Permission_Denied_ASK_OTAP_Enabled { get { return "Permission denied: a loaded System Key of the codeplug's trunking systems must be OTAP enabled."; } }
        public static string Permission_Denied_Incompatible_RaCp_SK_Protection { get { return "Permission denied: the radio's and the codeplug's system key protection are incompatible. "; } }
        public static string Permission_Denied_SK_For_Trunking_Loaded { get { return "Permission denied: System Keys of all trunking systems in the codeplug must be loaded."; } }
        public static string Permission_Denied_Write_Without_ASK { get { return "Permission denied: the radio cannot be written without a matching Advanced System Key."; } }
        public static string RMSU_Cannot_Read_Hardware_Key { get { return "Cannot read the hardware key"; } }
        public static string RMSU_Error_Deserialize_TrkGroupIDs { get { return "Trunking data group IDs could not be deserialized from XML data: "; } }
        public static string RMSU_Error_Merge_System_Keys { get { return "System keys of different systems or key types cannot be merged."; } }
        public static string RMSU_Error_Serialize_TrkGroupIDs { get { return "Trunking data group IDs could not be serialized: "; } }
        public static string RMSU_Error_System_Key_Manager { get { return "The system key manager is not available."; } }
        public static string System_Key_must_be_loaded_for_the_System { get { return "A System Key must be loaded for the system."; } }
        public static string The_source_codeplug_must_use_Advanced_System_Key_only { get { return "The source codeplug must use Advanced System Key only protection."; } }
        public static string Unlimited_Owner_System_Advanced_Key_must_be_loaded { get { return "An unlimited Advanced System Key of the owner system must be loaded."; } }
        public static string Write_Radio_Operation_Aborted_WP_Canceled_by_User { get { return "Write radio operation aborted: write protection was canceled by the user."; } }
    }
}
