using System;

namespace MelbeTia
{
    #region TMEXAPI_CODE enumration

    /// <summary>
    /// TMEXAPI METHOD CODES for API Error Description Text method
    /// </summary>
    public enum TMEX_API_CODE
    {
        /// <summary>
        /// Defines the error origin as a DLL implemented method.
        /// </summary>
        DLL_METHOD,

        /// <summary>
        /// Error occured in TMExtendedStartSession().
        /// </summary>
        TMEX_TMExtendedStartSession,

        /// <summary>
        /// Error occured in TMEndSession().
        /// </summary>
        TMEX_TMEndSession,

        /// <summary>
        /// Error occured in TMValidSession().
        /// </summary>
        TMEX_TMValidSession,

        /// <summary>
        /// Error occured in TMFirstFile().
        /// </summary>
        TMEX_TMFirstFile,

        /// <summary>
        /// Error occured in TMNextFile().
        /// </summary>
        TMEX_TMNextFile,

        /// <summary>
        /// Error occured in TMOpenFile().
        /// </summary>
        TMEX_TMOpenFile,

        /// <summary>
        /// Error occured in TMCreateFile().
        /// </summary>
        TMEX_TMCreateFile,

        /// <summary>
        /// Error occured in TMCloseFile().
        /// </summary>
        TMEX_TMCloseFile,

        /// <summary>
        /// Error occured in TMReadFile().
        /// </summary>
        TMEX_TMReadFile,

        /// <summary>
        /// Error occured in TMWriteFile().
        /// </summary>
        TMEX_TMWriteFile,

        /// <summary>
        /// Error occured in TMDeleteFile().
        /// </summary>
        TMEX_TMDeleteFile,

        /// <summary>
        /// Error occured in TMFormat().
        /// </summary>
        TMEX_TMFormat,

        /// <summary>
        /// Error occured in TMAttribute().
        /// </summary>
        TMEX_TMAttribute,

        /// <summary>
        /// Error occured in TMReNameFile().
        /// </summary>
        TMEX_TMReNameFile,

        /// <summary>
        /// Error occured in TMChangeDirectory().
        /// </summary>
        TMEX_TMChangeDirectory,

        /// <summary>
        /// Error occured in TMDirectoryMR().
        /// </summary>
        TMEX_TMDirectoryMR,

        /// <summary>
        /// Error occured in TMCreateProgramJob().
        /// </summary>
        TMEX_TMCreateProgramJob,

        /// <summary>
        /// Error occured in TMDoProgramJob().
        /// </summary>
        TMEX_TMDoProgramJob,

        /// <summary>
        /// Error occured in TMWriteAddFile().
        /// </summary>
        TMEX_TMWriteAddFile,

        /// <summary>
        /// Error occured in TMTerminateAddFile().
        /// </summary>
        TMEX_TMTerminateAddFile,

        /// <summary>
        /// Error occured in GetVersion().
        /// </summary>
        TMEX_GetVersion,

        /// <summary>
        /// Error occured in TMReadPacket().
        /// </summary>
        TMEX_TMReadPacket,

        /// <summary>
        /// Error occured in TMWritePacket().
        /// </summary>
        TMEX_TMWritePacket,

        /// <summary>
        /// Error occured in TMBlockIO().
        /// </summary>
        TMEX_TMBlockIO,

        /// <summary>
        /// Error occured in TMExtendedReadPage().
        /// </summary>
        TMEX_TMExtendedReadPage,

        /// <summary>
        /// Error occured in TMProgramByte().
        /// </summary>
        TMEX_TMProgramByte,

        /// <summary>
        /// Error occured in TMFirst().
        /// </summary>
        TMEX_TMFirst,

        /// <summary>
        /// Error occured in TMNext().
        /// </summary>
        TMEX_TMNext,

        /// <summary>
        /// Error occured in TMAccess().
        /// </summary>
        TMEX_TMAccess,

