/*
 * Every debug console mode shares one interface for moving the selection, drawing, handling a key
 * and gaining focus, along with layout constants and a single static background rectangle. The
 * generic container stores named items of type T in a list, with a dictionary mapping each name to
 * its list index. It tracks the selected item and which of six visible lines the cursor is on, and
 * draws a scrolling window of the list through DrawList using a caller-supplied text converter.
 * Its Draw, HandleUserInput and HasJustAcquiredFocus do nothing, so a subclass must override them
 * to draw or react to keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace QualeTor
{
    internal abstract class DebugConsoleModeContainer
    {
        protected const int border = 3;
        protected const float charHeight = 17f, charWidth = 13f;
        /// <summary>
        /// Static, so every container shares one rectangle, and each generic constructor resets it
        /// to an empty rectangle; set it after the containers are built.
        /// </summary>
        public static Rectangle ConsoleBackgroundRect;

        // Some Generic Useful Colours
        protected static readonly Color selectedTextColour = Color.LightPink;
        protected static readonly Color textColour = Color.Lavender;
        protected static readonly Color headingTextColour = Color.Bisque;

        internal abstract void MoveToNext();
        internal abstract void MoveToPrevious();

        internal abstract void Draw(SpriteBatch spriteBatch, SpriteFont spriteFont);

        internal abstract void HandleUserInput(Keys keys);

        internal abstract void HasJustAcquiredFocus();
    }

    internal class DebugConsoleModeContainer<T> : DebugConsoleModeContainer
    {
        protected const int maxDisplayable = 6;
        protected const int maxNumericFieldSize = 8;

        /// <summary>
        /// AddItem adds to this dictionary and ItemList together, so each stored value is a valid
        /// index into ItemList.
        /// </summary>
        protected Dictionary<string, int> ItemDictionary;
        protected List<T> ItemList;

        protected int itemIndexing;
        /// <summary>
        /// Kept between 0 and maxDisplayable - 1; itemIndexing - cursorPosInDisplay is the list
        /// index shown on the first visible line.
        /// </summary>
        protected int cursorPosInDisplay; // The line that the visible cursor is on

        protected bool editingNumericField;
        protected int numericFieldCursorPos; // the numeric digit being edited - index of the stringBuilder
        protected System.Text.StringBuilder editNumericFieldString; // int - 8 characters

        #region CTOR and GENERAL METHODS
        public DebugConsoleModeContainer()
        {
            ItemDictionary = new Dictionary<string, int>();
            ItemList = new List<T>();

            itemIndexing = 0;
            cursorPosInDisplay = 0;
            editingNumericField = false;
            numericFieldCursorPos = 0;

            editNumericFieldString = new StringBuilder(maxDisplayable);
            ConsoleBackgroundRect = new Rectangle();
        }

        internal override void MoveToNext()
        {
            int ArraySize = ItemDictionary.Count;
            if (itemIndexing < ArraySize - 1)
            {
                itemIndexing++;
                if (cursorPosInDisplay < maxDisplayable - 1)
                    cursorPosInDisplay++;
            }
        }
        internal override void MoveToPrevious()
        {
            if (itemIndexing > 0)
            {
                itemIndexing--;
                if (cursorPosInDisplay > 0)
                    cursorPosInDisplay--;
            }
        }

        /// <summary>
        /// An existing name keeps its slot and only its value is replaced, so list order and the
        /// current selection are unaffected; a new name takes the next list index.
        /// </summary>
        internal void AddItem(string Name, T item)
        {
            if (ItemDictionary.ContainsKey(Name))
            {
                ItemList[ItemDictionary[Name]] = item;
            }
            else
            {
                ItemDictionary.Add(Name,ItemList.Count);
                ItemList.Add(item);
            }
        }
        /// <summary>
        /// An unknown name gives default(T), which for a value type looks like a real zeroed item;
        /// use DoesContainItem to tell the two apart.
        /// </summary>
        internal T GetItem(string Name)
        {
            if (ItemDictionary.ContainsKey(Name))
            {
                return ItemList[ItemDictionary[Name]];
            }

            return default(T);
        }
        internal bool DoesContainItem(string Name)
        {
            return ItemDictionary.ContainsKey(Name);
        }
        internal override void Draw(SpriteBatch spriteBatch, SpriteFont spriteFont)
        {
        }

        /// <summary>
        /// Draws the heading, then up to maxDisplayable items from the one at the top of the view,
        /// one a line, with the selected one highlighted.
        /// </summary>
        protected void DrawList(SpriteBatch spriteBatch, SpriteFont spriteFont, string heading, Converter<int, string> itemText)
        {
            Vector2 stringPosition = new Vector2(ConsoleBackgroundRect.X + 10, ConsoleBackgroundRect.Y + 3);
            spriteBatch.DrawString(spriteFont, heading, stringPosition, headingTextColour);
            stringPosition.Y += 20;

            for (int listIndex = 0, positionInList = itemIndexing - cursorPosInDisplay;
                (listIndex < maxDisplayable) && (positionInList < ItemList.Count); listIndex++, positionInList++)
            {
                spriteBatch.DrawString(spriteFont, itemText(positionInList), stringPosition,
                    positionInList == itemIndexing ? selectedTextColour : textColour);
                stringPosition.Y += charHeight;
            }
        }
        #endregion

        #region INPUT
        internal override void HandleUserInput(Keys keyPressed)
        {
            
        }

        internal override void HasJustAcquiredFocus()
        {
        }
        #endregion
        #region HELPER METHODS

        /// <summary>
        /// The User Input for Up or Down Keys
        /// </summary>
        /// <param name="keyPressed">The kyoad key pressed</param>
        protected internal void UserInputUpOrDownPressed(Keys keyPressed)
        {
            // Same stepping and scrolling as MoveToNext and MoveToPrevious, with Down or A moving
            // forward and Up or Q moving back; any other key changes nothing.
            int ArraySize = ItemList.Count;
            if (keyPressed == Keys.Down || keyPressed == Keys.A)
            {
                if (itemIndexing < ArraySize - 1)
                {
                    itemIndexing++;
                    if (cursorPosInDisplay < maxDisplayable - 1)
                        cursorPosInDisplay++;
                }
            }
            if (keyPressed == Keys.Up || keyPressed == Keys.Q)
            {
                if (itemIndexing > 0)
                {
                    itemIndexing--;
                    if (cursorPosInDisplay > 0)
                        cursorPosInDisplay--;
                }
            }
        }
        #endregion

    }
}
