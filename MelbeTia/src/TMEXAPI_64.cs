using System;
using System.Runtime.InteropServices;

namespace MelbeTia
{
    /// <summary>
    /// Summary description for TMEXAPI_64.
    /// </summary>
    public class TMEXAPI_64
    {
        /// <summary>
        /// The name of the DLL for which this is designed (ibfs64.dll)
        /// </summary>
        public const String tmexapi = "ibfs64.dll";

        #region File API Methods

        /// <summary>
        /// TMEXAPI Method "TMReadFile". Read buf_size number of bytes from file into buffer. Buffer 
        /// must be large enough for the bytes to be read.
        /// </summary>
        [DllImport(tmexapi, SetLastError = true)]
        public static extern short TMReadFile(
            int session_handle,
            byte[] state_buffer,
            short file_handle,
            byte[] read_buffer,
            short buff_size);

        #endregion

        #region Session API Methods

        /// <summary>
        /// TMEXAPI Method "TMExtendedStartSession". To initialize session as driver connection to the owner.
        /// </summary>
        [DllImport(tmexapi, SetLastError = true)]
        public static extern Int32 TMExtendedStartSession(
            Int16 PortNum,
            Int16 PortType,
            Int32[] EnhancedOptions);

        /// <summary>
        /// TMEXAPI Method "TMEndSession". Terminates driver connection to the holder of this sesisson.
        /// </summary>
        [DllImport(tmexapi, SetLastError = true)]
        public static extern Int16 TMEndSession(Int32 sessionHandle);

        /// <summary>
        /// Confirm that the given session_handle is still valid.
        /// </summary>
        [DllImport(tmexapi, SetLastError = true)]
        public static extern Int16 TMValidSession(Int32 sessionHandle);

        #endregion

        #region Network API Methods

        /// <summary>
        /// TMEXAPI Method "TMSetup". Performs a presence reset and determine the part family of
        /// the part attached. If a family search has been setup this method will return 1 and set
        /// the current standing of the family search as the part family of the current part. If no
        /// part is present on MicroLAN then the method will return 0. This method will cause the
        /// family search to start at its beginning again.
        /// </summary>
        /// <param name="session_handle">
        /// Handle on the 1-Wire managing session.
        /// </param>
        /// <returns>
        /// returns TRUE if part is present, otherwise returns FALSE.
        /// </returns>
        [DllImport(tmexapi, SetLastError = true)]
        public static extern Int16 TMSetup(
            Int32 session_handle);

        /// <summary>
        /// TMEXAPI Method "TMFamilySearchSetup". Sets up the search type and returns with part of
        /// the new type. If family_type is set to FALSE then a normal ROM search is setup, or if
        /// the family is TRUE then a family search will be setup. Further calls to TMNext will find
        /// further devices in the given search type, once there are no more TMNext will return a
        /// FALSE value.
        /// </summary>
        [DllImport(tmexapi, SetLastError = true)]
        public static extern Int16 TMFamilySearchSetup(
            Int32 session_handle,
            Byte[] state_buffer,
            Int16 family_type);

        #endregion

        [DllImport(tmexapi, SetLastError = true)]
        public static extern Int16 TMCreateFile(
            Int32 session_handle,
            Byte[] state_buffer,
            out Int16 maxwrite,
            Byte[] fentry);


        [DllImport(tmexapi, SetLastError = true)]
        public static extern Int16 TMWriteFile(
            Int32 session_handle,
            Byte[] state_buffer,
            Int16 file_handle,
            Byte[] write_buffer,
            Int16 num_write);

        [DllImport(tmexapi, SetLastError = true)]
        public static extern short TMFirst(
            Int32 session_handle,
            Byte[] state_buffer);

        [DllImport(tmexapi, SetLastError = true)]
        public static extern short TMNext(
            Int32 session_handle,
            Byte[] state_buffer);

        [DllImport(tmexapi, SetLastError = true)]
        public static extern short TMRom(
            Int32 session_handle,
            Byte[] state_buffer,
            Int16[] ROM);

        [DllImport(tmexapi, SetLastError = true)]
        public static extern short TMOpenFile(
            Int32 session_handle,
            Byte[] state_buffer,
            Byte[] fentry);

        [DllImport(tmexapi, SetLastError = true)]
        public static extern short TMCloseFile(
            Int32 session_handle,
            Byte[] state_buffer,
            Int16 file_handle);

        [DllImport(tmexapi, SetLastError = true)]
        public static extern Int16 TMDeleteFile(
            Int32 session_handle,
            Byte[] state_buffer,
            Byte[] fentry);

        [DllImport(tmexapi, SetLastError = true)]
        public static extern Int16 TMFormat(
            Int32 session_handle,
            Byte[] state_buffer);

        [DllImport(tmexapi, SetLastError = true)]
        public static extern Int16 TMFirstFile(
            Int32 session_handle,
            Byte[] state_buffer,
            Byte[] fentry);

        [DllImport(tmexapi, SetLastError = true)]
        public static extern Int16 TMNextFile(
            Int32 session_handle,
            Byte[] state_buffer,
            Byte[] fentry);

        [DllImport(tmexapi, SetLastError = true)]
        public static extern Int16 TMStrongAccess(
            Int32 session_handle,
            Byte[] state_buffer);

        [DllImport(tmexapi, SetLastError = true)]
        public static extern Int16 TMBlockStream(
            Int32 sessionHandle,
            Byte[] dataBlock,
            Int16 len);

        [DllImport(tmexapi, SetLastError = true)]
        public static extern Int16 TMOneWireCom(
            Int32 sessionHandle,
            Int16 command,
            Int16 argument);

        [DllImport(tmexapi, SetLastError = true)]
        public static extern Int16 TMTouchReset(
            Int32 session_handle);

        [DllImport(tmexapi, SetLastError = true)]
        public static extern Int16 TMTouchByte(
            Int32 session_handle,
            Int16 outbyte);

        [DllImport(tmexapi, SetLastError = true)]
        public static extern Int16 TMCRC(
            Int16 length,
            Byte[] buf,
            UInt16 seed,
            Int16 Type);
    }

}