        /// <summary>
        /// Error occured in TMStrongAccess().
        /// </summary>
        TMEX_TMStrongAccess,

        /// <summary>
        /// Error occured in TMStrongAlarmAccess().
        /// </summary>
        TMEX_TMStrongAlarmAccess,

        /// <summary>
        /// Error occured in TMOverAccess().
        /// </summary>
        TMEX_TMOverAccess,

        /// <summary>
        /// Error occured in TMRom().
        /// </summary>
        TMEX_TMRom,

        /// <summary>
        /// Error occured in TMFirstAlarm().
        /// </summary>
        TMEX_TMFirstAlarm,

        /// <summary>
        /// Error occured in TMNextAlarm().
        /// </summary>
        TMEX_TMNextAlarm,

        /// <summary>
        /// Error occured in TMFamilySearchSetup().
        /// </summary>
        TMEX_TMFamilySearchSetup,

        /// <summary>
        /// Error occured in TMSkipFamily().
        /// </summary>
        TMEX_TMSkipFamily,

        /// <summary>
        /// Error occured in TMAutoOverDrive
        /// </summary>
        TMEX_TMAutoOverDrive,

        /// <summary>
        /// Error occured in TMSetup().
        /// </summary>
        TMEX_TMSetup,

        /// <summary>
        /// Error occured in TMTouchByte().
        /// </summary>
        TMEX_TMTouchByte,

        /// <summary>
        /// Error occured in TMTouchReset().
        /// </summary>
        TMEX_TMTouchReset,

        /// <summary>
        /// Error occured in TMTouchBit().
        /// </summary>
        TMEX_TMTouchBit,

        /// <summary>
        /// Error occured in TMProgramPulse().
        /// </summary>
        TMEX_TMProgramPulse,

        /// <summary>
        /// Error occured in TMClose().
        /// </summary>
        TMEX_TMClose,

        /// <summary>
        /// Error occured in TMOneWireCom().
        /// </summary>
        TMEX_TMOneWireCom,

        /// <summary>
        /// Error occured in TMOneWireLevel().
        /// </summary>
        TMEX_TMOneWireLevel,

        /// <summary>
        /// Error occured in TMGetTypeVersion().
        /// </summary>
        TMEX_TMGetTypeVersion,

        /// <summary>
        /// Error occured in TMBlockStream().
        /// </summary>
        TMEX_TMBlockStream
    }

    #endregion

    #region TMEX_API_LAYERS enumeration

    public enum TMEX_API_LAYERS { 
        SESSION_LAYER, 
        FILE_LAYER, 
        TRANSPORT_LAYER, 
        NETWORK_LAYER, 
        HARDWARE_LAYER
    }

    #endregion

	/// <summary>
	/// Summary description for TMEXConstants.
	/// </summary>
    public class TMEXConstants
    {
        #region Feature Constants

        ///<summary>Overdrive feature</summary>
        public const int FEATURE_OVERDRIVE = 0x0;
        ///<summary>Power feature</summary>
        public const int FEATURE_POWER = 0x1;
        ///<summary>Program feature</summary>
        public const int FEATURE_PROGRAM = 0x2;
        ///<summary>Flex feature</summary>
        public const int FEATURE_FLEX = 0x03;
        ///<summary>Break feature</summary>
        public const int FEATURE_BREAK = 0x4;

        #endregion

        #region Overdrive/time/session Constants

        ///<summary>1-Wire normal speed</summary>
        public const short TIME_NORMAL = 0;
        ///<summary>1-Wire overdrive speed</summary>
        public const short TIME_OVERDRV = 1;
        ///<summary>1-Wire recovery speed, same as overdrive</summary>
        public const short TIME_RELAXED = 2;

        ///<summary>Indefinite wait time for acquiring driver.</summary>
        public const int SESSION_INFINITE = 1;
        ///<summary>Immediate resource release after session.</summary>
        public const int SESSION_RSRC_RELEASE = 2;
        ///<summary>Invalid session handle.</summary>
        public const int INVALID_SESSIONHANDLE = 0;
        ///<summary>Invalid file handle.</summary>
        public const int INVALID_FILEHANDLE = -1;

