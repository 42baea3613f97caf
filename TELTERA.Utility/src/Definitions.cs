/*
 * Fixed lists of the string values that device settings may take, for radio pairing, button
 * actions, video, photo and network options. They are public static arrays, so every caller in the
 * process reads the same instances. Flags such as Recording are the strings "true" and "false"
 * rather than booleans, which matches the string-typed settings properties.
 */
using System.Text;

namespace TELTERA.Utility
{
    public class Definitions
    {
        public static string[] PairedRadioType = { "ASTRO","TETRA" };
        public static string[] PairedRadioConnectionType = { "Bluetooth", "GCAI", "None" };
        public static string[] DeviceDistributionType = { "Personal", "Shared" };
        public static string[] Recording = { "true", "false" };
        /// <summary>
        /// Each emergency press has a single option, so any selection built from these arrays has
        /// only one choice.
        /// </summary>
        public static string[] EmergencyShortPress = { "ForwardToRadio" };
        public static string[] EmergencyLongPress = { "ForwardToRadio" };
        /// <summary>
        /// The four P1/P2 arrays hold the same seven entries but are separate instances, so
        /// changing one array does not change the others.
        /// </summary>
        public static string[] P1ShortPress = { "Unprogrammed", "ForwardToRadio", "Preview", "VideoMediaMark", "AudioRecord", "AudioMuteWhenRecord", "CovertMode" };
        public static string[] P1LongPress = { "Unprogrammed", "ForwardToRadio", "Preview", "VideoMediaMark", "AudioRecord", "AudioMuteWhenRecord", "CovertMode" };
        public static string[] P2ShortPress = { "Unprogrammed", "ForwardToRadio", "Preview", "VideoMediaMark", "AudioRecord", "AudioMuteWhenRecord", "CovertMode" };
        public static string[] P2LongPress = { "Unprogrammed", "ForwardToRadio", "Preview", "VideoMediaMark", "AudioRecord", "AudioMuteWhenRecord", "CovertMode" };

        /// <summary>
        /// Resolution gives only the height, and Size gives width x height for the same three steps
        /// in the same order; for example, index 1 is "720" and "1280x720".
        /// </summary>
        public static string[] Resolution = { "480", "720", "1080" };
        /// <summary>
        /// The pre-buffering choices are whole numbers stored as text, rising in steps of 30 from
        /// "0" to "120".
        /// </summary>
        public static string[] PreBuffering = { "0", "30", "60", "90", "120" };
        public static string[] PreBufferingAudio = { "true", "false" };
        public static string[] Size = { "864x480", "1280x720", "1920x1080" };
        public static string[] Encoding = { "JPG" };

        public static string[] TELTERAWiFiEncryption = new string[]{"None","WEP","WPA/WPA2 PSK"};
        public static string[] TELTERAWhiteListNetworkMode = new string[]{"public","private","both","none"};
        public static string[] TELTERAProtocol = new string[] { "IP","IPV6","IPV4V6"};
        public static string[] TELTERARoamingProtocol = new string[] { "IP","IPV6","IPV4V6"};

    }
}
