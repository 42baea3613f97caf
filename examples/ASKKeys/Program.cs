// Example for ASKLib: reads the system keys of the iButton reader and of legacy key files (a file that gives no
// key is shown as refused), loads them into the system key manager, lists them (the default system key is always
// there) and answers whether a field is editable for each.
//   mono ASKKeys.exe [legacy-key-file ...] [--field ACCESS_ELEMENT_ID]
using System;
using System.Collections.Generic;
using System.Linq;
using ASK.Interface;
using ASKLib;

namespace ASKKeys
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            AccessElementIDType field = AccessElementIDType.WRITE_PROTECT_RADIO_ELEMENT;
            List<string> files = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--field" && i + 1 < args.Length)
                {
                    try
                    {
                        field = (AccessElementIDType)Enum.Parse(typeof(AccessElementIDType), args[++i]);
                    }
                    catch (ArgumentException ex)
                    {
                        Console.WriteLine("--field: " + ex.Message);
                        return 1;
                    }
                }
                else
                    files.Add(args[i]);
            }

            ISystemKeyManager manager = SystemKeyManager.GetInstance();
            List<SystemKeyPermissionData> keys = new List<SystemKeyPermissionData>();

            try
            {
                keys.AddRange(manager.ReadHardwareKeys());
            }
            catch (Exception ex)
            {
                Console.WriteLine("Hardware keys: " + ex.Message);
            }

            foreach (string file in files)
            {
                List<SystemKeyPermissionData> read = manager.ReadLegacySoftwareKeys(new[] { file });
                if (read.Count == 0)
                    Console.WriteLine(file + ": refused, no system key read");
                keys.AddRange(read);
            }

            manager.LoadUserKeys(keys);

            Console.WriteLine("System  Type      Source  Access level                    {0} editable", field);
            foreach (ISystemKeyData key in manager.LoadedUserSystemKeys.OrderBy(k => k.SystemID))
            {
                Console.WriteLine("{0,-7} {1,-9} {2,-7} {3,-31} {4}", key.SystemIDHex, key.Type, key.Source, key.AccessLevelType,
                    manager.IsFieldEditable(field, key.Type, key.SystemID, false));
            }

            return 0;
        }
    }
}