        ///<summary>Standard serial number size for 1-Wire devices (64 bit including CRC8 value)</summary>
        public const int SERIAL_NUM_SZ = 8;

        #endregion

        #region File API Constants

        ///<summary>No device found on MicroLAN.</summary>
        public const int XNO_DEVICE = -1;
        ///<summary>Wrong type of device for specified operation</summary>
        public const int XWRONG_TYPE = -2;
        ///<summary>File/directory read error.</summary>
        public const int XFILE_READ_ERR = -3;
        ///<summary>Buffer is smaller than the file to read.</summary>
        public const int XBUFFER_TOO_SMALL = -4;
        ///<summary>All file handles are in use.</summary>
        public const int XHANDLE_NOT_AVAIL = -5;
        ///<summary>File specified is not in the current directory.</summary>
        public const int XFILE_NOT_FOUND = -6;
        ///<summary>File with specified name already exists.</summary>
        public const int XREPEAT_FILE = -7;
        ///<summary>Given file handle is not assigned a file.</summary>
        public const int XHANDLE_NOT_USED = -8;
        ///<summary>Trying to read a write file handle.</summary>
        public const int XFILE_WRITE_ONLY = -9;
        ///<summary>Not enough room on device to write.</summary>
        public const int XOUT_OF_SPACE = -10;
        ///<summary>Write error, part may have expired.</summary>
        public const int XFILE_WRITE_ERR = -11;
        ///<summary>Trying to write a read file handle.</summary>
        public const int XFILE_READ_ONLY = -12;
        ///<summary>Function not supported.</summary>
        public const int XFUNC_NOT_SUP = -13;
        ///<summary>Illegal file/directory name.</summary>
        public const int XBAD_FILENAME = -14;
        ///<summary>Trying to delete read only file.</summary>
        public const int XCANT_DEL_READ_ONLY = -15;
        ///<summary>File handle does not exist.</summary>
        public const int XHANDLE_NOT_EXIST = -16;
        ///<summary>Error in the MicroLAN, MicroLAN may not be setup using TMSetup.</summary>
        public const int XONE_WIRE_PORT_ERROR = -17;
        ///<summary>Specified directory is invalid.</summary>
        public const int XINVALID_DIRECTORY = -18;
        ///<summary>Directory must be empty to delete it.</summary>
        public const int XDIRECTORY_NOT_EMPTY = -19;
        ///<summary>Maximum depth of 10 sub-directories is reached.</summary>
        public const int XUNABLE_TO_CREATE_DIR = -20;
        ///<summary>There is no program job started.</summary>
        public const int XNO_PROGRAM_JOB = -21;
        ///<summary>Device is write-protected.</summary>
        public const int XPROGRAM_WRITE_PROTECT = -22;
        ///<summary>There are non-EPROM parts on the MicroLAN during an attempt to program.</summary>
        public const int XNON_PROGRAM_PARTS = -23;
        ///<summary>The AddFile is terminated and cannot be appended to.</summary>
        public const int XADDFILE_TERMINATED = -24;
        ///<summary>Timeout had occurred while waiting on a lock.</summary>
        public const int XTIMEOUT = -25;
        ///<summary>Given parameter is invalid for this operation.</summary>
        public const int XINVALID_ARGUMENT = -26;
        public const int XBAD_ACK = -27;
        public const int XINVALID_SESSION = -200;
        ///<summary>Hardware Specific driver not found and is required.</summary>
        public const int XNO_BASDRV_FOUND = -201;

        #endregion

        #region Transport API Constants
        
