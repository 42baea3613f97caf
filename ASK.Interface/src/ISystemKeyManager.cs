/*
 * Declares the contract for holding user system keys. Lists of SystemKeyPermissionData are loaded,
 * added or cleared, then queried by system id and KeyType for loaded keys, unlimited access,
 * editable fields and allowed range values. Keys are read from hardware or legacy key files
 * through the two read methods.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ASK.Interface
{

    public interface ISystemKeyManager
    {
        #region Methods

        int LoadUserKeys(List<SystemKeyPermissionData> userSysKeyPermissions);

        void AddUserKeys(List<SystemKeyPermissionData> userSysKeyPermissions);

        void ClearUserKeys();
        
        void ClearNonDefaultUserKeys();

        bool IsSystemKeyLoaded(int systemId, KeyType keyType, bool bAskOnly);

        bool IsUnLimitedASKLoaded(int systemId, KeyType keyType, bool bSearchWriteProtectOnly);

        bool IsAnyUnLimitedASKLoaded();

        bool IsFieldEditable(AccessElementIDType id, KeyType type, int sysId, bool bAskOnly);

        bool IsRangeValueValid(AccessElementIDType id, KeyType type, int sysId, int value, bool bAskOnly);

        bool IsRangeField(AccessElementIDType id);

        /// <summary>
        /// Returns a list containing the user system keys from hardware keys validated
        /// </summary>
        List<SystemKeyPermissionData> ReadHardwareKeys();

        List<SystemKeyPermissionData> ReadLegacySoftwareKeys(string[] keyFileNames);
        #endregion

        #region Properties

        /// <summary>
        /// These are read-only wrappers, so callers can watch for changes but cannot add or remove
        /// items through them.
        /// </summary>
        ReadOnlyObservableCollection<ISystemKeyData> LoadedUserSystemKeys { get; }

        ReadOnlyObservableCollection<ISystemKeyData> LoadedASKs { get; }

        #endregion
    }
}
