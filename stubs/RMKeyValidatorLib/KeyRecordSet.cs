// Stand-in for the outside library RMKeyValidatorLib: KeyRecordSet reads the system keys of every iButton on
// the reader through MelbeTia. Buttons are opened with OpenButton, so only buttons that pass MelbeTia's
// authorisation file check are read; a key button carries the file SKEY.0, whose format is not had, so, like a
// licence server's stand-in, it validates no key: every key file is refused with a status message.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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

                // the real key record format is not had: like a licence server's stand-in, no key file validates
                statusInfo.Add(new StatusMsg(serialText + ": not a valid system key file."));
                return null;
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