        ///<summary>Port is not initialized.</summary>
        public const int BPORT_NOT_INITIALIZED = -1;
        ///<summary>Port does not exist.</summary>
        public const int BPORT_NOT_EXIST = -2;
        ///<summary>Function not supported.</summary>
        public const int BNO_SUCH_FUNCTION = -3;
        ///<summary>Error reading packet.</summary>
        public const int TERROR_READ_WRITE = -4;
        ///<summary>Packet larger than buffer.</summary>
        public const int TBUFFER_TOO_SMALL = -5;
        ///<summary>Packet too large.</summary>
        public const int TDEVICE_TOO_SMALL = -6;
        ///<summary>Device not found.</summary>
        public const int TNO_DEVICE = -7; 
        ///<summary>Block transfer too big.</summary>
        public const int TBLOCK_TOO_BIG = -8;
        ///<summary>Function not supported on this device.</summary>
        public const int TWRONG_TYPE = -9;
        ///<summary>Page being read is redirected.</summary>
        public const int TPAGE_REDIRECTED = -10;
        ///<summary>Device cannot be modified.</summary>
        public const int TPROGRAM_NOT_POSSIBLE = -11;
        ///<summary>Unable to communicate with hardware adapter.</summary>
        public const int BCOM_FAILURE = -12;
        ///<summary>Unsolicited event occurred on 1-wire.</summary>
        public const int BCOM_EVENT = -13;
        ///<summary>General Error.</summary>
        public const int GENERAL_FAIL = -2;
        ///<summary>Bad argument sent.</summary>
        public const int BAD_ARGUMENT = 50;
        ///<summary>No 1-Wire drivers</summary>
        public const int NO_DRIVERS = 51;
        ///<summary>Button pressed to abort</summary>
        public const int KEY_ABORT = 52;
        ///<summary>Insufficient memory to complete command</summary>
        public const int OUT_MEMORY = 53;
        ///<summary>Normal exit used for various functions</summary>
        public const int NORMAL_EXIT = 0;
        ///<summary>TRUE</summary>
        public const int TRUE = 1;
        ///<summary>FALSE</summary>
        public const int FALSE = 0;
        ///<summary>Read the current directory</summary>
        public const int DIR_READ = 1;
        ///<summary>Set the current directory</summary>
        public const int DIR_SET = 0;
        ///<summary>Remove a directory</summary>
        public const int DIR_REMOVE = 1;
        ///<summary>Make a directory</summary>
        public const int DIR_MAKE = 0;
        ///<summary>Normal level</summary>
        public const int LEVEL_NORMAL = 0;
        ///<summary>Strong 5 volt pullup level</summary>
        public const int LEVEL_STRONG_PULLUP = 1;
        ///<summary>1-Wire break level</summary>
        public const int LEVEL_BREAK = 2;
        ///<summary>1-wire programming level</summary>
        public const int LEVEL_PROGRAM = 3;
        ///<summary>No prime</summary>
        public const int PRIMED_NONE = 0;
        ///<summary>Bit I/O primed</summary>
        public const int PRIMED_BIT = 1;
        ///<summary>Byte I/O primed</summary>
        public const int PRIMED_BYTE = 2;
        ///<summary>Read the 1-wire level</summary>
        public const int LEVEL_READ = 1;
        ///<summary>Set the 1-wire level</summary>
        public const int LEVEL_SET = 0;

        #endregion
    }

    /// <summary>
    /// TMEX SYSTEM EXCEPTION handling class.
    /// </summary>
	public class TMEXException : System.ApplicationException
	{
		#region private members

        private TMEX_API_CODE methodCode;
        private short errorCode = -9999;

		#endregion

		#region construction

		internal TMEXException() { }
        internal TMEXException(string message) : base(message) { }
        internal TMEXException(string msg, short errCode, TMEX_API_CODE tmexMethod)
            : this(msg, errCode, tmexMethod, null) { }
        internal TMEXException(string msg, short errCode, TMEX_API_CODE tmexMethod, Exception inner) : base(msg, inner) 
        {
            this.errorCode = errCode;
            this.methodCode = tmexMethod;
        }

		#endregion

		#region methods

