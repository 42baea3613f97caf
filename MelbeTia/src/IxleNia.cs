namespace MelbeTia
{
	/// <summary>
	/// Defines the types of registers and timers on which certain operations are applied.
	/// </summary>
	public enum RegisterType
	{
        /// <summary>
        /// RTC Counter register type -- From Button DataSheet
        /// </summary>
        RTCCntr = 0,

        /// <summary>
        /// RTC Alarm register type -- From Button DataSheet
        /// </summary>
        RTCAlarm,

        /// <summary>
        /// Interval Counter register type -- From Button DataSheet
        /// </summary>
        IntervalCntr,

        /// <summary>
        /// Interval Alarm register type -- From Button DataSheet
        /// </summary>
        IntervalAlarm
	}

    /// <summary>
    /// Defines two main timer types: realTime and interval.
    /// </summary>
	public enum TimerType
	{
        /// <summary>
        /// Real timer value consists of separate counter and alarm registers.
        /// The timer value and alarm alue is expressed in minutes.
        /// A real timer rolls over every 65,535 minutes, 1,092.25 hours, or 45.51 days. 
        /// This is also known as a rollover alarm. Real time timer resolution is 1 minute.
        /// </summary>
        realTime,

        /// <summary>
        /// Interval timer that is independant of the Real timers
        /// The interval timer offers faster timing and larger alarm values with a reduced rollover.
        /// Interval timer resolution is set by the user to one second, one minute, or one hour.
        /// The maximum alarm value of the interval timer depends on the resolution as:
        /// 255 hours, 1020 minutes or 4080 seconds. 
        /// Add 0x8000 to the TimerVal parameter to get/set the Interval Counter.
        /// </summary>
        interval
	}

    /// <summary>
    /// Defines the three offset formats available. minutes, days and months.
    /// </summary>
	public enum OffsetFormat
	{
        ///<summary>The emit time is specified and measured in minutes.</summary>
        Minutes = 0,
        ///<summary>The emit time is specified and measured in days.</summary>
        Days = 1,
        ///<summary>The emit time is specified and measured in months.</summary>
        Months = 2
	}
}
