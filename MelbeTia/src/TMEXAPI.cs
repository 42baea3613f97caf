/*
 * Routes each TMEX API call to a binding class by IntPtr.Size: 4 selects TMEXAPI_32, 8 selects
 * TMEXAPI_64, and any other size throws "Wrong bit type for the current process.". Arguments and
 * results pass through unchanged, so callers see one set of signatures whatever the process width,
 * and error codes arrive as plain numbers rather than exceptions. IntPtr.Size is fixed for a
 * process, so every call in one process goes to the same binding.
 */
using System;

namespace MelbeTia
{
	public class TMEXAPI
	{
        /// <summary>TRUE returned by the TMEX API.</summary>
        public const short TRUE = TMEXConstants.TRUE;
        /// <summary>FALSE returned by the TMEX API.</summary>
        public const short FALSE = TMEXConstants.FALSE;
        /// <summary>Invalid session handle.</summary>
        public const int SESSION_INVALID = TMEXConstants.INVALID_SESSIONHANDLE;
        /// <summary>Invalid file handle, also the highest error return of the file API.</summary>
        public const short TMEX_ERROR = TMEXConstants.INVALID_FILEHANDLE;

        /// <summary>
        /// read_buffer and buff_size are forwarded as given; the short result comes straight from
        /// the binding.
        /// </summary>
        public static short TMReadFile(Int32 session_handle, byte[] state_buffer, short file_handle, byte[] read_buffer, short buff_size)
        {
            if (IntPtr.Size == 4)
            {
                return TMEXAPI_32.TMReadFile(session_handle, state_buffer, file_handle, read_buffer, buff_size);
            }
            else if (IntPtr.Size == 8)
            {
                return TMEXAPI_64.TMReadFile(session_handle, state_buffer, file_handle, read_buffer, buff_size);
            }
            else
            {
                throw new Exception("Wrong bit type for the current process.");
            }
        }

        /// <summary>
        /// The Int32 handle matches the int hSession the wrappers keep; MultiBtnWrapper tolerates a
        /// TMEXException tagged with this call and ErrorCode -201 during searches.
        /// </summary>
        public static Int32 TMExtendedStartSession(short PortNum, short PortType, int[] EnhancedOptions)
        {
            if (IntPtr.Size == 4)
            {
                return TMEXAPI_32.TMExtendedStartSession(PortNum, PortType, EnhancedOptions);
            }
            else if (IntPtr.Size == 8)
            {
                return TMEXAPI_64.TMExtendedStartSession(PortNum, PortType, EnhancedOptions);
            }
            else
            {
                throw new Exception("Wrong bit type for the current process.");
            }
        }

        /// <summary>
        /// The base wrapper's finalizer calls this directly, only for a handle above 0, and then
        /// zeroes its field.
        /// </summary>
        public static short TMEndSession(Int32 sessionHandle)
        {
            if (IntPtr.Size == 4)
            {
                return TMEXAPI_32.TMEndSession(sessionHandle);
            }
            else if (IntPtr.Size == 8)
            {
                return TMEXAPI_64.TMEndSession(sessionHandle);
            }
            else
            {
                throw new Exception("Wrong bit type for the current process.");
            }
        }

        /// <summary>
        /// Takes only the handle; callers get the raw short, which the TRUE and FALSE constants
        /// above let them compare against.
        /// </summary>
        public static short TMValidSession(Int32 sessionHandle)
        {
            if (IntPtr.Size == 4)
            {
                return TMEXAPI_32.TMValidSession(sessionHandle);
            }
            else if (IntPtr.Size == 8)
            {
                return TMEXAPI_64.TMValidSession(sessionHandle);
            }
            else
            {
                throw new Exception("Wrong bit type for the current process.");
            }
        }

        /// <summary>
        /// Takes only the session handle; the wrappers run a setup step after every
        /// GetSessionHandle and before any device access.
        /// </summary>
        public static short TMSetup(Int32 session_handle)
        {
            if (IntPtr.Size == 4)
            {
                return TMEXAPI_32.TMSetup(session_handle);
            }
            else if (IntPtr.Size == 8)
            {
                return TMEXAPI_64.TMSetup(session_handle);
            }
            else
            {
                throw new Exception("Wrong bit type for the current process.");
            }
        }

        /// <summary>
        /// family_type travels as a short, the same type MultiBtnWrapper.FindFirstBtn takes for its
        /// family.
        /// </summary>
        public static short TMFamilySearchSetup(Int32 session_handle, byte[] state_buffer, short family_type)
        {
            if (IntPtr.Size == 4)
            {
                return TMEXAPI_32.TMFamilySearchSetup(session_handle, state_buffer, family_type);
            }
            else if (IntPtr.Size == 8)
            {
                return TMEXAPI_64.TMFamilySearchSetup(session_handle, state_buffer, family_type);
            }
            else
            {
                throw new Exception("Wrong bit type for the current process.");
            }
        }

