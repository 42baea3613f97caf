// Stand-in for the outside library Pritatro.Common.Communication.CommonUtil: the names the device layer gives the
// licensable features of broadband devices and their licence (CFS) documents. Only the members that the parts use.
namespace Pritatro.Common.Communication.CommonUtil
{
    /// <summary>
    /// The product lines whose features are licensed through a CFS document.
    /// </summary>
    public enum PacIdentifier
    {
        TELTERA,
        Denali
    }

    /// <summary>
    /// The licensable features of a TELTERA device; a CFS document names each by its member name.
    /// </summary>
    public enum TELTERAFeatureCode
    {
        TELTERAProvisioningPackage = 1
    }

    /// <summary>
    /// The element names of a CFS document.
    /// </summary>
    public static class LicenseTags
    {
        /// <summary>The element whose children are the licensed features (name: feature code, text: state).</summary>
        public const string LICENSES = "LICENSES";
    }

    /// <summary>
    /// How a CFS document's feature states are written.
    /// </summary>
    public enum CFSSigningFormat
    {
        /// <summary>Each feature as its state value.</summary>
        ToValue
    }

    /// <summary>
    /// How the features of a CFS document are applied to a radio.
    /// </summary>
    public enum FeatureApplyCategory
    {
        Normal
    }

    /// <summary>
    /// The states of a radio feature's licence.
    /// </summary>
    public static class RadioFeatureConsts
    {
        public enum LicenseEligibility
        {
            Allowed = 16,
            Enabled = 32
        }

        public enum LicenseFrom
        {
            Dataport
        }

        public enum FeatureType
        {
            Lite
        }
    }
}
