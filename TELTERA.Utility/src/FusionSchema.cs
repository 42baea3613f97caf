/*
 * Describes the device configuration document for XmlSerializer. A ConfigurationSet root holds one
 * Configuration, which nests device-wide flags, button mappings, video and photo settings, and a
 * list of activities. Every leaf value is a string, so booleans, numbers and dates pass through as
 * text with no parsing or range checks. XmlSerializer writes elements in the order the properties
 * are declared, so reordering properties changes the output order. Properties left null are
 * omitted when the document is written.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TELTERA.Utility
{
    [Serializable]
    [XmlRoot("ConfigurationSet", Namespace = "http://www.ralromex.com/devices/FusionDeviceConfigurationSchema", IsNullable = false)]
    public class ConfigurationSet
    {
        [XmlAttribute]
        public string Name { get; set; }
        /// <summary>
        /// XmlAttribute with no name uses the property name as written, so the attribute is the
        /// lowercase "version".
        /// </summary>
        [XmlAttribute]
        public string version { get; set; }
        /// <summary>
        /// Because this is kept as a string, no date format is enforced when reading or writing.
        /// </summary>
        [XmlAttribute]
        public string LastModifiedDate { get; set; }
        [XmlElement]
        public Configuration Configuration { get; set; }
    }

    [Serializable]
    public class Configuration
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlElement]
        public DeviceWide DeviceWide { get; set; }
        [XmlElement]
        public Buttons Buttons { get; set; }
        [XmlElement]
        public Video Video { get; set; }
        [XmlElement]
        public Photo Photo { get; set; }
        /// <summary>
        /// The list is written as an Activities wrapper element with one Activity child per item;
        /// if the list is null, no wrapper is written.
        /// </summary>
        [XmlArray]
        [XmlArrayItem("Activity", Type = typeof(Activity))]
        public List<Activity> Activities { get; set; }

    }

    [Serializable]
    public class DeviceWide
    {
        [XmlElement]
        public string DeviceModel { get; set; }
        [XmlElement]
        public string ProductName { get; set; }
        /// <summary>
        /// Each property becomes a child element named after it, and its text is copied into the
        /// string unchanged. For example, EnableLeds reads "true" as the string "true", not as a
        /// bool.
        /// </summary>
        [XmlElement]
        public string PairedRadioDeviceType { get; set; }
        [XmlElement]
        public string PairedRadioConnectionType { get; set; }
        [XmlElement]
        public string EnableAudioOnlyRecording { get; set; }
        [XmlElement]
        public string EnableCovertMode { get; set; }
        [XmlElement]
        public string EnablePhotoCapture { get; set; }
        [XmlElement]
        public string EnableTimestamp { get; set; }
        [XmlElement]
        public string EnableMessaging { get; set; }
        [XmlElement]
        public string EnableMCS { get; set; }
        [XmlElement]
        public string EnableStatusApplication { get; set; }
        [XmlElement]
        public string EnablePrivateCallTelephonyKeypad { get; set; }
        [XmlElement]
        public string EnableAirplaneMode { get; set; }
        [XmlElement]
        public string EnableWiFiHotspot { get; set; }

        [XmlElement]
        public string PairedRadioConnectionTypeWiredSelectable { get; set; }
        [XmlElement]
        public string PairedRadioConnectionTypeBluetoothSelectable { get; set; }
        [XmlElement]
        public string PairedRadioConnectionTypeStandaloneSelectable { get; set; }
        [XmlElement]
        public string AllowRecordedVideoPlayback { get; set; }

        [XmlElement]
        public string AllowContentPreview { get; set; }
        [XmlElement]
        public string IncidentTimeout { get; set; }
        [XmlElement]
        public string EnableLeds { get; set; }

        [XmlElement]
        public string EnableAudioWhileRecordingVideo { get; set; }

        [XmlElement]
        public string EnableAudioWhilePreBuffering { get; set; }

        /// <summary>
        /// A string with no checks; the Definitions list of distribution types offers "Personal"
        /// and "Shared".
        /// </summary>
        [XmlElement]
        public string DeviceSharingType { get; set; }
    }
    /// <summary>
    /// XmlSerializer does not need [Serializable], so Buttons serializes the same way as the
    /// classes that carry the attribute.
    /// </summary>
    public class Buttons
    {
        /// <summary>
        /// Each Button is written as an element named EmergencyButton, P1 or P2, holding ShortPress
        /// and LongPress children.
        /// </summary>
        [XmlElement]
        public Button EmergencyButton { get; set; }
        [XmlElement]
        public Button P1 { get; set; }
        [XmlElement]
        public Button P2 { get; set; }
    }
    [Serializable]
    public class Button
    {
        [XmlElement]
        public string ShortPress { get; set; }
        [XmlElement]
        public string LongPress { get; set; }
    }

    [Serializable]
    public class Video
    {
        [XmlElement]
        public string VideoResolution { get; set; }
        [XmlElement]
        public string VideoPreBuffering { get; set; }
    }

    [Serializable]
    public class Photo
    {
        [XmlElement]
        public string PhotoSize { get; set; }
        [XmlElement]
        public string PhotoEncoding { get; set; }
    }
    [Serializable]
    public class Activity
    {
        /// <summary>
        /// XmlSerializer skips this property, so it is never written, and after reading it stays
        /// null; it exists only in memory.
        /// </summary>
        [XmlIgnore]
        public string visible { get; set; }
        /// <summary>
        /// Event and Action are free text, and an Activity with both left null is written as an
        /// empty element.
        /// </summary>
        [XmlElement]
        public string Event { get; set; }
        [XmlElement]
        public string Action { get; set; }
    }
}
