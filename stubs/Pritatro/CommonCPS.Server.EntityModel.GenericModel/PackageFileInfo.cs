// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel (GenericModel): the package files that the
// package processors (016) are handed, and the voice and TTS information they read; only the members that the parts use.
using System.Collections.Generic;
using System.IO;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel
{
    /// <summary>
    /// A package file (or set of files) to analyse.
    /// </summary>
    public class PackageFileInfo
    {
    }

    /// <summary>
    /// A PCR firmware/codeplug upgrade package: its title, the region its codeplugs are for, and its folders (each holds
    /// the firmware files and one subfolder per codeplug).
    /// </summary>
    public class PCRFirmwareCodeplugPairPackageFileInfo : PackageFileInfo
    {
        public string Title { get; set; }

        public string Region { get; set; }

        public List<string> Path { get; set; } = new List<string>();
    }

    /// <summary>
    /// One PCR firmware file.
    /// </summary>
    public class PCRFirmwareFileInfo : PackageFileInfo
    {
        public FileInfo pkgFile { get; set; }
    }

    /// <summary>
    /// The contents of a voice announcement file.
    /// </summary>
    public class VAInformation
    {
    }

    /// <summary>
    /// The contents of a text-to-speech file.
    /// </summary>
    public class TTSInformation
    {
    }
}
