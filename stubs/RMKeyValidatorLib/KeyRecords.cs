// Stand-in for the outside library RMKeyValidatorLib: the key records that ASKLib reads (hardware keys and
// their key data records), status messages, return codes and the program-wide store of named access records.
using System;
using System.Collections.Generic;
using ASK.Core;

namespace RMKeyValidatorLib
{
    public enum HardwareKeyType
    {
        ADVANCED_SYSTEM_KEY,
    }

    public enum TuneSoftwareReturnCodes : uint
    {
        SECURITY_CANT_READ_HARDWARE_SYSTEM_KEY = 0x8000A001,
    }

    public class StatusMsg
    {
        public StatusMsg(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }

    public interface IKeyRecord
    {
        string SerialNumber { get; }
    }

    public interface IKeyDataRecord
    {
        int SystemID { get; }
    }

    /// <summary>
    /// A hardware key (iButton) and the key data records read from it
    /// </summary>
    public class HardwareKey : IKeyRecord
    {
        public HardwareKey(string serialNumber, HardwareKeyType type, DateTime? expirationDate)
        {
            SerialNumber = serialNumber;
            Type = type;
            ExpirationDate = expirationDate;
            KeyDataList = new List<IKeyDataRecord>();
        }

        public string SerialNumber { get; private set; }
        public HardwareKeyType Type { get; private set; }

        /// <summary>Expiration date from the key's clock alarm; null for a key without a clock</summary>
        public DateTime? ExpirationDate { get; private set; }

        public List<IKeyDataRecord> KeyDataList { get; private set; }

        public bool IsAdvancedSystemKey
        {
            get { return Type == HardwareKeyType.ADVANCED_SYSTEM_KEY && KeyDataList.Count > 0; }
        }
    }

    /// <summary>
    /// One system key on a hardware key: system ID, key type and access record
    /// </summary>
    public class KeyDataRecord : IKeyDataRecord
    {
        public KeyDataRecord(int systemId, int keyType, AccessRecord accessLevel)
        {
            SystemID = systemId;
            KeyType = keyType;
            AccessLevel = accessLevel;
        }

        public int SystemID { get; private set; }
        public int KeyType { get; private set; }
        public AccessRecord AccessLevel { get; private set; }
    }

    /// <summary>
    /// Named access records known to the program
    /// </summary>
    public class AccessLevelDataRecordSet
    {
        private readonly Dictionary<string, AccessRecord> records = new Dictionary<string, AccessRecord>(StringComparer.OrdinalIgnoreCase);

        public void Add(AccessRecord record)
        {
            records[record.Name] = record;
        }

        public AccessRecord Find(string name)
        {
            AccessRecord record;
            return records.TryGetValue(name, out record) ? record : null;
        }
    }

    public class PersistentData
    {
        public PersistentData()
        {
            SystemWideACLRecSet = new AccessLevelDataRecordSet();
        }

        public AccessLevelDataRecordSet SystemWideACLRecSet { get; private set; }
    }

    public static class Global
    {
        public static PersistentData m_persistentData = new PersistentData();
    }
}
