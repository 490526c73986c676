/*
 * Records one named timing or counter in DebugTimer ticks. StopTiming measures the span since the
 * last start, adds it to a running total and bumps the counter. Once more than ten samples are
 * held, the next stop turns the total into the displayed average and starts a new batch. Because
 * this is a struct, callers must store a modified copy back where it came from.
 */
using System;

namespace QualeTor
{
    internal struct DebugConsoleTimer
    {
        public string Name;

        /// <summary>
        /// Set for counters, so that the display shows only the count.
        /// </summary>
        private bool justDisplayCounter;

        /// <summary>
        /// Updated once per batch, so it stays 0 until the first batch is complete.
        /// </summary>
        private int lastAveragedTickCountDifference;

        private int runningTotal;

        private int numberOfTimingsInRunningTotal;

        private long counter;

        private long startTick;

        private int tickCountDifference;

        internal static DebugConsoleTimer StartNewTimer(string timerName)
        {
            return new DebugConsoleTimer() { Name = timerName, startTick = DebugTimer.ElapsedTicks };
        }

        internal static DebugConsoleTimer StartNewCounter(string counterName)
        {
            return new DebugConsoleTimer() { Name = counterName, startTick = DebugTimer.ElapsedTicks, counter=0, justDisplayCounter=true };
        }

        /// <summary>
        /// Marks the timer as never having been used.
        /// </summary>
        internal void Reset()
        {
            // Overwrites every field with its default, including Name, which becomes null.
            this = new DebugConsoleTimer();
        }

        internal void StartTiming()
        {
            startTick = DebugTimer.ElapsedTicks;
        }

        internal void StopTiming()
        {
            long endTick = DebugTimer.ElapsedTicks;
            tickCountDifference = (int)(endTick - startTick);
            CalculateAverage();
        }

        private void CalculateAverage()
        {
            // On the 12th stop, numberOfTimingsInRunningTotal is 11, so the average is the integer
            // quotient of 11 samples. The 12th span is then added as the first sample of the next
            // batch.
            if (numberOfTimingsInRunningTotal > 10)
            {
                // Calculate average.
                if (DebugTimer.TicksPerSecond > 0)
                {
                    lastAveragedTickCountDifference = runningTotal / numberOfTimingsInRunningTotal;
                }
                else
                {
                    lastAveragedTickCountDifference = 0;
                }
                // Start again.
                runningTotal = 0;
                numberOfTimingsInRunningTotal = 0;
            }
            runningTotal += tickCountDifference;
            numberOfTimingsInRunningTotal++;
            // Each completed timing also bumps the counter, so Counter counts finished timings.
            IncrementCounter();
        }

        internal void IncrementCounter()
        {
            // At Int64.MaxValue the counter drops to 0 before the increment, so the next value is
            // 1.
            if (counter == Int64.MaxValue)
                counter = 0L;
            counter++;
        }

        internal bool JustDisplayCounter
        {
            get { return justDisplayCounter; }
            set { justDisplayCounter = value; }
        }
        
        internal int TimeFromStartToStopMilliSeconds
        {
            // Integer division truncates, so any fraction of a millisecond is dropped.
            get { return tickCountDifference / (int)DebugTimer.TicksPerMillisecond; }
        }

        internal int AveragedTimeFromStartToStopMilliSeconds
        {
            get { return lastAveragedTickCountDifference / (int)DebugTimer.TicksPerMillisecond; }
        }

        internal int TimeFromStartToStopMicroSeconds
        {
            // Dividing by the double-precision tick rate and casting to int truncates to whole
            // microseconds.
            get { return (int)(tickCountDifference / DebugTimer.TicksPerMicrosecondDoublePrecision); }
        }

        internal int AveragedTimeFromStartToStopMicroSeconds
        {
            get { return (int)(lastAveragedTickCountDifference / DebugTimer.TicksPerMicrosecondDoublePrecision); }
        }

        internal long Counter
        {
            get { return counter; }
        }
    }
}
