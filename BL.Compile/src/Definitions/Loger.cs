/*
 * Static wrapper around the "Compile_Logger" logger. Debug writes only when outputDetails is set,
 * and the static constructor sets it when a marker file exists. Warn and Info always write, at
 * debug level; both Error overloads write at error level.
 */
using System.IO;
using BL.Utility;

namespace BL.Compile.Definitions
{
    public static class Loger
    {
        public static bool outputDetails = false;
        static Loger()
        {

            // The check runs once, when the type initialises, so creating the file later has no
            // effect within the same process.
            if (File.Exists("c:\\\\help_me_debug_compile.txt"))
            {
                outputDetails = true;
            }
        }
        public static bool OutputCompileLog()
        {
            return outputDetails;
        }
        public static void Warn(string msg)
        {
            LogManager.GetLogger("Compile_Logger").Debug(msg);
        }
        public static void Info(string msg)
        {
            LogManager.GetLogger("Compile_Logger").Debug(msg);
        }
        public static void Debug(string msg)
        {
            if(outputDetails)
                LogManager.GetLogger("Compile_Logger").Debug(msg);
        }
        public static void Error(string msg)
        {
            LogManager.GetLogger("Compile_Logger").Error(msg);
        }
        public static void Error(string msg, System.Exception ex)
        {
            // The exception is appended to the message through its string form.
            LogManager.GetLogger("Compile_Logger").Error(msg + ex);
        }
    }
}
