using System.IO;
using System.Xml;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;

namespace BL.PackageProcessor.FW
{
    /// <summary>
    /// Reads one firmware (.lmx) file into an FWPackage from its info document.
    /// </summary>
    internal class FirmwareAnalyzer
    {
        private PCRFirmwareFileInfo fwFileInfo;
        public FirmwareAnalyzer(PCRFirmwareFileInfo fwFileInfo)
        {
            this.fwFileInfo = fwFileInfo;
        }

        /// <summary>
        /// The file's path, name, length and FIRMWARE VERSION, with the whole info document as the description, as
        /// FillInfoFromPakFile keeps it for a codeplug. The sub firmwares are not read.
        /// </summary>
        public FWPackage AnalyzeWithoutSubData()
        {
            FileInfo f = fwFileInfo.pkgFile;
            XmlDocument info = UpgradePackageExtentions.ParsePackageFile(f);
            FWPackage fwPkg = new FWPackage();
            fwPkg.FullName = f.FullName;
            fwPkg.PackageName = f.Name;
            fwPkg.Size = f.Length;
            XmlElement fw = info.DocumentElement["FIRMWARE"];
            if (fw != null && fw.Attributes["VERSION"] != null)
            {
                fwPkg.PackageVersion = fw.Attributes["VERSION"].Value;
            }
            fwPkg.PackageDescription = info.OuterXml;
            return fwPkg;
        }
    }
}
