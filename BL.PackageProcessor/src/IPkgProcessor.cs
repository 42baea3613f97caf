/*
 * Defines the common contract that turns a PackageFileInfo into a Package. Two internal extensions
 * add steps for VA and TTS files: parse a file path into an information object, then convert that
 * object to a Package.
 */
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.Common.Utility;

namespace BL.PackageProcessor
{
    public interface IPkgProcessor
    {
        Package ParsePackageFile(PackageFileInfo file);
    }

    internal interface IVAPkgProcessor : IPkgProcessor
    {
        VAInformation ParseVAFile(string filePath);
        Package ConvertVA2Package(VAInformation vaInfo);
    }

    internal interface ITTSPkgProcessor : IPkgProcessor
    {
        TTSInformation ParseTTSFile(string filePath);
        Package ConvertTTS2Package(TTSInformation vaInfo);
    }
}
