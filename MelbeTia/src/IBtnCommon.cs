/*
 * Drives iButton devices over a 1-Wire adapter through the TMEXAPI calls. It opens and ends
 * sessions, finds devices by family, and creates, opens, reads, writes and deletes files through
 * the TMEX file calls, mostly inside retry loops bounded by maxRetryCnt. It also sends raw memory
 * and scratchpad commands by block stream, including CRC16-checked page records. It stores an
 * encrypted, scrambled MAPF record and sets and write-protects timer registers. The state-buffer
 * calls share the static state_buffer, and speed handling shares in_overdrive, so every instance
 * works on the same search, file and speed state. A find call must run before most device I/O,
 * because it sets romSerialNum and m_btnFamily, which decide buffer sizes and the extra steps
 * taken for family 0x18.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Threading;
using TornevanUtility;
using TornevanCryptoLib;

namespace MelbeTia
{
    /// <summary>
    /// Per-instance fields hold the port, the retry budget and the last identified device; most
    /// retry loops below use "&lt;= maxRetryCnt", so the default of 5 allows six attempts.
    /// </summary>
    public class IBtnCommon
    {
        /// <summary>
        /// Passed as the only port option to TMExtendedStartSession in GetSessionHandle.
        /// </summary>
        private const int SESFLAG_NODEVICE = 2;
        private const int NUMBER_OF_BYTES_IN_PAGE = 32;
        private const int NUMBER_OF_BYTES_FIRMWARE = 1;
        private const int FILE_NAME_LENGTH = 5;
        private const int FILE_ENTRY_LENGTH = 40;
        private const int BITACC_WRITE = 1;
        private const int NO_ERASE_WARNING_BIT = 0x20;
        /// <summary>
        /// Capacity of file read buffers for family 0x0C devices; every other family gets
        /// MAX_REGULAR_MEMORY_BUFFER.
        /// </summary>
        private const int MAX_BIG_MEMORY_BUFFER = 7057;
        private const int MAX_REGULAR_MEMORY_BUFFER = 420;
        /// <summary>
        /// The MAPF file starts with this many plain version bytes; the encrypted part follows, and
        /// the whole file is MAP_BUFFER_LEN (58) bytes.
        /// </summary>
        private const int MAP_DATA_BUFFER_OFFSET = 6;
        private const int MAP_BUFFER_LEN = 58;
        private const int SCRATCH_BUFFER_LEN = 30;
        private const int PACKET_WR_SCRATCHPAD_LEN = 3;
        private const int PACKET_READ_MEMORY_LEN = 3;
        private const int IBUTTON_COMMAND_OFFSET = 0;
        private const int AM_ADDR_LSB_OFFSET = 1;
        private const int AM_ADDR_MSB_OFFSET = 2;
        private const int ASIP_BIT_INDEX = 0;
        private const int RTC_STATUS_REG_OFFSET = 1;
        private const int TIME_RECORD_LEN = 4;
        private const int BITS_IN_BYTE = 8;
        private const int MAX_UIDNAME_LEN = 10;
        private const byte RTC_CNTR_REG_SIZE = 5;
        private const byte RTC_CNTR_REG_OFFSET = 2;
        private const byte RTC_ALARM_REG_OFFSET = 16;
        private const byte IT_CNTR_REG_OFFSET = 7;
        private const byte IT_ALARM_REG_OFFSET = 21;
        private const byte RTC_STATUS_REG_VAL = 0x30;
        private const byte IT_STATUS_REG_VAL = 0x28;
        private const byte RTC_CTRL_REG_VAL = 0x50;
        private const byte RTC_AEI_BIT = 0x08;
        private const byte RTC_AIP_BIT = 0x01;
        private const byte ITM_AIP_BIT = 0x02;
        private const byte LSB_XX1_ADDR = 0x00;
        private const byte MSB_XX1_ADDR = 0x02;
        /// <summary>
        /// Sent as the end-offset byte of the copy-scratchpad command in SetTimer;
        /// VerifyWriteScratchPad compares the E/S byte against the same value, 0x1D.
        /// </summary>
        private const byte PAGE_VALID = 29;

        private short portNum;
        private short portType;
        private short maxRetryCnt;
        private bool bRunSetup;
        private byte m_btnFamily;
        private byte[] romSerialNum;
        /// <summary>
        /// Static, so every instance and every TMEX call that takes a state buffer share one
        /// 15360-byte block holding the device-search and file-system state between calls.
        /// </summary>
        private static byte[] state_buffer;
        /// <summary>
        /// Only element 0 is used: nonzero after Select has switched a family 0x18 device to the
        /// faster speed, and read by ResetSpeed, EraseScratchSHA and CopyScratch to pick filler
        /// lengths.
        /// </summary>
        private static byte[] in_overdrive;
        /// <summary>
        /// Parity of each 4-bit value (index 3 has two set bits, so 0); docrc16 XORs the entries
        /// for both nibbles to get the parity of a whole byte.
        /// </summary>
        private static short[] oddparity;

        /// <summary>
        /// Runs once before the type is first used: it allocates the shared buffers and calls the
        /// authorization check before any instance is built.
        /// </summary>
        static IBtnCommon()
        {
            state_buffer = new byte[15360];
            in_overdrive = new byte[2];
            oddparity = new short[] { 0, 1, 1, 0, 1, 0, 0, 1, 1, 0, 0, 1, 0, 1, 1, 0 };
            AssemblyValidator.IsCallerAuthorized();
        }

        /// <summary>
        /// Defaults are port 1, port type 2 and five retries; bRunSetup starts true, so the first
        /// DoTMSetup calls TMSetup. romSerialNum stays all zero until a read or find call fills it.
        /// </summary>
        public IBtnCommon()
        {
            portNum = 1;
            portType = 2;
            romSerialNum = new byte[8];
            maxRetryCnt = 5;
            bRunSetup = true;
        }

        /// <summary>
        /// Acts only when the given handle is not a valid session; a valid handle is left
        /// untouched. Otherwise it ends the old handle and starts a new session on portNum and
        /// portType, returning the new handle through the ref parameter or throwing a TMEXException
        /// with the last code.
        /// </summary>
        public void GetSessionHandle(ref int hSession)
        {
            int[] portopts = { SESFLAG_NODEVICE };

            if (TMEXAPI.TMValidSession(hSession) != TMEXAPI.TRUE || 
                hSession == TMEXAPI.SESSION_INVALID || 
                hSession < TMEXAPI.FALSE)
            {
                // The stale handle is ended before the variable is overwritten with
                // SESSION_INVALID.
                TMEXAPI.TMEndSession(hSession);

                hSession = TMEXAPI.SESSION_INVALID;

                // Each pass tries one start. A SESSION_INVALID result waits six seconds, tries
                // once more and then stops either way. -201 stops at once, and any other
                // non-positive code goes on to the next pass.
                for (int i = 0; i < this.maxRetryCnt; i++)
                {
                    hSession = TMEXAPI.TMExtendedStartSession(portNum, portType, portopts);

                    if ((int)hSession > TMEXAPI.SESSION_INVALID)
                        break;

                    if (hSession == TMEXAPI.SESSION_INVALID)
                    {
                        // Attempted to open a port when no devices were connected
                        Thread.Sleep(6000);

                        hSession = TMEXAPI.TMExtendedStartSession(portNum, portType, portopts);

                        if ((int)hSession > TMEXAPI.SESSION_INVALID)
                            break;
                        else if (hSession == TMEXAPI.SESSION_INVALID)
                        {
                            break;
                        }
                    }
                    else if (hSession == -201)
                    {
                        break;
                    }
                }

                // A handle at or below SESSION_INVALID after the loop means no attempt worked, and
                // the last code becomes the exception.
                if ((int)hSession <= TMEXAPI.SESSION_INVALID)
                {
                    TMEXException.Throw((short)hSession, TMEX_API_CODE.TMEX_TMExtendedStartSession, null);
                }
                else
                {
                    // A fresh session needs adapter setup again, so the next DoTMSetup calls
                    // TMSetup instead of returning early.
                    bRunSetup = true;
                }
            }
        }

        /// <summary>
        /// Calls TMEndSession up to maxRetryCnt + 1 times. TRUE and FALSE both end the loop, with
        /// FALSE only traced as a handle without a session. Any other code that survives every
        /// retry is thrown as a TMEXException.
        /// </summary>
        public void EndSession(int hSession)
        {
            short ret = 0xff;

            for (int i = 0; i <= this.maxRetryCnt; i++)
            {
                ret = TMEXAPI.TMEndSession(hSession);

                if ((int)TMEXAPI.TRUE == ret)
                {
                    hSession = TMEXAPI.SESSION_INVALID;
                    break;
                }
                else if (ret == TMEXAPI.FALSE)
                {
                    System.Diagnostics.Trace.WriteLine("A valid session handle was found but no valid session attached");
                    hSession = TMEXAPI.SESSION_INVALID;
                    break;
                }
            }

            if((short)TMEXAPI.TRUE != ret && TMEXAPI.FALSE != ret)
            {
                TMEXException.Throw(ret, TMEX_API_CODE.TMEX_TMEndSession, null);
            }
        }

        /// <summary>
        /// Calls TMSetup only while bRunSetup is set; once setup works the flag is cleared and
        /// later calls return true without touching the adapter. Codes 2, 3 and 4 are traced and
        /// retried.
        /// </summary>
        public bool DoTMSetup(int hSession)
        {
            bool rV = false;
            short ret = 0xff;

            if (bRunSetup)
            {
                for (int i = 0; i <= this.maxRetryCnt; i++)
                {
                    ret = TMEXAPI.TMSetup(hSession);

                    if (TMEXAPI.TRUE == ret)
                    {
                        rV = true;
                        bRunSetup = false;
                        break;
                    }
                    else if (2 == ret)
                    {
                        System.Diagnostics.Trace.WriteLine("Setup ok but 1-Wire network shorted");
                    }
                    else if (3 == ret)
                    {
                        System.Diagnostics.Trace.WriteLine("1-Wire network does not exist");
                    }
                    else if (4 == ret)
                    {
                        System.Diagnostics.Trace.WriteLine("Setup not supported");
                    }
                }

                // Only codes below TRUE are thrown. If the last result is 2, 3 or 4, the method
                // returns false without an exception; for example, six results of 3 give six trace
                // lines and false.
                if (ret < TMEXAPI.TRUE)
                {
                    TMEXException.Throw(ret, TMEX_API_CODE.TMEX_TMSetup, null);
                }
            }
            else
            {
                rV = true;
            }

            return rV;
        }

        /// <summary>
        /// Scans ports 1 to 15 for one that accepts a session. On the first such port it runs
        /// adapter setup, optionally restricts the search to a family, finds a device and checks
        /// that its ROM family byte matches. The session is always ended before returning.
        /// </summary>
        public void InitMicroLan(int options, byte iBtnFamilyType)
        {
            int hSession = TMEXAPI.SESSION_INVALID;
            byte tFamilyType = iBtnFamilyType;

            if (hSession == TMEXAPI.SESSION_INVALID)
            {
                // The loop variable is the portNum field, so afterwards it holds the port that
                // worked, or 16 if none did; GetSessionHandle reads portNum for each attempt.
                for (portNum = 1; portNum <= 15; portNum++)
                {
                    try
                    {
                        GetSessionHandle(ref hSession);
                    }
                    catch (TMEXException)
                    {
                        // A failing port throws out of GetSessionHandle; the scan moves on to the
                        // next port instead.
                        continue;
                    }
                    if (hSession > TMEXAPI.SESSION_INVALID)
                        break;
                }
            }

            if (hSession > TMEXAPI.SESSION_INVALID)
            {
                try
                {
                    if (bRunSetup)
                    {
                        this.DoTMSetup(hSession);
                        this.bRunSetup = false;

                        // 0xFF means any accepted family, so no family restriction is set up, and
                        // FindDevice replaces tFamilyType with the family actually found.
                        if (tFamilyType != 0xFF)
                        {
                            DoFamilySearchSetup(hSession, tFamilyType);
                        }

                        this.FindDevice(hSession, ref tFamilyType);
                        this.ReadROMSerialNum(hSession, out romSerialNum);

                        // The ROM read from the device under the current search position must
                        // begin with the family byte asked for, or with the one FindDevice chose
                        // for 0xFF.
                        if (romSerialNum[0] != tFamilyType)
                        {
                            throw new TMEXException("[D10] Device found does not match specified iButton family type.");
                        }
                    }
                }
                finally
                {
                    // Runs even when setup, search or the family check threw, so the session is
                    // never left open by this method.
                    if (hSession > TMEXAPI.SESSION_INVALID)
                    {
                        EndSession(hSession);
                        hSession = TMEXAPI.SESSION_INVALID;
                    }
                }
            }
            else
            {
                throw new TMEXException("D9] Unable to start a session on the port.");
            }
        }

        /// <summary>
        /// Sets up state_buffer so that the next TMNext starts at devices of the given family. TRUE
        /// and FALSE both stop the retries, but anything except TRUE is thrown, FALSE included.
        /// </summary>
        public void DoFamilySearchSetup(int hSession, short iBtnFamilyType)
        {
            short ret = TMEXAPI.FALSE;

            for (int i = 0; i <= this.maxRetryCnt; i++)
            {
                ret = TMEXAPI.TMFamilySearchSetup(hSession, state_buffer, iBtnFamilyType);

                if (ret == TMEXAPI.TRUE || ret == TMEXAPI.FALSE)
                {
                    break;
                }
            }

            if (ret != TMEXAPI.TRUE)
            {
                TMEXException.Throw(ret, TMEX_API_CODE.TMEX_TMFamilySearchSetup, null);
            }
        }

        /// <summary>
        /// Walks the bus with TMFirst and TMNext until a device fits piBtnFamilyType. With 0 the
        /// first device is taken; with 0xFF the first device whose family byte is 0x04, 0x18 or
        /// 0x0C is taken and written back; otherwise the family byte must match exactly.
        /// </summary>
        public bool FindDevice(int hSession, ref byte piBtnFamilyType)
        {
            bool rV = false;
            short ret = 0;
            byte errCount = 0;

            ret = TMEXAPI.TMFirst(hSession, state_buffer);

            do
            {
                // A negative result is not queried again: the same ret is seen on each pass and
                // counted until errCount reaches maxRetryCnt, so the method returns false after
                // that many passes.
                if (ret < TMEXAPI.FALSE)
                {
                    System.Diagnostics.Trace.WriteLine("[D24] No devices found on the MicroLan.");
                    errCount++;
                }
                else if (ret == TMEXAPI.FALSE)
                {
                    System.Diagnostics.Trace.WriteLine("[D24] No devices found on the MicroLan.");
                    break;
                }
                else
                {
                    // Returns before any ROM is read, so romSerialNum keeps whatever it held
                    // before.
                    if (piBtnFamilyType == 0)
                    {
                        // no family specified - just return on the first device found
                        rV = true;
                        break;
                    }

                    // Overwrites the shared romSerialNum for each device examined, so after a
                    // failed search it holds the last device seen.
                    ReadROMSerialNum(hSession, out romSerialNum);

                    if (piBtnFamilyType == 0xff)
                    {
                        // Family specified is any of the acceptable types DS9092, DS1971 or DS2465
                        if (romSerialNum[0] == 0x04 ||
                            romSerialNum[0] == 0x18 ||
                            romSerialNum[0] == 0x0C)
                        {
                            piBtnFamilyType = romSerialNum[0];
                            rV = true;
                            break;
                        }
                    }
                    else if (romSerialNum[0] == piBtnFamilyType)
                    {
                        rV = true;
                        break;
                    }

                    // Only the success path moves the search on; errCount never grows here, so the
                    // loop ends on a match, on TMNext returning FALSE, or through the
                    // negative-result counting above.
                    ret = TMEXAPI.TMNext(hSession, state_buffer);
                }
            } while (errCount < this.maxRetryCnt);

            return rV;
        }

        /// <summary>
        /// Addresses one known device: TMRom loads the given 8-byte ROM into the search state and
        /// TMStrongAccess checks that it answers. serialNum must hold at least 8 bytes.
        /// </summary>
        public bool FindDevice(int hSession, byte[] serialNum)
        {
            bool rV = false;
            short ret = 0;
            short[] actROM = new short[8];

            for (int i = 0; i < 8; i++)
            {
                actROM[i] = (short)serialNum[i];
            }

            ret = TMEXAPI.TMRom(hSession, state_buffer, (short[])actROM);

            if (ret == TMEXAPI.TRUE)
            {
                ret = TMEXAPI.TMStrongAccess(hSession, state_buffer);

                if (ret == TMEXAPI.TRUE)
                {
                    // Stores the caller's array reference, not a copy, so later writes by
                    // ReadROMSerialNum into romSerialNum change the caller's array as well.
                    romSerialNum = serialNum;
                    m_btnFamily = serialNum[0];
                    rV = true;
                }

                if (ret == TMEXAPI.FALSE)
                {
                    System.Diagnostics.Trace.WriteLine("[D24] No devices found on the MicroLan.");
                }
            }

            return rV;
        }

        /// <summary>
        /// Starts a search and keeps the first device that passes the ROM checks and fits family. A
        /// specific family first sets up a family search and then calls TMNext; 0xFF starts a plain
        /// search with TMFirst.
        /// </summary>
        public bool FindFirst(int hSession, short family)
        {
            bool rV = false;
            short[] actROM = new short[8];
            short rslt = -1;

            if(family != 0xFF)
            {
                TMEXAPI.TMFamilySearchSetup(hSession, state_buffer, family);
                rslt = TMEXAPI.TMNext(hSession, state_buffer);
            }
            else
            {
                rslt = TMEXAPI.TMFirst(hSession, state_buffer);
            }

            while (rslt > TMEXAPI.FALSE) 
            {
                //get the next device serial number
                actROM[0] = 0X0;
                
                // The first ROM element is zeroed before each TMRom here, as in ReadROMSerialNum,
                // whereas FindDevice passes a full nonzero ROM to select a device.
                if(TMEXAPI.TMRom(hSession, state_buffer, actROM) != TMEXAPI.TRUE)
                {
                    throw new Exception("Unable to read iButton ROM");
                }

                Byte[] romBytes = new Byte[7];

                for (int i = 0; i < 7; i++)
                {
                    romBytes[i] = (Byte)actROM[i];
                }

                // CRC8 over the first seven ROM bytes with seed 0; a negative result counts as a
                // failure in the check below.
                short crc8 = TMEXAPI.TMCRC(7, romBytes, 0, 0);

                // A zero family byte or a CRC that differs from ROM byte 7 throws instead of
                // skipping the device, so one bad read ends the whole search.
                if (actROM[0] == 0x0 ||
                    crc8 < 0 ||
                    actROM[7] != crc8)
                {
                    throw new Exception("Invalid iButton ROM");
                }

                // Families are compared on their low seven bits: family 0x98 matches a ROM
                // starting with 0x18, because 0x98 & 0x7F is 0x18. With 0xFF, any device whose low
                // seven bits are not 0x01 is accepted.
                if ((family != 0xFF &&
                        (((int)family & 0x7f) == (actROM[0] & 0x7f))) ||
                    (family == 0xFF &&
                     ((actROM[0] & 0x7f) != 0x01)))
                {
                    for (int i = 0; i < 8; i++)
                    {
                        romSerialNum[i] = (byte)actROM[i];
                    }

                    m_btnFamily = (byte)actROM[0];

                    rV = true;

                    break;
                }

                // go look for more
                rslt = TMEXAPI.TMNext(hSession, state_buffer);
            }

            return rV;
        }

        public bool FindNext(int hSession)
        {
            bool rV = false;
            short[] actROM = new short[8];
            short rslt = -1;

            //look for more
            rslt = TMEXAPI.TMNext(hSession, state_buffer);

            // Continues the search already held in state_buffer by TMNext, so FindFirst or another
            // search must have run on this session first.
            while (rslt > TMEXAPI.FALSE) 
            {
                //get the next device serial number
                actROM[0] = 0X0;
                
                if(TMEXAPI.TMRom(hSession, state_buffer, actROM) != TMEXAPI.TRUE)
                {
                    throw new Exception("Unable to read iButton ROM");
                }

                Byte[] romBytes = new Byte[7];

                for (int i = 0; i < 7; i++)
                {
                   romBytes[i] = (Byte)actROM[i];
                }

                short crc8 = TMEXAPI.TMCRC(7, romBytes, 0, 0);

                if (actROM[0] == 0x0 ||
                    crc8 < 0 ||
                    actROM[7] != crc8)
                {
                    throw new Exception("Invalid iButton ROM");
                }

                // Unlike FindFirst, only these three family bytes are accepted, compared with all
                // eight bits.
                if (actROM[0] == 0x18 ||
                        actROM[0] == 0x04 ||
                        actROM[0] == 0x0C)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        romSerialNum[i] = (byte)actROM[i];
                    }

                    m_btnFamily = (byte)actROM[0];

                    rV = true;

                    break;
                }

                //look for more
                rslt = TMEXAPI.TMNext(hSession, state_buffer);
            }

            return rV;
        }

        /// <summary>
        /// Retries TMFormat on every failure code, up to maxRetryCnt + 1 attempts, and throws the
        /// last code if none returned TRUE.
        /// </summary>
        public void FormatButton(int hSession)
        {
            short ret = -1;

            for (int i = 0; i <= this.maxRetryCnt; i++)
            {
                ret = TMEXAPI.TMFormat(hSession, state_buffer);

                if (ret == TMEXAPI.TRUE)
                {
                    break;
                }
            }

            if (ret != TMEXAPI.TRUE)
            {
                TMEXException.Throw(ret, TMEX_API_CODE.TMEX_TMFormat, null);
            }
        }

        /// <summary>
        /// Creates a directory entry described by fentry and returns its handle and maxBytes.
        /// Handles above TMEX_ERROR are success. The listed codes end the retries at once, any
        /// other failure is retried, and a final failure is thrown.
        /// </summary>
        public void CreateFile(int hSession, out short hFile, byte[] fentry, out short maxBytes)
        {
            bool bRetriable = false;

            maxBytes = 0;
            hFile = TMEXAPI.TMEX_ERROR;

            for (int idx = 0; idx <= this.maxRetryCnt; idx++)
            {
                hFile = TMEXAPI.TMCreateFile(hSession, state_buffer, out maxBytes, fentry);

                if (TMEXAPI.TMEX_ERROR < hFile)
                {
                    break;
                }

                // The listed codes are treated as final; any other negative code leads to another
                // TMCreateFile attempt.
                switch (hFile)
                {
                    case -201:
                    case -200:
                    case -26:
                    case -18:
                    case -16:
                    case -15:
                    case -14:
                    case -13:
                    case -12:
                    case -10:
                    case -9:
                    case -8:
                    case -7:
                    case -5:
                    case -2:
                        bRetriable = false;
                        break;
                    default:
                        bRetriable = true;
                        break;
                }

                if (!bRetriable)
                {
                    // not a retriable error
                    break;
                }
            }

            if (hFile <= TMEXAPI.TMEX_ERROR)
            {
                TMEXException.Throw(hFile, TMEX_API_CODE.TMEX_TMCreateFile, null);
            }
        }

        /// <summary>
        /// Either reads the ROM again, which also refreshes the cached value, or returns the cached
        /// romSerialNum array itself, so changes the caller makes to that array also change the
        /// cache.
        /// </summary>
        public byte[] GetROMSerialNum(int hSession, bool bForceRead)
        {
            byte[] devSrlNum = null;

            if (bForceRead)
            {
                this.ReadROMSerialNum(hSession, out devSrlNum);
            }
            else
            {
                devSrlNum = romSerialNum;
            }

            return devSrlNum;
        }

        /// <summary>
        /// Retries TMRom until it returns TRUE. It then stores the low byte of each of the eight
        /// values in romSerialNum and hands back a separate copy, so the out array and the cache do
        /// not share storage.
        /// </summary>
        private void ReadROMSerialNum(int hSession, out byte[] romSN)
        {
            short ret = 0;
            romSN = new Byte[8];
            short[] ROM_NO = new short[8];
            ROM_NO[0] = 0;

            for (int i = 0; i <= this.maxRetryCnt; i++)
            {
                ret = TMEXAPI.TMRom(hSession, state_buffer, ROM_NO);
                
                if (ret == TMEXAPI.TRUE)
                {
                    break;
                }
            }

            if (ret == TMEXAPI.TRUE)
            {
                const short mapBitsMask = 0xff;

                // We need to mask off the high byte in order to extract the correct 1byte value
                for (int i = 0; i < 8; i++)
                {
                    romSerialNum[i] = (byte)(ROM_NO[i] & mapBitsMask);
                }
            }
            else
            {
                // On failure this throws before the copy, so romSN is a new zeroed array only if
                // the caller catches and reads it anyway.
                TMEXException.Throw(ret, TMEX_API_CODE.TMEX_TMRom, null);
            }

            Array.Copy((Array)romSerialNum, (Array)romSN, romSerialNum.Length);
        }

        /// <summary>
        /// Opens the entry named by fentry. -6 is treated as "not found" and ends the retries at
        /// once; bOkIfNotFound then lets the caller get a failing hFile instead of an exception.
        /// The listed codes end the retries, and other failures are retried.
        /// </summary>
        public void OpenFile(int hSession, out short hFile, byte[] fentry, bool bOkIfNotFound)
        {
            bool bRetriable = false;
            bool bFileFound = false;

            hFile = TMEXAPI.TMEX_ERROR;

            for (int idx = 0; idx <= this.maxRetryCnt; idx++)
            {
                hFile = TMEXAPI.TMOpenFile(hSession, state_buffer, fentry);

                if (TMEXAPI.TMEX_ERROR < hFile)
                {
                    bFileFound = true;
                    break;
                }
                else if (hFile == -6)
                {
                    bFileFound = false;
                    System.Diagnostics.Trace.WriteLine("File not Found !");
                    break;
                }

                bFileFound = false;

                switch (hFile)
                {
                    case -201:
                    case -200:
                    case -26:
                    case -18:
                    case -16:
                    case -14:
                    case -13:
                    case -9:
                    case -8:
                    case -5:
                    case -2:
                        bRetriable = false;
                        break;

                    default:
                        bRetriable = true;
                        break;
                }

                if (!bRetriable)
                {
                    break;
                }
            }

            // With bOkIfNotFound set, every failure is returned silently in hFile, not only -6, so
            // callers must check hFile themselves.
            if (!bFileFound && !bOkIfNotFound)
            {
                TMEXException.Throw(hFile, TMEX_API_CODE.TMEX_TMOpenFile, null);
            }
        }

        /// <summary>
        /// Never throws: a final failure is only traced. TRUE or one of the listed codes resets
        /// hFile to TMEX_ERROR. Other failures are retried, and if they persist hFile keeps its old
        /// value.
        /// </summary>
        public void CloseFile(int hSession, ref short hFile)
        {
            bool bInvalidHndl = false;

            short ret = 0;

            for (int i = 0; i <= this.maxRetryCnt; i++)
            {
                ret = TMEXAPI.TMCloseFile(hSession, state_buffer, hFile);

                if ((short)TMEXAPI.TRUE == ret)
                {
                    hFile = TMEXAPI.TMEX_ERROR;
                    break;
                }

                switch (ret)
                {
                    case -201:
                    case -200:
                    case -26:
                    case -18:
                    case -16:
                    case -13:
                    case -8:
                    case -6:
                    case -2:
                        // These codes mean the handle cannot be closed by retrying, so it is reset
                        // and the loop ends.
                        hFile = TMEXAPI.TMEX_ERROR;
                        bInvalidHndl = true;
                        break;

                    default:
                        bInvalidHndl = false;
                        break;
                }

                if (bInvalidHndl)
                {
                    break;
                }
            }

            if (ret != TMEXAPI.TRUE)
            {
                System.Diagnostics.Trace.WriteLine(TMEXException.GetTmexErrInfo(ret, TMEX_API_CODE.TMEX_TMCloseFile));
            }
        }

        /// <summary>
        /// Deletes the entry named by fentry. -6 ends the retries but is still thrown, since only
        /// TRUE avoids the exception, so deleting a missing file fails.
        /// </summary>
        public void DeleteFile(int hSession, byte[] fentry)
        {
            bool bIsRetry = false;

            short ret = 0;

            for (int i = 0; i <= this.maxRetryCnt; i++)
            {
                ret = TMEXAPI.TMDeleteFile(hSession, state_buffer, fentry);

                if ((short)TMEXAPI.TRUE == ret || ret == -6)
                {
                    break;
                }

                switch (ret)
                {
                    case -201:
                    case -200:
                    case -26:
                    case -18:
                    case -16:
                    case -15:
                    case -14:
                    case -13:
                    case -12:
                    case -8:
                    case -2:
                        bIsRetry = false;
                        break;

                    default:
                        bIsRetry = true;
                        break;
                }

                if (!bIsRetry)
                {
                    break;
                }
            }

            if (ret != TMEXAPI.TRUE)
            {
                TMEXException.Throw(ret, TMEX_API_CODE.TMEX_TMDeleteFile, null);
            }
        }

        /// <summary>
        /// Writes nFileLen bytes to consecutive pages from startPage as a chain of page records,
        /// then writes a 16-byte directory record built in map_update. Each page goes through write
        /// scratchpad, read-back check and copy scratchpad. Speed is reset at the end, and true is
        /// returned only if every step worked.
        /// </summary>
        public bool WriteFile(int hSession, byte[] fentry, byte[] ptrDataArr, int nFileLen, short startPage)
        {
            bool bSuccess = true;
            // A 32byte page of memory would always house a 29 byte float i.e. leading byte
            // that points to the start of 28 bytes of data followed by 29th byte that points
            // to the offset where the next 28 bytes of information resides
            byte[] page = new byte[NUMBER_OF_BYTES_IN_PAGE];

            int i, numBytesToWrite, numBytesToWriteLast = 0, numBytesLeftToWrite, memOffset, pageIndex;
            UInt16 address = 0;
            byte[] update_buf = new byte[64];
            int numBytes_update = 0;

            // A null fentry is replaced by a fixed five-character default name, as ReadFile does,
            // so both sides agree on it.
            if (fentry == null)
            {
                string tmpFName = "MOTF0";
                ASCIIEncoding ascii = new ASCIIEncoding();
                fentry = ascii.GetBytes(tmpFName);
            }

            // Each page carries at most 28 file bytes: nFileLen 60 gives 2 full pages and 4
            // leftover bytes, so 3 pages.
            int numPagesRequired = nFileLen / 28 + (nFileLen % 28 > 0 ? 1 : 0);

            // construct a byte array containing the list of pages required to write nFileLen bytes
            Byte[] fileList = new byte[numPagesRequired];

            // Pages are numbered consecutively, and the number is cast to byte, so startPage +
            // index must stay below 256.
            for (pageIndex = 0; pageIndex < numPagesRequired; pageIndex++)
            {
                fileList[pageIndex] = (byte)(startPage + pageIndex);
            }

            // Prepare the MAP file table
            Byte[] map_update = new Byte[] { 0x00, 0xAA, 0x00, 0x80, 0x01, 0x00, 0x00, 0x00, 0x20, 0x20, 0x20, 0x20, 0x00, 0x01, 0x01, 0x00 };

            // Bytes 8 to 12 of the record take the five name bytes from fentry, so fentry must
            // hold at least five bytes.
            for (pageIndex = 0; pageIndex < FILE_NAME_LENGTH; pageIndex++)
            {
                map_update[pageIndex + 8] = fentry[pageIndex];
            }

            // Bytes 13 and 14 take the first page and the page count; for startPage 8 and 3 pages
            // they become 8 and 3.
            map_update[13] = fileList[0];
            map_update[14] = (byte)numPagesRequired;

            // Sets one bit per used page in the bit field starting at record byte 4; page 8 sets
            // bit 0 of record byte 5.
            for (pageIndex = 0; pageIndex < numPagesRequired; pageIndex++)
            {
                // tell the FAT which pages are used by the file
                // Make updates to the File Access Table - Map file (Mapping Table File)
                // First make changes to the RAM version of the MAPF file
                bitacc(BITACC_WRITE, 1, fileList[pageIndex], ref map_update, 4);
            }

            // Construct and write the update pages to the iButton
            if (this.FindDevice(hSession, ref m_btnFamily))
            {
                // FindDevice is given the cached family; if that is 0, the first device on the bus
                // is used and romSerialNum is refreshed from it.
                numBytesLeftToWrite = nFileLen;
                memOffset = 0;
                pageIndex = 0;

                while (numBytesLeftToWrite > 0)
                {
                    // The page number goes first so it can be shifted off below and turned into
                    // the target address.
                    page[0] = fileList[pageIndex];

                    // write the 28bytes of file information
                    for (i = 0; i < (numBytesLeftToWrite > 28 ? 28 : numBytesLeftToWrite); i++)
                    {
                        page[i + 1] = ptrDataArr[memOffset++];
                    }
                    // i ends as the number of file bytes copied, so the link byte goes right after
                    // them.
                    numBytesLeftToWrite -= i;

                    // The last byte links to the next page of the chain, or is 0 on the final
                    // page; ReadFile follows these links.
                    page[i + 1] = (byte)(numBytesLeftToWrite > 0 ? fileList[pageIndex + 1] : 0);

                    // Page number plus data plus link: 28 data bytes give 30.
                    numBytesToWrite = i + 2;

                    for (i = 0; i < numBytesToWrite; i++)
                    {
                        update_buf[i] = page[i];
                    }
                    numBytes_update = numBytesToWrite;

                    // A page number times 32 is its byte address, for example page 8 is 0x0100;
                    // the low five bits are therefore always zero.
                    address = (ushort)(update_buf[0] << 5);

                    // Drops the page-number byte, so the record becomes data plus link, 29 bytes
                    // for a full page.
                    for (i = 1; i <= numBytes_update; i++)
                    {
                        update_buf[i - 1] = update_buf[i];
                    }
                    numBytes_update--;

                    // Adds a length prefix and two CRC bytes seeded with the page number, so a
                    // 29-byte record becomes 32 bytes and a 5-byte one becomes 8.
                    if (FormatUDP(address, ref update_buf, ref numBytes_update))
                    {
                        // Set to a whole page whatever the formatted length, so the scratchpad
                        // write below sends all 32 bytes of update_buf, including any bytes left
                        // beyond the record.
                        numBytes_update = 32;
                    }
                    else
                    {
                        bSuccess = false;
                        break;
                    }

                    // Family 0x18 devices have their scratchpad cleared by EraseScratchSHA before
                    // each write.
                    if (m_btnFamily == 0x18)
                    {
                        // Erase the SHA engine's scratchpad memory
                        if (!EraseScratchSHA(hSession))
                        {
                            bSuccess = false;
                            break;
                        }
                    }

                    //Write Scratchpad
                    if (numBytes_update > (32 - (address & 0x1F)))
                    {
                        // Clamps the write to the end of the 32-byte page; with page-aligned
                        // addresses this always gives 32.
                        numBytesToWriteLast = 32 - (address & 0x1F);
                    }
                    else
                    {
                        numBytesToWriteLast = numBytes_update;
                    }

                    if (!WriteScratch(hSession, address, update_buf, numBytesToWriteLast))
                    {
                        bSuccess = false;
                        break;
                    }

                    ushort readAddress = 0;
                    byte es = 0;
                    byte[] data_buf = new byte[32];

                    // The scratchpad is read back and compared byte by byte with what was sent,
                    // over the same length.
                    if (ReadScratch(hSession, ref readAddress, ref es, out data_buf))
                    {
                        for (int k = 0; k < numBytesToWriteLast; k++)
                        {
                            if (data_buf[k] != update_buf[k])
                            {
                                bSuccess = false;
                                break;
                            }
                        }

                        // A set 0x20 bit in the E/S byte also fails the write, even when all the
                        // data matched.
                        if (!bSuccess || (es & NO_ERASE_WARNING_BIT) == NO_ERASE_WARNING_BIT)
                        {
                            // warning bit is high !
                            bSuccess = false;
                            break;
                        }
                    }
                    else
                    {
                        bSuccess = false;
                        break;
                    }

                    // Only now is the verified scratchpad copied into memory; without this step
                    // the page would keep its old contents.
                    if (!CopyScratch(hSession, address, numBytes_update))
                    {
                        bSuccess = false;
                        break;
                    }

                    // Moves to the next page number in fileList, which the link byte written above
                    // already points to.
                    pageIndex++;
                }

                // update the map file
                if (bSuccess)
                {
                    // The directory record goes through the same format, write, check and copy
                    // path as a data page, with its first byte giving the target page.
                    numBytes_update = 16;

                    for (i = 0; i < numBytes_update; i++)
                    {
                        update_buf[i] = map_update[i];
                    }

                    address = (ushort)(update_buf[0] << 5);

                    for (i = 1; i <= numBytes_update; i++)
                    {
                        update_buf[i - 1] = update_buf[i];
                    }
                    numBytes_update--;

                    if (FormatUDP(address, ref update_buf, ref numBytes_update))
                    {
                        numBytes_update = 32;
                    }
                    else
                    {
                        bSuccess = false;
                    }

                    // From here each step checks bSuccess and is skipped after a failure, except
                    // the read-back, which still runs and can only keep the result false.
                    if (bSuccess && m_btnFamily == 0x18)
                    {
                        // Erase the SHA engine's scratchpad memory
                        if (!EraseScratchSHA(hSession))
                        {
                            bSuccess = false;
                        }
                    }

                    //Write Scratchpad
                    if (numBytes_update > (32 - (address & 0x1F)))
                    {
                        numBytesToWriteLast = 32 - (address & 0x1F);
                    }
                    else
                    {
                        numBytesToWriteLast = numBytes_update;
                    }

                    if (bSuccess)
                    {
                        if (!WriteScratch(hSession, address, update_buf, numBytesToWriteLast))
                        {
                            bSuccess = false;
                        }
                    }

                    ushort readAddress = 0;
                    byte es = 0;
                    byte[] data_buf = new byte[32];

                    if (ReadScratch(hSession, ref readAddress, ref es, out data_buf))
                    {
                        for (int k = 0; k < numBytesToWriteLast; k++)
                        {
                            if (data_buf[k] != update_buf[k])
                            {
                                bSuccess = false;
                                break;
                            }
                        }

                        if ((es & NO_ERASE_WARNING_BIT) == NO_ERASE_WARNING_BIT)
                        {
                            // warning bit is high !
                            bSuccess = false;
                        }
                    }
                    else
                    {
                        bSuccess = false;
                    }

                    if (bSuccess)
                    {
                        if (!CopyScratch(hSession, address, numBytes_update))
                        {
                            bSuccess = false;
                        }
                    }
                }
            }
            else
            {
                bSuccess = false;
            }

            // Always run, on success and failure alike, so a device switched to the faster speed
            // in Select is switched back.
            ResetSpeed(hSession);

            return bSuccess;
        }

        /// <summary>
        /// Finds the entry named fentry by walking directory pages from page 0, then follows that
        /// file's page chain and collects its bytes. It returns them trimmed to nNumBytesToRead,
        /// together with the start page.
        /// </summary>
        public bool ReadFile(int hSession, byte[] fentry, ref short start_pg, ref short nNumBytesToRead, out byte[] ptrDataArr)
        {
            bool bSuccess = true;
            byte pageNum = 0, curPageNum = 0;
            byte[] buff = new Byte[32];

            int i, j = 0, numBytesRead = 0, numBytes;
            ptrDataArr = null;
            Byte[] tmpData = null;

            // Set applicable buffer size
            if (m_btnFamily == 0x0C)
            {
                // Family 0x0C files may use up to 7057 bytes; all others are limited to 420, and
                // the chain walk fails rather than go past that.
                numBytes = MAX_BIG_MEMORY_BUFFER;
                tmpData = new Byte[MAX_BIG_MEMORY_BUFFER];
            }
            else
            {
                numBytes = MAX_REGULAR_MEMORY_BUFFER;
                tmpData = new Byte[MAX_REGULAR_MEMORY_BUFFER];
            }

            if (fentry == null)
            {
                string tmpFName = "MOTF0";
                ASCIIEncoding ascii = new ASCIIEncoding();
                fentry = ascii.GetBytes(tmpFName);
            }

            do
            {
                // curPageNum times 32 is the page address, for example page 3 is 0x0060; ReadUDP
                // returns the record's data with its link byte as the last element.
                if (!ReadUDP(hSession, (UInt16)(curPageNum << 5), out buff, ref numBytesRead))
                {
                    bSuccess = false;
                    break;
                }

                // Page 0 must start with the two expected bytes and hold at least 7 bytes. Every
                // directory record minus its link byte must divide into 7-byte entries, so lengths
                // 15 and 22 pass and 16 fails.
                if ((curPageNum == 0 && (buff[0] != 0xAA || buff[1] != 0 || numBytesRead < 7)) ||
                    ((numBytesRead - 1) % 7 > 0))
                {
                    bSuccess = false;
                    break;
                }

                // Entries are 7 bytes long. On page 0 the first 7 bytes are skipped, so entries
                // are read at 7, 14 and 21; on other pages at 0, 7, 14 and 21.
                for (i = (curPageNum == 0 ? 7 : 0); i < 28; i += 7)
                {
                    // Stops before reading past the returned record: a 15-byte record ends the
                    // scan at entry 14, because 15 is less than 18.
                    if (buff.Length < i + 4)
                    {
                        break;
                    }

                    // Four name bytes must match exactly; for the fifth byte the entry's high bit
                    // is ignored.
                    if (fentry[0] == buff[i] &&
                        fentry[1] == buff[i + 1] &&
                        fentry[2] == buff[i + 2] &&
                        fentry[3] == buff[i + 3] &&
                        fentry[4] == (buff[i + 4] & 0x7F))
                    {
                        // Byte 5 of the entry is the file's first page, which is also returned to
                        // the caller through start_pg.
                        pageNum = buff[i + 5];
                        start_pg = pageNum;
                        break;
                    }
                }

                // The last byte of each directory record links to the next directory page; the
                // search ends when it is 0 or when a file was found.
                curPageNum = buff[numBytesRead - 1];
            } while (curPageNum != 0 && pageNum == 0);

            if (pageNum != 0)
            {
                do
                {
                    if (!ReadUDP(hSession, (UInt16)(pageNum << 5), out buff, ref numBytesRead))
                    {
                        bSuccess = false;
                        break;
                    }

                    // Rejects a page whose bytes would go past the family's buffer size instead of
                    // writing beyond tmpData.
                    if (numBytesRead + j - 1 > numBytes)
                    {
                        bSuccess = false;
                        break;
                    }

                    // Every byte except the trailing link byte is file data.
                    for (i = 0; i < numBytesRead - 1; i++)
                    {
                        tmpData[j++] = buff[i];
                    }

                    pageNum = buff[numBytesRead - 1];
                } while (pageNum != 0);

                if (bSuccess)
                {
                    // Returns at most nNumBytesToRead bytes; when the file is shorter,
                    // nNumBytesToRead is lowered to the real length, for example 100 requested and
                    // 56 found gives 56.
                    if (j > nNumBytesToRead)
                    {
                        j = nNumBytesToRead;
                    }
                    else
                    {
                        nNumBytesToRead = (short)j;
                    }

                    ptrDataArr = new Byte[nNumBytesToRead];

                    if (ptrDataArr != null)
                    {
                        System.Array.Copy(tmpData, ptrDataArr, nNumBytesToRead);
                        bSuccess = true;
                    }
                }
            }
            else
            {
                bSuccess = false;
            }

            // Switches a device back from the faster speed that Select may have set, on success
            // and failure alike.
            ResetSpeed(hSession);

            return bSuccess;
        }

        /// <summary>
        /// Only acts when Select left the shared flag set. The first call switches back, and the
        /// flag is then refreshed with the same query Select uses, so it stays set if the switch
        /// did not take.
        /// </summary>
        public void ResetSpeed( int hSession )
        {
            if (in_overdrive[0] > 0)
            {
                TMEXAPI.TMOneWireCom(hSession, 0, 0);
                in_overdrive[0] = Convert.ToByte(TMEXAPI.TMOneWireCom(hSession, 1, 0) == TMEXAPI.TRUE);
            }
        }

        /// <summary>
        /// Writes numBytes from pFileData to an open handle. Only a positive result counts as
        /// success, and zero is thrown with the negative codes. The listed codes end the retries,
        /// and others are retried.
        /// </summary>
        public void WriteFile(int hSession, short hFile, byte[] pFileData, short numBytes)
        {
            short ret = -1;
            bool bRetriable = false;

            for (int i = 0; i <= this.maxRetryCnt; i++)
            {
                ret = TMEXAPI.TMWriteFile(hSession, state_buffer, hFile, pFileData, numBytes);

                if (ret > 0)
                {
                    break;
                }

                switch (ret)
                {
                    case -201:
                    case -200:
                    case -26:
                    case -18:
                    case -16:
                    case -15:
                    case -14:
                    case -13:
                    case -12:
                    case -10:
                    case -8:
                    case -7:
                    case -6:
                    case -4:
                    case -2:
                        bRetriable = false;
                        break;

                    default:
                        bRetriable = true;
                        break;
                }

                if (!bRetriable)
                {
                    break;
                }
            }

            if (ret <= 0)
            {
                TMEXException.Throw(ret, TMEX_API_CODE.TMEX_TMWriteFile, null);
            }
        }

        /// <summary>
        /// Reads an open file into a buffer sized for the device family, then returns at most
        /// pNumBytesToRead bytes. An empty file is success, since any result of 0 or more ends the
        /// retries.
        /// </summary>
        public void ReadFile(int hSession, short hFile, ref short pNumBytesToRead, out byte[] pFileData)
        {
            byte[] tmpData = null;
            short numBytes = 0;
            short ret = -1;

            // Set applicable buffer size
            if (m_btnFamily == 0x0C)
            {
                numBytes = MAX_BIG_MEMORY_BUFFER;
                tmpData = new byte[MAX_BIG_MEMORY_BUFFER];
            }
            else
            {
                numBytes = MAX_REGULAR_MEMORY_BUFFER;
                tmpData = new byte[MAX_REGULAR_MEMORY_BUFFER];
            }

            pFileData = null;
            bool bRetriable = false;

            for (int i = 0; i <= this.maxRetryCnt; i++)
            {
                ret = TMEXAPI.TMReadFile(hSession, state_buffer, hFile, tmpData, numBytes);

                if (ret >= 0)
                {
                    break;
                }

                switch (ret)
                {
                    case -201:
                    case -200:
                    case -26:
                    case -18:
                    case -16:
                    case -14:
                    case -13:
                    case -9:
                    case -8:
                    case -6:
                    case -4:
                    case -2:
                        bRetriable = false;
                        break;

                    default:
                        bRetriable = true;
                        break;
                }

                if (!bRetriable)
                {
                    break;
                }
            }

            if (ret >= 0)
            {
                // Trims to the caller's limit or reports the real length: 58 bytes read with 100
                // requested sets pNumBytesToRead to 58.
                if (ret > pNumBytesToRead)
                {
                    ret = pNumBytesToRead;
                }
                else
                {
                    pNumBytesToRead = ret;
                }

                pFileData = new byte[ret];
                Array.Copy(tmpData, pFileData, ret);
                return;
            }

            TMEXException.Throw(ret, TMEX_API_CODE.TMEX_TMReadFile, null);
        }

        /// <summary>
        /// Reads one length-prefixed page record at address in a single block stream. It returns
        /// the record bytes, the last of which is the link byte, only when the record length is at
        /// most 29 and the CRC checks.
        /// </summary>
        public bool ReadUDP(int hSession, ushort address, out byte[] page_data, ref int length)
        {
            bool rV = false;
            byte[] buf = new byte[50];
            short bufLen = 0;
            page_data = null;

            if (Select(hSession))
            {
                // The read command, the two address bytes low first, then 32 filler bytes, one for
                // each byte the device returns.
                buf[bufLen++] = 0xF0;   // read memory
                buf[bufLen++] = (byte)(address & 0xFF);
                buf[bufLen++] = (byte)((address >> 8) & 0xFF);

                // Index of the first returned byte, the record length, which sits right after the
                // three command bytes.
                short dataStart = bufLen;

                for (int i = 0; i < 32; i++)
                {
                    buf[bufLen++] = 0xFF;
                }

                if (TMEXAPI.TMBlockStream(hSession, buf, bufLen) == bufLen)
                {
                    // The CRC is seeded with the page number (address >> 5), matching FormatUDP,
                    // so a record read from another page fails the check.
                    ushort crc = (ushort)(address >> 5);
                    // length is set here even when the record is then rejected, so the caller sees
                    // the raw length byte either way.
                    length = buf[dataStart];
                    crc = docrc16((ushort)length, crc);

                    if (length <= 29)
                    {
                        page_data = new byte[length];
                        int i;

                        for (i = 0; i < length; i++)
                        {
                            page_data[i] = buf[i + 1 + dataStart];
                            crc = docrc16(page_data[i], crc);
                        }

                        // The two CRC bytes stored after the data are run through the CRC as well.
                        crc = docrc16(buf[i + 1 + dataStart], crc);
                        crc = docrc16(buf[i + 2 + dataStart], crc);

                        // FormatUDP stores the inverted CRC, and a record is accepted only when
                        // the CRC run over length, data and both stored bytes ends at 0xB001.
                        if (crc == 0xB001)
                        {
                            rV = true;
                        }
                    }
                }
            }

            return rV;
        }

        /// <summary>
        /// Turns write_len bytes into the on-device page record: a length byte, the data, then the
        /// inverted CRC16 low byte first, seeded with the page number. It rewrites write_buf in
        /// place, and write_len grows by 3 (29 becomes 32). write_buf must hold write_len + 3
        /// bytes.
        /// </summary>
        public bool FormatUDP(ushort address, ref byte[] write_buf, ref int write_len)
        {
            byte[] tmpBuf = new byte[32];
            int idx = 0;
            bool rV = true;

            // 29 is the largest record that fits a 32-byte page once the length byte and two CRC
            // bytes are added; longer input leaves the buffer untouched and returns false.
            if (write_len > 29)
            {
                rV = false;
            }
            else
            {
                ushort crc = (ushort)(address >> 5);

                tmpBuf[idx++] = (byte)write_len;
                crc = docrc16((ushort)write_len, crc);

                for (int i = 0; i < write_len; i++)
                {
                    crc = docrc16(write_buf[i], crc);
                    tmpBuf[idx++] = write_buf[i];
                }

                // Inverted CRC bytes, low byte first, which is the layout ReadUDP checks against
                // 0xB001.
                tmpBuf[idx++] = (byte)~(crc & 0xFF);
                tmpBuf[idx++] = (byte)~((crc & 0xFF00) >> 8);

                for (int i = 0; i < idx; i++)
                {
                    write_buf[i] = tmpBuf[i];
                }

                write_len = idx;
            }

            return rV;
        }

        /// <summary>
        /// Adds one byte to a CRC16 without a lookup table. It XORs the byte into the low half of
        /// the CRC and shifts the CRC right by 8. If the byte then has odd parity it XORs in
        /// 0xC001, and it always XORs in the byte shifted left by 6 and by 7.
        /// </summary>
        private ushort docrc16(ushort data, ushort crc16)
        {
            // Only the low 8 bits take part, so callers may pass a length or a byte widened to
            // ushort.
            data = (ushort)((data ^ (crc16 & 0xFF)) & 0xFF);
            crc16 >>= 8;

            // XORing the parities of the two nibbles gives the parity of the whole byte; for 0x03,
            // parity(3) is 0 and parity(0) is 0, so no XOR.
            if ((oddparity[data & 0x0F] ^ oddparity[data >> 4]) > 0)
            {
                crc16 ^= 0xC001;
            }

            // Shifting by 6 and then by one more gives the byte shifted by 6 and by 7, both XORed
            // into the CRC.
            data <<= 6;
            crc16 ^= data;
            data <<= 1;
            crc16 ^= data;

            return crc16;
        }

        /// <summary>
        /// Addresses the current device by TMStrongAccess, up to four attempts. Family 0x18 is also
        /// moved to the faster speed first: after a successful access at the normal speed, the
        /// switch is made and the attempt is repeated at the new speed. Only a final result of
        /// exactly 0 makes this return false.
        /// </summary>
        public bool Select(int hSession)
        {
            bool rV = true;
            int ret = 0;
            int cnt = 0;

            do
            {
                ret = TMEXAPI.TMStrongAccess(hSession, state_buffer);

                if (m_btnFamily == 0x18)
                {
                    // Queries the adapter speed on each pass and keeps it in the shared flag that
                    // ResetSpeed, EraseScratchSHA and CopyScratch read.
                    in_overdrive[0] = Convert.ToByte(TMEXAPI.TMOneWireCom(hSession, 1, 0) == TMEXAPI.TRUE);

                    // A failed access at the faster speed drops the adapter back before the next
                    // attempt.
                    if (ret != TMEXAPI.TRUE)
                    {
                        if (in_overdrive[0] > 0)
                        {
                            TMEXAPI.TMOneWireCom(hSession, 0, 0);
                        }
                    }
                    else
                    {
                        // Access succeeded and the adapter is already at the faster speed, so the
                        // device is ready.
                        if (in_overdrive[0] != 0)
                        {
                            break;
                        }

                        // Sends a reset and a command byte; only if the byte echoes back is the
                        // adapter switched to the faster speed.
                        if (TMEXAPI.TMTouchReset(hSession) == TMEXAPI.TRUE && TMEXAPI.TMTouchByte(hSession, 0x3C) == 0x3C)
                        {
                            TMEXAPI.TMOneWireCom(hSession, 0, 1);
                        }

                        // Forces another pass, so the device is accessed again at the new speed
                        // before Select reports success.
                        ret = 0;
                    }
                }

                if (ret == TMEXAPI.TRUE)
                {
                    break;
                }
            } while (cnt++ < 3);

            if (ret == 0)
            {
                rV = false;
            }

            return rV;
        }

        /// <summary>
        /// Selects the device and sends the erase command followed by filler bytes, 4 at normal
        /// speed or 8 at the faster speed. It succeeds only when the high nibble of the last
        /// returned byte is 0x5 or 0xA.
        /// </summary>
        public bool EraseScratchSHA(int hSession)
        {
            byte[] buf = new byte[50];
            short bufLen = 0;
            bool rV = false;

            if (Select(hSession))
            {
                int numFill = in_overdrive[0] > 0 ? 6 : 2;

                buf[bufLen++] = 0xC3;

                for (int i = 0; i < 2 + numFill; i++)
                {
                    buf[bufLen++] = 0xFF;
                }

                if (TMEXAPI.TMBlockStream(hSession, buf, bufLen) == bufLen)
                {
                    // Only the last byte's high nibble is checked; the same test is used by
                    // CopyScratch for family 0x18.
                    if ((buf[bufLen - 1] & 0xF0) == 0x50 || (buf[bufLen - 1] & 0xF0) == 0xA0)
                    {
                        rV = true;
                    }
                }
            }

            return rV;
        }

        /// <summary>
        /// Reads the whole scratchpad in one 38-byte exchange. Bytes 1 and 2 are the target
        /// address, low byte first, byte 3 is the E/S byte, and bytes 4 to 35 are the 32 data
        /// bytes.
        /// </summary>
        public bool ReadScratch(int hSession, ref ushort address, ref byte es, out byte[] data)
        {
            bool rV = false;
            short bufLen = 0;
            byte[] buf = new byte[50];
            data = null;

            if (Select(hSession))
            {
                buf[bufLen++] = 0xAA;   // read scratchpad

                int i;

                for (i = 0; i < 37; i++)
                {
                    buf[bufLen++] = 0xFF;
                }

                if (TMEXAPI.TMBlockStream(hSession, buf, bufLen) == bufLen)
                {
                    // address and es are set as soon as the transfer completes, before any CRC
                    // check, so they are filled even when false is returned.
                    address = Convert.ToUInt16(buf[2] << 8 | buf[1]);
                    es = buf[3];
                    data = new byte[32];

                    // Only family 0x18 is CRC-checked, over all 38 bytes from the command on with
                    // seed 0, which must end at 0xB001. Other families return the data unchecked.
                    if (m_btnFamily == 0x18)
                    {
                        ushort crc = 0;

                        for (i = 0; i < bufLen; i++)
                        {
                            crc = docrc16(buf[i], crc);
                        }

                        if (crc == 0xB001)
                        {
                            for (i = 0; i < 32; i++)
                            {
                                data[i] = buf[4 + i];
                            }

                            rV = true;
                        }
                    }
                    else
                    {
                        for (i = 0; i < 32; i++)
                        {
                            data[i] = buf[4 + i];
                        }

                        rV = true;
                    }
                }
            }

            return rV;
        }

        /// <summary>
        /// Sends the write-scratchpad command, address and data_len bytes, padded with 0xFF to the
        /// end of the 32-byte page, computing a CRC over everything sent. Family 0x18 reads two
        /// more bytes and needs the CRC residue to match.
        /// </summary>
        public bool WriteScratch(int hSession, ushort address, byte[] data, int data_len)
        {
            byte[] buf = new byte[50];
            short bufLen = 0;
            bool rV = false;

            if (Select(hSession))
            {
                ushort crc = 0;

                buf[bufLen] = 0x0F;   // write scratchpad
                crc = docrc16(buf[bufLen++], crc);
                buf[bufLen] = (byte)(address & 0xFF);
                crc = docrc16(buf[bufLen++], crc);
                buf[bufLen] = (byte)((address >> 8) & 0xFF);
                crc = docrc16(buf[bufLen++], crc);

                for (int i = 0; i < data_len; i++)
                {
                    buf[bufLen] = data[i];
                    crc = docrc16(buf[bufLen++], crc);
                }

                // The number of 0xFF bytes needed to reach the page end: address 0x0100 with 10
                // bytes ends at offset 9, giving 22 pad bytes; with 32 bytes it ends at 31, giving
                // none.
                for (int i = 0; i < 31 - ((address + data_len - 1) & 0x1F); i++)
                {
                    buf[bufLen] = 0xFF;
                    crc = docrc16(buf[bufLen++], crc);
                }

                // Two extra filler bytes let the device return its CRC, which is then run through
                // the same CRC.
                if (m_btnFamily == 0x18)
                {
                    buf[bufLen++] = 0xFF;
                    buf[bufLen++] = 0xFF;
                }

                if (TMEXAPI.TMBlockStream(hSession, buf, bufLen) == bufLen)
                {
                    if (m_btnFamily == 0x18)
                    {
                        for (int i = bufLen - 2; i < bufLen; i++)
                        {
                            crc = docrc16(buf[i], crc);
                        }

                        if (crc == 0xB001)
                        {
                            rV = true;
                        }
                    }
                    else
                    {
                        rV = true;
                    }
                }
            }

            return rV;
        }

        public bool CopyScratch(int hSession, ushort address, int len)
        {
            short bufLen = 0;
            byte[] buf = new byte[80];
            bool rV = false;

            if (Select(hSession))
            {
                buf[bufLen++] = 0x55;   // copy scratchpad
                buf[bufLen++] = (byte)(address & 0xFF);
                buf[bufLen++] = (byte)((address >> 8) & 0xFF);
                // The end offset of the copy within the page: address 0x0100 and len 32 give 0x1F.
                buf[bufLen++] = Convert.ToByte((address + len - 1) & 0x1F);

                // Family 0x18 gets 2 filler bytes, or 4 at the faster speed, and the same
                // status-nibble check as EraseScratchSHA.
                if (m_btnFamily == 0x18)
                {
                    int numFill = in_overdrive[0] > 0 ? 4 : 2;

                    for (int i = 0; i < numFill; i++)
                    {
                        buf[bufLen++] = 0xFF;
                    }

                    if (TMEXAPI.TMBlockStream(hSession, buf, bufLen) == bufLen &&
                        ((buf[bufLen - 1] & 0xF0) == 0x50 || (buf[bufLen - 1] & 0xF0) == 0xA0))
                    {
                        rV = true;
                    }
                }
                else if (TMEXAPI.TMBlockStream(hSession, buf, bufLen) == bufLen)
                {
                    // Other families count a complete transfer as success, with no status byte
                    // checked.
                    rV = true;
                }
            }

            return rV;
        }

        /// <summary>
        /// Reads a 4-byte value for pages 8 to 15 from address 0x0260 + 4 * (page - 8), so page 10
        /// reads 0x0268. Any other page number falls back to page 8's slot. The bytes are read as
        /// an int in the machine's byte order.
        /// </summary>
        internal int GetWCCVal(int hSession, uint nPageNo)
        {
            byte addrMSB = 0x02;
            byte addrLSB = 0;
            short numBytes = 4;

            switch (nPageNo)
            {
                case 8:
                    addrLSB = 0x60;
                    break;
                case 9:
                    addrLSB = 0x64;
                    break;
                case 10:
                    addrLSB = 0x68;
                    break;
                case 11:
                    addrLSB = 0x6C;
                    break;
                case 12:
                    addrLSB = 0x70;
                    break;
                case 13:
                    addrLSB = 0x74;
                    break;
                case 14:
                    addrLSB = 0x78;
                    break;
                case 15:
                    addrLSB = 0x7C;
                    break;
                default:
                    addrLSB = 0x60;
                    break;
            }

            byte[] data = new byte[4];
            ReadMemoryData(hSession, addrLSB, addrMSB, numBytes, data);

            return BitConverter.ToInt32(data, 0);
        }

        public void GetMAPFFieldData(int hSession, ref byte[] pFieldData, short fieldStartByteOffset, short fieldLen)
        {
            // pFieldData must be non-null and long enough for fieldLen bytes; only null is checked
            // here.
            if (pFieldData == null)
            {
                throw new TMEXException("GetMAPFFieldData: Invalid argument");
            }

            int numBytes = 0;
            byte[] mapfData = null;

            // numBytes comes back as the end of the unscrambled fields, 34, so fields must lie in
            // bytes 0 to 33.
            GetMapfData(hSession, ref numBytes, ref mapfData);

            if (fieldStartByteOffset >= numBytes)
            {
                throw new TMEXException("[D11] Field start byteOffset outside MAPF boundary.");
            }

            // For example offset 26 and length 8 end exactly at 34 and pass, while offset 30 and
            // length 8 reach 38 and throw.
            if (fieldStartByteOffset + fieldLen > numBytes)
            {
                throw new TMEXException("[D11] Field overruns MAPF boundary.");
            }

            Array.Copy(mapfData, fieldStartByteOffset, pFieldData, 0, fieldLen);
        }

        /// <summary>
        /// Opens the MAPF file, reads it, and keeps the first MAP_DATA_BUFFER_OFFSET bytes as the
        /// version. It decrypts the rest and unscrambles it into a 58-byte buffer after the
        /// version. numBytes returns the end of the unscrambled data.
        /// </summary>
        private void GetMapfData(int hSession, ref int numBytes, ref byte[] pMapfData)
        {
            pMapfData = null;
            numBytes = 0;

            // Name bytes 'M','A','P','F' with extension byte 0; the rest of the 40-byte entry
            // stays zero.
            byte[] fileEntry = new byte[FILE_ENTRY_LENGTH];
            fileEntry[0] = (byte)'M';
            fileEntry[1] = (byte)'A';
            fileEntry[2] = (byte)'P';
            fileEntry[3] = (byte)'F';
            fileEntry[4] = 0;

            short hFile = TMEXAPI.TMEX_ERROR;

            try
            {
                // Passing false makes a missing MAPF file throw instead of returning an error
                // handle.
                OpenFile(hSession, out hFile, fileEntry, false);

                numBytes = 0;

                // The read limit follows the device family, as in ReadFile.
                if (m_btnFamily == 0x0C)
                {
                    numBytes = MAX_BIG_MEMORY_BUFFER;
                }
                else
                {
                    numBytes = MAX_REGULAR_MEMORY_BUFFER;
                }

                byte[] tmpData = null;
                short numBytesToRead = (short)numBytes;

                ReadFile(hSession, hFile, ref numBytesToRead, out tmpData);

                numBytes = numBytesToRead;

                byte[] decrypted = null;

                // The stored file length minus the plain version header is the encrypted length
                // handed to Decrypt.
                numBytes -= MAP_DATA_BUFFER_OFFSET;
                byte[] crypted = new byte[numBytes];
                Array.Copy(tmpData, MAP_DATA_BUFFER_OFFSET, crypted, 0, numBytes);

                new TornevanIBtnEncyptDecrpt().Decrypt(crypted, out decrypted);

                pMapfData = new byte[MAP_BUFFER_LEN];

                // copy the version bytes
                Array.Copy(tmpData, pMapfData, MAP_DATA_BUFFER_OFFSET);

                // The version bytes stay at 0 to 5, and the decoded fields are written from byte 6
                // on.
                UnscrambleMapfData(pMapfData, decrypted, ref numBytes);
            }
            catch (TMEXException te)
            {
                throw new Exception("iButton Opeartion Error. See InnerException for details", te);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Runs even when OpenFile threw; CloseFile only traces a failure, so this cannot
                // replace the original exception.
                CloseFile(hSession, ref hFile);
            }
        }

        /// <summary>
        /// Reverses LoadMapfData's layout. It skips the three-character lead marker, then copies 8
        /// ROM bytes (un-inverting byte 5), the first community byte, skips the second marker, then
        /// copies the second community byte, 10 user-id bytes and 8 password bytes. It reads 34
        /// source bytes, and numBytes ends at 34.
        /// </summary>
        private void UnscrambleMapfData(byte[] pUnscrambled, byte[] pScrambled, ref int numBytes)
        {
            if (pUnscrambled == null || pScrambled == null)
            {
                throw new Exception("Invalid argument(s)!");
            }

            numBytes = 0;

            int dstIdx = MAP_DATA_BUFFER_OFFSET;
            // Only the marker's length matters here: the first 3 decrypted bytes are skipped, not
            // compared.
            int srcIdx = "cUN".Length;

            for (int i = 0; i < 8; i++, dstIdx++, srcIdx++)
            {
                if (i == 5)
                {
                    // Byte 5 of the ROM is stored inverted by LoadMapfData, so inverting it again
                    // restores the original value.
                    pUnscrambled[dstIdx] = (byte)~pScrambled[srcIdx];
                }
                else
                {
                    pUnscrambled[dstIdx] = pScrambled[srcIdx];
                }
            }

            // Destination byte 14 takes the first community byte, and byte 15 the second after the
            // three-byte marker is skipped.
            pUnscrambled[dstIdx++] = pScrambled[srcIdx++];
            srcIdx += "AxA".Length;
            pUnscrambled[dstIdx++] = pScrambled[srcIdx++];

            // User-id field, 10 bytes, space-padded by LoadMapfData, lands at destination bytes 16
            // to 25.
            Array.Copy(pScrambled, srcIdx, pUnscrambled, dstIdx, 10);
            dstIdx += 10;
            srcIdx += 10;

            // Password field, 8 bytes, lands at destination bytes 26 to 33.
            Array.Copy(pScrambled, srcIdx, pUnscrambled, dstIdx, 8);
            dstIdx += 8;

            numBytes = dstIdx;
        }

        /// <summary>
        /// Fills pDecryptedBuf with the plaintext MAPF layout: a three-character marker, the
        /// freshly read 8-byte ROM with byte 5 inverted, community byte 0, a second marker,
        /// community byte 1, the user id padded to 10 bytes, the password padded to 8, then filler.
        /// offset reaches 52, which is the buffer size WriteMapfFile passes in.
        /// </summary>
        private void LoadMapfData(int hSession, byte[] pDecryptedBuf, byte[] communityCode, string userid, string password)
        {
            int i = 0;
            // Forces a new ROM read, so the record is tied to the device now present and not to a
            // cached value.
            byte[] romSN16 = GetROMSerialNum(hSession, true);

            if (romSN16 != null)
            {
                int offset = 0;
                int len = "cUN".Length;

                Array.Copy(Encoding.UTF8.GetBytes("cUN"), pDecryptedBuf, len);
                offset += len;

                for (i = 0; i < 8; i++)
                {
                    if (i == 5)
                    {
                        pDecryptedBuf[offset++] = (byte)~romSN16[i];
                    }
                    else
                    {
                        pDecryptedBuf[offset++] = romSN16[i];
                    }
                }

                // communityCode must hold at least two bytes; ValidateBtnInitUserArgs accepts only
                // 0x01 followed by 0x00.
                pDecryptedBuf[offset++] = communityCode[0];

                len = "AxA".Length;
                Array.Copy(Encoding.UTF8.GetBytes("AxA"), 0, pDecryptedBuf, offset, len);
                offset += len;

                pDecryptedBuf[offset++] = communityCode[1];

                // Fields are filled with UTF-8 bytes; ValidateBtnInitUserArgs limits the user id
                // to 10 and the password to 8 characters, which are byte counts only for
                // single-byte characters.
                byte[] useridBytes = Encoding.UTF8.GetBytes(userid);
                byte[] passwordBytes = Encoding.UTF8.GetBytes(password);

                len = useridBytes.Length;

                for (i = 0; i < len; i++)
                {
                    pDecryptedBuf[offset++] = useridBytes[i];
                }

                // i continues from the user id length, so a 6-byte user id gets 4 spaces and the
                // field is always 10 bytes.
                for (; i < 10; i++)
                {
                    pDecryptedBuf[offset++] = 0x20;
                }

                len = passwordBytes.Length;

                for (i = 0; i < len; i++)
                {
                    pDecryptedBuf[offset++] = passwordBytes[i];
                }

                // The password field is likewise padded to 8 bytes, starting from its length.
                for (; i < 8; i++)
                {
                    pDecryptedBuf[offset++] = 0x20;
                }

                // With fields ending at 34, padLen is 58 - 40 = 18, so the buffer is filled to 52
                // bytes.
                int padLen = MAP_BUFFER_LEN - (offset + MAP_DATA_BUFFER_OFFSET);

                // Filler pattern: every third byte, starting at the first, is 0x20, and the others
                // are 0x03.
                for (i = 0; i < padLen; i++)
                {
                    if (i % 3 == 0)
                    {
                        pDecryptedBuf[offset++] = 0x20;
                    }
                    else
                    {
                        pDecryptedBuf[offset++] = 0x03;
                    }
                }

                return;
            }

            throw new Exception("Device Serial Number could not be read");
        }

        /// <summary>
        /// Only a matching authCode may write the MAPF file. The 52-byte plaintext is built by
        /// LoadMapfData, encrypted, and written after the version bytes. TMEX errors are wrapped in
        /// an exception with the original as the inner exception.
        /// </summary>
        public void WriteMapfFile(int hSession, byte[] version, byte[] communityCode, string userid, string password, string authCode)
        {
            if (CanAccessMapf(authCode))
            {
                // 52 is both the plaintext size and the number of encrypted bytes copied into the
                // file, so the encrypted output must be at least and at most 52 bytes.
                int numBytes = 52;

                try
                {
                    byte[] userBuff = new byte[numBytes];
                    byte[] cryptedData;

                    for (int i = 0; i < userBuff.Length; i++)
                    {
                        userBuff[i] = 0;
                    }

                    LoadMapfData(hSession, userBuff, communityCode, userid, password);

                    cryptedData = null;
                    new TornevanIBtnEncyptDecrpt().Encrypt(userBuff, out cryptedData);

                    if (cryptedData != null)
                    {
                        // The version header plus the encrypted data must fit the 58-byte MAPF
                        // file, so an encrypted length above 52 throws here.
                        if (cryptedData.Length + MAP_DATA_BUFFER_OFFSET > MAP_BUFFER_LEN)
                        {
                            throw new Exception("Encrypted MAP Data is to large to fit the MAP file");
                        }

                        WriteEncryptedMapfFile(hSession, cryptedData, numBytes, version);
                    }
                }
                catch (TMEXException te)
                {
                    throw new Exception("iButton Operation Error - see InnerException for details", te);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            else
            {
                throw new Exception("[D22] Access to MAPF file is restricted.");
            }
        }

        private bool CanAccessMapf(string authCode)
        {
            bool rV = false;

            // Access is granted only when authCode equals the fixed string exactly; String.Compare
            // without options compares culture-sensitively.
            if (String.Compare("<MAPF_AUTH_CODE>", authCode) == 0)
            {
                rV = true;
            }

            return rV;
        }

        /// <summary>
        /// Lays out the 58-byte MAPF file as the version in bytes 0 to 5 and encryptBufSz encrypted
        /// bytes from byte 6. It then creates the entry, writes all 58 bytes, and closes the handle
        /// if one was obtained. version must hold at least 6 bytes.
        /// </summary>
        private void WriteEncryptedMapfFile(int hSession, byte[] pEncryptedBuf, int encryptBufSz, byte[] version)
        {
            short hFile = TMEXAPI.TMEX_ERROR;

            try
            {
                byte[] pData = new byte[MAP_BUFFER_LEN];
                int offset;
                byte[] fileEntry;
                short maxBytes;

                for (int i = 0; i < pData.Length; i++)
                {
                    pData[i] = 0;
                }

                Array.Copy(version, pData, MAP_DATA_BUFFER_OFFSET);

                offset = MAP_DATA_BUFFER_OFFSET;

                Array.Copy(pEncryptedBuf, 0, pData, offset, encryptBufSz);

                fileEntry = new byte[FILE_ENTRY_LENGTH];
                fileEntry[0] = (byte)'M';
                fileEntry[1] = (byte)'A';
                fileEntry[2] = (byte)'P';
                fileEntry[3] = (byte)'F';
                fileEntry[4] = 0;

                maxBytes = MAP_BUFFER_LEN;

                // The maxBytes value set above is replaced by CreateFile's out value; only the
                // fixed MAP_BUFFER_LEN is written.
                CreateFile(hSession, out hFile, fileEntry, out maxBytes);

                WriteFile(hSession, hFile, pData, (short)MAP_BUFFER_LEN);
            }
            catch (TMEXException te)
            {
                throw new Exception("iButton Operation Error - see InnerException for details", te);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // The handle is closed only if CreateFile produced one, including when WriteFile
                // threw.
                if (hFile != TMEXAPI.TMEX_ERROR)
                {
                    CloseFile(hSession, ref hFile);
                }
            }
        }

        /// <summary>
        /// Turns "NAME.N" into a 40-byte file entry: up to four upper-case name characters padded
        /// with spaces in bytes 0 to 3, and the numeric extension as byte 4. For example "log.7"
        /// gives 'L','O','G',' ' and 7.
        /// </summary>
        public byte[] LoadFileName(string fileName)
        {
            byte[] fileEntry = new byte[FILE_ENTRY_LENGTH];
            string fnames, ext;

            char[] separators = new char[] { '.' };
            string up = fileName.ToUpper();

            // The comparison runs after upper-casing, so any casing of the reserved name is
            // refused.
            if (up.CompareTo("_DLL.99") == 0)
            {
                throw new Exception("[D20] _DLL.99 is a reserved file name.");
            }

            // Exactly one dot is allowed: "A.B.1" splits into three parts and is refused.
            string[] tmpStr = up.Split(separators);

            if (tmpStr.Length != 2)
            {
                throw new Exception("Invalid file name");
            }

            fnames = tmpStr[0];
            ext = tmpStr[1];

            // The name needs 1 to 4 characters and the extension 1 to 3, and the extension must
            // also parse as a byte below.
            if (fnames.Length < 1 || fnames.Length > 4 || ext.Length < 1 || ext.Length > 3)
            {
                throw new Exception("Invalid file name");
            }

            try
            {
                for (int i = 0; i < 4; i++)
                {
                    // names shorter than 4 characters are padded with blanks
                    fileEntry[i] = (Byte)(i < fnames.Length ? fnames[i] : ' ');
                }
                // byte.Parse throws for non-digits or values above 255, for example "A.300", which
                // ends up at the caller.
                fileEntry[4] = byte.Parse(ext);
            }
            catch (Exception e)
            {
                throw e;
            }
            return fileEntry;
        }

        /// <summary>
        /// Reads the alarm and the current counter of the chosen timer in seconds, takes the
        /// difference and drops what is left of today. If at least a full day remains, it reports
        /// the days rounded to one decimal and stored as a short, otherwise 0.
        /// </summary>
        public void GetNumDaysLeft(int hSession, TimerType t_type, ref short pNumDaysLeft)
        {
            pNumDaysLeft = 0;

            RegisterType currRegType, alarmRegType;

            if (t_type == TimerType.realTime)
            {
                alarmRegType = RegisterType.RTCAlarm;
                currRegType = RegisterType.RTCCntr;
            }
            else if (t_type == TimerType.interval)
            {
                alarmRegType = RegisterType.IntervalAlarm;
                currRegType = RegisterType.IntervalCntr;
            }
            else
            {
                throw new TMEXException("[D19] Unable to get register info - unsupported Timer type specified.");
            }

            int alarmRegTimeInSeconds = 0; 

            try
            {
                GetRegisterTimeInSeconds(hSession, alarmRegType, ref alarmRegTimeInSeconds);

                int currRegTimeInSeconds = 0;
                GetRegisterTimeInSeconds(hSession, currRegType, ref currRegTimeInSeconds);

                // Stored unsigned, so an alarm earlier than the counter gives a huge value here;
                // the int cast in the next check turns it negative again.
                uint daysLeft = (uint)(alarmRegTimeInSeconds - currRegTimeInSeconds);
                DateTime today = DateTime.Now;
                // Seconds from now until local midnight: at 18:00:00 this is 21600.
                int todayToMidnight = 24 * 60 * 60 - (today.Hour * 60 * 60 + today.Minute * 60 + today.Second);
                const uint oneDayInSeconds = 24 * 60 * 60;

                // Example: a gap of 302400 seconds at 18:00 leaves 280800 after midnight, 3.25
                // days. Math.Round to one decimal gives 3.3, and the cast to short keeps 3.
                if ((int)daysLeft - todayToMidnight >= oneDayInSeconds)
                {
                    daysLeft = daysLeft - (uint)todayToMidnight;
                    if (daysLeft >= oneDayInSeconds)
                    {
                        decimal totDays = (decimal)daysLeft / oneDayInSeconds;
                        pNumDaysLeft = (short)Math.Round(totDays, 1, MidpointRounding.AwayFromZero);
                    }
                }
            }
            catch (TMEXException te)
            {
                throw new Exception("iButton Operation Error. See InnerException for details", te);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Each timer register here is 5 bytes at page 0x02xx. The first byte is skipped and the
        /// next four are read and put together low byte first into whole seconds. For example the
        /// RTC counter at offset 2 is read from 0x0203.
        /// </summary>
        private void GetRegisterTimeInSeconds(int hSession, RegisterType r_type, ref int timeInSeconds)
        {
            bool bPassed = true;
            timeInSeconds = 0;

            byte bNumOfBytes;
            byte addrMSB;
            byte ctrlByteStart;

            switch (r_type)
            {
                case RegisterType.RTCCntr:
                    bNumOfBytes = RTC_CNTR_REG_SIZE;
                    ctrlByteStart = RTC_CNTR_REG_OFFSET;
                    addrMSB = MSB_XX1_ADDR;
                    break;

                case RegisterType.RTCAlarm:
                    bNumOfBytes = RTC_CNTR_REG_SIZE;
                    ctrlByteStart = RTC_ALARM_REG_OFFSET;
                    addrMSB = MSB_XX1_ADDR;
                    break;

                case RegisterType.IntervalCntr:
                    bNumOfBytes = RTC_CNTR_REG_SIZE;
                    ctrlByteStart = IT_CNTR_REG_OFFSET;
                    addrMSB = MSB_XX1_ADDR;
                    break;

                case RegisterType.IntervalAlarm:
                    bNumOfBytes = RTC_CNTR_REG_SIZE;
                    ctrlByteStart = IT_ALARM_REG_OFFSET;
                    addrMSB = MSB_XX1_ADDR;
                    break;

                default:
                    bPassed = false;
                    throw new Exception("[D19] Unable to get register info - unsupported Timer type specified.");
            }

            if (bPassed)
            {
                // Size 5 becomes 4 and the start moves past the first register byte, so only the
                // four seconds bytes are read.
                bNumOfBytes--;
                ctrlByteStart++;
                
                byte[] data = new byte[bNumOfBytes];

                this.ReadMemoryData(hSession, ctrlByteStart, addrMSB, bNumOfBytes, data);

                int tmpVal = 0;

                // Little-endian assembly: bytes 0x10, 0x00, 0x01, 0x00 give 0x00010010, which is
                // 65552 seconds; values of 2^31 or more come out negative in the int.
                for (int i = 0; i < TIME_RECORD_LEN; i++)
                {
                    tmpVal = data[i];
                    tmpVal <<= (BITS_IN_BYTE * i);
                    timeInSeconds = timeInSeconds | tmpVal;
                }
            }
        }

        /// <summary>
        /// Fills caStruct with the register offsets, sizes and status byte for the timer type. It
        /// then sets the counter start value (seconds for the real-time clock, 0 for the interval
        /// timer) and has CalcAlarmInitTime set the alarm from it.
        /// </summary>
        private bool GetRegisterInfo(ref Cntr_Alarm caStruct, TimerType t_type, Int16 offset, char offsetFormat)
        {
            bool rV = true;

            if (t_type == TimerType.realTime)
            {
                caStruct.cntrRegSz = RTC_CNTR_REG_SIZE;
                caStruct.cntrRegOffset = RTC_CNTR_REG_OFFSET;
                caStruct.alarmRegSz = RTC_CNTR_REG_SIZE;
                caStruct.alarmRegOffset = RTC_ALARM_REG_OFFSET;
                caStruct.statusRegByte = RTC_STATUS_REG_VAL;

                DateTime myDateTime = DateTime.Now;

                // The epoch is built without a kind, and subtracting it from local now gives local
                // seconds since 1970-01-01.
                DateTime localTime = new DateTime(1970,1,1,0,0,0);
                TimeSpan myTime = myDateTime.Subtract(localTime);
                double hackTime = myTime.TotalSeconds;

                TimeZone localZone = TimeZone.CurrentTimeZone;
                // Subtracting the UTC offset turns local seconds into UTC seconds, so at UTC-5 the
                // offset of -18000 adds 18000 seconds.
                TimeSpan offs = localZone.GetUtcOffset(myDateTime);
                double localOffs = offs.TotalSeconds;

                bool isDst = localZone.IsDaylightSavingTime(myDateTime);

                // In daylight saving time a further 0x0E10 seconds is added on top of the UTC
                // conversion.
                caStruct.timerVal = (uint)(hackTime - localOffs + (isDst ? 0x0e10 : 0x00));
            }
            else if (t_type == TimerType.interval)
            {
                caStruct.cntrRegSz = RTC_CNTR_REG_SIZE;
                caStruct.cntrRegOffset = IT_CNTR_REG_OFFSET;
                caStruct.alarmRegSz = RTC_CNTR_REG_SIZE;
                caStruct.alarmRegOffset = IT_ALARM_REG_OFFSET;
                caStruct.statusRegByte = IT_STATUS_REG_VAL;

                caStruct.timerVal = (UInt32)0x00;
            }
            else
            {
                rV = false;
                throw new Exception("[D17] Failed to set timer - unsupported Timer specified.");
            }

            if (rV)
            {
                // The alarm value is built from timerVal, so timerVal must be set above before
                // this call.
                rV = CalcAlarmInitTime(offset, offsetFormat, ref caStruct);
            }

            return rV;
        }

        /// <summary>
        /// Builds the 30-byte block written from address 0x0200: the status byte in 0, the control
        /// byte in 1, then the counter and alarm values low byte first. For the real-time clock
        /// these land in bytes 3 to 6 and 17 to 20; for the interval timer in 8 to 11 and 22 to 25.
        /// </summary>
        private void LoadTimeKeepingData(ref byte[] tkData, ref Cntr_Alarm caStruct, char alarmExpAction)
        {
            tkData = new Byte[NUMBER_OF_BYTES_IN_PAGE - (1 + NUMBER_OF_BYTES_FIRMWARE)];

            tkData[0] = caStruct.statusRegByte;
            // The control byte starts from a fixed value; only the alarm-expiration bit is then
            // cleared for 'B' or set for any other action.
            tkData[1] = RTC_CTRL_REG_VAL;

            if (alarmExpAction == 'B')
            { 
                tkData[1] &= unchecked((byte)~RTC_AEI_BIT);
            }
            else
            {
                tkData[1] |= RTC_AEI_BIT;
            }

            // The loops start one past the register offset, matching GetRegisterTimeInSeconds,
            // which reads the same four bytes back.
            short offset = caStruct.cntrRegOffset;
            int limit = offset + caStruct.cntrRegSz;
            int i;

            // copy the low bytes first
            for (i = (offset + 1); i < limit; i++)
            {
                tkData[i] = (byte)(caStruct.timerVal);
                caStruct.timerVal >>= 8;                 // coursing the bit field to the higher bits
            }

            offset = caStruct.alarmRegOffset;
            limit = offset + caStruct.alarmRegSz;

            // caStruct is passed by ref and both loops shift its timerVal and alarmVal down to
            // their top bits, so the caller's struct no longer holds the original values
            // afterwards.
            for (i = (offset + 1); i < limit; i++)
            {
                tkData[i] = (byte)(caStruct.alarmVal);
                caStruct.alarmVal >>= 8;                 // coursing the bit field to the higher bits
            }
        }

        // The offset could either be in days or month
        private bool CalcAlarmInitTime(Int16 offset, char offsetFormat, ref Cntr_Alarm caStruct)
        {
            bool rV = false;

            DateTime currTime = DateTime.Now;
            // Ending on the last second of the day makes the remaining time run to the end of the
            // final day and not to the current time of day.
            DateTime futrTime = new DateTime(currTime.Year, currTime.Month, currTime.Day, 23, 59, 59, DateTimeKind.Local); 
            
            if (offsetFormat == 'D')
            {
                futrTime = futrTime.AddDays(offset);
            }
            else if (offsetFormat == 'M')
            {
                futrTime = futrTime.AddMonths(offset);
            }
            else
            {
                rV = false;
                throw new Exception(String.Format("Invalid timer offset format '{0}' specified. Format must be Days ('D') or Months ('M')", offsetFormat));
            }

            // calc total seconds
            TimeSpan ts = futrTime.Subtract(currTime);

            // Whole seconds only; the fraction from DateTime.Now is truncated by the cast.
            UInt32 offsetTimeSec = (UInt32)(ts.TotalSeconds);

            //to arm the timer we simply need to give the alarm register some offset from the current time
            caStruct.alarmVal = caStruct.timerVal + offsetTimeSec;

            rV = true;

            return rV;
        }

        // All timers are 40-bits long
        // RTC - Real Time Clock, Interval Counter 
        public void SetTimer(int hSession, Int16 offset, TimerType t_type, char offsetFormat, char alarmExpAction, bool bWPTimer)
        {
            // Refuses a timer already marked as write-protected, builds and writes the 30-byte
            // timekeeping block through the verified scratchpad path, and copies it to memory.
            // When bWPTimer is set it checks the written control byte and then write-protects the
            // timer. TMEX failures are wrapped with the original as the inner exception.
            const short iStatusRegSz = 2;

            try
            {
                //Validate that device is not write-protected
                Byte[] tmpBuf = new Byte[iStatusRegSz];

                // Bytes at 0x0200 and 0x0201; byte 1 holds one write-protect flag for each timer.
                ReadMemoryData(hSession, LSB_XX1_ADDR, MSB_XX1_ADDR, iStatusRegSz, tmpBuf);

                bool rtcWP = false;

                // RTC_AIP_BIT marks the real-time clock and ITM_AIP_BIT the interval timer; only
                // the chosen timer's flag blocks the call.
                if ((tmpBuf[1] & RTC_AIP_BIT) > 0)
                {
                    rtcWP = true;
                }
                else
                {
                    rtcWP = false;
                }

                bool intWP = false;
                if ((tmpBuf[1] & ITM_AIP_BIT) > 0)
                {
                    intWP = true;
                }
                else
                {
                    intWP = false;
                }

                if (( t_type == TimerType.realTime && rtcWP == true) ||
                    (t_type == TimerType.interval && intWP == true) )
                {
                    throw new Exception("[D18] Failed to set timer - timer is write-protected.");
                }

                Cntr_Alarm caStruct = new Cntr_Alarm();

                // Load timeKeeping register information(defined by struct Cntr_Alarm) by timerType
                if (GetRegisterInfo(ref caStruct, t_type, offset, offsetFormat))
                {
                    // 32 - 1 - 1 = 30 bytes, the same size LoadTimeKeepingData allocates; that
                    // method replaces this array through its ref parameter.
                    byte[] rtc_io_data = new byte[NUMBER_OF_BYTES_IN_PAGE - NUMBER_OF_BYTES_FIRMWARE - 1];

                    // Properly set all RTC parameters into buffer
                    LoadTimeKeepingData(ref rtc_io_data, ref caStruct, alarmExpAction);

                    // Write to scratchpad
                    WriteScratchPad(hSession, LSB_XX1_ADDR, MSB_XX1_ADDR, (NUMBER_OF_BYTES_IN_PAGE - NUMBER_OF_BYTES_FIRMWARE - 1), rtc_io_data);

                    // Copy scratchpad to memory
                    CopyScratchPad(hSession, LSB_XX1_ADDR, MSB_XX1_ADDR, (NUMBER_OF_BYTES_IN_PAGE - NUMBER_OF_BYTES_FIRMWARE - 1), PAGE_VALID);

                    // Write protection is done only after the timer values are in memory, because
                    // PreWPSanityCheck reads back the control byte written above.
                    if (bWPTimer)
                    {
                        //Write protect -unable to set the timer again !
                        //1. Sanity check
                        PreWPSanityCheck(hSession, alarmExpAction);

                        //2.Write protect the RTC
                        WriteProtectRTC(hSession, alarmExpAction);
                    }
                }
                else
                {
                    throw new Exception("Get Register Info failed.");
                }

            }
            catch (TMEXException te)
            {
                throw new Exception("iButton operation error - see InnerException for details", te);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #region CopyScratchPad, DoTMTouchByte, PreWPSanityCheck, WriteProtectRTC
        private void CopyScratchPad(int hSession, byte addrLSB, byte addrMSB, int numOfBytes, byte endOffset)
        {
            // The four bytes of the copy command: command code, address low, address high and end
            // offset; the numOfBytes argument is not used.
            byte[] cmdStr = new byte[4];
            cmdStr[0] = 0x55;        /* Copy Scratchpad Memory Command */
            cmdStr[1] = addrLSB;
            cmdStr[2] = addrMSB;
            cmdStr[3] = endOffset;

            // Sends the command one byte at a time, not by block stream as CopyScratch does.
            DoTMTouchByte(hSession, cmdStr, 4);
        }

        /// <summary>
        /// Addresses the device with retries, then sends each of the first numOfBytes bytes with
        /// TMTouchByte, retrying each byte. A negative result that survives the retries throws a
        /// TMEXException naming the failing step and code.
        /// </summary>
        private void DoTMTouchByte(int hSession, byte[] buf, int numOfBytes)
        {
	        short rslt = -1;

            int ii;

            string execStep = null;

            for (ii = 0; ii <= this.maxRetryCnt; ii++)
            {
                if ((rslt = TMEXAPI.TMStrongAccess(hSession,state_buffer)) == TMEXAPI.TRUE)
                {
      		        break;
                }
	        }

	        if ( rslt == TMEXAPI.TRUE)
            {
                for(int i=0; i < numOfBytes; i++)
                {
                    for (ii = 0; ii <= this.maxRetryCnt; ii++)
                    {
                        if ( (rslt = TMEXAPI.TMTouchByte(hSession, buf[i])) >= 0 )
                        {
      		                break;
                        }
                    }

 			        // One byte that still fails after its retries stops the rest from being sent.
 			        if( rslt < 0)
                    {
                        execStep = "TMTouchByte";
                        break;
                    }
                }
            }
            else
            {
                execStep = "TMStrongAccess";
	        }

	        if (execStep != null)
            {
                throw new TMEXException(String.Format(
                "{0} Error writing to iButton. {1} failed during CopyScratchpad attempt.", rslt, execStep));
	        }
        }

        // Write the WriteProtect buffer for each timer
        private void PreWPSanityCheck(int hSession, char alarmExpAction)
        {
            // Filled with 0xFF so any byte the read does not overwrite has a known value.
            Byte[] tmpBuf = new Byte[SCRATCH_BUFFER_LEN];

            // Init buffer to known value (FF - default value if stored on non-programmed chip)
            for (int i = 0; i < SCRATCH_BUFFER_LEN; i++)
            {
                tmpBuf[i] = 0xff;
            }

            try
            {
                // Reads 30 bytes from address 0x0200: byte 0 is the status byte and byte 1 the
                // control byte written by SetTimer.
                ReadMemoryData(hSession, LSB_XX1_ADDR, MSB_XX1_ADDR, SCRATCH_BUFFER_LEN, tmpBuf);

                //Some sanity check to see if we're already write-protected
                if ((tmpBuf[ASIP_BIT_INDEX] & 0x08) == (0x00))
                {
                    // Bit 0x10 of the control byte must be set, as it is in RTC_CTRL_REG_VAL. Bit
                    // 0x08 must be clear for 'B' and set for any other action, matching how
                    // LoadTimeKeepingData handled it.
                    byte statusRegVal = tmpBuf[RTC_STATUS_REG_OFFSET];
                    if ((statusRegVal & 0x10) > 0)
                    {
                        if (alarmExpAction == 'B')
                        {
                            if ((statusRegVal & 0x08) != 0x00)
                            {
                                throw new Exception("[D3] RTC write-protect failed - Control register not set correctly.");
                            }
                        }
                        else
                        {
                            if ((statusRegVal & 0x08) == 0x00)
                            {
                                throw new Exception("[D4] RTC write-protect failed - Control register not set correctly.");
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("[D4] RTC write-protect failed - Control register not set correctly.");
                    }
                }
                else
                {
                    throw new Exception("[D5] RTC write-protect failed - Status register not set correctly.");
                }
            }
            catch (Exception e)
            {
                // Every failure, including the specific D3 and D5 messages and read errors, is
                // rethrown as this one message with the cause as the inner exception.
                throw new Exception("[D4] RTC write-protect failed - Control register not set correctly.", e);
            }
        }

        /// <summary>
        /// Accepts only 'B' or 'R'. It writes the status value and an action-specific control value
        /// to the scratchpad at 0x0200, runs the copy command three times with end bytes 0x01, 0x81
        /// and 0x81, and reads 0x0201 back. It throws unless the read-back equals the control
        /// value.
        /// </summary>
        private void WriteProtectRTC(int hSession, char alarmExpAction)
        {
            //sanity check for expAction
            switch (alarmExpAction)
            {
                case 'B':
                case 'R':
                {
                    byte expArgVal, pfByte;
                    expArgVal = (byte)(alarmExpAction == 'B' ? 0x51 : 0x59);
                    pfByte = 0x30;
                    byte[] clockCtrlStr = new Byte[2] { pfByte, expArgVal };
                    byte ctrValMask;

                    try
                    {
                        //write the control register
                        WriteScratchPad(hSession, LSB_XX1_ADDR, MSB_XX1_ADDR, 2, clockCtrlStr);

                        // The first copy uses end byte 0x01 and the next two use 0x81, in that
                        // order.
                        for (int i = 0; i < 3; i++)
                        {
                            if (i == 0)
                            {
                                ctrValMask = 0x01;
                            }
                            else
                            {
                                ctrValMask = 0x81;
                            }

                            //copy the scratchpad
                            CopyScratchPad(hSession, LSB_XX1_ADDR, MSB_XX1_ADDR, 3, ctrValMask);
                        }

                        Byte[] rtcSctrlStatus = new Byte[1];

                        //validate control register
                        ReadMemoryData(hSession, 0x01, 0x02, 1, rtcSctrlStatus);

                        // Success is measured by the control byte reading back as written, so a
                        // device that ignored the copies fails here.
                        if (rtcSctrlStatus[0] != expArgVal)
                        {
                            throw new Exception("WriteProtectRTC failed!");
                        }
                    }
                    catch (TMEXException te)
                    {
                        throw new Exception("WriteProtectRTC failed! - see InnerException for details", te);
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                }
                    break;
                default:
                    throw new Exception("Invalid argument - Expiration action is incorrect.");
            }
        }
        #endregion

        /// <summary>
        /// Checks the E/S byte from the top bit down, and the first set bit decides the exception:
        /// 0x80, then 0x40, then 0x20. Any other value returns quietly.
        /// </summary>
        private void VerifyESRegister(byte esRegister)
        {
            //es is very important here
            //bit field mapping
            //AA, DOF, PF, , , ES2, ES1, ES0
            if ((esRegister & 0x80) > 0)
            {
                throw new Exception("[D12] Set Timer failed due to authorization pattern failure.");
            }
            else if ((esRegister & 0x40) > 0)
            {
                throw new Exception("[D13] Set Timer failed due to data overflow.");
            }
            else if ((esRegister & 0x20) > 0)
            {
                throw new Exception("[D14] Set Timer failure - partial byte written.");
            }
        }

         private void VerifyWriteScratchPad(int hSession, byte addrLSB, byte addrMSB, byte[] writebuf, int numBytes)
        {
	        short rslt = -1;

	        string execStep = null;

            // The buffer is one byte longer than what was written: a 33-byte write gives 34 bytes,
            // so the echoed data can sit one position later.
            short wrBufLen = (short) (numBytes + 1);

            for(int i = 0; i <= this.maxRetryCnt; i++ )
            {
                if ((rslt = TMEXAPI.TMStrongAccess(hSession,state_buffer)) == TMEXAPI.TRUE)
                {
      		        break;
                }
	        }

	        if (rslt == TMEXAPI.TRUE)
            {
                byte[] rdBuf = new Byte[wrBufLen];

                if (rdBuf != null)
                {
                    for (int i = 0; i < numBytes; i++)
                    {
                        rdBuf[i] = 0xff;
                    }

                    // Sends the read-scratchpad command; positions 1 and 2 are then filled by the
                    // device with the target address it holds.
                    rdBuf[0] = 0xAA;    // read scratchpad
                    rdBuf[1] = addrLSB; //add address to read from   
                    rdBuf[2] = addrMSB;

                    if (TMEXAPI.TMBlockStream(hSession, rdBuf, wrBufLen) >= 0)
                    {
                        // If the echoed address differs from the one written, nothing else is
                        // checked and no exception is raised.
                        if (rdBuf[1] == writebuf[1] && rdBuf[2] == writebuf[2])
                        {
                            // An E/S byte other than 0x1D, the value also sent as PAGE_VALID, is
                            // checked for error bits. With 0x1D the data itself is compared.
                            if (rdBuf[3] != 0x1D)
                                VerifyESRegister(rdBuf[3]);
                            else
                            {
                                // Written byte k sits one place later in the reply, after the E/S
                                // byte: written bytes 3 to 32 against read bytes 4 to 33, which is
                                // 30 data bytes.
                                for (int k = 3; k < 33; k++)
                                {
                                    if (writebuf[k] != rdBuf[k + 1])
                                    {
                                        throw new Exception("[D16] Set Timer failed. ReadScratchPad results didn't match those of WriteScratchPad");
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        execStep = "TMBlockStream";
                    }
                }
            }
	        else
            {
                execStep = "TMStrongAccess";
	        }

	        if(execStep != null)
            {
                throw new TMEXException(String.Format(
                "{0} Error writing to iButton memory. {1} failed during "
                + "verification of 'scratchPad write'.", rslt, execStep));
	        }
        }

        /// <summary>
        /// Addresses the device, sends the write-scratchpad command, address and numBytesToWrite
        /// data bytes in one block stream, and then checks the scratchpad by reading it back. data
        /// must hold numBytesToWrite bytes.
        /// </summary>
        private void WriteScratchPad(int hSession, byte addrLSB, byte addrMSB, int numBytesToWrite, byte[] data)
        {
	        short rslt = -1;
	        string execStep = null;

            int i, j;

            for (int idx = 0; idx <= this.maxRetryCnt; idx++)
            {
                if ((rslt = TMEXAPI.TMStrongAccess(hSession, state_buffer)) == TMEXAPI.TRUE)
                {
      		        break;
     	        }
	        }
	
	        if(rslt == TMEXAPI.TRUE)
            {
                const int protocolSize = PACKET_WR_SCRATCHPAD_LEN;
                // The three command and address bytes come before the data, so the 30-byte
                // timekeeping block becomes a 33-byte packet.
                int completeBuffLen = numBytesToWrite + protocolSize;
                byte[] tmpBuf = new Byte[completeBuffLen];

                tmpBuf[0] = 0x0F;    // write scratchpad
 		        tmpBuf[1] = addrLSB;
                tmpBuf[2] = addrMSB;
		
                for(j=protocolSize, i = 0; j < completeBuffLen; j++, i++)
		        {
			        tmpBuf[j] = data[i];
                }

                // Verification gets the whole packet and its length, which is why
                // VerifyWriteScratchPad compares from index 3.
                if (TMEXAPI.TMBlockStream(hSession, tmpBuf, ((short)completeBuffLen)) >= 0) 
			        VerifyWriteScratchPad(hSession, addrLSB,addrMSB,tmpBuf,(completeBuffLen));
		        else
			        execStep = "TMBlockStream";
	        }
	        else
            {
                execStep = "TMStrongAccess";
            }

		    if(execStep != null)
            {
                throw new TMEXException(String.Format(
                "{0} Error writing to iButton memory. {1} failed during "
                + "write to scratchpad attempt.", rslt, execStep));
            }
        }

        //Read memory data using strong access
        public void ReadMemoryData(int hSession, byte addrLSB, byte addrMSB, short numBytesRequested, byte[] data)
        {
            bool opSuccessful = true;
            short rslt = -1;
            int ii = 0;
            string execStep = null;

            for (ii = 0; ii <= this.maxRetryCnt; ii++)
            {
                rslt = TMEXAPI.TMStrongAccess(hSession, state_buffer);
                if (rslt == TMEXAPI.TRUE)
                {
                    break;
                }
            }

            if (rslt == TMEXAPI.TRUE)
            {
                int rdBufPyldOffset = PACKET_READ_MEMORY_LEN;
                // Three command bytes plus one filler byte for each byte wanted: 4 bytes requested
                // gives a 7-byte exchange.
                short rdBufLen = (short)(numBytesRequested + rdBufPyldOffset);
                byte[] rdBuf = new Byte[rdBufLen];

                // Null out buf data
                for (int i = 0; i < rdBuf.Length; i++)
                {
                    rdBuf[i] = 0xff;
                }

                rdBuf[IBUTTON_COMMAND_OFFSET] = 0xF0;   // read memory
                rdBuf[AM_ADDR_LSB_OFFSET] = addrLSB; //add address to read from    
                rdBuf[AM_ADDR_MSB_OFFSET] = addrMSB;

                short outLen = TMEXAPI.TMBlockStream(hSession, rdBuf, rdBufLen);

                if (outLen >= 0)
                {
                    for (int i = 0; i < numBytesRequested; i++)
                    {
                        data[i] = 0;
                    }

                    short numReadData = 0;
                    // outLen counts the whole exchange including the three command bytes, so a
                    // full transfer always allows the full count to be copied.
                    if (numBytesRequested <= outLen)
                    {
                        numReadData = numBytesRequested;
                    }
                    else
                    {
                        numReadData = outLen;
                    }

                    // Data starts at offset 3, after the echoed command and address; data must
                    // hold at least numBytesRequested bytes.
                    Array.Copy((System.Array)rdBuf, rdBufPyldOffset, (System.Array)data, 0, numReadData);
                }
                else
                {
                    opSuccessful = false;
                    execStep = "TMBlockStream";
                }
            }
            else
            {
                opSuccessful = false;
                execStep = "TMStrongAccess";
            }

            if (opSuccessful == false)
            {
                // The address is printed MSB then LSB, so 0x02 and 0x01 appear as 0x0201.
                throw new TMEXException(String.Format(
                "[N{0}] Error reading iButton memory. {1} failed reading memory at address 0x{2:x2}{3:x2}", rslt, execStep, addrMSB, addrLSB));
            }
        }

        // This is used to reset or set a page
        private int bitacc(int op, int state, int loc, ref byte[] buf, int bufPos)
        {
            int shftCnt = 1;

            // guarantee we're working off the correct buffer independent of the passed pointer
            byte[] tmpBuf = new byte[buf.Length - bufPos];
            Array.Copy((System.Array)buf, bufPos, (System.Array)tmpBuf, 0, buf.Length - bufPos);

            // Bit numbering is low bit first within each byte: loc 8 is bit 0 of the second byte.
            int byteNum = loc / 8;
            int dropShift = loc - (byteNum * 8);

            if (op == BITACC_WRITE)
            {
                if (state > 0)
		        {
			        tmpBuf[byteNum] |= (byte) ((shftCnt) << dropShift);
		        }
		        else
		        {
			        tmpBuf[byteNum] &= (byte) ~((shftCnt) << dropShift);
		        }

                // The changed tail is copied back, so the caller's array holds the new bit after
                // the call.
                Array.Copy((System.Array)tmpBuf, 0, (System.Array)buf, bufPos, buf.Length - bufPos);

                return BITACC_WRITE;
            }
            else
            {
                int returnCode = (tmpBuf[byteNum] >> dropShift) & shftCnt;
                Array.Copy((System.Array)tmpBuf, 0, (System.Array)buf, bufPos, buf.Length - bufPos);
                return returnCode;
            }
	        
        }

        /// <summary>
        /// Upper-cases both characters and accepts 'M', 'D' or 'N' as the format and 'B' or 'R' as
        /// the action. Anything else throws, so the method never returns false.
        /// </summary>
        public bool ValidateBtnInitTimerArgs(char offsetFormat, char expirationAction)
        {
            bool isValid = false;

            // switch to char upper
            char cOFmt = Char.ToUpper(offsetFormat);
            char cEAction = Char.ToUpper(expirationAction);

            if (cOFmt == 'M' || cOFmt == 'D' || cOFmt == 'N')
            {
                if (cEAction == 'B' || cEAction == 'R')
                {
                    isValid = true;
                }
                else
                {
                    throw new Exception("[D2] Invalid ExpirationAction specified.");
                }
            }
            else
            {
                throw new Exception("[D2] Invalid OffsetFormat specified.");
            }

            return isValid;
        }

        /// <summary>
        /// Checks initialization input and throws on the first problem: a null array, a user id of
        /// 1 to 10 characters, a password of at most 8, a version equal to the fixed six-byte
        /// value, and the community code. It never returns false.
        /// </summary>
        public bool ValidateBtnInitUserArgs(byte[] version, byte[] communityCode, String userid, String password)
        {
            bool isValid = false;

            // No need to check the lengths of the byte arrays
            if (version == null || communityCode == null)
            {
                throw new Exception("[D2] pointer parameters cannot be NULL.");
            }

            Int16 nc = (Int16) userid.Length;

            if (nc > MAX_UIDNAME_LEN || nc == 0)
            {
                throw new Exception("[D2] Invalid userid specified.");
            }
            
            // Lengths are counted in characters, while LoadMapfData writes UTF-8 bytes; an empty
            // password is allowed.
            if ((nc = (Int16) password.Length) > 8 || nc < 0)
            {
                throw new Exception("[D2] Invalid password specified.");
            }

            // version must match this array in length and in every byte.
            Byte[] userVersion = {0x00, 0x00, 0x00, 0x00, 0x01, 0x00 };
            bool validVersion = true;

            if (version.Length != userVersion.Length)
            {
                validVersion = false;
            }
            else
            {
                for (int i = 0; i < version.Length; i++)
                {
                    if (version[i] != userVersion[i])
                    {
                        validVersion = false;
                    }
                }
            }

            if (validVersion == false)
            {
                throw new Exception("[D2] Invalid version specified.");
            }

            // The code is refused if byte 1 is not 0; with byte 1 zero it also differs from 2, so
            // byte 0 must be 0x01. Only {0x01, 0x00} passes.
            if ( (communityCode[0] != 0x01 && communityCode[1] != 0x02) ||
                 communityCode[1] != 0x00 )
            {
                throw new Exception("[D2] Invalid CommunityCode specified.");
            }

            isValid = true;
            return isValid;
        }

        /// <summary>
        /// Creates and closes an entry with a fixed name to learn the free space reported by
        /// CreateFile. If a file name longer than three characters is given, that file's directory
        /// entry is also looked up and byte 6 of it times 29 is added. For example 300 free with
        /// byte 6 equal to 3 gives 387.
        /// </summary>
        public void GetMaxFileSpaceAvailable(int hSession, string fileName, out short pMaxBytes)
        {
            pMaxBytes = -1;
            byte[] fileEntry = new byte[FILE_ENTRY_LENGTH];
            short hFile = TMEXAPI.TMEX_ERROR;

            // Extension byte 'c' is 99, so this is the entry LoadFileName refuses as "_DLL.99"
            // when users name files.
            fileEntry[0] = (byte)'_';
            fileEntry[1] = (byte)'D';
            fileEntry[2] = (byte)'L';
            fileEntry[3] = (byte)'L';
            fileEntry[4] = (byte)'c';

            short maxBytes = MAP_BUFFER_LEN;

            try
            {
               // maxBytes is replaced by CreateFile's out value, and the handle is closed at once;
               // only the size is used.
               CreateFile(hSession, out hFile, fileEntry, out maxBytes);
               CloseFile(hSession, ref hFile);

               // Names of three characters or fewer skip the lookup, so the result is the plain
               // free space.
               if (fileName != null && fileName.Length > 3)
               {
                    fileEntry = LoadFileName(fileName);

                    if (fileEntry != null)
                    {
                        if (FindFileEntry(hSession, fileEntry, true))
                        {
                            // FindFileEntry has replaced fileEntry with the full entry read from
                            // the device, which is where byte 6 comes from.
                            pMaxBytes = (short)(maxBytes + (fileEntry[6] * 29));
                        }
                    }
                    else
                    {
                        throw new Exception("Invalid arguments. FileEntry cannot be null !");
                    }
                }
                else
                {
                    // Without a file lookup the free space from CreateFile is returned as is.
                    pMaxBytes = (short)(maxBytes);
                }
            }
            catch (TMEXException te)
            {
                throw new Exception("iButton operation exception - see InnerException for details", te);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Fetches the first entry or the next one and compares its first five bytes with fentry.
        /// On a match the full 40-byte entry is copied into fentry. Otherwise it calls itself for
        /// the next entry, so recursion depth grows with the number of entries passed.
        /// </summary>
        private bool FindFileEntry(int hSession, byte[] fentry, bool bFirst)
        {
            bool isMatch = false;

            byte[] readFileEntry = new byte[FILE_ENTRY_LENGTH];
            int i;
            short rslt = GetFileEntry(hSession, readFileEntry, bFirst);

            if (rslt > TMEXAPI.FALSE)
            {
                bool bMatched = true;
                // Only the four name bytes and the extension byte are compared; the rest of the
                // entry may differ.
                for (i = 0; i < 5; i++)
                {
                    if (readFileEntry[i] != fentry[i])
                    {
                        bMatched = false;
                    }
                }

                // On a mismatch the recursive call continues the directory scan with TMNextFile
                // through the shared state_buffer.
                if (bMatched)
                {
                    isMatch = bMatched;
                    Array.Copy(readFileEntry, fentry, (int)FILE_ENTRY_LENGTH);
                }
                else
                {
                    // go find more
                    isMatch = FindFileEntry(hSession, fentry, false);
                }
            }
            else
            {
                TMEX_API_CODE tmexCode;

                if (bFirst)
                {
                    tmexCode = TMEX_API_CODE.TMEX_TMFirstFile;
                }
                else
                {
                    tmexCode = TMEX_API_CODE.TMEX_TMNextFile;
                }
                
                // FALSE marks the end of the directory: it is traced and false is returned. A
                // negative code is thrown instead.
                if (rslt == TMEXAPI.FALSE)
                {
                    System.Diagnostics.Trace.WriteLine(TMEXException.GetTmexErrInfo(rslt, tmexCode));
                }
                else
                {
                    TMEXException.Throw(rslt,
                     tmexCode,
                     null);
                }   
            }

            return isMatch;
        }

        /// <summary>
        /// Retries TMFirstFile or TMNextFile while the result is negative and returns the last
        /// result; FALSE (end of directory) and positive values end the loop at once.
        /// </summary>
        private short GetFileEntry(int hSession, byte[] fentry, bool bFirst)
        {
            short rslt = TMEXAPI.TMEX_ERROR;

            for (int i = 0; i <= this.maxRetryCnt; i++)
            {
                if (bFirst)
                {
                    rslt = TMEXAPI.TMFirstFile(hSession, state_buffer, fentry);
                }
                else
                {
                    rslt = TMEXAPI.TMNextFile(hSession, state_buffer, fentry);
                }

                if (rslt >= 0)
                {
                    break;
                }
            }

            return rslt;
        }

        /// <summary>
        /// Port used by GetSessionHandle; InitMicroLan also overwrites it while scanning ports 1 to
        /// 15.
        /// </summary>
        public Int16 Port
        {
            get { return portNum; }
            set { portNum = value; }
        }

        /// <summary>
        /// Port type passed with Port to TMExtendedStartSession.
        /// </summary>
        public Int16 PortType
        {
            get { return portType; }
            set { portType = value; }
        }

        /// <summary>
        /// Bounds nearly every retry loop here; loops written with "&lt;=" make MaxRetryCount + 1
        /// attempts, and GetSessionHandle makes MaxRetryCount.
        /// </summary>
        public Int16 MaxRetryCount
        {
            get { return maxRetryCnt; }
            set { maxRetryCnt = value; }
        }
    } 
}
