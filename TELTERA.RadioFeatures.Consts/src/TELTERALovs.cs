#region Using Directives

using System;
using System.Collections.Generic;

#endregion

namespace TELTERA.RadioFeatures.Consts
{
    // The TELTERA choice lists: an entry's code is its index in the device's own value list (TELTERA.Utility's
    // Definitions, under the field's name).

    /// <summary>
    /// Si500 video recording: with audio, or with audio optional.
    /// </summary>
    [Serializable]
    public sealed class Recording_Lov
    {
        public static KeyValuePair<string, int?> ID_VIDEOWITHAUDIO = new KeyValuePair<string, int?>("ID_VIDEOWITHAUDIO", 0);
        public static KeyValuePair<string, int?> ID_VIDEOWITHOPTIONALAUDIO = new KeyValuePair<string, int?>("ID_VIDEOWITHOPTIONALAUDIO", 1);
    }

    /// <summary>
    /// Si500 audio while pre-buffering.
    /// </summary>
    [Serializable]
    public sealed class EnableAudioWhilePreBuffering_Lov
    {
        public static KeyValuePair<string, int?> ID_OFF = new KeyValuePair<string, int?>("ID_OFF", 1);
    }

    /// <summary>
    /// Si500 programmable button features.
    /// </summary>
    [Serializable]
    public sealed class P1Press_Lov
    {
        public static KeyValuePair<string, int?> ID_PHOTOCAPTURE_MEDIAMARK = new KeyValuePair<string, int?>("ID_PHOTOCAPTURE_MEDIAMARK", 3);
        public static KeyValuePair<string, int?> ID_AUDIORECORDING = new KeyValuePair<string, int?>("ID_AUDIORECORDING", 4);
        public static KeyValuePair<string, int?> ID_AUDIOMUTE_UNMATEWHENVIDEORECORDING = new KeyValuePair<string, int?>("ID_AUDIOMUTE_UNMATEWHENVIDEORECORDING", 5);
        public static KeyValuePair<string, int?> ID_CONVERTMODE_ON_OFF = new KeyValuePair<string, int?>("ID_CONVERTMODE_ON_OFF", 6);
    }

    /// <summary>
    /// The radio an Si500 is paired with.
    /// </summary>
    [Serializable]
    public sealed class PairedRadioType_Lov
    {
        public static KeyValuePair<string, int?> ID_TETRA = new KeyValuePair<string, int?>("ID_TETRA", 1);
    }

    /// <summary>
    /// How an Si500 connects to its radio.
    /// </summary>
    [Serializable]
    public sealed class PairedRadioConnectionType_Lov
    {
        public static KeyValuePair<string, int?> ID_BLUETOOTH = new KeyValuePair<string, int?>("ID_BLUETOOTH", 0);
        public static KeyValuePair<string, int?> ID_Wired = new KeyValuePair<string, int?>("ID_Wired", 1);
        public static KeyValuePair<string, int?> ID_None = new KeyValuePair<string, int?>("ID_None", 2);
    }

    /// <summary>
    /// Wi-Fi network encryption.
    /// </summary>
    [Serializable]
    public sealed class TELTERAWiFiEncryption_Lov
    {
        public static KeyValuePair<string, int?> ID_TELTERAWifiEncryption_Lov_NONE = new KeyValuePair<string, int?>("ID_TELTERAWifiEncryption_Lov_NONE", 0);
        public static KeyValuePair<string, int?> ID_TELTERAWifiEncryption_Lov_WEP = new KeyValuePair<string, int?>("ID_TELTERAWifiEncryption_Lov_WEP", 1);
        public static KeyValuePair<string, int?> ID_TELTERAWifiEncryption_Lov_WPAWPA2PSK = new KeyValuePair<string, int?>("ID_TELTERAWifiEncryption_Lov_WPAWPA2PSK", 2);
    }
}
