/*
 * Base class for a screen's GUI. It keeps a linked list of items, the one item that gets joypad
 * input, and a transition in or out counted in frames. LoadContent takes the content manager and
 * graphics device from the Game, loads the default font when a path is set, and then runs the
 * derived hook. Each Update advances the transition, runs the derived hook and passes the joypad
 * only to the focused item. Draw runs the derived hook and then draws every item in the order the
 * items were added. Derived classes change this behaviour through the virtual ...Derived hooks and
 * the transition starters.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using GameScreensAndMenus;

namespace GameScreensAndMenus
{
    abstract class GUI
    {
        /// <summary>
        /// Items in the order they were added; Draw visits them in this order.
        /// </summary>
        LinkedList<GUIItem> guiItemsList;

        internal SpriteBatch spriteBatch;

        internal SpriteFont defaultFont;

        internal Game       gameApp;

        internal ContentManager contentManager;

        internal GraphicsDevice graphicsDevice;
        /// <summary>
        /// Asset name of the default font; while it is empty, LoadContent loads nothing and
        /// defaultFont stays null.
        /// </summary>
        protected string        defaultStringNameAndPath;

        /// <summary>
        /// The only item that Update passes joypad input to.
        /// </summary>
        internal GUIItem	    ItemWithFocus;
        internal GUIItemTransitionState transitionState;
        internal int            numberTransitionInFrames;
        internal int            numberTransitionOutFrames;
        /// <summary>
        /// Frames elapsed in the current transition; it is reset to 0 when a transition starts or
        /// ends.
        /// </summary>
        internal int            transitionCounter;

        // Public Methods

        internal GUI(Game game)
        {
            this.guiItemsList       = new LinkedList<GUIItem>();

            this.spriteBatch        = null;
            this.defaultFont        = null;
            this.gameApp            = game;
            this.contentManager     = null;
            this.graphicsDevice     = null;
            this.defaultStringNameAndPath = "";

            this.ItemWithFocus      = null;
            // Starts Arrived, so GetTransitionPosition returns 0 until a Start... method is
            // called.
            this.transitionState    = GUIItemTransitionState.Arrived;
            this.numberTransitionInFrames   = 0;
            this.numberTransitionOutFrames  = 0;
            this.transitionCounter = 0;
        }

        protected virtual void LoadContentDerived()
        {
        }

        internal void LoadContent(SpriteBatch spritebatch)
        {
            this.contentManager = gameApp.Content;
            this.graphicsDevice = gameApp.GraphicsDevice;
            this.spriteBatch    = spritebatch;

            if(defaultStringNameAndPath.Length > 0)
            {
                    defaultFont = contentManager.Load<SpriteFont>(defaultStringNameAndPath);
            }

           // Runs last, so the derived hook can already use the managers, the sprite batch and the
           // font.
           LoadContentDerived();
        }

        protected virtual void UpdateDerived()
        {
        }

        internal void UpdateFromMultipleJoypads(bool hasControlFocus)
        {
            // Takes input merged from all joypads rather than from one profile's pad.
            Joypad joypad = OrganonInput.FilterAllJoypadsForUIInput();
            Update(joypad, hasControlFocus);
        }

        internal void UpdateFromActiveProfileJoypad(bool hasControlFocus)
        {
            Joypad joypad = OrganonInput.GetJoypadForActiveProfile();
            Update(joypad, hasControlFocus);
        }

        internal void Update(Joypad joypad, bool hasControlFocus)
        {
            // The transition moves on before the derived hook runs and whether or not this GUI has
            // control focus.
            UpdateTransitionState();
            UpdateDerived();
            // The focused item gets input only while the caller has control focus; other items get
            // no input here.
            if (ItemWithFocus != null)
            {
                if (hasControlFocus == true)
                {
                    ItemWithFocus.Update(joypad);
                }
            }

            foreach (GUIItem item in guiItemsList)
            {
            }
        }

        protected virtual void DrawDerived()
        {
 
        }

        internal void Draw()
        {
            // Derived drawing runs before any item is drawn.
            DrawDerived();

            foreach (GUIItem item in guiItemsList)
            {
                item.Draw();
            }
        }

        internal void AddItem(GUIItem item)
        {
            // Gives the item a back-reference to this GUI; LinkedList allows duplicates, so adding
            // an item twice lists it twice.
            item.parentGUI = this;
            guiItemsList.AddLast(item);
        }

        internal void RemoveItem(GUIItem item)
        {
            // LinkedList.Remove removes only the first match and returns false if the item is
            // absent; ItemWithFocus is left unchanged.
            guiItemsList.Remove(item);
        }

        internal void RemoveAll()
        {
            guiItemsList.Clear();
        }

        internal void SetFocus(GUIItem focus)
        {
            // Clears the flag on the old item so that it no longer reports focus.
            if (ItemWithFocus != null)
            {
                ItemWithFocus.hasFocus = false;
            }
            ItemWithFocus           = focus;
            ItemWithFocus.hasFocus  = true;

        }

        internal virtual void InitialiseReadyForDisplay()
        {
        }

        internal virtual void StartTransitionIn(int numFrames)
        {
            // Restarting resets the counter to 0 and zeroes the out length, even in the middle of
            // a transition.
            transitionState         = GUIItemTransitionState.GoingIn;
            numberTransitionInFrames= numFrames;
            numberTransitionOutFrames = 0;
            transitionCounter       = 0;
        }

        internal virtual void StartTransitionOut(int numFrames)
        {
            transitionState         = GUIItemTransitionState.GoingOut;
            numberTransitionInFrames= 0;
            numberTransitionOutFrames=numFrames;
            transitionCounter       = 0;
        }

        /// <summary>
        /// Fraction of the transition done: counter divided by frame count. For example, with 40
        /// in-frames and 10 updates it returns 10/40 = 0.25. The counter resets when it reaches the
        /// count, so the value stays below 1, and once Arrived it is 0.
        /// </summary>
        internal float GetTransitionPosition()
        {
            if (transitionState == GUIItemTransitionState.GoingIn)
            {
                float counterForPosition = transitionCounter;
                return counterForPosition / numberTransitionInFrames;
            }
            else if (transitionState == GUIItemTransitionState.GoingOut)
            {
                float counterForPosition = transitionCounter;
                return counterForPosition / numberTransitionOutFrames;
            }
            else
                return 0.0f;
        }

        internal int GetTransitionCounter()
        {
            return transitionCounter;
        }

        // Private Methods

        private void UpdateTransitionState()
        {
            // Each call adds one frame. When the counter reaches the frame count, the state
            // becomes Arrived for both directions; with 40 frames this happens on the 40th Update,
            // and with 0 frames on the first.
            if (transitionState == GUIItemTransitionState.GoingIn)
            {
                transitionCounter++;
                if (transitionCounter >= numberTransitionInFrames)
                {
                    transitionCounter = 0;
                    transitionState = GUIItemTransitionState.Arrived;
                }
            }
            else
                if (transitionState == GUIItemTransitionState.GoingOut)
                {
                    transitionCounter++;
                    if (transitionCounter >= numberTransitionOutFrames)
                    {
                        transitionCounter = 0;
                        transitionState = GUIItemTransitionState.Arrived;
                    }
                }
        }
    }
}
