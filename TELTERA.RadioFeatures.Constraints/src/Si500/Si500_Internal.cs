/*
 * Holds the cross-field rules inside an Si500 record. Each static method is bound by HostNode
 * attributes to one or more fields and reads sibling fields of the same record to set a value or
 * to decide visibility, editability, applicability or validity. The recording mode drives both the
 * pre-buffering audio setter and its editability, so that field is forced off and locked together.
 * The three selectable flags gate which paired connection type may be chosen, and the audio,
 * convert-mode and photo-capture flags gate the program button assignments.
 */
using Pritatro.Common.CustomException;
using BL.Core.Interface;
using TELTERA.RadioFeatures.Consts;
namespace TELTERA.RadioFeatures.Constraints.Si500
{
    [ConstraintSettingClass("Si500", ConstraintLevel.InternalCrossColumnBasedSharing)]
    public class Si500_Internal
    {
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_PassiveValueSetter, TELTERASi500Consts.PRE_BUFFERING_AUDIO)]
        #region ConSetPreBufferingAudio
        public static void ConSetPreBufferingAudio(INode self)
        {
            // Forces pre-buffering audio off whenever recording is video with optional audio; in
            // any other recording mode the current value is left as it is.
            IListField VideoRecord = self.GetSibling(TELTERASi500Consts.RECORDING) as IListField;

            if (VideoRecord.Value == Recording_Lov.ID_VIDEOWITHOPTIONALAUDIO.Key)
            {
                (self as IListField).Value = EnableAudioWhilePreBuffering_Lov.ID_OFF.Key;
            }
        }
        #endregion ConSetPreBufferingAudio

        #region ConIsApplicationOptionsVisibile
        /// <summary>
        /// Show Applications Options when paired radio is  Tetra
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Visible, TELTERASi500Consts.MESSAGING)]
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Visible, TELTERASi500Consts.STATUS_APP)]
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Visible, TELTERASi500Consts.PRIVATE_CALL_TELEPHONY_KEYPAD)]
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Visible, TELTERASi500Consts.MCS)]
        public static bool ConIsApplicationOptionsVisibile(INode self)
        {
            // Used for each of the four option fields it hosts: they show only when the paired
            // radio type is TETRA.
            IListField pairedRadioType = self.GetSibling(TELTERAAccConsts.PAIRED_RADIO_TYPE) as IListField;
            return (pairedRadioType.Value == PairedRadioType_Lov.ID_TETRA.Key);
        }
        #endregion ConIsApplicationOptionsVisibile

        #region ConPreBufferingAudioIsEditable
        /// <summary>
        /// When recording is Video with optional audio, PreBufferingAudio with editable should be false else true
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Editable, TELTERASi500Consts.PRE_BUFFERING_AUDIO)]
        public static bool ConPreBufferingAudioIsEditable(INode self)
        {
            // Matches ConSetPreBufferingAudio: the field is locked exactly when the setter forces
            // it off, so it cannot be switched back on by hand.
            IListField VideoRecord = self.GetSibling(TELTERASi500Consts.RECORDING) as IListField;

            return !((VideoRecord.Value == Recording_Lov.ID_VIDEOWITHOPTIONALAUDIO.Key));
        }
        #endregion ConPreBufferingAudioIsEditable


        #region ConEncodingEditable

        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Editable, TELTERASi500Consts.ENCODING)]
        public static bool ConEncodingEditable(INode self)
        {
           // Encoding is never editable, whatever the other fields hold.
           return false;
        }
        #endregion

        #region ConPhotoCaptureFeatureIsEnabled

        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Applicable, TELTERASi500Consts.SIZE)]
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Applicable, TELTERASi500Consts.ENCODING)]
        public static bool ConPhotoCaptureFeatureIsEnabled(INode self)
        {
            // Size and encoding apply only while photo capture is enabled.
            IBoolField photoCaptureEnable = self.GetSibling(TELTERASi500Consts.PHOTO_CAPTURE) as IBoolField;
            return (photoCaptureEnable.Value == true);
        }
        #endregion
        #region Program Buttons float value
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_ItemValueValidity, TELTERAAccProgramButtonsConsts.P1_SHORT_PRESS)]
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_ItemValueValidity, TELTERAAccProgramButtonsConsts.P1_LONG_PRESS)]
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_ItemValueValidity, TELTERAAccProgramButtonsConsts.P2_SHORT_PRESS)]
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_ItemValueValidity, TELTERAAccProgramButtonsConsts.P2_LONG_PRESS)]

        public static bool ConSi500SetProgramButtonItemValueIsValid(INode self, string value)
        {
            // The same check serves the short and long press of both buttons, and P2 values are
            // compared against the P1 list keys. The first three checks form one else-if chain, so
            // at most one of their errors is sent per value.
            bool isValid = true;
            IBoolField AudioRecordEnable = self.GetSibling(TELTERASi500Consts.AUDIO_RECORDING) as IBoolField;
            IBoolField ConvertModeButtonEnable = self.GetSibling(TELTERASi500Consts.CONVERT_MODE) as IBoolField;
            IBoolField PhotoCaptureButtonEnable = self.GetSibling(TELTERASi500Consts.PHOTO_CAPTURE) as IBoolField;            
            IListField VideoRecord = self.GetSibling(TELTERASi500Consts.RECORDING) as IListField;
            // Example: with audio recording disabled and the value equal to the audio-recording
            // key, an error is sent and isValid becomes false, and the other two branches are
            // skipped.
            if (!AudioRecordEnable.Value && value == P1Press_Lov.ID_AUDIORECORDING.Key)
            {
                self.SendInvalidError(CPSErrorCodes.PBBSI500PROGRAMBUTTONSAUDIORECORDINGDISABLE);
                isValid = false;
            }
            else if (!ConvertModeButtonEnable.Value && value == P1Press_Lov.ID_CONVERTMODE_ON_OFF.Key)
            {
                self.SendInvalidError(CPSErrorCodes.PBBSI500PROGRAMBUTTONSCONVERTMODEDISABLE);

                isValid = false;
            }
            else if (!PhotoCaptureButtonEnable.Value && value == P1Press_Lov.ID_PHOTOCAPTURE_MEDIAMARK.Key)
            {
                self.SendInvalidError(CPSErrorCodes.PBBSI500PROGRAMBUTTONSPHOTOCAPTUREDISABLE);

                isValid = false;
            }
            //check audio mute unmute
            if(VideoRecord.Value == Recording_Lov.ID_VIDEOWITHAUDIO.Key && value == P1Press_Lov.ID_AUDIOMUTE_UNMATEWHENVIDEORECORDING.Key)
            {
                // This check runs apart from the chain above and returns at once: mute/unmute is
                // rejected while recording is video with audio.
                self.SendInvalidError(CPSErrorCodes.PBBSI500PROGRAMBUTTONDISABLEINVIDEORECORDING);
                return false;
            }
            return isValid;
        }
        #endregion
        #region PairedRadioConnectionType ItemValue

        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Validity, TELTERASi500Consts.PAIRED_RADIO_CONNECTION_TYPE_STANDBY)]
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Validity, TELTERASi500Consts.PAIRED_RADIO_CONNECTION_TYPE_BT)]
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Validity, TELTERASi500Consts.PAIRED_RADIO_CONNECTION_TYPE_WIRED)]
        public static bool ConSelectableValid(INode self)
        {
            // Hosted on each of the three flags, so clearing all three gives every flag an error,
            // while any one set flag makes all three valid.
            IBoolField selectableStandby = self.GetSibling(TELTERASi500Consts.PAIRED_RADIO_CONNECTION_TYPE_STANDBY) as IBoolField;
            IBoolField selectableBT = self.GetSibling(TELTERASi500Consts.PAIRED_RADIO_CONNECTION_TYPE_BT) as IBoolField;
            IBoolField selectableWired = self.GetSibling(TELTERASi500Consts.PAIRED_RADIO_CONNECTION_TYPE_WIRED) as IBoolField;

            if (selectableWired.Value || selectableStandby.Value || selectableBT.Value)
            {
                return true;
            }
            self.SendInvalidError(CPSErrorCodes.PBBSI500SELECTABLENOSELECTED);

            return false;

        }

        [HostNode(ConstraintJsonKeyDef.ConJsonKey_ItemValueValidity, TELTERASi500Consts.PAIRED_RADIO_CONNECTION_TYPE)]

        public static bool ConSetPairedRadioConnectionTypeItemValueIsValid(INode self, string value)
        {
            // Each connection type can be picked only while its selectable flag is set, and the
            // None value is tied to the standby flag. Only the first failing branch sends an
            // error.
            bool isValid = true;
            IBoolField selectableWired = self.GetSibling(TELTERASi500Consts.PAIRED_RADIO_CONNECTION_TYPE_WIRED) as IBoolField;
            IBoolField selectableBT = self.GetSibling(TELTERASi500Consts.PAIRED_RADIO_CONNECTION_TYPE_BT) as IBoolField;
            IBoolField selectableStandBy = self.GetSibling(TELTERASi500Consts.PAIRED_RADIO_CONNECTION_TYPE_STANDBY) as IBoolField;
            if (!selectableWired.Value && value == PairedRadioConnectionType_Lov.ID_Wired.Key)
            {
                self.SendInvalidError(CPSErrorCodes.PBBSI500SETWIREDNOTSELECTABLE);
                isValid = false;
            }
            else if (!selectableBT.Value && value == PairedRadioConnectionType_Lov.ID_BLUETOOTH.Key)
            {
                self.SendInvalidError(CPSErrorCodes.PBBSI500SETBTNOTSELECTABLE);
                isValid = false;
            }
            else if (!selectableStandBy.Value && value == PairedRadioConnectionType_Lov.ID_None.Key)
            {
                self.SendInvalidError(CPSErrorCodes.PBBSI500SETSTNOTSELECTABLE);
                isValid = false;
            }
            return isValid;
        }

        #endregion PairedRadioConnectionType ItemValue

        #region IncidentTimeoutVisible

        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Visible, TELTERASi500Consts.INCIDENT_TIMEOUT)]
        public static bool IncidentTimeoutVisible(INode self)
        {
            // Reads the current radio from the document rather than from the top-level radios
            // record set.
            IRecord curRadio = self.Document.CurRadio;
            if(curRadio != null)
            {
                string modelNumber = (curRadio.GetField(TELTERARadiosConsts.A_MODEL_NUMBER) as IStrField).Value;
                // Shows the incident timeout only for the two model numbers listed here and hides
                // it for any other model. With no current radio it is shown.
                if (modelNumber != TELTERARadioModel.HK2061A_MODEL_NUM && modelNumber != TELTERARadioModel.HK2062A_MODEL_NUM)
                    return false;
            }
            return true;
        }
       
        #endregion

        #region Radio Applications

        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Visible, TELTERASi500Consts.PRIVATE_CALL_TELEPHONY_KEYPAD)]
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Visible, TELTERASi500Consts.MCS)]
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Visible, TELTERASi500Consts.STATUS_APP)]
        public static bool HkpMcsApplicationsVisible(INode self)
        {
            // Registered on three of the same visibility keys as ConIsApplicationOptionsVisibile,
            // and returns true for every node.
            return true;
        }
        #endregion
    }
}