        /// <summary>
        /// Get/Set the TMEX SYSTEM ERROR CODE.
        /// </summary>
        public short ErrorCode { get { return errorCode; } set { errorCode = value; } }
        /// <summary>
        /// Get the TMEX ERROR CODE SIGNIFYING TMEX-METHOD being executed. 
        /// This is used when getting the error information text descriptions.
        /// </summary>
        internal TMEX_API_CODE MethodCode { get { return methodCode; } set { methodCode = value; } }

        internal static void Throw(short  errCode, TMEX_API_CODE tmexMethod, System.Exception inner) 
        {
            throw new TMEXException(GetTmexErrInfo(errCode, tmexMethod), errCode, tmexMethod, inner);
        }

        /// <summary>
        /// TMEX ERROR INFORMATIONAL METHOD FOR BUILDING EXCEPTION MESSAGE DESCRIPTION
        /// </summary>
        internal static string GetTmexErrInfo(short tmexRetCode, TMEX_API_CODE tmexAPI)
        {
            string tmexErrMsg = null;
            switch (tmexAPI) 
            {
                case TMEX_API_CODE.TMEX_TMExtendedStartSession:
                case TMEX_API_CODE.TMEX_TMEndSession:
                case TMEX_API_CODE.TMEX_TMValidSession:
                    tmexErrMsg = GetTmexSessionErrMsg(tmexRetCode, tmexAPI);
                    break;
                case TMEX_API_CODE.TMEX_TMFirstFile:
                case TMEX_API_CODE.TMEX_TMNextFile:
                case TMEX_API_CODE.TMEX_TMOpenFile:
                case TMEX_API_CODE.TMEX_TMCreateFile:
                case TMEX_API_CODE.TMEX_TMCloseFile:
                case TMEX_API_CODE.TMEX_TMReadFile:
                case TMEX_API_CODE.TMEX_TMWriteFile:
                case TMEX_API_CODE.TMEX_TMDeleteFile:
                case TMEX_API_CODE.TMEX_TMFormat:
                case TMEX_API_CODE.TMEX_TMAttribute:
                case TMEX_API_CODE.TMEX_TMReNameFile:
                case TMEX_API_CODE.TMEX_TMChangeDirectory:
                case TMEX_API_CODE.TMEX_TMDirectoryMR:
                case TMEX_API_CODE.TMEX_TMCreateProgramJob:
                case TMEX_API_CODE.TMEX_TMDoProgramJob:
                case TMEX_API_CODE.TMEX_TMWriteAddFile:
                case TMEX_API_CODE.TMEX_TMTerminateAddFile:
                case TMEX_API_CODE.TMEX_GetVersion:
                    tmexErrMsg = GetTmexFileErrMsg(tmexRetCode, tmexAPI);
                    break;
                case TMEX_API_CODE.TMEX_TMReadPacket:
                case TMEX_API_CODE.TMEX_TMWritePacket:
                case TMEX_API_CODE.TMEX_TMBlockIO:
                case TMEX_API_CODE.TMEX_TMExtendedReadPage:
                case TMEX_API_CODE.TMEX_TMProgramByte:
                    tmexErrMsg = GetTmexTransportErrMsg(tmexRetCode, tmexAPI);
                    break;
                case TMEX_API_CODE.TMEX_TMFirst:
                case TMEX_API_CODE.TMEX_TMNext:
                case TMEX_API_CODE.TMEX_TMAccess:
                case TMEX_API_CODE.TMEX_TMStrongAccess:
                case TMEX_API_CODE.TMEX_TMStrongAlarmAccess:
                case TMEX_API_CODE.TMEX_TMOverAccess:
                case TMEX_API_CODE.TMEX_TMRom:
                case TMEX_API_CODE.TMEX_TMFirstAlarm:
                case TMEX_API_CODE.TMEX_TMNextAlarm:
                case TMEX_API_CODE.TMEX_TMFamilySearchSetup:
                case TMEX_API_CODE.TMEX_TMSkipFamily:
                case TMEX_API_CODE.TMEX_TMAutoOverDrive:
                    tmexErrMsg = GetTmexNetworkErrMsg(tmexRetCode, tmexAPI);
                    break;
                case TMEX_API_CODE.TMEX_TMSetup:
                case TMEX_API_CODE.TMEX_TMTouchByte:
                case TMEX_API_CODE.TMEX_TMTouchReset:
                case TMEX_API_CODE.TMEX_TMTouchBit:
                case TMEX_API_CODE.TMEX_TMProgramPulse:
                case TMEX_API_CODE.TMEX_TMClose:
                case TMEX_API_CODE.TMEX_TMOneWireCom:
                case TMEX_API_CODE.TMEX_TMOneWireLevel:
                case TMEX_API_CODE.TMEX_TMGetTypeVersion:
                case TMEX_API_CODE.TMEX_TMBlockStream:
                    tmexErrMsg = GetTmexHardwareErrMsg(tmexRetCode, tmexAPI);
                    break;
                case TMEX_API_CODE.DLL_METHOD:
                    break;
                default:
                    tmexErrMsg = "Unknown Error!";
                    break;
            }

            return tmexErrMsg;
        }

