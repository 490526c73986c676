/*
 * Keeps the named timers and counters for the console's profiling page and draws them. Entries are
 * found by name through ItemDictionary, which gives their index in ItemList. Because entries are
 * structs, each update copies one out, changes it and stores it back. CheckMemoryAllocated runs
 * each frame while the page is shown and samples GC heap size every 61 frames for the heading's
 * Bytes/Sec figure.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace QualeTor
{
    class DebugConsoleTimersContainer : DebugConsoleModeContainer<DebugConsoleTimer>
    {
        private long amountOfMemoryAllocated, amountOfMemoryAllocatedPreviousSecond;
        private long countFrames;

        internal DebugConsoleTimersContainer()
        {
            // Both samples start equal, so the heading shows 0 until the first sample is taken.
            amountOfMemoryAllocatedPreviousSecond = amountOfMemoryAllocated = GC.GetTotalMemory(false);
            countFrames = 0;
        }

        internal override void Draw(SpriteBatch spriteBatch, SpriteFont spriteFont)
        {
            // The difference between the last two heap samples; it can be negative if a collection
            // shrank the heap in between.
            long bytesPerSec = amountOfMemoryAllocated - amountOfMemoryAllocatedPreviousSecond;

            Vector2 stringPosition = new Vector2(ConsoleBackgroundRect.X + 10, ConsoleBackgroundRect.Y + 3);

            spriteBatch.DrawString(spriteFont, "Profiling, Bytes/Sec = " + Convert.ToString(bytesPerSec),
                stringPosition, headingTextColour);

            int itemListCount = ItemList.Count;

            stringPosition.Y += 20;

            Color defaultColour;

            int listIndex, positionInList;

            // The list starts cursorPosInDisplay rows above the selected entry. With itemIndexing
            // 5 and cursorPosInDisplay 2, items 3, 4, 5 and onward are drawn, and item 5 is
            // highlighted on the third row, until maxDisplayable rows or the end of the list.
            for (listIndex = 0, positionInList = itemIndexing - cursorPosInDisplay; ((listIndex < maxDisplayable) && (positionInList < itemListCount)); listIndex++, positionInList++)
            {
                if (itemIndexing == positionInList)
                {
                    defaultColour = selectedTextColour;
                }
                else
                {
                    defaultColour = textColour;
                }

                DebugConsoleTimer timerToDisplay = ItemList[positionInList];

                if ((timerToDisplay.JustDisplayCounter))
                {
                    spriteBatch.DrawString(spriteFont, timerToDisplay.Name + ".Counter" + " = " + timerToDisplay.Counter, stringPosition, defaultColour);
                }
                else
                {
                    // Shows the averaged microseconds, then the latest span in microseconds, then
                    // the latest span in milliseconds.
                    spriteBatch.DrawString(spriteFont, timerToDisplay.Name + " Avg = " + timerToDisplay.AveragedTimeFromStartToStopMicroSeconds + " MicroSecs " +
                        timerToDisplay.TimeFromStartToStopMicroSeconds + " MilliSecs " + timerToDisplay.TimeFromStartToStopMilliSeconds, stringPosition, defaultColour);
                }

                stringPosition.Y += charHeight;
            }
        }

        internal void StartTiming(string thingToTime)
        {
            // Look up thingToTime, if it doesn't exist, then add it.
            if (ItemDictionary.ContainsKey(thingToTime))
            {
                // Record timerStart time.
                int listIndex = ItemDictionary[thingToTime];
                DebugConsoleTimer timerToReStart = ItemList[listIndex];
                timerToReStart.StartTiming();
                // The modified copy must be written back, or the restart would be lost.
                ItemList[listIndex] = timerToReStart;
            }
            else
            {
                // A new timer starts timing as soon as it is created, so the first call for a name
                // both registers it and starts it.
                AddItem(thingToTime, DebugConsoleTimer.StartNewTimer(thingToTime));
            }
        }

        /// <summary>
        /// A stop for a name that was never started is ignored.
        /// </summary>
        internal void StopTiming(string thingToTime)
        {
            // Look up thingToTime, if it doesn't exist, do nothing.
            if (ItemDictionary.ContainsKey(thingToTime))
            {
                // Record runningTimer time.
                int listIndex = ItemDictionary[thingToTime];
                DebugConsoleTimer timerToStop = ItemList[listIndex];
                timerToStop.StopTiming();
                ItemList[listIndex] = timerToStop;
            }
        }

        internal void StartCounting(string thingToCount)
        {
            // Look up thingToCount, if it doesn't exist, then add it.
            if (ItemDictionary.ContainsKey(thingToCount))
            {
                // Increment the counter.
                int listIndex = ItemDictionary[thingToCount];
                DebugConsoleTimer timerToReStart = ItemList[listIndex];
                timerToReStart.IncrementCounter();
                ItemList[listIndex] = timerToReStart;
            }
            else
            {
                // A new counter starts at 0 and is not incremented, so the first call creates it
                // and the second call shows 1.
                AddItem(thingToCount, DebugConsoleTimer.StartNewCounter(thingToCount));
            }
        }

        internal override void HandleUserInput(Keys keyPressed)
        {
            // This page handles only up/down navigation.
            UserInputUpOrDownPressed(keyPressed);
        }

        internal void CheckMemoryAllocated()
        {
            countFrames++;
            // The counter resets on reaching 61, so a new sample is taken every 61st call.
            if (countFrames > 60)
            {
                countFrames = 0;
                amountOfMemoryAllocatedPreviousSecond = amountOfMemoryAllocated;
                amountOfMemoryAllocated = GC.GetTotalMemory(false);
            }
        }
    }
}
