/*
 * Decides whether a codeplug may be written or cloned by comparing the radio's security data with
 * the codeplug's and checking which system keys the shared key manager reports as loaded. Callers
 * construct it and call Validate, which runs the key-presence checks for the operation type, then
 * the protection-option compatibility check, then enforced or optional write-protect handling, and
 * returns false with a status message at the first failure. Along the way it copies selected radio
 * values into the codeplug data and collects serial numbers of the keys relied on. On success it
 * writes those serials into the codeplug's programming history and syncs shuffled band plan flags.
 * IsRadioDeviceUpdated records whether any codeplug value was changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ASK.Interface;

namespace ASKLib
{
    internal class RadioAccessValidator
    {
        /// <summary>
        /// Upper bound on history entries written back to the codeplug; entries with the lowest
        /// sort keys beyond this count are dropped.
        /// </summary>
        protected const int MAX_ASK_HISTORY_COUNT = 25;

        /// <summary>
        /// This class only reads from the radio data, while cpgSecData is the object it modifies.
        /// </summary>
        protected readonly IRadioSecurityData radSecData;    // Radio data
        protected IRadioSecurityData cpgSecData;    // Codeplug data
        /// <summary>
        /// Clone write, clone read and partial option write follow the clone rules; every other
        /// value follows the radio-write rules.
        /// </summary>
        protected ASK_COMMS_OP WriteType;
        /// <summary>
        /// Whether write protection was requested; read only by HandleWriteProtect.
        /// </summary>
        protected bool NeedToWriteProtectRadio;
        /// <summary>
        /// When write protection is requested but this is false, HandleWriteProtect aborts the
        /// operation.
        /// </summary>
        protected bool IsRMCWriteProtectChecked;

        /// <summary>
        /// Serial numbers of the keys that authorized this operation, kept free of case-insensitive
        /// duplicates by AddToListNoDup and written into the codeplug history after a successful
        /// validation.
        /// </summary>
        protected Collection<string> askSerialNumList;

        /// <summary>
        /// Source of LoadedASKs and LoadedUserSystemKeys, read afresh on each check.
        /// </summary>
        private ISystemKeyManager SecurityManager;

        /// <summary>
        /// When set, a conventional-only radio still goes through full validation, and
        /// RestoreASKRequiredFlag leaves the codeplug's ASKRequired flag alone.
        /// </summary>
        private bool isFlashportFromCvnToTrk;
        private bool isRestoreJob; // To Restore security data pulled from codeplug into codeplug Enterprise file

        /// <summary>
        /// Starts false and is never reset, so it stays true once any step in this instance changes
        /// the codeplug data.
        /// </summary>
        internal bool IsRadioDeviceUpdated { get; private set; }

        internal RadioAccessValidator(IRadioSecurityData radioSecData, 
                        IRadioSecurityData codeplugSecData, 
                        ASK_COMMS_OP writeType, 
                        bool writeProtectDevice = false, 
                        bool isRMCWriteProtectChecked = false,
                        bool flashportFromCvnToTrk = false,
                        bool bRestoreJob = false)
        {
            WriteType = writeType;
            radSecData = radioSecData;
            cpgSecData = codeplugSecData;
            NeedToWriteProtectRadio = writeProtectDevice;
            IsRMCWriteProtectChecked = isRMCWriteProtectChecked;
            askSerialNumList = new Collection<string>();
            SecurityManager = SystemKeyManager.GetInstance();
            isFlashportFromCvnToTrk = flashportFromCvnToTrk;
            isRestoreJob = bRestoreJob;
        }

        /// <summary>
        /// Returns true when the operation may proceed; on failure stsMsg holds a resource message,
        /// on success it stays null. Order matters: key-presence checks, then compatibility (which
        /// may record serials and reset ASKRequired), then write protection, and only then history
        /// and band plans, so a failed check leaves the history untouched but may already have
        /// changed codeplug flags.
        /// </summary>
        internal bool Validate(out string stsMsg)
        {
            bool retVal = true;
            stsMsg = null;

            // A conventional-only radio skips every key check and also the history and band-plan
            // updates; only its radio-wide values are copied into the codeplug.
            if (radSecData.IsConventionalOnly && !isFlashportFromCvnToTrk)
            {
                RestoreRadioWideSecurityData();

                // don't have to worry anything. there should deal with it during loading codeplug data.
                return true;
            }

            // Restore jobs skip these key-presence checks; write types other than the three clone
            // ones and ASK write have no check here either.
            if (!isRestoreJob)
            {
                // Checks for transport purpose
                if (WriteType == ASK_COMMS_OP.RADIO_CLONE_WRITE ||
                        WriteType == ASK_COMMS_OP.RADIO_CLONE_READ ||
                            WriteType == ASK_COMMS_OP.RADIO_OPTION_PARTIAL_WRITE)
                {
                    // Starts true because CheckIfAllMatchingSysKeyAreLoaded leaves it untouched
                    // for a conventional-only codeplug, which therefore also passes the OTAP test
                    // below.
                    bool otapEnabledSK = true;
                    if (!CheckIfAllMatchingSysKeyAreLoaded(ref otapEnabledSK))
                    {
                        stsMsg = Pritatro.CommonCPS.ResourceRepository.Resources.Permission_Denied_SK_For_Trunking_Loaded;
                        retVal = false;
                    }
                    else if ((WriteType == ASK_COMMS_OP.RADIO_CLONE_WRITE) && (otapEnabledSK == false))
                    {
                        // Clone write also needs at least one matched loaded key with OtapEnabled;
                        // clone read and partial write accept keys without it.
                        stsMsg = Pritatro.CommonCPS.ResourceRepository.Resources.Permission_Denied_ASK_OTAP_Enabled;
                        retVal = false;
                    }
                }
                else if (WriteType == ASK_COMMS_OP.RADIO_ASK_WRITE)
                {
                    // ASK write needs just one codeplug trunking system with a loaded, OtapEnabled
                    // ASK, not all of them.
                    retVal = CheckIfAnyMatchingAdvSysKeyLoadedWithOtapEnabled();
                    if (retVal == false)
                    {
                        stsMsg = Pritatro.CommonCPS.ResourceRepository.Resources.Permission_Denied_ASK_Loaded_OTAP_Enabled;
                    }
                }
            }

            if (retVal)
            {
                // Becomes true once a loaded key with WriteProtectEnabled authorizes the write;
                // HandleWriteProtect runs only when this is true and CanWriteProtect holds.
                bool programGrantForAll = false;
                // Stays null for a conventional-only radio or one with no protection option, which
                // the helpers below treat as no keys loaded.
                ReadOnlyCollection<ISystemKeyData> attachedASKs = null;
                SystemKeyData attachedOwnerASK = null;
                int ownerSysId = 0;
                KeyType ownerKeyType = (KeyType)0xFE;

                // Check if home system key is loaded
                // This validation is required for a brand new radio. 
                // And we need to make the radio becomes ASK secured.
                if (!radSecData.IsConventionalOnly && radSecData.ProtectionOptn != ProtectionOption.None)
                {
                    // The radio's owner key type selects identification by system ID or by WACN
                    // ID; any other value leaves ownerSysId at 0 and ownerKeyType unchanged.
                    switch (radSecData.OwnerAdvancedKeyType)
                    {
                        case (int)OwnerKeyType.OwnerKeyTypeSystemID:
                            {
                                ownerKeyType = KeyType.SystemID;
                                ownerSysId = radSecData.OwnerSystemID;
                                break;
                            }
                        case (int)OwnerKeyType.OwnerKeyTypeWacnID:
                            {
                                ownerKeyType = KeyType.WACNID;
                                ownerSysId = radSecData.OwnerWACNID;
                                break;
                            }
                    }

                    // Only ASKs are searched for the owner key; the best match by access level
                    // lands in attachedOwnerASK, which stays null when none matches.
                    attachedASKs = SecurityManager.LoadedASKs;
                    CheckIfOwnerASKIsLoaded(ownerSysId, ownerKeyType, attachedASKs, out attachedOwnerASK);
                }
                string statusMsg = null;
                // Runs even when attachedOwnerASK is null; any detail text returned is appended to
                // the generic denial message, and a null detail leaves just the prefix.
                if (!CheckForProtectionOptionCompatibility(attachedOwnerASK, out statusMsg))
                {
                    stsMsg = Pritatro.CommonCPS.ResourceRepository.Resources.Permission_Denied_Incompatible_RaCp_SK_Protection + statusMsg;
                    return false;
                }

                // enforce program if required
                if (EnforceWriteProtect())
                {
                    // The radio is already write-protected here. A trunked owner-advanced radio
                    // may be written with any loaded ASK matching a codeplug trunking system,
                    // while the any-advanced case needs the owner's ASK.
                    if ((radSecData.ProtectionOptn == ProtectionOption.OwnerAdvanced) && !radSecData.IsConventionalOnly)
                    {
                        SystemKeyData attachedSK = null;
                        if (!CheckIfAnyMatchingSystemASKIsLoaded(attachedASKs, out attachedSK))
                        {
                            stsMsg = Pritatro.CommonCPS.ResourceRepository.Resources.Permission_Denied_Write_Without_ASK;
                            return false;
                        }
                        else
                        {
                            // A true result with a null key means the codeplug is
                            // conventional-only, which passes without recording a serial.
                            if (attachedSK != null)
                            {
                                AddToListNoDup(attachedSK.iBtnSerialNum);

                                programGrantForAll = attachedSK.WriteProtectEnabled;
                            }
                        }
                    }
                    else
                    {
                        if (attachedOwnerASK != null)
                        {
                            AddToListNoDup(attachedOwnerASK.iBtnSerialNum);

                            programGrantForAll = attachedOwnerASK.WriteProtectEnabled;
                        }
                        else
                        { 
                            stsMsg = Pritatro.CommonCPS.ResourceRepository.Resources.Permission_Denied_Write_Without_ASK;
                            return false;
                        }
                    }
                }

                // EnforceWriteProtect covers radios already write-protected and CanWriteProtect
                // covers unprotected ones, so at most one of the two blocks applies to a given
                // radio.
                if (CanWriteProtect(attachedOwnerASK))
                {
                    if (!programGrantForAll)
                    {
                        SystemKeyData attachedSK = null;

                        // Search order for a write-protect-enabled key: any ASK matching a
                        // codeplug trunking system for a trunked owner-advanced radio, else the
                        // owner ASK already found if it has write protection, else any other
                        // loaded owner key that does.
                        if (!radSecData.IsConventionalOnly && (radSecData.ProtectionOptn == ProtectionOption.OwnerAdvanced))
                        {
                           CheckIfAnyMatchingSystemASKIsLoaded(attachedASKs, out attachedSK);
                        }
                        else if ((attachedOwnerASK != null) && (attachedOwnerASK.WriteProtectEnabled == true))
                        {
                            attachedSK = attachedOwnerASK;
                        }
                        else
                        {
                            // Needed because CheckIfOwnerASKIsLoaded prefers a full-access key
                            // even when a program-only owner key with write protection enabled is
                            // also loaded.
                            CheckIfWriteProtectEnabledOwnerASKIsLoaded(ownerSysId,
                                                                        ownerKeyType,
                                                                        attachedASKs,
                                                                        out attachedSK);
                        }

                        if ((attachedSK != null) && (attachedSK.WriteProtectEnabled))
                        {
                            programGrantForAll = true;
                            AddToListNoDup(attachedSK.iBtnSerialNum);
                        }
                    }

                    // HandleWriteProtect can still fail here when protection was requested but
                    // IsRMCWriteProtectChecked is false.
                    if (programGrantForAll)
                    {
                        string wpStsMsg = null;
                        retVal = HandleWriteProtect(out wpStsMsg);
                        if (!retVal)
                        {
                            stsMsg = wpStsMsg;
                            return false;
                        }
                    }
                }
            }

            if (retVal)
            {
                // Runs only after every check passed; the history step consumes the serials
                // gathered above.
                UpdateASKProgrammingHistory();
                UpdateTrkSysShuffledBandPlans();
            }

            return retVal;
        }

        /// <summary>
        /// Copies five radio-wide values into the codeplug data, touching each only when it
        /// differs, so IsRadioDeviceUpdated is set only when something actually changed.
        /// </summary>
        private void RestoreRadioWideSecurityData()
        {
            if ((cpgSecData.WriteProtected != radSecData.WriteProtected))
            {
                cpgSecData.WriteProtected = radSecData.WriteProtected;
                IsRadioDeviceUpdated = true;
            }

            if ((cpgSecData.OwnerAdvancedKeyType != radSecData.OwnerAdvancedKeyType))
            {
                cpgSecData.OwnerAdvancedKeyType = radSecData.OwnerAdvancedKeyType;
                IsRadioDeviceUpdated = true;
            }

            if ((cpgSecData.OwnerWACNID != radSecData.OwnerWACNID))
            {
                cpgSecData.OwnerWACNID = radSecData.OwnerWACNID;
                IsRadioDeviceUpdated = true;
            }

            if ((cpgSecData.OwnerSystemID != radSecData.OwnerSystemID))
            {
                cpgSecData.OwnerSystemID = radSecData.OwnerSystemID;
                IsRadioDeviceUpdated = true;
            }

            if ((cpgSecData.ASKRequired != radSecData.ASKRequired))
            {
                cpgSecData.ASKRequired = radSecData.ASKRequired;
                IsRadioDeviceUpdated = true;                
            }
        }

        /// <summary>
        /// Returns true when every trunking system in the codeplug has a loaded key with the same
        /// ID and key type; a conventional-only codeplug passes without lookup. otapEnabled is set
        /// false before matching and ends true if any matched key has OtapEnabled. Example: systems
        /// 10 and 20, keys loaded for both, only the second OTAP-enabled, gives true and true;
        /// without the second key the result is false.
        /// </summary>
        private bool CheckIfAllMatchingSysKeyAreLoaded(ref bool otapEnabled)
        {
            bool allLoaded = true;

            if (!cpgSecData.IsConventionalOnly)
            {
                ReadOnlyCollection<ISystemKeyData> loadedKeys = null;
                Collection<TrkSysID> cpgTrkSysIDs = GetCodeplugTrkSystemIDs();
                if ((cpgTrkSysIDs != null) && (cpgTrkSysIDs.Count > 0))
                {
                    try
                    {
                        // Because && binds tighter than ||, this reads as (AnyAdvanced with
                        // ASKRequired) or OwnerAdvanced; such codeplugs must be matched by ASKs,
                        // all others by user system keys.
                        if (cpgSecData.ProtectionOptn == ProtectionOption.AnyAdvanced &&
                                cpgSecData.ASKRequired || cpgSecData.ProtectionOptn == ProtectionOption.OwnerAdvanced)
                        {
                            loadedKeys = SecurityManager.LoadedASKs;
                        }
                        else
                        {
                            loadedKeys = SecurityManager.LoadedUserSystemKeys;
                        }
                    }
                    catch (Exception)
                    {
                        // A failure while reading the key lists counts as not loaded instead of
                        // propagating.
                        return false;
                    } 

                    if (loadedKeys != null)
                    {
                        otapEnabled = false;
                        foreach (var item in cpgTrkSysIDs )
                        {
                            bool sysKeyMatched = false;
                            foreach (SystemKeyData loadedSK in loadedKeys)
                            {
                                if (loadedSK.SystemID == item.ID && loadedSK.Type == item.SystemKeyType)
                                {
                                    sysKeyMatched = true;
                                    // Once any matched key has OTAP enabled the flag stays true
                                    // for the remaining systems.
                                    if (otapEnabled == false)
                                    {
                                        otapEnabled = loadedSK.OtapEnabled;
                                    }

                                    break;
                                }
                            }

                            if (sysKeyMatched == false)
                            {
                                allLoaded = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        allLoaded = false;
                    }
                }
                else 
                {
                    // A codeplug that is not conventional-only but has no trunking systems fails
                    // the check.
                    allLoaded = false;
                }
            }

            return allLoaded;
        }

        /// <summary>
        /// Builds one ID per trunking system in the codeplug, in list order; the result is never
        /// null and is empty when there are none. Systems with the ZCIDCwacnIDCsiteID coverage type
        /// use their WACN ID with KeyType.WACNID, all others their system ID with KeyType.SystemID,
        /// so each pair compares directly against a key's SystemID and Type.
        /// </summary>
        private Collection<TrkSysID> GetCodeplugTrkSystemIDs()
        {
            Collection<TrkSysID> cpgTrkSysIDs = null;

            cpgTrkSysIDs = new Collection<TrkSysID>();

            var systemList = cpgSecData.Systems;
            for (int i = 0; i < systemList.Count; ++i)
            {
                if (systemList[i].SystemType == AskSystemType.Trunking)
                {
                    KeyType systemKeyType;
                    int sysId;
                    if (systemList[i].CoverageType == AskTrkSysCoverageType.ZCIDCwacnIDCsiteID)
                    {
                        systemKeyType = KeyType.WACNID;
                        sysId = systemList[i].WacnId;
                    }
                    else
                    {
                        systemKeyType = KeyType.SystemID;
                        sysId = systemList[i].SystemId;
                    }

                    TrkSysID item = new TrkSysID(systemKeyType, sysId);
                    cpgTrkSysIDs.Add(item);
                }
            }

            return cpgTrkSysIDs;
        }

        // Check if any loaded ASK key's sytem ID equals systems in Codeplug
        //
        private bool CheckIfAnyMatchingAdvSysKeyLoadedWithOtapEnabled()
        {
            // One match suffices: the first codeplug system with a loaded ASK of the same ID and
            // type that has OtapEnabled makes the result true. A conventional-only codeplug
            // passes; an empty system list, a null key list or an exception while reading keys
            // fails.
            bool advSKLoaded = true;
            if (!cpgSecData.IsConventionalOnly)
            {
                ReadOnlyCollection<ISystemKeyData> loadedASKs = null;
                Collection<TrkSysID> cpgTrkSysIDs = GetCodeplugTrkSystemIDs();
                if ((cpgTrkSysIDs != null) && (cpgTrkSysIDs.Count > 0)) 
                {
                    try
                    {
                        loadedASKs = SecurityManager.LoadedASKs; // only ASKs
                    }
                    catch (Exception)
                    {
                        return false;
                    }

                    if (loadedASKs != null)
                    {
                        advSKLoaded = false;
                        foreach (var item in cpgTrkSysIDs) 
                        {                            
                            foreach (SystemKeyData loadedASK in loadedASKs)
                            {
                                if (loadedASK.SystemID == item.ID && loadedASK.Type == item.SystemKeyType && loadedASK.OtapEnabled)
                                {
                                    advSKLoaded = true;
                                    break;
                                }
                            }

                            if (advSKLoaded)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        advSKLoaded = false;
                    }
                }
                else
                {
                    advSKLoaded = false;
                }
            }

            return advSKLoaded;
        }

        /// <summary>
        /// Picks the best loaded ASK for the owner ID and key type: a full-access or key-management
        /// key wins at once, otherwise a program-only key with write protection enabled, otherwise
        /// one without. Within the two lower tiers the last match in the list is kept, and keys
        /// with a null AccessLevel are skipped. Callers here use only outASK.
        /// </summary>
        private bool CheckIfOwnerASKIsLoaded(int homeSysId, KeyType homeKeyType, ReadOnlyCollection<ISystemKeyData> attachedASKs, out SystemKeyData outASK)
        {
            outASK = null;

            SystemKeyData fullAccessKeyData = null;
            SystemKeyData programOnlyWriteUnprotKeyData = null;
            SystemKeyData programOnlyWriteProtKeyData = null;

            if (attachedASKs != null)
            {
                foreach (SystemKeyData skData in attachedASKs)
                {
                    // The cast to object makes the null test a plain reference comparison,
                    // bypassing any overloaded equality on the access level type.
                    if ((homeSysId == skData.SystemID) && (homeKeyType == skData.Type) && ((object)skData.AccessLevel != null))
                    {
                        KeyAccessLevelType accessLvl = skData.AccessLevel.GetKeyAccessLevelType();
                        if ((accessLvl == KeyAccessLevelType.FullAccess) ||
                                (accessLvl == KeyAccessLevelType.KeyManagement))
                        {
                            fullAccessKeyData = skData;
                            break;
                        }
                        else
                        {
                            if (skData.WriteProtectEnabled)
                            {
                                programOnlyWriteProtKeyData = skData;
                            }
                            else
                            {
                                programOnlyWriteUnprotKeyData = skData;
                            }
                        }
                    }
                }

                if (fullAccessKeyData != null)
                {
                    outASK = fullAccessKeyData;
                }
                else if (programOnlyWriteProtKeyData != null)
                {
                    outASK = programOnlyWriteProtKeyData;
                }
                else if (programOnlyWriteUnprotKeyData != null)
                {
                    outASK = programOnlyWriteUnprotKeyData;
                }
            }

            return (outASK != null);
        }

        /// <summary>
        /// Either rule set may, as a side effect, record the owner ASK serial and reset the
        /// codeplug's ASKRequired flag to the radio's.
        /// </summary>
        private bool CheckForProtectionOptionCompatibility(SystemKeyData attachedOwnerASK, out string statusMsg)
        {
            bool writeGranted = false;
            statusMsg = null;

            if (WriteType == ASK_COMMS_OP.RADIO_CLONE_WRITE ||
                    WriteType == ASK_COMMS_OP.RADIO_CLONE_READ ||
                        WriteType == ASK_COMMS_OP.RADIO_OPTION_PARTIAL_WRITE)
            {
                writeGranted = CheckForRadioCloneProtectionOptionCompatablility(attachedOwnerASK, out statusMsg);
            }
            else
            {
                writeGranted = CheckForRadioWriteProtectionOptionCompatibility(attachedOwnerASK, out statusMsg);
            }

            return writeGranted;
        }

        /// <summary>
        /// Radios with no protection, conventional-only radios and any-advanced radios without
        /// ASKRequired always pass. An any-advanced radio with ASKRequired passes if the codeplug
        /// is equally strict or trunked owner-advanced, else only with the owner ASK loaded. A
        /// trunked owner-advanced radio passes only for an owner-advanced trunked, strict
        /// any-advanced or conventional-only codeplug; a trunked any-advanced codeplug without
        /// ASKRequired is denied with the source-codeplug message.
        /// </summary>
        private bool CheckForRadioCloneProtectionOptionCompatablility(SystemKeyData attachedOwnerASK, out string statusMsg)
        {
            bool writeGranted = false;
            statusMsg = null;

            if (((radSecData.ProtectionOptn == ProtectionOption.AnyAdvanced)
                    && (!radSecData.ASKRequired))
                        ||
                    ((radSecData.ProtectionOptn == ProtectionOption.None)
                        || radSecData.IsConventionalOnly))
            {
                writeGranted = true;
            }
            else if ((radSecData.ProtectionOptn == ProtectionOption.AnyAdvanced)
                        && radSecData.ASKRequired
                            && writeGranted == false)
            {
                if ((cpgSecData.ProtectionOptn == ProtectionOption.AnyAdvanced) 
                        && cpgSecData.ASKRequired)
                {
                    writeGranted = true;
                }
                else if ((cpgSecData.ProtectionOptn == ProtectionOption.OwnerAdvanced) && (!cpgSecData.IsConventionalOnly))
                {
                    writeGranted = true;
                }
                else if (attachedOwnerASK != null)
                {
                    writeGranted = true;
                    AddToListNoDup(attachedOwnerASK.iBtnSerialNum);
                }
                else
                {
                    statusMsg = Pritatro.CommonCPS.ResourceRepository.Resources.Advanced_System_key_of_the_Radio_Owner_System_ID_must_be_loaded;
                }
            }
            else if ((radSecData.ProtectionOptn == ProtectionOption.OwnerAdvanced)
                        && (!radSecData.IsConventionalOnly)
                            && writeGranted == false)
            {
                if ((cpgSecData.ProtectionOptn == ProtectionOption.OwnerAdvanced) && (!cpgSecData.IsConventionalOnly))
                {
                    writeGranted = true;
                }
                else if ((cpgSecData.ProtectionOptn == ProtectionOption.AnyAdvanced) && cpgSecData.ASKRequired)
                {
                    writeGranted = true;
                }
                else if (cpgSecData.IsConventionalOnly)
                {
                    writeGranted = true;
                }
                else
                {
                    statusMsg = Pritatro.CommonCPS.ResourceRepository.Resources.The_source_codeplug_must_use_Advanced_System_Key_only;
                }
            }

            // After granting, the codeplug's ASKRequired is set back to the radio's value unless a
            // full-access or key-management owner ASK is attached; RestoreASKRequiredFlag fails
            // only when either data object is null.
            if (writeGranted)
            {
                bool bUnLimitedOwnASKAttached = false;
                if (attachedOwnerASK != null)
                {
                    bUnLimitedOwnASKAttached = ((attachedOwnerASK.AccessLevelType == KeyAccessLevelType.FullAccess) || (attachedOwnerASK.AccessLevelType == KeyAccessLevelType.KeyManagement));
                }

                if (!RestoreASKRequiredFlag(bUnLimitedOwnASKAttached))
                {
                    writeGranted = false;
                    statusMsg = Pritatro.CommonCPS.ResourceRepository.Resources.Internal_Error;
                }
            }

            return writeGranted;
        }

        /// <summary>
        /// Ignores null and any serial already present when compared ignoring case, so the first
        /// spelling seen is kept and order of first appearance is preserved for the history step.
        /// </summary>
        private void AddToListNoDup(string newElement)
        {
            if (newElement == null)
            {
                return;
            }

            if (askSerialNumList != null)
            {
                bool foundDuplicateString = false;
                foreach (string sn in askSerialNumList)
                {
                    if (String.Compare(sn,
                                        newElement,
                                        true) == 0)
                    {
                        foundDuplicateString = true;
                        break;
                    }
                }

                if (!foundDuplicateString)
                {
                    askSerialNumList.Add(newElement);
                }
            }
        }

        /// <summary>
        /// Copies the radio's ASKRequired into the codeplug when no unlimited owner ASK is attached
        /// and this is not a conventional-to-trunked flashport, so without such a key the
        /// codeplug's flag can't differ from the radio's afterwards. Returns true whenever both
        /// data objects exist, whether or not anything was copied.
        /// </summary>
        private bool RestoreASKRequiredFlag(bool bUnLimitedOwnASKAttached)
        {
            bool bReturn = false;
            if (cpgSecData != null && radSecData != null)
            {
                if (bUnLimitedOwnASKAttached == false && cpgSecData.ASKRequired != radSecData.ASKRequired && !isFlashportFromCvnToTrk)
                {
                    cpgSecData.ASKRequired = radSecData.ASKRequired;
                    IsRadioDeviceUpdated = true;
                }
                bReturn = true;
            }

            return bReturn;
        }

        /// <summary>
        /// Identical protection option, ASKRequired and conventional-only flag always pass. When
        /// both are any-advanced and only ASKRequired differs, the codeplug raising it passes
        /// freely while lowering it needs the owner ASK. Every other mismatch is denied with no
        /// detail text.
        /// </summary>
        private bool CheckForRadioWriteProtectionOptionCompatibility(SystemKeyData attachedOwnerASK, out string statusMsg)
        {
            bool writeGranted = false;
            statusMsg = null;

            if ((radSecData.ProtectionOptn == cpgSecData.ProtectionOptn) 
                    && (radSecData.ASKRequired == cpgSecData.ASKRequired)
                        && (radSecData.IsConventionalOnly == cpgSecData.IsConventionalOnly))
            {
                writeGranted = true;
            }
            else if ((radSecData.ProtectionOptn == ProtectionOption.AnyAdvanced)
                   && (cpgSecData.ProtectionOptn == ProtectionOption.AnyAdvanced)
                        && (radSecData.ASKRequired != cpgSecData.ASKRequired))
            {
                if (!radSecData.ASKRequired && cpgSecData.ASKRequired)
                {
                    writeGranted = true;
                }
                else if (radSecData.ASKRequired && (!cpgSecData.ASKRequired))
                {
                    if (attachedOwnerASK != null)
                    {
                        writeGranted = true;
                        AddToListNoDup(attachedOwnerASK.iBtnSerialNum);
                    }
                    else
                    {
                        statusMsg = Pritatro.CommonCPS.ResourceRepository.Resources.Advanced_System_key_of_the_Radio_Owner_System_ID_must_be_loaded;
                    }
                }

                bool bUnLimitedOwnASKAttached = false;
                if (attachedOwnerASK != null)
                {
                    bUnLimitedOwnASKAttached = ((attachedOwnerASK.AccessLevelType == KeyAccessLevelType.FullAccess) || (attachedOwnerASK.AccessLevelType == KeyAccessLevelType.KeyManagement));
                }

                // Trace: radio any-advanced with ASKRequired false, codeplug with true,
                // program-only owner ASK loaded; the write is granted, then RestoreASKRequiredFlag
                // sets the codeplug back to false. With a full-access owner ASK the restore is
                // skipped and the codeplug keeps true.
                if (writeGranted && !bUnLimitedOwnASKAttached && !RestoreASKRequiredFlag(bUnLimitedOwnASKAttached))
                {
                    writeGranted = false;
                    statusMsg = Pritatro.CommonCPS.ResourceRepository.Resources.Internal_Error;
                }
            }
            return writeGranted;
        }

        // can write protect or not
        private bool CanWriteProtect(SystemKeyData ownerASKLoaded)
        {
            // Applies only to a radio not yet write-protected. A trunked owner-advanced radio or
            // an any-advanced radio with ASKRequired qualifies, except on a non-clone write with a
            // full-access or key-management owner ASK and a codeplug that is any-advanced without
            // ASKRequired. A radio without ASKRequired qualifies only on a non-clone write to a
            // codeplug that sets ASKRequired, with such an unlimited owner ASK attached.
            bool writeProtectEnable = false;

            if (radSecData.WriteProtected == false)
            {
                if (radSecData.ProtectionOptn == ProtectionOption.OwnerAdvanced && !radSecData.IsConventionalOnly)
                {
                    writeProtectEnable = true;
                }
                else if (radSecData.ProtectionOptn == ProtectionOption.AnyAdvanced && radSecData.ASKRequired)
                {
                    writeProtectEnable = true;

                    if ((ownerASKLoaded != null) &&
                         (WriteType != ASK_COMMS_OP.RADIO_CLONE_WRITE &&
                         WriteType != ASK_COMMS_OP.RADIO_CLONE_READ &&
                         WriteType != ASK_COMMS_OP.RADIO_OPTION_PARTIAL_WRITE) &&
                         ((ownerASKLoaded.AccessLevelType == KeyAccessLevelType.FullAccess) ||
                         (ownerASKLoaded.AccessLevelType == KeyAccessLevelType.KeyManagement)) &&
                         (cpgSecData.ProtectionOptn == ProtectionOption.AnyAdvanced && !cpgSecData.ASKRequired))
                    {
                        writeProtectEnable = false;
                    }
                }
                else if (radSecData.ProtectionOptn == ProtectionOption.AnyAdvanced && !radSecData.ASKRequired &&
                         cpgSecData.ProtectionOptn == ProtectionOption.AnyAdvanced && cpgSecData.ASKRequired && 
                         ownerASKLoaded != null &&
                         (WriteType != ASK_COMMS_OP.RADIO_CLONE_WRITE &&
                         WriteType != ASK_COMMS_OP.RADIO_CLONE_READ &&
                         WriteType != ASK_COMMS_OP.RADIO_OPTION_PARTIAL_WRITE))
                {
                    writeProtectEnable = (ownerASKLoaded.AccessLevelType == KeyAccessLevelType.FullAccess ||
                                        ownerASKLoaded.AccessLevelType == KeyAccessLevelType.KeyManagement);
                }
            }

            return writeProtectEnable;
        }

        /// <summary>
        /// Finds a loaded ASK matching any codeplug trunking system, taking the first match with
        /// WriteProtectEnabled, otherwise the last match seen in key-then-system order. A
        /// conventional-only codeplug returns true with outASK null, which the callers check for;
        /// no trunking systems or a null key list gives false.
        /// </summary>
        private bool CheckIfAnyMatchingSystemASKIsLoaded(ReadOnlyCollection<ISystemKeyData> loadedASKs, out SystemKeyData outASK)
        {
            bool result = false;
            outASK = null;

            if (!cpgSecData.IsConventionalOnly)
            {
                Collection<TrkSysID> cpgTrkSysIDs = GetCodeplugTrkSystemIDs();
                if ((cpgTrkSysIDs != null) && (cpgTrkSysIDs.Count > 0) && (loadedASKs != null))
                {
                    SystemKeyData justMatchedKeyData = null;
                    foreach (SystemKeyData skData in loadedASKs)
                    {
                        foreach (var item in cpgTrkSysIDs)
                        {
                            if ((item.ID == skData.SystemID) && (item.SystemKeyType == skData.Type))
                            {
                                justMatchedKeyData = skData;
                                if (skData.WriteProtectEnabled)
                                {
                                    break;
                                }
                            }
                        }
                        // Ends the outer loop too once the match carries write protection;
                        // otherwise later keys may overwrite justMatchedKeyData.
                        if ((justMatchedKeyData != null) && (justMatchedKeyData.WriteProtectEnabled))
                        {
                            break;
                        }
                    } // end of foreach

                    if (justMatchedKeyData != null)
                    {
                        outASK = justMatchedKeyData;
                        result = true;
                    }
                }
            }
            else
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// True when the radio is already write-protected and its protection demands an ASK:
        /// any-advanced with ASKRequired, or trunked owner-advanced. Validate then refuses the
        /// write unless a suitable key is loaded.
        /// </summary>
        private bool EnforceWriteProtect()
        {
            bool retVal = false;

            if (radSecData.WriteProtected )
            {
                if (radSecData.ProtectionOptn == ProtectionOption.AnyAdvanced  
                        && radSecData.ASKRequired)
                {
                    retVal = true;
                }
                else if ((!radSecData.IsConventionalOnly ) 
                        && (radSecData.ProtectionOptn == ProtectionOption.OwnerAdvanced))
                {
                    retVal = true;
                }
            }
            else
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Returns the first loaded key for the owner ID and type that has WriteProtectEnabled,
        /// whatever its access level; false when none matches or the list is null.
        /// </summary>
        private bool CheckIfWriteProtectEnabledOwnerASKIsLoaded(int ownerSysId,
                                                                KeyType ownerKeyType,
                                                                ReadOnlyCollection<ISystemKeyData> loadedASKs, 
                                                                out SystemKeyData outASK)
        {
            bool result = false;
            outASK = null;

            if (loadedASKs != null)
            {
                foreach (SystemKeyData skData in loadedASKs)
                {
                    if ((ownerSysId == skData.SystemID) && (ownerKeyType == skData.Type) && skData.WriteProtectEnabled)
                    {
                        outASK = skData;
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// When write protection was requested, either IsRMCWriteProtectChecked is set and the
        /// codeplug gets marked write-protected, or the operation is aborted with the cancel
        /// message. When it wasn't requested nothing changes and true is returned.
        /// </summary>
        private bool HandleWriteProtect(out string stsMsg)
        {
            stsMsg = null;

            if (NeedToWriteProtectRadio)
            {
                if (IsRMCWriteProtectChecked) // write protect enforced, let's check write protect checkbox
                {
                    if (cpgSecData.WriteProtected == false)
                    {
                        cpgSecData.WriteProtected = true;
                        IsRadioDeviceUpdated = true;
                    }
                }
                else
                {
                    stsMsg = Pritatro.CommonCPS.ResourceRepository.Resources.Write_Radio_Operation_Aborted_WP_Canceled_by_User;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Merges the codeplug's existing history with one new entry per collected serial, keyed by
        /// timestamp text in a SortedList, keeps the MAX_ASK_HISTORY_COUNT entries with the highest
        /// keys and writes them back as XML. Nothing happens when no serials were collected.
        /// </summary>
        private void UpdateASKProgrammingHistory()
        {
            if ((askSerialNumList != null) && (askSerialNumList.Count > 0))
            {
                SortedList<string, ASKProgrammingHistoryItem> progHistoryList = new SortedList<string, ASKProgrammingHistoryItem>();

                // codeplug
                AstroASKProgrammingHistory codeplugASKPH = new AstroASKProgrammingHistory(cpgSecData.AskProgLog);

                foreach (var hItem in codeplugASKPH.Recset)
                {
                    // An existing entry whose timestamp text repeats an earlier one is dropped;
                    // the first is kept.
                    if (!progHistoryList.ContainsKey(hItem.LastProgramDateTime))
                    {
                        progHistoryList.Add(hItem.LastProgramDateTime, hItem);
                    }
                }

                // ASKs applied to radio
                int counter = 0;
                foreach (var sn in askSerialNumList)
                {
                    // try to update ASK history
                    ASKProgrammingHistoryItem item = new ASKProgrammingHistoryItem();
                    // Serials are stored upper-case whatever case they were collected in.
                    item.SerialNumber = sn.ToUpper();

                    string localDateTime;
                    // Each serial gets the current UTC time plus its position in ticks, so serials
                    // from one call get distinct keys; the round-trip "O" format prints seven
                    // fractional digits, so a one-tick step is visible. Example: three serials get
                    // t, t plus 1 tick and t plus 2 ticks.
                    DateTime dt = DateTime.UtcNow;
                    dt = dt.AddTicks(counter);
                    localDateTime = dt.ToString("O");
                    item.LastProgramDateTime = localDateTime;

                    if (!progHistoryList.ContainsKey(localDateTime))
                    {
                        progHistoryList.Add(localDateTime, item);
                    }

                    counter++;
                }

                // remove "empty" ok history item: "N/A"
                if ((counter > 0) && (progHistoryList.ContainsKey("N/A")))
                {
                    progHistoryList.Remove("N/A");
                }

                if (progHistoryList.Count > 0)
                {
                    if (codeplugASKPH.Recset != null)
                    {
                        codeplugASKPH.Recset.Clear();
                    }

                    // loop backwards to load history data  
                    int cnt = 0;
                    // Walking from the highest key down keeps the highest-sorting entries: with 24
                    // existing and 3 new entries the loop adds 25 and drops the two lowest keys.
                    // Recset ends up in descending key order.
                    for (int i = progHistoryList.Count - 1; i >= 0; i--)
                    {
                        if (cnt >= MAX_ASK_HISTORY_COUNT)
                        {
                            break;
                        }

                        codeplugASKPH.Recset.Add(progHistoryList.Values[i]);

                        cnt++;
                    }
                }

                // Rewritten and flagged as updated whenever any serial was collected, even if the
                // resulting XML matches what was there.
                cpgSecData.AskProgLog = codeplugASKPH.ToXML();
                IsRadioDeviceUpdated = true;
            }
        }

        /// <summary>
        /// For a trunked codeplug with the 800 MHz band enabled, sets each trunking NonOlngTrsbs
        /// system's ShuffledBandPlan true when the radio has the same system with it enabled or a
        /// key for that system ID is loaded, and false otherwise. Each flag is written only when it
        /// changes, which is the only time IsRadioDeviceUpdated is set here.
        /// </summary>
        private void UpdateTrkSysShuffledBandPlans()
        {
            if (!cpgSecData.IsConventionalOnly)
            {
                if (cpgSecData.Is800MHzBandEnabled)
                {
                    List<IAskSystem> cpgSystems = cpgSecData.Systems;
                    List<IAskSystem> radSystems = radSecData.Systems;
                    foreach (AskSystem s in cpgSystems)
                    {
                        if (s.SystemType == AskSystemType.Trunking &&
                            s.SystemSubType == AskSystemSubType.NonOlngTrsbs)
                        {
                            int trksysId = s.SystemId;

                            if (IsTrkSysShuffledBandPlanEnabledInRadio(trksysId, radSystems))
                            {
                                if (s.ShuffledBandPlan == false)
                                {
                                    s.ShuffledBandPlan = true;
                                    IsRadioDeviceUpdated = true;
                                }
                            }
                            else if (SecurityManager.IsSystemKeyLoaded( trksysId, KeyType.SystemID, true))
                            {
                                if (s.ShuffledBandPlan == false)
                                {
                                    s.ShuffledBandPlan = true;
                                    IsRadioDeviceUpdated = true;
                                }
                            }
                            else
                            {
                                if (s.ShuffledBandPlan)
                                {
                                    s.ShuffledBandPlan = false;
                                    IsRadioDeviceUpdated = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when any radio trunking NonOlngTrsbs system with this system ID has
        /// ShuffledBandPlan set; a null list or no such system gives false.
        /// </summary>
        private bool IsTrkSysShuffledBandPlanEnabledInRadio(int sysId, List<IAskSystem> radSystems)
        {
            bool bRet = false;
            if (radSystems != null)
            {
                foreach (AskSystem trksys in radSystems)
                {
                    if (trksys.SystemType == AskSystemType.Trunking &&
                        trksys.SystemSubType == AskSystemSubType.NonOlngTrsbs && trksys.SystemId == sysId)
                    {
                        if (trksys.ShuffledBandPlan)
                        {
                            bRet = true;
                            break;
                        }
                    }
                }
            }

            return bRet;
        }
    }
}
