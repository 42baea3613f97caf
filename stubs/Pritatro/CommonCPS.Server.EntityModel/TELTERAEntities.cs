// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: the TELTERA radio and codeplug rows (the
// broadband devices' files: firmware, provisioning package, home set, applications, certificates, licences); only
// the members that the parts use.
using System;
using System.Collections.Generic;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// The codeplug row of a broadband (Android-based) device: the files the device holds and what a write sends.
    /// </summary>
    public interface IPBBCodeplug
    {
        bool? IsFactoryReset { get; set; }

        bool? IsStaged { get; set; }

        Guid? TELTERAFirmwareUuid { get; set; }

        TELTERAFile TELTERAFirmware { get; set; }

        string TELTERAFirmwareVersion { get; set; }

        Guid? TELTERAHomeSetUuid { get; set; }

        TELTERAFile TELTERAHomeSet { get; set; }

        /// <summary>The CFS licence document (XML) of the device's features.</summary>
        string AppCFS { get; set; }

        /// <summary>The number of applications installed, as text; null when there are none.</summary>
        string AppSetting { get; set; }

        ICollection<TELTERAApplication> TELTERAApplications { get; set; }

        ICollection<TELTERACertificate> TELTERACertificates { get; set; }

        /// <summary>The log file read back from the device, and its name.</summary>
        byte[] UEFileContent { get; set; }

        string RetrievedLogFileName { get; set; }
    }

    /// <summary>
    /// The radio row of a broadband device.
    /// </summary>
    public interface IPBBRadio
    {
        string IMEI { get; set; }

        string ManufacturerName { get; set; }

        string ProductIdentifier { get; set; }
    }

    public class TELTERARadio : Radio, IPBBRadio
    {
        public string IMEI { get; set; }

        public string ManufacturerName { get; set; }

        public string ProductIdentifier { get; set; }
    }

    public class TELTERACodeplug : Codeplug, IPBBCodeplug
    {
        public bool? IsFactoryReset { get; set; }

        public bool? IsStaged { get; set; }

        public Guid? TELTERAFirmwareUuid { get; set; }

        public TELTERAFile TELTERAFirmware { get; set; }

        public string TELTERAFirmwareVersion { get; set; }

        public Guid? TELTERAHomeSetUuid { get; set; }

        public TELTERAFile TELTERAHomeSet { get; set; }

        /// <summary>True when the home set is written even where the device holds it already.</summary>
        public bool? IsForceWriteHomeSet { get; set; }

        public string AppCFS { get; set; }

        public string AppSetting { get; set; }

        public ICollection<TELTERAApplication> TELTERAApplications { get; set; }

        public ICollection<TELTERACertificate> TELTERACertificates { get; set; }

        public byte[] UEFileContent { get; set; }

        public string RetrievedLogFileName { get; set; }

        /// <summary>The configuration the codeplug is written from (see Codeplug.ConfigurationUuid).</summary>
        public Configuration Configuration { get; set; }

        public bool? IsUserCertUninstallAll { get; set; }

        public bool? IsSysCertDisableAll { get; set; }

        public bool? IsSysCertEnableAll { get; set; }
    }

    /// <summary>
    /// A radio of the Denali line: a broadband device beside the TELTERA ones.
    /// </summary>
    public class DenaliRadio : Radio, IPBBRadio
    {
        public string IMEI { get; set; }

        public string ManufacturerName { get; set; }

        public string ProductIdentifier { get; set; }
    }

    /// <summary>
    /// The codeplug of a Denali radio: a TELTERA codeplug whose write is also checked against the radio's identity.
    /// </summary>
    public class DenaliCodeplug : TELTERACodeplug
    {
    }

    /// <summary>
    /// A file kept by the server (firmware image, home set) and sent to a device by its UUID.
    /// </summary>
    public class TELTERAFile
    {
        public Guid FileUuid { get; set; }

        /// <summary>The device configuration version that a firmware supports.</summary>
        public string supportDevCfgVer { get; set; }
    }

    /// <summary>
    /// A certificate installed on a device.
    /// </summary>
    public class TELTERACertificate
    {
        public Guid FileUuid { get; set; }

        public string PackageName { get; set; }
    }

    /// <summary>
    /// An application package (APK) of a device.
    /// </summary>
    public class TELTERAApplication
    {
        public Guid FileUuid { get; set; }

        public string PackageName { get; set; }

        public string PackageVersion { get; set; }

        public int PackageVersionCode { get; set; }

        public string PackageLabel { get; set; }
    }

    /// <summary>
    /// A provisioning package: its file, the reboots it takes and whether it stages the device.
    /// </summary>
    public class ProvisioningPackage
    {
        public Guid FileUuid { get; set; }

        public int? RebootCount { get; set; }

        public bool? IsContainStage { get; set; }
    }

    /// <summary>
    /// A licensable feature of a radio and its licence state.
    /// </summary>
    public class RadioFeature
    {
        /// <summary>The feature's code.</summary>
        public int FeatureName { get; set; }

        public int CurrentStatus { get; set; }

        public int WorkingStatus { get; set; }

        public int DisplayStatus { get; set; }

        public int LicenseFrom { get; set; }

        public int FeatureType { get; set; }

        public string ModelNumber { get; set; }

        public string ProductIdentifier { get; set; }

        public string IMEI { get; set; }
    }

    public partial class Codeplug
    {
        public Guid RadioUuid { get; set; }

        public string FirmwareVersion { get; set; }

        public Guid? ProvisioningUuid { get; set; }

        public ProvisioningPackage Provisioning { get; set; }
    }

    public partial class Radio
    {
        public string SerialNumber { get; set; }

        public string ModelNumber { get; set; }

        public ICollection<RadioFeature> RadioFeatures { get; set; }
    }
}
