namespace ASKLib
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.IO;
    using System.Security;
    using System.Xml;
    using ASK.Core;
    using ASK.Interface;
    using AcpUtility;
    using MelbeTia;
    using RMKeyValidatorLib;
    using Pritatro.CommonCPS.ResourceRepository;

    /// <summary>
    /// The SystemKeyManager class manages all system keys.
    /// It checks the environment specific policies and loads/allows permitted system keys, refuses others.
    /// </summary>
    public class SystemKeyManager : ISystemKeyManager
    {
        /// <summary>
        /// Singleton SystemKeyManager instance
        /// </summary>
        private static ISystemKeyManager systemKeyManager = null;

        /// <summary>
        /// Internal loaded system key collection
        /// </summary>
        private ObservableCollection<ISystemKeyData> loadedSystemKeys = null;

        /// <summary>
        /// Readonly loaded system key collection
        /// </summary>
        private ReadOnlyObservableCollection<ISystemKeyData> readOnlyLoadedSystemKeys = null;

        #region Default System Values
        private const int DEFAULTSYSTEMID = 1;

        /// <summary>
        /// AccessRecord that holds Unlimited access for every element in the system
        /// </summary>
        private AccessRecord accessRecUnLimited = null;
        #endregion

        #region Unlimited Access Record
        /// <summary>
        /// Unlimited no WP field code for a waterbug radio
        /// </summary>
        private const string UnLimitedNoWPFieldCode = 
                              "fffffffffffffffffffffffffff7ffffffffffffffffffff";
        #endregion

        /// <summary>
        /// Private constructor to prevent instantiation
        /// </summary>
        private SystemKeyManager()
        {
            AssemblyValidator.IsCallerAuthorized();

            loadedSystemKeys = new ObservableCollection<ISystemKeyData>();
            readOnlyLoadedSystemKeys = new ReadOnlyObservableCollection<ISystemKeyData>(loadedSystemKeys);

            // Initialize accessRecUnlimited
            accessRecUnLimited = new AccessRecord(
                Resources.Default_Unlimited, UnLimitedNoWPFieldCode, false, null);

            AddDefaultSystemToLoadedSystemKeys();
        }

        /// <summary>
        /// Gets an instance of the Singleton SystemKeyManager class
        /// </summary>
        /// <returns>Singleton SystemKeyManager instance</returns>
        public static ISystemKeyManager GetInstance()
        {
            // The singleton SystemKeyManager instance
            if (systemKeyManager == null)
                systemKeyManager = new SystemKeyManager();

            return systemKeyManager;
        }

        #region ISystemKeyManager Interface

        #region Key Operations (Read, Load and Clear keys)

        /// <summary>
        /// Loads and returns system keys from user system key permission XML data
        /// </summary>
        /// <returns>Number of loaded system keys</returns>
        /// <exception cref="ArgumentNullException">Thrown when 'userSysKeyPermissions' is null</exception>
        public int LoadUserKeys(List<SystemKeyPermissionData> userSysKeyPermissions)
        {
            if (userSysKeyPermissions == null)
                throw new ArgumentNullException("userSysKeyPermissions");

            loadedSystemKeys.Clear();
            AddDefaultSystemToLoadedSystemKeys();

            return AddSystemsToLoadedSystemKeys(userSysKeyPermissions, false);
        }

        /// <summary>
        /// Adds system keys from user system key permission XML data
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown when 'userSysKeyPermissions' is null</exception>
        public void AddUserKeys(List<SystemKeyPermissionData> userSysKeyPermissions)
        {
            if (userSysKeyPermissions == null)
                throw new ArgumentNullException("userSysKeyPermissions");

            AddSystemsToLoadedSystemKeys(userSysKeyPermissions, true);
        }

        /// <summary>
        /// Clears loaded system keys
        /// </summary>
        public void ClearUserKeys()
        {
            loadedSystemKeys.Clear();
        }

        /// <summary>
        /// Clears loaded non-default user keys
        /// </summary>
        public void ClearNonDefaultUserKeys()
        {
            loadedSystemKeys.Clear();

            // Add default system key back
            AddDefaultSystemToLoadedSystemKeys();
        }
        #endregion

        #region Key Access Levels
        /// <summary>
        /// Gets loaded user system keys
        /// </summary>
        /// <returns>Loaded user system key collection</returns>
        public ReadOnlyObservableCollection<ISystemKeyData> LoadedUserSystemKeys
        {
            get
            {
                return readOnlyLoadedSystemKeys;
            }
        }

        /// <summary>
        /// Gets loaded ASK system keys
        /// </summary>
        /// <returns>Loaded ASK system key collection</returns>
        public ReadOnlyObservableCollection<ISystemKeyData> LoadedASKs
        {
            get
            {
                ObservableCollection<ISystemKeyData> loadedAsks = new ObservableCollection<ISystemKeyData>();
                foreach (SystemKeyData gsk in loadedSystemKeys)
                {
                    if (gsk.Source != KeySource.LEGACY)
                        loadedAsks.Add(gsk);
                }

                return new ReadOnlyObservableCollection<ISystemKeyData>(loadedAsks);
            }
        }

        /// <summary>
        /// Determines if a single system key with the specified system ID and key type is loaded
        /// </summary>
        /// <param name="systemId">Specified system ID</param>
        /// <param name="keyType">Specified key type</param>
        /// <param name="bAskOnly">Flag indicating whether or not just ASK should be checked</param>
        /// <returns>True if the specified system key is loaded, otherwise False</returns>
        public bool IsSystemKeyLoaded(int systemId, KeyType keyType, bool bAskOnly)
        {
            bool isLoaded = false;
            foreach (SystemKeyData systemKeyData in loadedSystemKeys)
            {
                if(bAskOnly)
                {
                    // Check specifically for the provided system Id and key type 
                    // and a non-legacy key
                    if (systemKeyData.SystemID == systemId && 
                        systemKeyData.Type == keyType && 
                        systemKeyData.Source != KeySource.LEGACY)
                    {
                        isLoaded = true;
                        break;
                    }
                }
                else
                {
                    if (systemKeyData.SystemID == systemId && systemKeyData.Type == keyType)
                    {
                        isLoaded = true;
                        break;
                    }
                }
            }

            return isLoaded;
        }

        /// <summary>
        /// Determines whether an unlimited ASK that is valid for the specified system ID and key type has been loaded or not
        /// </summary>
        /// <param name="sysId">Specified system ID</param>
        /// <param name="type">Specified key type</param>
        /// <param name="bSearchWriteProtectOnly">Specified flag to search for Unlimited Write-Protected keys only</param>
        /// <returns>True if an unlimited ASK is loaded, otherwise False</returns>
        public bool IsUnLimitedASKLoaded(int sysId, KeyType type, bool bSearchWriteProtectOnly)
        {
            bool isLoaded = false;
            foreach (SystemKeyData SysKey in loadedSystemKeys)
            {
                if(bSearchWriteProtectOnly)
                {
                    // Check specifically for the provided system Id and key type 
                    // and a single unlimited access type
                    if (SysKey.SystemID == sysId && SysKey.Type == type &&
                        SysKey.Source != KeySource.LEGACY &&
                        SysKey.AccessLevelType == KeyAccessLevelType.UNLIMITED)
                    {
                        isLoaded = true;
                        break;
                    }
                }
                else
                {
                    // Check specifically for the provided system Id, type and UnLimited access type
                    if (SysKey.SystemID == sysId && SysKey.Type == type && SysKey.Source != KeySource.LEGACY &&
                        (SysKey.AccessLevelType == KeyAccessLevelType.UNLIMITED ||
                         SysKey.AccessLevelType == KeyAccessLevelType.UNLIMITED_AND_WRITE_PROTECTED))
                    {
                        isLoaded = true;
                        break;
                    }
                }
            }

            return isLoaded;
        }

        /// <summary>
        /// Determines whether an unlimited ASK is loaded or not
        /// </summary>
        /// <returns>True if an unlimited ASK is loaded, otherwise False</returns>
        public bool IsAnyUnLimitedASKLoaded()
        {
            bool isLoaded = false;
            foreach (SystemKeyData sysKey in loadedSystemKeys)
            {
                // Check specifically for a non legacy, non default system id and unlimited access
                if (sysKey.SystemID != DEFAULTSYSTEMID && sysKey.Source != KeySource.LEGACY &&
                    (sysKey.AccessLevelType == KeyAccessLevelType.UNLIMITED ||
                     sysKey.AccessLevelType == KeyAccessLevelType.UNLIMITED_AND_WRITE_PROTECTED))
                {
                    isLoaded = true;
                    break;
                }
            }
            return isLoaded;
        }

        /// <summary>
        /// Determines if the specified field is editable
        /// </summary>
        /// <param name="id">Access element ID of the specified field</param>
        /// <param name="type">Specified key type</param>
        /// <param name="sysId">Specified system ID</param>
        /// <param name="bAskOnly">Flag indicating whether or not just ASK should be checked</param>
        /// <returns>True if specified field is editable, otherwise False</returns>
        public bool IsFieldEditable(AccessElementIDType id, KeyType type, int sysId, bool bAskOnly)
        {
            bool isEditable = false;
            bool keyFound = false;
            foreach (SystemKeyData systemKeyData in loadedSystemKeys)
            {
                if (bAskOnly)
                {
                    // Check specifically for the provided system Id and key type,
                    // and a non-legacy key
                    if (systemKeyData.SystemID == sysId && systemKeyData.Type == type &&
                        systemKeyData.Source != KeySource.LEGACY)
                    {
                        keyFound = true;
                    }
                }
                else
                {
                    if (systemKeyData.SystemID == sysId && systemKeyData.Type == type)
                    {
                        keyFound = true;
                    }
                }

                if (keyFound)
                {
                    AccessRecord accessRecord = systemKeyData.AccessLevel;
                    if (accessRecord == null)
                        break;

                    isEditable = accessRecord.IsAccessElementEnabled(id);
                    break;
                }
            }

            return isEditable;
        }

        /// <summary>
        /// Determines if the specified field value is valid
        /// </summary>
        /// <param name="id">Access element ID of the specified field</param>
        /// <param name="type">Specified key type</param>
        /// <param name="sysId">Specified system ID</param>
        /// <param name="value">Specified new field value</param>
        /// <param name="bAskOnly">Flag indicating whether or not just ASK should be checked</param>
        /// <returns>True if specified field is valid, otherwise False</returns>
        public bool IsRangeValueValid(AccessElementIDType id, KeyType type,
                                             int sysId, int value, bool bAskOnly)
        {
            bool isValid = false;
            bool keyFound = false;
            foreach (SystemKeyData systemKeyData in loadedSystemKeys)
            {
                if (bAskOnly)
                {
                    // Check specifically for the provided system Id and key type
                    // and an ASK key
                    if (systemKeyData.SystemID == sysId && systemKeyData.Type == type &&
                        systemKeyData.Source != KeySource.LEGACY)
                    {
                        keyFound = true;
                    }
                }
                else
                {
                    if (systemKeyData.SystemID == sysId && systemKeyData.Type == type)
                    {
                        keyFound = true;
                    }
                }

                if (keyFound)
                {
                    AccessRecord accessRecord = systemKeyData.AccessLevel;
                    if (accessRecord == null)
                        break;

                    isValid = accessRecord.IsRangeValueValid(id, value);
                    break;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Determines if the specified access element id is a range field
        /// </summary>
        /// <param name="id">Access element ID of the specified field</param>
        /// <returns>True if specified id is a range field, otherwise False</returns>
        public bool IsRangeField(AccessElementIDType id)
        {
            bool isRange = false;
            AccessElement accessElement = FeatureSchemaManager.GetAccessElement(id);
            if (accessElement is AccessRangeField)
            {
                isRange = true;
            }

            return isRange;
        }

        #endregion

        #region Key Reading

        /// <summary>
        /// Reads hardware system keys
        /// </summary>
        /// <returns>List of user system key permission data read from the hardware key</returns>
        /// <exception cref="Exception">Thrown when there is an error while attempting to read hardware keys</exception>
        public List<SystemKeyPermissionData> ReadHardwareKeys()
        {
            List<SystemKeyPermissionData> sysKeyPermissionsRead = new List<SystemKeyPermissionData>();
            Collection<StatusMsg> statusInfo = new Collection<StatusMsg>();

            try
            {
                KeyRecordSet keysRead = new KeyRecordSet();
                AccessLevelDataRecordSet accessLevelRecords = Global.m_persistentData.SystemWideACLRecSet;

                // Create hardware button key wrapper object to communicate with Portable radios
                MultiBtnWrapper ibtnWrapper = new MultiBtnWrapper();
                bool acquirePortableMutex = true;   // Future use
                bool releasePortableMutex = true;   // Future use

                // Read all hardware Advanced System Keys
                if(keysRead.ReadAlliBtnKeys(ibtnWrapper, HardwareKeyType.ADVANCED_SYSTEM_KEY,
                                false, true, accessLevelRecords, 
                                ref acquirePortableMutex, ref releasePortableMutex,
                                ref statusInfo, true))
                {
                    // go though all keys read
                    foreach(IKeyRecord keyRec in keysRead.KeyList)
                    {
                        // Cast to the Hardware Key type
                        HardwareKey hwKey = (HardwareKey)keyRec;

                        if (hwKey.IsAdvancedSystemKey)
                        {
                            // Go through all the Key Data Records
                            foreach (IKeyDataRecord keyInfo in hwKey.KeyDataList)
                            {
                                // Cast to the Key Data Record type
                                KeyDataRecord kdr = (KeyDataRecord)keyInfo;

                                SystemKeyPermissionData sysKeyPermissionData =
                                        CreateSystemKeyPermissionData(
                                                kdr.SystemID, (KeyType)kdr.KeyType, KeySource.ASK, kdr.AccessLevel,
                                                hwKey.SerialNumber, false, hwKey.ExpirationDate);

                                // Add the system key permission
                                sysKeyPermissionsRead.Add(sysKeyPermissionData);
                            }
                        }
                    }
                }
                else
                {
                    // Parse all the error information returned
                    string errInfo = string.Empty;
                    if (statusInfo.Count > 0)
                    {
                        errInfo = " - " + statusInfo[0].Message;
                    }
                    
                    Exception exception = new Exception(Resources.RMSU_Cannot_Read_Hardware_Key + errInfo);
                    exception.Data.Add("ErrorCode", (uint)TuneSoftwareReturnCodes.SECURITY_CANT_READ_HARDWARE_SYSTEM_KEY);

                    throw exception;
                }
            }
            catch (AccessViolationException ave)
            {
                Exception exception = new Exception(Resources.RMSU_Cannot_Read_Hardware_Key, ave);
                exception.Data.Add("ErrorCode", (uint)TuneSoftwareReturnCodes.SECURITY_CANT_READ_HARDWARE_SYSTEM_KEY);

                throw exception;
            }

            return sysKeyPermissionsRead;
        }

        /// <summary>
        /// Reads legacy software system keys with the specified names
        /// </summary>
        /// <param name="keyFileNames">Specified list of legacy software key file names</param>
        /// <returns>List of user system key permission data read from the file systems</returns>
        /// <exception cref="ArgumentNullException">Thrown when 'keyFileNames' is null</exception>
        public List<SystemKeyPermissionData> ReadLegacySoftwareKeys(string[] keyFileNames)
        {
            if(keyFileNames == null || keyFileNames.Length < 1)
                throw new ArgumentNullException("keyFileNames");

            List<SystemKeyPermissionData> sysKeyPermissionsRead = new List<SystemKeyPermissionData>();
            Collection<StatusMsg> statusInfo = new Collection<StatusMsg>();
            LegacySoftwareKey softwareKeyIO = new LegacySoftwareKey();
            
            // Retrieve system key permissions based on input file names
            foreach (string fileName in keyFileNames)
            {
                if (File.Exists(fileName))
                {
                    int sysId = softwareKeyIO.readASystemKey(fileName, statusInfo);
                    if (sysId > 0)
                    {
                        SystemKeyPermissionData sysKeyPermissionData =
                            CreateSystemKeyPermissionData(
                                    sysId, KeyType.Normal, KeySource.LEGACY, accessRecUnLimited, null, true, null);

                        // Add the system key permission
                        sysKeyPermissionsRead.Add(sysKeyPermissionData);
                    }
                }
            }

            return sysKeyPermissionsRead;
        }

        #endregion

        #endregion

        /// <summary>
        /// Adds the default system to loaded system keys
        /// </summary>
        /// <returns>True if the default system key has been added, otherwise False</returns>
        private bool AddDefaultSystemToLoadedSystemKeys()
        {
            bool isAdded = false;
    
            // Check if the Default system key already exists
            bool isSysKeyExists = false;
            foreach (SystemKeyData loadedSystemKey in loadedSystemKeys)
            {
                if (loadedSystemKey.SystemID == DEFAULTSYSTEMID &&
                    loadedSystemKey.Type == KeyType.Normal)
                {
                    isSysKeyExists = true;
                    break;
                }
            }

            // If not, add it back
            if (!isSysKeyExists)
            {
                SystemKeyData defaultSysKey = new SystemKeyData(KeySource.ASK, Resources.None_Id, 
                    DEFAULTSYSTEMID, KeyType.Normal, false, false, accessRecUnLimited);
                loadedSystemKeys.Add(defaultSysKey);

                isAdded = true;
            }

            return isAdded;
        }

        /// <summary>
        /// Gets system keys from user system key permission XML data
        /// </summary>
        /// <returns>Number of loaded system keys</returns>
        /// <exception cref="ArgumentNullException">Thrown when 'userSysKeyPermission' is null</exception>
        private int AddSystemsToLoadedSystemKeys(List<SystemKeyPermissionData> userSysKeyPermissions, 
                                                 bool bReplaceDuplicateHardwareKey)
        {
            int loadedSysKeysCount = 0;
            List<ISystemKeyData> preexistingSysKeys = loadedSystemKeys.ToList();
            if (userSysKeyPermissions == null)
                throw new ArgumentNullException("userSysKeyPermissions");

            // Process each user system key permission
            foreach (SystemKeyPermissionData userSysKeyPermission in userSysKeyPermissions)
            {
                string aclXmlStr = userSysKeyPermission.AccessLevel;

                // Create ACL record from XML string
                XmlDocument aclDoc = new XmlDocument();
                aclDoc.LoadXml(aclXmlStr);
                AccessRecord aclRecord = new AccessRecord(aclDoc.DocumentElement, false);

                // Create SystemKeyData
                bool isOtapEnabled = ((userSysKeyPermission.Source != (int)KeySource.LEGACY) && aclRecord.OPTAPState);
                bool isWriteProtected = ((userSysKeyPermission.Source != (int)KeySource.LEGACY) && aclRecord.IsWriteProtected());
                SystemKeyData sysKeyData = new SystemKeyData((KeySource)userSysKeyPermission.Source, 
                                                             userSysKeyPermission.SerialNumber, userSysKeyPermission.SystemID, 
                                                             (KeyType)userSysKeyPermission.Type, 
                                                             isOtapEnabled, isWriteProtected, aclRecord);

                // Check the existing keys 
                // to determine if the key with the new unique system ID and key type could be 
                // loaded into the loaded system key collection
                var duplicateSysKeys = from ISystemKeyData p in loadedSystemKeys
                                       where p.SystemID == sysKeyData.SystemID && p.Type == sysKeyData.Type
                                       select p;

                foreach (ISystemKeyData duplicateSysKey in duplicateSysKeys.ToList())
                {
                    // Merge unless the same hardware key is being replaced
                    if (!bReplaceDuplicateHardwareKey || String.IsNullOrEmpty(sysKeyData.iBtnSerialNum) ||
                        sysKeyData.iBtnSerialNum != duplicateSysKey.iBtnSerialNum)
                    {
                        sysKeyData = MergeSystemKeyData(sysKeyData, (SystemKeyData)duplicateSysKey);
                    }
                    
                    // Remove the existing key
                    if(loadedSystemKeys.Remove(duplicateSysKey) && !preexistingSysKeys.Contains(duplicateSysKey))
                        --loadedSysKeysCount;
                }

                // Add the system key
                loadedSystemKeys.Add(sysKeyData);
                ++loadedSysKeysCount;
            }

            return loadedSysKeysCount;
        }

        /// <summary>
        /// Creates system key permission data
        /// </summary>
        /// <returns>User system key permission</returns>
        private SystemKeyPermissionData CreateSystemKeyPermissionData(int sysId, KeyType type, KeySource src,
                                                                      AccessRecord acl, string sn,
                                                                      bool neverExpire, DateTime? expDate)
        {
            // Get XML string from AccessRecord
            string aclStr = string.Empty;
            if (acl != null)
            {
                aclStr = acl.ToXMLString();
            }
            // Create user system key permission data
            SystemKeyPermissionData sysKeyPermission = new SystemKeyPermissionData() 
            {
                UuId = Guid.NewGuid(),
                SystemID = sysId, 
                Type = (int)type, 
                Source = (int)src,
                AccessLevel = aclStr,
                SerialNumber = sn,
                NeverExpires = neverExpire,
                ExpirationDate = expDate
            };

            // Calculate check sum
            sysKeyPermission.CheckSum = AcpSecurity.CalculateCheckSum(
                new string[] { sysKeyPermission.UuId.ToString(),
                               sysKeyPermission.SystemID.ToString(),
                               sysKeyPermission.Type.ToString(),
                               sysKeyPermission.Source.ToString(),
                               sysKeyPermission.SerialNumber,
                               sysKeyPermission.NeverExpires.ToString(),
                               sysKeyPermission.ExpirationDate.ToString(),
                               sysKeyPermission.AccessLevel });

            return sysKeyPermission;
        }

        /// <summary>
        /// Merges the specified system keys
        /// </summary>
        /// <exception cref="Exception">Thrown when errors occur while attempting to merge</exception>
        private SystemKeyData MergeSystemKeyData(SystemKeyData sysKeyData1, SystemKeyData sysKeyData2)
        {
            // Merge only if the ids and key types are the same,
            // otherwise throw exception
            if (sysKeyData1.SystemID != sysKeyData2.SystemID || sysKeyData1.Type != sysKeyData2.Type)
                throw new Exception(Resources.RMSU_Error_Merge_System_Keys);

            // Merging legacy key
            if (sysKeyData1.Source == KeySource.LEGACY &&
                sysKeyData2.Source == KeySource.LEGACY)
            {
                return sysKeyData1;
            }
            else if (sysKeyData1.Source == KeySource.LEGACY &&
                     sysKeyData2.Source != KeySource.LEGACY)
            {
                return sysKeyData2;
            }
            else if (sysKeyData1.Source != KeySource.LEGACY &&
                     sysKeyData2.Source == KeySource.LEGACY)
            {
                return sysKeyData1;
            }

            // Merging non-legacy keys
            int mergedSysId = sysKeyData1.SystemID;
            KeyType mergedType = sysKeyData1.Type;

            // Resolve OtapEnabled and WriteProtect conflicts
            // by using the 'Enabled' value rather than the 'Disabled' value
            bool mergedIsOtapEnabled = sysKeyData1.OtapEnabled || sysKeyData2.OtapEnabled;
            bool mergedIsWriteProtectEnabled = sysKeyData1.WriteProtectEnabled || sysKeyData2.WriteProtectEnabled;

            // Union of Access Levels
            AccessRecord mergedAccessLevel = AccessRecord.Union(sysKeyData1.AccessLevel, sysKeyData2.AccessLevel);

            return new SystemKeyData(KeySource.MERGED, null, mergedSysId, mergedType, 
                                     mergedIsOtapEnabled, mergedIsWriteProtectEnabled, mergedAccessLevel);
        }
    }
}
