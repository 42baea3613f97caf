using System;

namespace MelbeTia
{
    /// <summary>
    /// Predefined RTC Alarm/Counter Register Types.
    /// </summary>
    public struct Cntr_Alarm
    {
        /// <summary>Counter Register Size</summary>
        public Int16 cntrRegSz;
        /// <summary>Counter Register Offset</summary>
        public Int16 cntrRegOffset;
        /// <summary>Alarm Register Size</summary>
        public Int16 alarmRegSz;
        /// <summary>Alarm Register Offset</summary>
        public Int16 alarmRegOffset;
        /// <summary>Status Register</summary>
        public Byte statusRegByte;
        /// <summary>Counter Value</summary>
        public UInt32 timerVal;
        /// <summary>Counter Alarm Value</summary>
        public UInt32 alarmVal;
    }

    #region Public Enumerations...

    /// <summary>
    /// Adapter port types.
    /// </summary>
    public enum Port_Type
    {
        /// <summary>
        /// COM port Com_1 through COM_4 are supported
        /// </summary>
        COM_E = 0x0001,

        ///<summary> LPT port "/parport0" Support for LPT1, LPT2.</summary>
        LPT = 0x0002,
        /// <summary>
        /// COM port Com_1 through MACOSX_COM_MAX are supported
        /// </summary>
        COM_U = 0x0005,

        /// <summary>
        /// USB port /dev/ttyS0 
        /// </summary>
        USB = 0x0006
    }

    #endregion
}
