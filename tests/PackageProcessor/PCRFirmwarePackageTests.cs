/*
 * Writes a firmware package into a fresh temporary folder and parses it with the PCR firmware
 * processor from the package processor factory. A package forms only from a top-level .lmx whose
 * file name matches its inner firmware version. It also needs codeplug subfolders whose .pak info
 * gives that version and the requested region and that hold an .lmx as well. The tests check the
 * parsed package and its per-model pairs, and Dispose removes the whole folder.
 */
using System;
using System.IO;
using System.Linq;
using BL.PackageProcessor;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;
using Xunit;

namespace Security.Tests.PackageProcessor
{
    /// <summary>
    /// A PCR upgrade package read through the package processor the factory hands out: a folder of firmware (.lmx)
    /// files with one subfolder per codeplug (.pak beside its .lmx), each file's info XML in the CSecure stand-in's
    /// plain form.
    /// </summary>
    public class PCRFirmwarePackageTests : IDisposable
    {
        /// <summary>
        /// Unique per test, since xUnit creates a new instance of the class for each test.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "pcrpkg-" + Guid.NewGuid().ToString("N"));

        public PCRFirmwarePackageTests()
        {
            Directory.CreateDirectory(root);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Returns the written file's length in bytes for the size check.
        /// </summary>
        private long Write(string relativePath, string xml)
        {
            string path = Path.Combine(root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, xml);
            return new FileInfo(path).Length;
        }

        private static string CodeplugInfo(string fwVer, string model, string region)
        {
            return "<INFO><FIRMWARE VERSION=\"" + fwVer + "\"/><CODEPLUG VERSION=\"5.1\"/><MODEL>" + model
                + "</MODEL><REGION>" + region + "</REGION></INFO>";
        }

        private static IPkgProcessor Processor
        {
            // Fetched from the factory each time the property is read.
            get { return PackageProcessorFactory.Instance.GetPackageProcessor(PACType.PCR, PackageType.Firmware); }
        }

        private PCRFirmwareCodeplugPairPackageFileInfo PackageFile(string region)
        {
            var file = new PCRFirmwareCodeplugPairPackageFileInfo { Title = "Upgrade 1.2", Region = region };
            // The package path points at the pkg folder under root.
            file.Path.Add(Path.Combine(root, "pkg"));
            return file;
        }

        [Fact]
        public void Package_pairs_the_firmware_with_the_codeplugs_of_its_version_and_region()
        {
            // a firmware file renamed away from its inner version is skipped
            Write("pkg/R09.00.lmx", "<INFO><FIRMWARE VERSION=\"R01.02\"/></INFO>");
            long fw = Write("pkg/R01.02.lmx", "<INFO><FIRMWARE VERSION=\"R01.02\" FWPRODUCTIONNAME=\"PCR FW 1.2\"/></INFO>");
            long cp1 = Write("pkg/cp1/m1.pak", CodeplugInfo("R01.02", "M1", "NA"));
            Write("pkg/cp1/m1.lmx", "");
            // Version and region in lower case are still expected to match R01.02 and NA.
            long cp2 = Write("pkg/cp2/m2.pak", CodeplugInfo("r01.02", "M2", "na"));
            Write("pkg/cp2/m2.lmx", "");
            // Region EU, so this codeplug is left out of an NA package.
            Write("pkg/cp3/m3.pak", CodeplugInfo("R01.02", "M3", "EU"));
            Write("pkg/cp3/m3.lmx", "");

            Package package = Processor.ParsePackageFile(PackageFile("NA"));
            Assert.Equal("Upgrade 1.2", package.PackageName);
            Assert.Equal("R01.02", package.FirmwareVersion);
            Assert.Equal("5.1", package.CodeplugVersion);
            // the shared firmware counts once
            Assert.Equal(fw + cp1 + cp2, package.Size);

            // Each pair takes the firmware's FWPRODUCTIONNAME as its package name.
            var pairs = ((BL.PackageProcessor.FW.PCRFirmwareProcessor)Processor).ParseListPackageFile(PackageFile("NA"));
            Assert.Equal(new[] { "M1", "M2" }, pairs.Select(p => p.ModelNo).OrderBy(m => m));
            Assert.All(pairs, p => Assert.Equal("PCR FW 1.2", p.PackageName));
        }

        [Fact]
        public void No_package_when_no_codeplug_matches_the_firmware_and_has_its_lmx()
        {
            Write("pkg/R01.02.lmx", "<INFO><FIRMWARE VERSION=\"R01.02\"/></INFO>");
            // Version R01.03 does not match and cp2 has no .lmx, so neither codeplug counts and no
            // package results.
            Write("pkg/cp1/m1.pak", CodeplugInfo("R01.03", "M1", "NA"));
            Write("pkg/cp1/m1.lmx", "");
            Write("pkg/cp2/m2.pak", CodeplugInfo("R01.02", "M2", "NA"));

            Assert.Null(Processor.ParsePackageFile(PackageFile("NA")));
        }
    }
}