        /// <summary>
        /// maxwrite is an out parameter filled by the selected binding; the base wrapper's
        /// CreateFile reports capacity the same way through pMaxBytes.
        /// </summary>
        public static short TMCreateFile(Int32 session_handle, byte[] state_buffer, out short maxwrite, byte[] fentry)
        {
            if (IntPtr.Size == 4)
            {
                return TMEXAPI_32.TMCreateFile(session_handle, state_buffer, out maxwrite, fentry);
            }
            else if (IntPtr.Size == 8)
            {
                return TMEXAPI_64.TMCreateFile(session_handle, state_buffer, out maxwrite, fentry);
            }
            else
            {
                throw new Exception("Wrong bit type for the current process.");
            }
        }

        /// <summary>
        /// num_write is a short, so one call carries at most 32767 bytes; the wrappers' own limit
        /// of 7057 bytes stays well inside that.
        /// </summary>
        public static short TMWriteFile(Int32 session_handle, byte[] state_buffer, short file_handle, byte[] write_buffer, short num_write)
        {
            if (IntPtr.Size == 4)
            {
                return TMEXAPI_32.TMWriteFile(session_handle, state_buffer, file_handle, write_buffer, num_write);
            }
            else if (IntPtr.Size == 8)
            {
                return TMEXAPI_64.TMWriteFile(session_handle, state_buffer, file_handle, write_buffer, num_write);
            }
            else
            {
                throw new Exception("Wrong bit type for the current process.");
            }
        }

        /// <summary>
        /// state_buffer is the caller's own array object, not a copy, so the buffer the caller
        /// holds is the one that later reaches TMNext.
        /// </summary>
        public static short TMFirst(Int32 session_handle, byte[] state_buffer)
        {
            if (IntPtr.Size == 4)
            {
                return TMEXAPI_32.TMFirst(session_handle, state_buffer);
            }
            else if (IntPtr.Size == 8)
            {
                return TMEXAPI_64.TMFirst(session_handle, state_buffer);
            }
            else
            {
                throw new Exception("Wrong bit type for the current process.");
            }
        }

        /// <summary>
        /// Has the same shape as TMFirst; pairing the two relies on the caller passing the same
        /// state_buffer to both.
        /// </summary>
        public static short TMNext(Int32 session_handle, byte[] state_buffer)
        {
            if (IntPtr.Size == 4)
            {
                return TMEXAPI_32.TMNext(session_handle, state_buffer);
            }
            else if (IntPtr.Size == 8)
            {
                return TMEXAPI_64.TMNext(session_handle, state_buffer);
            }
            else
            {
                throw new Exception("Wrong bit type for the current process.");
            }
        }

        /// <summary>
        /// ROM is a short[] rather than the byte[] the other buffers use, and the array object
        /// itself is passed on.
        /// </summary>
        public static short TMRom(Int32 session_handle, byte[] state_buffer, short[] ROM)
        {
            if (IntPtr.Size == 4)
            {
                return TMEXAPI_32.TMRom(session_handle, state_buffer, ROM);
            }
            else if (IntPtr.Size == 8)
            {
                return TMEXAPI_64.TMRom(session_handle, state_buffer, ROM);
            }
            else
            {
                throw new Exception("Wrong bit type for the current process.");
            }
        }

        /// <summary>
        /// The short result is the handle; the base wrapper treats file handles above -1 as open,
        /// and TMEX_ERROR names the invalid-handle value.
        /// </summary>
        public static short TMOpenFile(Int32 session_handle, byte[] state_buffer, byte[] fentry)
        {
            if (IntPtr.Size == 4)
            {
                return TMEXAPI_32.TMOpenFile(session_handle, state_buffer, fentry);
            }
            else if (IntPtr.Size == 8)
            {
                return TMEXAPI_64.TMOpenFile(session_handle, state_buffer, fentry);
            }
            else
            {
                throw new Exception("Wrong bit type for the current process.");
            }
        }

        /// <summary>
        /// Takes the handle by value, so clearing the caller's handle variable after closing is the
        /// caller's job, as the base wrapper does.
        /// </summary>
        public static short TMCloseFile(Int32 session_handle, byte[] state_buffer, short file_handle)
        {
            if (IntPtr.Size == 4)
            {
                return TMEXAPI_32.TMCloseFile(session_handle, state_buffer, file_handle);
            }
            else if (IntPtr.Size == 8)
            {
                return TMEXAPI_64.TMCloseFile(session_handle, state_buffer, file_handle);
            }
            else
            {
                throw new Exception("Wrong bit type for the current process.");
            }
        }

        /// <summary>
        /// Names the file by entry rather than handle, matching how the base wrapper deletes by the
        /// entry LoadFileName produced.
        /// </summary>
        public static short TMDeleteFile(Int32 session_handle, byte[] state_buffer, byte[] fentry)
        {
            if (IntPtr.Size == 4)
            {
                return TMEXAPI_32.TMDeleteFile(session_handle, state_buffer, fentry);
            }
            else if (IntPtr.Size == 8)
            {
                return TMEXAPI_64.TMDeleteFile(session_handle, state_buffer, fentry);
            }
            else
            {
                throw new Exception("Wrong bit type for the current process.");
            }
        }

