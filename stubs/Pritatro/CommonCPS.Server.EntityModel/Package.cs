// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: a content package (an upgrade package, a voice
// announcement package) as the package processors (016) describe it and the compiler keys content by; only the members
// that the parts set.
namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// A package: its name, the firmware and codeplug versions and region it carries, its size in bytes.
    /// </summary>
    public class Package
    {
        public string PackageName { get; set; }

        public string FirmwareVersion { get; set; }

        public string CodeplugVersion { get; set; }

        public string Region { get; set; }

        public string ModelNo { get; set; }

        public long Size { get; set; }
    }
}