        /// <summary>
        /// Gets the #TMEX public const pertaining to the TMEX Session Error Codes issued for the related TMEX methods.
        /// </summary>
        private static string GetTmexSessionErrMsg(short tmex_rc, TMEX_API_CODE tmexAPI)
        {
            string error = null;
            switch (tmex_rc) {
                case (short)TMEXConstants.XINVALID_SESSION:
                    error = String.Format("[S{0}] Session not valid.", tmex_rc);
                    break;
                case (short)TMEXConstants.XNO_BASDRV_FOUND:
                    error = String.Format("[S{0}] Hardware_Specific driver not found and is required.", tmex_rc);
                    break;
                default:
                    error = CheckCommonErrMsgs(tmex_rc, 'S');
                    break;
            }
            return error;
        }

        /// <summary>
        /// Gets the #TMEX public const pertaining to the TMEX File Error Codes issued for the related TMEX methods.
        /// </summary>
        private static string GetTmexFileErrMsg(short tmex_rc, TMEX_API_CODE tmexAPI)
        {
            string error = null;
            /* TMEX File Layer Errors */
            switch (tmex_rc) {
                case (short)TMEXConstants.XNO_DEVICE:
                    error = String.Format("[F{0}] No device found on MicroLan.", tmex_rc);
                    break;
                case (short)TMEXConstants.XWRONG_TYPE:
                    error = String.Format("[F{0}] Wrong type of device for specified operation.", tmex_rc);
                    break;
                case (short)TMEXConstants.XFILE_READ_ERR:
                    error = String.Format("[F{0}] File/directory read error.", tmex_rc);
                    break;
                case (short)TMEXConstants.XBUFFER_TOO_SMALL:
                    error = String.Format("[F{0}] Buffer is smaller than the file to read.", tmex_rc);
                    break;
                case (short)TMEXConstants.XHANDLE_NOT_AVAIL:
                    error = String.Format("[F{0}] All file handles are in use.", tmex_rc);
                    break;
                case (short)TMEXConstants.XFILE_NOT_FOUND:
                    error = String.Format("[F{0}] File specified is not in the current directory.", tmex_rc);
                    break;
                case (short)TMEXConstants.XREPEAT_FILE:
                    error = String.Format("[F{0}] File with specified name already exists.", tmex_rc);
                    break;
                case (short)TMEXConstants.XHANDLE_NOT_USED:
                    error = String.Format("[F{0}] Given file handle is not assigned a file.", tmex_rc);
                    break;
                case (short)TMEXConstants.XFILE_WRITE_ONLY:
                    error = String.Format("[F{0}] Trying to read a write file handle.", tmex_rc);
                    break;
                case (short)TMEXConstants.XOUT_OF_SPACE:
                    error = String.Format("[F{0}] Not enough room on device to write.", tmex_rc);
                    break;
                case (short)TMEXConstants.XFILE_WRITE_ERR:
                    error = String.Format("[F{0}] Write error, part may have expired.", tmex_rc);
                    break;
                case (short)TMEXConstants.XFILE_READ_ONLY:
                    error = String.Format("[F{0}] Trying to write a read file handle.", tmex_rc);
                    break;
                case (short)TMEXConstants.XFUNC_NOT_SUP:
                    error = String.Format("[F{0}] Function not supported.", tmex_rc);
                    break;
                case (short)TMEXConstants.XBAD_FILENAME:
                    error = String.Format("[F{0}] Illegal file/directory name.", tmex_rc);
                    break;
                case (short)TMEXConstants.XCANT_DEL_READ_ONLY:
                    error = String.Format("[F{0}] Trying to delete read only file.", tmex_rc);
                    break;
                case (short)TMEXConstants.XHANDLE_NOT_EXIST:
                    error = String.Format("[F{0}] File handle does not exist.", tmex_rc);
                    break;
                case (short)TMEXConstants.XONE_WIRE_PORT_ERROR:
                    error = String.Format("[F{0}] Error in the MicroLan, MicroLan may not be setup using TMSetup.", tmex_rc);
                    break;
                case (short)TMEXConstants.XINVALID_DIRECTORY:
                    error = String.Format("[F{0}] Specified directory is invalid.", tmex_rc);
                    break;
                case (short)TMEXConstants.XDIRECTORY_NOT_EMPTY:
                    error = String.Format("[F{0}] Directory must be empty to delete it.", tmex_rc);
                    break;
                case (short)TMEXConstants.XUNABLE_TO_CREATE_DIR:
                    error = String.Format("[F{0}] Maximum depth of 10 sub-directories is reached.", tmex_rc);
                    break;
                case (short)TMEXConstants.XNO_PROGRAM_JOB:
                    error = String.Format("[F{0}] There is no program job started.", tmex_rc);
                    break;
                case (short)TMEXConstants.XPROGRAM_WRITE_PROTECT:
                    error = String.Format("[F{0}] Device is write-protected.", tmex_rc);
                    break;
                case (short)TMEXConstants.XNON_PROGRAM_PARTS:
                    error = String.Format("[F{0}] There are non-EPROM parts on the MicroLan during an attempt to program.", tmex_rc);
                    break;
                case (short)TMEXConstants.XADDFILE_TERMINATED:
                    error = String.Format("[F{0}] The AddFile is terminated and cannot be appended to.", tmex_rc);
                    break;
                default:
                    error = CheckCommonErrMsgs(tmex_rc, 'F');
                    break;
            }
            return error;
        }