        /// <summary>
        /// Takes no file argument; the base wrapper's InitButton runs a format step before writing
        /// its MAPF file.
        /// </summary>
        public static short TMFormat(Int32 session_handle, byte[] state_buffer)
        {
            if (IntPtr.Size == 4)
            {
                return TMEXAPI_32.TMFormat(session_handle, state_buffer);
            }
            else if (IntPtr.Size == 8)
            {
                return TMEXAPI_64.TMFormat(session_handle, state_buffer);
            }
            else
            {
                throw new Exception("Wrong bit type for the current process.");
            }
        }

        /// <summary>
        /// fentry is passed on as the caller's own array; the base wrapper's GetFileName and
        /// GetFileExtension expect such entries to be 40 bytes.
        /// </summary>
        public static short TMFirstFile(Int32 session_handle, byte[] state_buffer, byte[] fentry)
        {
            if (IntPtr.Size == 4)
            {
                return TMEXAPI_32.TMFirstFile(session_handle, state_buffer, fentry);
            }
            else if (IntPtr.Size == 8)
            {
                return TMEXAPI_64.TMFirstFile(session_handle, state_buffer, fentry);
            }
            else
            {
                throw new Exception("Wrong bit type for the current process.");
            }
        }

        /// <summary>
        /// Same argument shape as TMFirstFile, with the shared state_buffer as the link between the
        /// two calls.
        /// </summary>
        public static short TMNextFile(Int32 session_handle, byte[] state_buffer, byte[] fentry)
        {
            if (IntPtr.Size == 4)
            {
                return TMEXAPI_32.TMNextFile(session_handle, state_buffer, fentry);
            }
            else if (IntPtr.Size == 8)
            {
                return TMEXAPI_64.TMNextFile(session_handle, state_buffer, fentry);
            }
            else
            {
                throw new Exception("Wrong bit type for the current process.");
            }
        }

        /// <summary>
        /// Like the other session calls, its short result is returned uninterpreted; the only
        /// exception from here is the process-width one.
        /// </summary>
        public static short TMStrongAccess(Int32 session_handle, byte[] state_buffer)
        {
            if (IntPtr.Size == 4)
            {
                return TMEXAPI_32.TMStrongAccess(session_handle, state_buffer);
            }
            else if (IntPtr.Size == 8)
            {
                return TMEXAPI_64.TMStrongAccess(session_handle, state_buffer);
            }
            else
            {
                throw new Exception("Wrong bit type for the current process.");
            }
        }

        /// <summary>
        /// len is a separate short count beside dataBlock, so the two must agree at the call site.
        /// </summary>
        public static short TMBlockStream(Int32 sessionHandle, byte[] dataBlock, short len)
        {
            if (IntPtr.Size == 4)
            {
                return TMEXAPI_32.TMBlockStream(sessionHandle, dataBlock, len);
            }
            else if (IntPtr.Size == 8)
            {
                return TMEXAPI_64.TMBlockStream(sessionHandle, dataBlock, len);
            }
            else
            {
                throw new Exception("Wrong bit type for the current process.");
            }
        }

        /// <summary>
        /// command and argument are both shorts, forwarded exactly as given.
        /// </summary>
        public static short TMOneWireCom(Int32 sessionHandle, short command, short argument)
        {
            if (IntPtr.Size == 4)
            {
                return TMEXAPI_32.TMOneWireCom(sessionHandle, command, argument);
            }
            else if (IntPtr.Size == 8)
            {
                return TMEXAPI_64.TMOneWireCom(sessionHandle, command, argument);
            }
            else
            {
                throw new Exception("Wrong bit type for the current process.");
            }
        }

        /// <summary>
        /// Takes only the handle, like TMSetup and TMValidSession.
        /// </summary>
        public static short TMTouchReset(Int32 session_handle)
        {
            if (IntPtr.Size == 4)
            {
                return TMEXAPI_32.TMTouchReset(session_handle);
            }
            else if (IntPtr.Size == 8)
            {
                return TMEXAPI_64.TMTouchReset(session_handle);
            }
            else
            {
                throw new Exception("Wrong bit type for the current process.");
            }
        }

        /// <summary>
        /// outbyte is passed as a short, and the short result is returned as is.
        /// </summary>
        public static short TMTouchByte(Int32 session_handle, short outbyte)
        {
            if (IntPtr.Size == 4)
            {
                return TMEXAPI_32.TMTouchByte(session_handle, outbyte);
            }
            else if (IntPtr.Size == 8)
            {
                return TMEXAPI_64.TMTouchByte(session_handle, outbyte);
            }
            else
            {
                throw new Exception("Wrong bit type for the current process.");
            }
        }

        /// <summary>
        /// The only call here without a session handle; seed is an unsigned 16-bit value, while
        /// length and Type are signed shorts.
        /// </summary>
        public static short TMCRC(short length, byte[] buf, ushort seed, short Type)
        {
            if (IntPtr.Size == 4)
            {
                return TMEXAPI_32.TMCRC(length, buf, seed, Type);
            }
            else if (IntPtr.Size == 8)
            {
                return TMEXAPI_64.TMCRC(length, buf, seed, Type);
            }
            else
            {
                throw new Exception("Wrong bit type for the current process.");
            }
        }
	}
}
