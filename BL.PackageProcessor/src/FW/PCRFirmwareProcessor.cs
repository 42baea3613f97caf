using System;
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;

namespace BL.PackageProcessor.FW
{
    /// <summary>
    /// Reads a PCR upgrade package (folders of firmware .lmx files with one subfolder per codeplug) through
    /// UpgradePackageAnalyzer.
    /// </summary>
    public class PCRFirmwareProcessor : IPkgProcessor
    {
        /// <summary>
        /// The version set as one package: the group's name, versions and region, and the download size with shared
        /// firmware counted once. Null when no folder gave a firmware/codeplug pair.
        /// </summary>
        public Package ParsePackageFile(PackageFileInfo file)
        {
            UpgradePackageGroup group = Analyze(file);
            if (group == null)
            {
                return null;
            }
            return new Package()
            {
                PackageName = group.PackageName,
                FirmwareVersion = group.FirmwareVersion,
                CodeplugVersion = group.CodeplugVersion,
                Region = group.Region,
                Size = group.Size
            };
        }

        /// <summary>
        /// One package per firmware/codeplug pair of the version set; empty when there is none.
        /// </summary>
        public IList<Package> ParseListPackageFile(PackageFileInfo file)
        {
            List<Package> result = new List<Package>();
            UpgradePackageGroup group = Analyze(file);
            if (group == null)
            {
                return result;
            }
            foreach (FWCPPair pair in group.PackagePairList)
            {
                result.Add(new Package()
                {
                    PackageName = pair.Firmware.PackageName,
                    FirmwareVersion = pair.Firmware.PackageVersion,
                    CodeplugVersion = pair.Codeplug.PackageVersion,
                    Region = pair.Codeplug.Region,
                    ModelNo = pair.Codeplug.ModelNo,
                    Size = pair.Size
                });
            }
            return result;
        }

        private UpgradePackageGroup Analyze(PackageFileInfo file)
        {
            PCRFirmwareCodeplugPairPackageFileInfo pairFile = file as PCRFirmwareCodeplugPairPackageFileInfo;
            if (pairFile == null)
            {
                throw new ArgumentException("A PCR firmware package is given as its firmware/codeplug folders.", "file");
            }
            return new UpgradePackageAnalyzer(pairFile).Analyze();
        }
    }
}
