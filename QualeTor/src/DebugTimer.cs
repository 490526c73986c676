using System.Diagnostics;

namespace QualeTor
{
    /// <summary>
    /// A single stopwatch that starts the first time this class is used and is shared by everyone
    /// through static members.
    /// </summary>
    public static class DebugTimer
    {
        static DebugTimer()
        {
            DebugStopwatch = Stopwatch.StartNew();
        }

        public static Stopwatch DebugStopwatch;

        /// <summary>
        /// Gets the current number of ticks in the timer mechanism.
        /// </summary>
        public static long ElapsedTicks
        {
            get
            {
                return DebugStopwatch.ElapsedTicks;
            }
        }

         /// <summary>
        /// Gets the frequency of the timer as the number of ticks per second. This field is read-only.
        ///            
        /// Returns the Number of ticks which occur each second.
        /// </summary>
        public static long TicksPerSecond
        {
            get
            {
                return Stopwatch.Frequency;
            }
        }

        /// <summary>
        /// Ticks Per Millisecond
        /// </summary>
        public static long TicksPerMillisecond
        {
            get
            {
                // Integer division truncates, so the result is 0 if Frequency is below 1000 (or
                // below 1,000,000 for the microsecond version).
                return Stopwatch.Frequency / 1000;
            }
        }

        /// <summary>
        /// Ticks Per Microsecond
        /// </summary>
        public static long TicksPerMicrosecond
        {
            get
            {
                return Stopwatch.Frequency / 1000000;
            }
        }

        /// <summary>
        /// Ticks Per Microsecond, without the truncation of the whole-number version.
        /// </summary>
        public static double TicksPerMicrosecondDoublePrecision
        {
            get
            {
                return Stopwatch.Frequency / 1000000.0;
            }
        }
    }
}
