// Stand-in for the outside library Pritatro.Common.Communication.Pba: what a PBA job carries besides the codeplug for
// a broadband (Android-based) device: the file sets to install or remove, the images to flash, the values the device
// checks the write against, and what a read brings back. Only the members that the parts use.
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Pritatro.Common.Communication.Pba
{
    public partial class PbaObject
    {
        private List<FileSet> fileSetList = new List<FileSet>();
        private List<ValidationInfo> validationInfos = new List<ValidationInfo>();
        private UpdateData updateData = new UpdateData();
        private UpdateData preUpdateData = new UpdateData();

        /// <summary>The named file sets the device installs, in order.</summary>
        public List<FileSet> FileSetList
        {
            get { return this.fileSetList; }
            set { this.fileSetList = value ?? new List<FileSet>(); }
        }

        /// <summary>The values the device checks before it takes the write.</summary>
        public List<ValidationInfo> ValidationInfos
        {
            get { return this.validationInfos; }
            set { this.validationInfos = value ?? new List<ValidationInfo>(); }
        }

        /// <summary>The images flashed by the job, and those flashed before it.</summary>
        public UpdateData UpdateData
        {
            get { return this.updateData; }
            set { this.updateData = value ?? new UpdateData(); }
        }

        public UpdateData PreUpdateData
        {
            get { return this.preUpdateData; }
            set { this.preUpdateData = value ?? new UpdateData(); }
        }

        /// <summary>True when the job resets the device to its factory state (and sends nothing else).</summary>
        public bool IsFactoryResetOp { get; set; }

        /// <summary>True when a provisioning package leaves the device staged.</summary>
        public bool IsStaged { get; set; }

        /// <summary>How many times the device reboots during the job.</summary>
        public int RebootCount { get; set; }

        /// <summary>The radio that licences are sent for.</summary>
        public string RadioUuid { get; set; }

        /// <summary>The identity a Denali radio checks the write against.</summary>
        public DenaliCPValidationInfo DenaliValidInfo { get; set; }

        /// <summary>What a read of a broadband device brought back; null for other jobs.</summary>
        public TelteraReadData TelteraReadData { get; set; }
    }

    /// <summary>
    /// The images a job flashes.
    /// </summary>
    public class UpdateData
    {
        private List<RadioImage> memoryImages = new List<RadioImage>();

        public List<RadioImage> MemoryImages
        {
            get { return this.memoryImages; }
            set { this.memoryImages = value ?? new List<RadioImage>(); }
        }
    }

    /// <summary>
    /// An image to flash: its kind and the server file it is kept in.
    /// </summary>
    public class RadioImage
    {
        public enum UpdateFileType
        {
            TELTERAFirmware
        }

        public RadioImage()
        {
        }

        public RadioImage(UpdateFileType fileType, string fileUuid)
        {
            this.FileType = fileType;
            this.FileUuid = fileUuid;
        }

        public UpdateFileType FileType { get; set; }

        public string FileUuid { get; set; }
    }

    public partial class ValidationInfo
    {
        public ValidationInfo()
        {
        }

        /// <summary>
        /// A named value (e.g. a supported version) that the device compares with its own.
        /// </summary>
        public ValidationInfo(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Value { get; set; }
    }

    /// <summary>
    /// The identity a Denali radio checks a write against.
    /// </summary>
    public class DenaliCPValidationInfo
    {
        public string SerialNumber { get; set; }

        public string RadioUuid { get; set; }

        public string CodeplugVersion { get; set; }

        public string ModelNumber { get; set; }
    }

    /// <summary>
    /// What a read of a broadband device brings back: its firmware, applications and licences.
    /// </summary>
    public class TelteraReadData
    {
        private List<TelteraApp> apps = new List<TelteraApp>();
        private List<string> license = new List<string>();

        public string FirmwareVersion { get; set; }

        public string TELTERAFirmwareVersion { get; set; }

        public List<TelteraApp> Apps
        {
            get { return this.apps; }
            set { this.apps = value; }
        }

        /// <summary>The feature codes the device holds a licence for, by name.</summary>
        public List<string> License
        {
            get { return this.license; }
            set { this.license = value ?? new List<string>(); }
        }
    }

    /// <summary>
    /// An application installed on a device.
    /// </summary>
    public class TelteraApp
    {
        public string Name { get; set; }

        public string Label { get; set; }

        public string VersionName { get; set; }

        public int VersionCode { get; set; }
    }
}
