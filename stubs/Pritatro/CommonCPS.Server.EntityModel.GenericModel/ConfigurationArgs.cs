// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel (GenericModel.ConfigurationArgs): what a client
// hands in beside a document that is turned into a configuration, about the radio the configuration came from; only the
// members that the parts use. The Layout namespace is only imported: it holds one empty marker type.
namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.ConfigurationArgs
{
    /// <summary>
    /// The original radio of a configuration: its codeplug version.
    /// </summary>
    public class ConfigurationOriginalRadioInformation
    {
        public string OriginalCPVersion { get; set; }

        /// <summary>
        /// The configuration keeps the codeplug version of the radio it was read from.
        /// </summary>
        public void FillOriginalMVOInformationIntoConfig(Configuration config)
        {
            config.OrginalCPVersion = OriginalCPVersion;
        }
    }
}

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.Layout
{
    internal static class LayoutNamespace
    {
    }
}
