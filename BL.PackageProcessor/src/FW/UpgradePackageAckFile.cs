/*
 * Finds firmware and codeplug upgrade packages on disk and groups the pairs that can be installed
 * together. UpgradePackageAnalyzer walks each configured path. In each one it takes the first .lmx
 * file whose embedded FIRMWARE VERSION equals its own file name. It then searches each immediate
 * subdirectory for a .pak whose FIRMWARE VERSION also matches and that has a .lmx beside it.
 * Codeplugs from the requested region are paired with that firmware, and UpgradePackageGroup keeps
 * only the pairs that share the first accepted pair's firmware and codeplug versions. Both file
 * types have their info XML read through UpgradePackageExtentions.ParsePackageFile.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Xml;
using System.IO;
using Pritatro.CommonCPS.Server.Common;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.Common.Utility;
using System.Security;
using Pritatro.CommonCPS.Server.Common.Constant;
using GenericModel = Pritatro.CommonCPS.Server.EntityModel.GenericModel;

namespace BL.PackageProcessor.FW
{
    /// <summary>
    /// Turns one package-file description, holding a title, a region and one or more directory
    /// paths, into an UpgradePackageGroup.
    /// </summary>
    internal class UpgradePackageAnalyzer
    {
        private GenericModel.PCRFirmwareCodeplugPairPackageFileInfo packageFileInfo;
        public UpgradePackageAnalyzer(GenericModel.PCRFirmwareCodeplugPairPackageFileInfo packageFileInfo)
        {
            this.packageFileInfo = packageFileInfo;
        }

        /// <summary>
        /// Pairs from every path feed one group, so a later path's pairs are dropped if their
        /// versions differ from the first accepted pair. Returns null instead of an empty group
        /// when no pair was accepted.
        /// </summary>
        public UpgradePackageGroup Analyze()
        {
            UpgradePackageGroup packageGroup = new UpgradePackageGroup();
            packageGroup.PackageName = packageFileInfo.Title;
            packageGroup.Region = packageFileInfo.Region;
            foreach (string path in packageFileInfo.Path)
            {
                ParsePackagePairsList(path).ForEach(x => packageGroup.Add(x));
            }
            return packageGroup.IsEmpty == false ? packageGroup : null;
        }

        /// <summary>
        /// Returns no pairs when the directory is missing or has no self-consistent firmware file.
        /// Otherwise it returns one pair per region-matched codeplug, and all of them share the
        /// same FWPackage instance.
        /// </summary>
        private List<FWCPPair> ParsePackagePairsList(string path)
        {
            List<FWCPPair> resultList = new List<FWCPPair>();
            FWPackage fwPkg = ParseFirmware(path);
            if (fwPkg == null || fwPkg.IsEmpty)
            {
                return resultList;
            }

            foreach (CPPackage cpPkg in ParseCodeplugs(path, fwPkg.PackageVersion))
            {
                FWCPPair fwcpPkg = new FWCPPair() { Firmware = fwPkg, Codeplug = cpPkg };
                resultList.Add(fwcpPkg);
            }
            return resultList;
        }

        /// <summary>
        /// Runs only after ParseFirmware has found the directory, so Directory.GetDirectories sees
        /// an existing path. Each immediate subdirectory yields at most one codeplug, and deeper
        /// folders are not searched. The region comparison ignores case. A .pak without REGION
        /// leaves Region null, which matches only when the requested region is null too.
        /// </summary>
        private List<CPPackage> ParseCodeplugs(string path, string fwVer)
        {
            List<CPPackage> result = new List<CPPackage>();
            string[] cpDirList = Directory.GetDirectories(path);
            foreach (string d in cpDirList)
            {
                CPPackage cpPkg = ParseSingleCodeplug(d, fwVer);
                if (!cpPkg.IsEmpty && string.Equals(cpPkg.Region, packageFileInfo.Region, StringComparison.OrdinalIgnoreCase))
                {
                    result.Add(cpPkg);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first .lmx in the top directory whose inner firmware version equals its file
        /// name stem. GetFiles does not guarantee an order, so if several files qualify, which one
        /// is returned can vary.
        /// </summary>
        private FWPackage ParseFirmware(string path)
        {
            DirectoryInfo dir = new DirectoryInfo(path);
            if (!dir.Exists)
            {
                return null;
            }

            FileInfo[] fwFiles = dir.GetFiles("*.lmx", SearchOption.TopDirectoryOnly);
            foreach (FileInfo f in fwFiles)
            {
                XmlNode pkgInfoRoot = UpgradePackageExtentions.ParsePackageFile(f).DocumentElement;
                // Strips the extension, so "R01.02.lmx" gives "R01.02". That stem must equal the
                // FIRMWARE VERSION attribute inside the same file, ignoring case.
                string fwVer = f.Name.Substring(0, f.Name.Length - f.Extension.Length);
                if (IsInnerFirmwareVersionMatched(pkgInfoRoot, fwVer))
                {
                    FirmwareAnalyzer fwAnalyzer = new FirmwareAnalyzer(new GenericModel.PCRFirmwareFileInfo() { pkgFile = f });
                    FWPackage fwPkg = fwAnalyzer.AnalyzeWithoutSubData();
                    fwPkg.FullName = f.FullName;
                    fwPkg.PackageVersion = fwVer;
                    // The production name from the XML replaces the analyzer's PackageName only
                    // when the attribute exists.
                    if (pkgInfoRoot["FIRMWARE"] != null && pkgInfoRoot["FIRMWARE"].Attributes["FWPRODUCTIONNAME"] != null)
                    {
                        fwPkg.PackageName = pkgInfoRoot["FIRMWARE"]
                        .Attributes["FWPRODUCTIONNAME"]
                        .Value;
                    }
                    return fwPkg;
                }

            }
            return null;
        }

        /// <summary>
        /// Returns an empty CPPackage, never null, so callers can test IsEmpty. It stays empty when
        /// the directory is missing or no .pak qualifies.
        /// </summary>
        private CPPackage ParseSingleCodeplug(string path, string fwVer)
        {
            CPPackage cpPkg = new CPPackage();
            DirectoryInfo dir = new DirectoryInfo(path);
            if (!dir.Exists)
            {
                return cpPkg;
            }

            FileInfo[] pakFileList = dir.GetFiles("*.pak", SearchOption.TopDirectoryOnly);
            foreach (FileInfo f in pakFileList)
            {
                XmlNode pakInfoRoot = UpgradePackageExtentions.ParsePackageFile(f).DocumentElement;
                if (IsInnerFirmwareVersionMatched(pakInfoRoot, fwVer))
                {
                    // The .pak supplies the metadata, but the package path points at its sibling
                    // .lmx. A matching .pak without that file is skipped and the loop goes on.
                    string lmxFilePath = Path.ChangeExtension(f.FullName, ".lmx");
                    if (File.Exists(lmxFilePath))
                    {
                        cpPkg.FullName = lmxFilePath;
                        cpPkg.PackageName = lmxFilePath;
                        // Size is the length of the .pak, not of the .lmx.
                        cpPkg.Size = f.Length;
                        FillInfoFromPakFile(cpPkg, pakInfoRoot);
                        // The first qualifying .pak wins, and any later ones are not read.
                        break;
                    }
                }

            }
            return cpPkg;
        }

        /// <summary>
        /// Each element is optional, and an absent one leaves its field unset. Without CODEPLUG
        /// VERSION the package stays empty and ParseCodeplugs drops it. The text of the whole XML
        /// document becomes PackageDescription.
        /// </summary>
        private void FillInfoFromPakFile(CPPackage cpPkg, XmlNode pakInfoRoot)
        {
            if (pakInfoRoot["CODEPLUG"] != null && pakInfoRoot["CODEPLUG"].Attributes["VERSION"] != null)
            {
                cpPkg.PackageVersion = pakInfoRoot["CODEPLUG"].Attributes["VERSION"].Value;
            }
            if (pakInfoRoot["MODEL"] != null)
            {
                cpPkg.ModelNo = pakInfoRoot["MODEL"].InnerText;
            }
            if (pakInfoRoot["TANAPA"] != null)
            {
                cpPkg.TanapaNo = pakInfoRoot["TANAPA"].InnerText;
            }
            if (pakInfoRoot["REGION"] != null)
            {
                string region = pakInfoRoot["REGION"].InnerText;
                cpPkg.Region = region;
            }
            cpPkg.PackageDescription = pakInfoRoot.OwnerDocument.OuterXml;

        }

        /// <summary>
        /// Returns false when FIRMWARE or its VERSION attribute is missing. The comparison ignores
        /// case.
        /// </summary>
        private bool IsInnerFirmwareVersionMatched(XmlNode infoRoot, string firmwareVersion)
        {
            if (infoRoot["FIRMWARE"] != null && infoRoot["FIRMWARE"].Attributes["VERSION"] != null)
            {
                string innerFwRev = infoRoot["FIRMWARE"].Attributes["VERSION"].Value;
                if (firmwareVersion.Equals(innerFwRev, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

    }

    internal static class UpgradePackageExtentions
    {
        public static XmlDocument ParsePackageFile(FileInfo fileInfo)
        {
            // LoadXml throws XmlException if the retrieved text is not well-formed XML, and
            // nothing in the analyzer catches it, so it propagates out of Analyze.
            string infoXmlText = CSecure.RetrieveUpdateInfo(fileInfo.FullName);
            XmlDocument result = new XmlDocument();
            result.LoadXml(infoXmlText);
            return result;
        }

        /// <summary>
        /// This is the Windows-1252 code page, used for every encoding name except "Base64".
        /// </summary>
        public static Encoding DefaultEncoder = Encoding.GetEncoding(1252);

        public static byte[] ConvertTextByEncoding(string text, string encoding)
        {
            // The match is exact and case-sensitive. FromBase64String throws FormatException on
            // invalid Base64 input.
            if (encoding == "Base64")
            {
                return Convert.FromBase64String(text);
            }
            return DefaultEncoder.GetBytes(text);
        }
    }

    /// <summary>
    /// Collects pairs that share one firmware version and one codeplug version. Size counts each
    /// distinct firmware file only once.
    /// </summary>
    internal class UpgradePackageGroup
    {
        public string PackageName;
        public string FirmwareVersion;
        public string CodeplugVersion;
        public string Region;
        private long size;
        public long Size
        {
            get
            {
                return size;
            }
        }
        private List<FWCPPair> packagePairList = new List<FWCPPair>();
        public List<FWCPPair> PackagePairList
        {
            get
            {
                return packagePairList;
            }
        }
        private List<FWPackage> fwPkgList = new List<FWPackage>();

        public void Add(FWCPPair pair)
        {
            if (!pair.IsImpty)
            {
                string fwVer = pair.Firmware.PackageVersion;
                string cpVer = pair.Codeplug.PackageVersion;
                // The first non-empty pair fixes both versions. A non-empty pair always carries
                // both versions, so they are never reset afterwards.
                if (string.IsNullOrEmpty(FirmwareVersion) || string.IsNullOrEmpty(CodeplugVersion))
                {
                    FirmwareVersion = fwVer;
                    CodeplugVersion = cpVer;
                }

                // The comparison is ordinal and case-sensitive, and pairs with other versions are
                // ignored without notice.
                if (FirmwareVersion.Equals(fwVer) && CodeplugVersion.Equals(cpVer))
                {
                    packagePairList.Add(pair);
                    size += pair.Size;
                    // Contains uses FWPackage.Equals, which matches by FullName. For example, a
                    // 100-byte firmware with codeplugs of 10 and 20 bytes gives 110, then 230,
                    // then 130 once the repeated firmware is subtracted.
                    if (fwPkgList.Contains(pair.Firmware))
                    {
                        size -= pair.Firmware.Size;
                    }
                    else
                    {
                        fwPkgList.Add(pair.Firmware);
                    }
                }
            }
        }

        public bool IsEmpty
        {
            get
            {
                return packagePairList.Count == 0;
            }
        }
    }

    public class FWCPPair
    {
        public long Size
        {
            get
            {
                return Firmware.Size + Codeplug.Size;
            }
        }

        /// <summary>
        /// True when either half lacks its required fields, and such pairs never enter a group.
        /// </summary>
        public bool IsImpty
        {
            get
            {
                return Firmware.IsEmpty || Codeplug.IsEmpty;
            }
        }

        public FWPackage Firmware = new FWPackage();
        public CPPackage Codeplug = new CPPackage();
    }

    public class FWPackage
    {
        public string FullName;//fileFullPathForEquals
        public string PackageName;
        public long Size;
        public string PackageVersion;
        public string PackageDescription;
        public Dictionary<string, byte[]> subFirmwares = new Dictionary<string, byte[]>();

        public bool IsEmpty
        {
            get
            {
                return string.IsNullOrEmpty(FullName) || string.IsNullOrEmpty(PackageVersion) || string.IsNullOrEmpty(PackageDescription);
            }
        }
        /// <summary>
        /// Two packages are equal when their FullName matches ignoring case. UpgradePackageGroup
        /// relies on this to count a shared firmware only once.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as FWPackage);
        }

        public bool Equals(FWPackage other)
        {
            return string.Equals(FullName, other.FullName, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class CPPackage
    {
        public string FullName;//fileFullPathForEquals
        public string PackageName;
        public long Size;
        public string ModelNo;
        public string TanapaNo;
        public string Region;
        public string PackageVersion;
        public string PackageDescription;

        private static readonly CPPackage empty = new CPPackage();
        public static CPPackage Empty
        {
            get
            {
                return empty;
            }
        }

        /// <summary>
        /// A codeplug counts as empty without a path or a version. Region plays no part in this
        /// test.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return string.IsNullOrEmpty(FullName) || string.IsNullOrEmpty(PackageVersion);
            }
        }
    }
}
