// Stand-in for the outside library RMKeyValidatorLib: KeyRecordSet reads the system keys of every iButton on
// the reader through MelbeTia. A key button carries the file SKEY.0, one line per system key:
// "<system ID> <key type> <access record name>" (decimal numbers; the name is looked up in the given access
// record set). A DS1994 key expires at its clock alarm. Buttons are opened with OpenButton, so only buttons
// that pass MelbeTia's authorisation file check are read.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using MelbeTia;

namespace RMKeyValidatorLib
{
    public class KeyRecordSet
    {
        /// <summary>File on a key button that holds its system keys</summary>
        public const string KeyFileName = "SKEY.0";

        private const short AnyFamily = 0xFF;
        private const byte ClockFamily = 0x04;

        private static readonly SemaphoreSlim readerLock = new SemaphoreSlim(1, 1);

        public KeyRecordSet()
        {
            KeyList = new List<IKeyRecord>();
        }

        public List<IKeyRecord> KeyList { get; private set; }

        /// <summary>
        /// Reads the keys of all iButtons on the reader into KeyList
        /// </summary>
        /// <param name="btnWrapper">iButton wrapper to search and read with</param>
        /// <param name="keyType">Type of the hardware keys to read</param>
        /// <param name="bFirstKeyOnly">Stop after the first key read</param>
        /// <param name="bSkipExpired">Leave out keys whose clock alarm has passed</param>
        /// <param name="aclRecords">Access records that the key files name</param>
        /// <param name="acquireReaderLock">Take the reader lock before reading</param>
        /// <param name="releaseReaderLock">Release the reader lock after reading</param>
        /// <param name="statusInfo">Gets a message for each button that could not be read</param>
        /// <param name="bCloseButton">Close the wrapper after reading</param>
        /// <returns>True if at least one key was read</returns>
        public bool ReadAlliBtnKeys(MultiBtnWrapper btnWrapper, HardwareKeyType keyType, bool bFirstKeyOnly,
                                    bool bSkipExpired, AccessLevelDataRecordSet aclRecords,
                                    ref bool acquireReaderLock, ref bool releaseReaderLock,
                                    ref Collection<StatusMsg> statusInfo, bool bCloseButton)
        {
            if (statusInfo == null)
                statusInfo = new Collection<StatusMsg>();

            KeyList.Clear();

            if (acquireReaderLock)
                readerLock.Wait();

            try
            {
                // list the buttons first: opening one ends the search session
                List<byte[]> serials = new List<byte[]>();
                btnWrapper.CreateButton();
                bool found = btnWrapper.FindFirstBtn(AnyFamily);
                while (found)
                {
                    serials.Add(btnWrapper.GetROMSerialNum());
                    found = btnWrapper.FindNextBtn();
                }

                foreach (byte[] serial in serials)
                {
                    HardwareKey key = ReadKey(btnWrapper, serial, keyType, bSkipExpired, aclRecords, statusInfo);
                    if (key != null)
                    {
                        KeyList.Add(key);
                        if (bFirstKeyOnly)
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                statusInfo.Add(new StatusMsg(ex.Message));
            }
            finally
            {
                if (bCloseButton)
                    btnWrapper.CloseButton();
                if (releaseReaderLock)
                    readerLock.Release();
            }

            if (KeyList.Count == 0 && statusInfo.Count == 0)
                statusInfo.Add(new StatusMsg("No hardware system key found."));

            return KeyList.Count > 0;
        }

        private static HardwareKey ReadKey(MultiBtnWrapper btn, byte[] serial, HardwareKeyType keyType, bool bSkipExpired,
                                           AccessLevelDataRecordSet aclRecords, Collection<StatusMsg> statusInfo)
        {
            string serialText = SerialText(serial);
            try
            {
                btn.CreateButton();
                if (!btn.FindBtn(serial))
                {
                    statusInfo.Add(new StatusMsg(serialText + ": button removed."));
                    return null;
                }

                btn.OpenButton(0);

                if (!btn.DoesFileExist(KeyFileName))
                    return null;

                DateTime? expiration = null;
                if (serial[0] == ClockFamily)
                {
                    short daysLeft = 0;
                    btn.GetNumDaysLeft(ref daysLeft);
                    if (daysLeft <= 0 && bSkipExpired)
                    {
                        statusInfo.Add(new StatusMsg(serialText + ": key expired."));
                        return null;
                    }

                    expiration = DateTime.Today.AddDays(daysLeft);
                }

                short size = 0;
                byte[] data;
                btn.ReadFile(KeyFileName, ref size, out data);

                HardwareKey key = new HardwareKey(serialText, keyType, expiration);
                using (StringReader reader = new StringReader(Encoding.ASCII.GetString(data)))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] fields = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (fields.Length == 0)
                            continue;

                        ASK.Core.AccessRecord acl = fields.Length == 3 && aclRecords != null ? aclRecords.Find(fields[2]) : null;
                        if (acl == null)
                        {
                            statusInfo.Add(new StatusMsg(serialText + ": invalid key record '" + line + "'."));
                            continue;
                        }

                        key.KeyDataList.Add(new KeyDataRecord(int.Parse(fields[0], CultureInfo.InvariantCulture),
                                                              int.Parse(fields[1], CultureInfo.InvariantCulture), acl));
                    }
                }

                return key;
            }
            catch (Exception ex)
            {
                statusInfo.Add(new StatusMsg(serialText + ": " + ex.Message));
                return null;
            }
        }

        private static string SerialText(byte[] rom)
        {
            StringBuilder text = new StringBuilder();
            for (int i = rom.Length - 1; i >= 0; i--)
                text.AppendFormat("{0:x2}", rom[i]);
            return text.ToString();
        }
    }
}
