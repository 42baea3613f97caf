using BL.Core.Interface;

namespace TELTERA.RadioFeatures.Consts
{
    /// <summary>
    /// The TELTERA record sets, as the metadata names them; RecSet names the set itself as a constraint's host.
    /// </summary>
    public static class TELTERANodeName
    {
        public const string RecSet = Attri.RECORDSET;
        public const string TELTERARadios = "Radios";
        public const string APN = "APN";
        public const string WhiteApp = "WhiteApp";
        public const string Si500 = "Si500";
    }

    /// <summary>
    /// The radio record's fields.
    /// </summary>
    public static class TELTERARadiosConsts
    {
        public const string A_MODEL_NUMBER = "ModelNumber";

        // the key under which a set's visibility constraint is kept
        public const string JSON_VISIBLE = ConstraintJsonKeyDef.ConJsonKey_Visible;
    }

    /// <summary>
    /// Radio model numbers.
    /// </summary>
    public static class TELTERARadioModel
    {
        public const string HK2061A_MODEL_NUM = "HK2061A";
        public const string HK2062A_MODEL_NUM = "HK2062A";
    }

    /// <summary>
    /// The fields of an APN entry (APNList/APN).
    /// </summary>
    public static class TELTERAApnListConsts
    {
        public const string APN_TELTERA_CARRIER = "TELTERACarrier";
        public const string APN_TELTERA_MCC = "PBBMCC";
        public const string APN_TELTERA_MNC = "PBBMNC";
        public const string APN_TELTERA_APN = "PBBAPN";
        public const string APN_TELTERA_TYPE = "TELTERAType";
    }

    /// <summary>
    /// The fields of an application white list entry (WhiteList/WhiteApp).
    /// </summary>
    public static class TELTERAWhiteListConsts
    {
        public const string WhiteListLabel = "TELTERAWhiteListLabel";
        public const string WhiteListID = "TELTERAWhiteListID";
        public const string WhiteListVersion = "TELTERAWhiteListVersion";
        public const string WhiteListHash = "TELTERAWhiteListHash";
    }

    /// <summary>
    /// The fields of a Wi-Fi network entry (WiFiList/Wifi).
    /// </summary>
    public static class TELTERAWiFiListConsts
    {
        public const string TELTERA_WIFISSID = "TELTERAWiFiSSID";
        public const string TELTERA_WIFIENCRYPTION = "TELTERAWiFiEncryption";
        public const string TELTERA_WIFIPASSWORD = "TELTERAWiFiPassword";
    }

    /// <summary>
    /// The Si500 accessory's paired radio fields.
    /// </summary>
    public static class TELTERAAccConsts
    {
        public const string PAIRED_RADIO_TYPE = "PairedRadioType";
    }

    /// <summary>
    /// The Si500 accessory's programmable button fields.
    /// </summary>
    public static class TELTERAAccProgramButtonsConsts
    {
        public const string P1_SHORT_PRESS = "P1ShortPress";
        public const string P1_LONG_PRESS = "P1LongPress";
        public const string P2_SHORT_PRESS = "P2ShortPress";
        public const string P2_LONG_PRESS = "P2LongPress";
    }

    /// <summary>
    /// The Si500 accessory's fields.
    /// </summary>
    public static class TELTERASi500Consts
    {
        public const string RECORDING = "Recording";
        public const string PRE_BUFFERING_AUDIO = "PreBufferingAudio";
        public const string AUDIO_RECORDING = "AudioOnlyRecording";
        public const string CONVERT_MODE = "CovertMode";
        public const string PHOTO_CAPTURE = "PhotoCapture";
        public const string SIZE = "Size";
        public const string ENCODING = "Encoding";
        public const string MESSAGING = "Messaging";
        public const string STATUS_APP = "StatusApplication";
        public const string PRIVATE_CALL_TELEPHONY_KEYPAD = "PrivateCallTelephonyKeypad";
        public const string MCS = "MCS";
        public const string PAIRED_RADIO_CONNECTION_TYPE = "PairedRadioConnectionType";
        public const string PAIRED_RADIO_CONNECTION_TYPE_WIRED = "PairedRadioConnectionTypeWiredSelectable";
        public const string PAIRED_RADIO_CONNECTION_TYPE_BT = "PairedRadioConnectionTypeBluetoothSelectable";
        public const string PAIRED_RADIO_CONNECTION_TYPE_STANDBY = "PairedRadioConnectionTypeStandaloneSelectable";
        public const string INCIDENT_TIMEOUT = "IncidentTimeout";
    }

    /// <summary>
    /// The keys the TELTERA constraints are kept under: the constraint types of BL.Core.Interface.Attri.
    /// </summary>
    public static class ConstraintJsonKeyDef
    {
        public const string ConJsonKey_Validity = Attri.VALID;
        public const string ConJsonKey_ValidityAll = Attri.VALID_AllInOne;
        public const string ConJsonKey_ItemValueValidity = Attri.VALID_ITEMVALUE;
        public const string ConJsonKey_Visible = Attri.VISIBLE;
        public const string ConJsonKey_Editable = Attri.EDITABLE;
        public const string ConJsonKey_Applicable = Attri.APPLICABLE;
        public const string ConJsonKey_PassiveValueSetter = Attri.PassiveValueSetter;
    }
}