        /// <summary>
        /// Gets the #TMEX public const pertaining to the TMEX Transport Error Codes issued for the related TMEX methods.
        /// </summary>
        private static string GetTmexTransportErrMsg(short tmex_rc, TMEX_API_CODE tmexAPI)
        {
            string error = null;
            /* TMEX Transport Layer Errors */
            switch (tmex_rc) {
                case (short)TMEXConstants.TERROR_READ_WRITE:
                    error = String.Format("[T{0}] Error reading packet.", tmex_rc);
                    break;
                case (short)TMEXConstants.TBUFFER_TOO_SMALL:
                    error = String.Format("[T{0}] Packet larger than buffer.", tmex_rc);
                    break;
                case (short)TMEXConstants.TDEVICE_TOO_SMALL:
                    error = String.Format("[T{0}] Packet too large.", tmex_rc);
                    break;
                case (short)TMEXConstants.TNO_DEVICE:
                    error = String.Format("[T{0}] Device not found.", tmex_rc);
                    break;
                case (short)TMEXConstants.TBLOCK_TOO_BIG:
                    error = String.Format("[T{0}] Block transfer too big.", tmex_rc);
                    break;
                case (short)TMEXConstants.TWRONG_TYPE:
                    error = String.Format("[T{0}] Function not supported on this device.", tmex_rc);
                    break;
                case (short)TMEXConstants.TPAGE_REDIRECTED:
                    error = String.Format("[T{0}] Page being read is redirected.", tmex_rc);
                    break;
                case (short)TMEXConstants.TPROGRAM_NOT_POSSIBLE:
                    error = String.Format("[T{0}] Device cannot be modified.", tmex_rc);
                    break;
                default:
                    error = CheckCommonErrMsgs(tmex_rc, 'T');
                    break;
            }
            return error;
        }

