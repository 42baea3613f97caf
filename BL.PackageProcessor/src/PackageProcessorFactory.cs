using System;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.PackageProcessor.FW;

namespace BL.PackageProcessor
{
    /// <summary>
    /// Hands out the package processor for a product line and package type.
    /// </summary>
    public class PackageProcessorFactory
    {
        private static readonly PackageProcessorFactory instance = new PackageProcessorFactory();
        public static PackageProcessorFactory Instance
        {
            get
            {
                return instance;
            }
        }

        private PackageProcessorFactory()
        {
        }

        /// <summary>
        /// PCR firmware packages are read as firmware/codeplug pairs. No other product line or package type has a
        /// processor.
        /// </summary>
        public IPkgProcessor GetPackageProcessor(PACType pacType, PackageType pkgType)
        {
            if (pacType == PACType.PCR && pkgType == PackageType.Firmware)
            {
                return new PCRFirmwareProcessor();
            }
            throw new NotSupportedException(string.Format("No package processor for {0} {1} packages.", pacType, pkgType));
        }
    }
}
