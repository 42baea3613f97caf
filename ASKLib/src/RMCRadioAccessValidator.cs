using System;
using ASK.Interface;
using Pritatro.CommonCPS.ResourceRepository;

namespace ASKLib
{
    public class RMCRadioAccessValidator : IRadioAccessValidator
    {
        /// <summary>
        /// Validates write clone operation on Astro25 radios 
        /// </summary>
        /// <param name="radSecData"> radio security data </param>
        /// <param name="cpgSecurityData"> security data from CPG </param>
        /// <param name="transportPreference"> 0 - USB, 1 - IP, 2 - Auto, 3 - Serial </param>
        /// <param name="bUpdated"> true if ASK/AES data changed from previous operation(relevant for JAC,TAH radios) </param>
        /// <param name="stsMsg"> failure reason on case of false return </param>
        /// <param name="isRMCWriteProtectChecked"> true if write protect is true in RMC </param>
        /// <returns> true if validation pass </returns>
        public bool ValidateAstroRadioWrite(IRadioSecurityData radSecData, IRadioSecurityData cpgSecurityData, int transportPreference, out bool bUpdated, out string stsMsg, bool isRMCWriteProtectChecked = false, bool writeProtectDevice = false, bool isFlashportFromCvnToTrk = false, bool isRestoreJob = false)
        {
            ASK.Interface.ASK_COMMS_OP radCommOp = ASK_COMMS_OP.ASK_COMMS_OP_WRITE_USB;
            switch (transportPreference)
            {
                case 0:
                    radCommOp = ASK_COMMS_OP.ASK_COMMS_OP_WRITE_USB;
                    break;
                case 1:
                    radCommOp = ASK_COMMS_OP.ASK_COMMS_OP_WRITE_IP;
                    break;
                case 2:
                    radCommOp = ASK_COMMS_OP.ASK_COMMS_OP_WRITE_IP;
                    break;
                case 3:
                    radCommOp = ASK_COMMS_OP.ASK_COMMS_OP_WRITE_USB;
                    break;
                default:
                    break;
            }

            RadioAccessValidator radValdr = new RadioAccessValidator(radSecData, cpgSecurityData,
                radCommOp, writeProtectDevice, isRMCWriteProtectChecked, isFlashportFromCvnToTrk, isRestoreJob);
            bool sts = radValdr.Validate(out stsMsg);
            bUpdated = radValdr.IsRadioDeviceUpdated;
            return sts;
        }

        ///<summary>
        /// validates the requirement for owner id ask in astro25 model
        ///</summary>
        public bool ValidateAstroASKRequirement(int ownerAdvKeyType, int ownerId, ASK.Interface.ProtectionOption protectionOptn, bool askRequired, out string stsMsg)
        {
            bool valid = false;
            stsMsg = null;
            ISystemKeyManager keyMgr = SystemKeyManager.GetInstance();
            if (keyMgr == null)
                throw new System.NullReferenceException(Resources.RMSU_Error_System_Key_Manager);
            // need to check only for immediate operation
            if (protectionOptn == ASK.Interface.ProtectionOption.OPTION_IMMEDIATE_WRITE)
            {
                if (askRequired)
                {
                    valid = keyMgr.IsUnLimitedASKLoaded(ownerId, (ASK.Interface.KeyType)(ownerAdvKeyType), false);
                    if (!valid)
                        stsMsg = Resources.Unlimited_Owner_System_Advanced_Key_must_be_loaded; //Failure reason< ADK of specified type with specified Owner ID is not loaded>
                }
            }
            else
                stsMsg = Resources.Operation_not_applicable_for_codeplug;
            return valid;
        }
        ///<summary>
        /// validates the requirement for Individual id ask in astro25 model
        ///</summary>
        public bool ValidateAstroIndividualId(IAskSystem radioSys, bool askRequired, out string stsMsg)
        {
            bool valid = false;
            stsMsg = null;
            ISystemKeyManager keyMgr = SystemKeyManager.GetInstance();
            if (keyMgr == null)
                throw new System.NullReferenceException(Resources.RMSU_Error_System_Key_Manager);

            if (radioSys.SystemType == AskSystemType.ASTRO)
            {
                int sysID = 0;
                ASK.Interface.KeyType sysType = ASK.Interface.KeyType.NONE;

                if (radioSys.CoverageType == AskTrkSysCoverageType.WIDEAREA)
                {
                    sysType = ASK.Interface.KeyType.WACN;
                    sysID = radioSys.WacnId;
                }
                else
                {
                    sysType = ASK.Interface.KeyType.REGULAR;
                    sysID = radioSys.SystemId;
                }

                bool isSysKeyLoaded = keyMgr.IsSystemKeyLoaded(sysID, sysType, askRequired);
                if (!isSysKeyLoaded)
                    stsMsg = Resources.System_Key_must_be_loaded_for_the_System;
                else
                {
                    valid = keyMgr.IsRangeValueValid(AccessElementIDType.RADIO_ID, sysType, sysID, radioSys.RadioId, askRequired);
                    if (!valid)
                       stsMsg = Resources.Loaded_System_Key_does_not_grant_access_to_Unit_ID_value;//Failure reason< System specific AKD for type <trunked/conv> and Unit ID < X > is not loaded>
                }
            }
            else
                stsMsg = Resources.Operation_not_applicable_for_codeplug;
            return valid;
        }

    }
}