        /// <summary>
        /// Gets the #TMEX public const pertaining to the TMEX Network Error Codes issued for the related TMEX methods.
        /// </summary>
        private static string GetTmexNetworkErrMsg(short tmex_rc, TMEX_API_CODE tmexAPI)
        {
            string error = null;
            /* TMEX Network Layer Errors */
            if (tmexAPI == TMEX_API_CODE.TMEX_TMFamilySearchSetup && tmex_rc == 0)
                error = "TMFamilySearchSetup: [N0] Invalid Family Type.";
            else
            error = CheckCommonErrMsgs(tmex_rc, 'N');
            return error;
        }

        /// <summary>
        /// Gets the #TMEX public const pertaining to the TMEX Hardware Error Codes issued for the related TMEX methods.
        /// </summary>
        private static string GetTmexHardwareErrMsg(short tmex_rc, TMEX_API_CODE tmexAPI)
        {
            string error = null;
            switch (tmex_rc) 
            {
                case (short)TMEXConstants.BCOM_FAILURE:
                    error = String.Format("[H{0}] Failure to communicate with hardware adapter.", tmex_rc);
                    break;
                case (short)TMEXConstants.BCOM_EVENT:
                    error = String.Format("[H{0}] An unsolicited event occurred on the 1-Wire.", tmex_rc);
                    break;
                default:
                    error = CheckCommonErrMsgs(tmex_rc, 'H');
                    break;
            }
            return error;
        }
        /// <summary>
        /// Gets the #TMEX public constants associated with the return codes from tmex methods
        /// Note: The possible error layers are: Session(S), File(F), Transport(T), Network(N), Hardware(H).
        /// </summary>
        /// <returns>A string containing the description for the resulting tmex_rc.</returns>
        private static string CheckCommonErrMsgs(short tmex_rc, char layer)
        {
            string error = null;
            switch (tmex_rc) 
            {
                case (short)TMEXConstants.XINVALID_SESSION: //-200
                    error = String.Format("[{0}{1}] Session not valid.", layer, tmex_rc);
                    break;
                case (short)TMEXConstants.XNO_BASDRV_FOUND: //-201
                    error = String.Format("[{0}{1}] Hardware Specific driver not found and is required.", layer, tmex_rc);
                    break;
                case (short)TMEXConstants.BPORT_NOT_INITIALIZED: //-1
                    error = String.Format("[{0}{1}] Port is not initialized.", layer, tmex_rc);
                    break;
                case (short)TMEXConstants.BPORT_NOT_EXIST: //-2
                    error = String.Format("[{0}{1}] Port does not exist.", layer, tmex_rc);
                    break;
                case (short)TMEXConstants.BNO_SUCH_FUNCTION://-3
                    error = String.Format("[{0}{1}] Function not supported.", layer, tmex_rc);
                    break;
                case (short)TMEXConstants.BCOM_FAILURE://-12
                    error = String.Format("[{0}{1}] Unable to communicate with hardware adapter.", layer, tmex_rc);
                    break;
                case (short)TMEXConstants.BCOM_EVENT://-13
                    error = String.Format("[{0}{1}] Unsolicited event occurred on 1-wire.", layer, tmex_rc);
                    break;
                default:
                    error = String.Format("[{0}{1}] Unknown error occurred in layer {0}", layer, tmex_rc);
                    break;
            }
            return error;
        }

		#endregion
    }
}
