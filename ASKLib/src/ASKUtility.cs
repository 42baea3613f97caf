/*
 * Answers two yes/no questions about the user system keys currently loaded in the SystemKeyManager
 * singleton: whether any key of type AdvancedCustomer is present, and whether one whose SystemID
 * matches a given customer ID is present. Both methods re-read the list on every call and keep no
 * state of their own.
 */
using ASK.Interface;
using System.Collections.ObjectModel;
namespace ASKLib
{
    public static class ASKUtility
    {
        /// <summary>
        /// Returns false when the loaded list is null or empty, and stops at the first
        /// AdvancedCustomer key found.
        /// </summary>
        internal static bool CheckIfIsACK()
        {
            bool isAck= false;
            ReadOnlyCollection<ISystemKeyData> loadedUserSysKeyList = SystemKeyManager.GetInstance().LoadedUserSystemKeys;
            if (loadedUserSysKeyList != null)
            {
                foreach (ISystemKeyData key in loadedUserSysKeyList)
                {
                    if(KeyType.AdvancedCustomer == key.Type)
                    {
                        isAck = true;
                        break;
                    }
                }
            }
            return isAck;
        }

        /// <summary>
        /// Both the type and the ID must match on the same key. For example, loaded keys
        /// AdvancedCustomer/5 and REGULAR/7 give true for 5 and false for 7.
        /// </summary>
        internal static bool CheckIfCustomerIDIsInACK(int customerID)
        {
            bool isAck = false;
            ReadOnlyCollection<ISystemKeyData> loadedUserSysKeyList = SystemKeyManager.GetInstance().LoadedUserSystemKeys;
            if (loadedUserSysKeyList != null)
            {
                foreach (ISystemKeyData key in loadedUserSysKeyList)
                {
                    if (KeyType.AdvancedCustomer == key.Type && customerID == key.SystemID)
                    {
                        isAck = true;
                        break;
                    }
                }
            }
            return isAck;
        }
    }
}
