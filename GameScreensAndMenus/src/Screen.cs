/*
 * Base class for game screens that runs a frame-counted transition state machine around virtual
 * hooks for derived screens. OnScreenChangeEnter gives focus, resets both counters and moves to
 * GoingIn, or straight to Arrived when no in-frames are set. UpdateScreen advances the counters on
 * each call and dispatches to the matching hook. OnScreenChangeLosingFocus starts GoingOut, or
 * exits at once when no out-frames are set. Either path ends in ScreenNotActive, the exit hook and
 * ScreenManager.RemoveLowerScreen. The static device, sprite batch and content manager are shared
 * by every screen and set by InitialiseGlobals.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace GameScreensAndMenus
{
    class Screen
    {
        #region Member Variables
        /// <summary>
        /// Shared by all screens and null until InitialiseGlobals is called.
        /// </summary>
        public static SpriteBatch spriteBatch = null;
        public static GraphicsDevice graphicsDevice = null;
        public static Microsoft.Xna.Framework.Content.ContentManager contentManager = null;

        ScreenTransitionState transitionState;
        /// <summary>
        /// The counters count UpdateScreen calls, not time; the end values stay 0 unless set, which
        /// makes both transitions instant.
        /// </summary>
        int transitionInCounter, endTransitionInAt, transitionOutCounter, endTransitionOutAt;
        bool hasControlFocus;

        #endregion

        #region Public Properties
        public int NumberOfTransitionOutFrames { get { return this.endTransitionOutAt; } }
        public int NumberOfTransitionInFrames { get { return this.endTransitionInAt; } }

        public bool HasControlFocus { get { return this.hasControlFocus; } }
        public bool IsTransitioning { get { return transitionState == ScreenTransitionState.GoingOut || transitionState == ScreenTransitionState.GoingIn; } }
        public ScreenTransitionState TransitionState { get { return transitionState; } }

        public float TransitionPercentage
        {
            get
            {
                // For example, 3 of 10 in-frames done gives 0.3; ScreenNotActive gives 0.
                if (this.TransitionState == ScreenTransitionState.Arrived)
                {
                    return 1;
                }
                else if (this.TransitionState == ScreenTransitionState.GoingIn)
                {
                    return (float)transitionInCounter / endTransitionInAt;
                }
                else if (this.TransitionState == ScreenTransitionState.GoingOut)
                {
                    return (float)transitionOutCounter / endTransitionOutAt;
                }
                else
                {
                    return 0;
                }
            }
        }
        #endregion

        public static void InitialiseGlobals(GraphicsDevice graphicsdevice, SpriteBatch spritebatch, Microsoft.Xna.Framework.Content.ContentManager contentmanager)
        {
            Screen.spriteBatch = spritebatch;
            Screen.graphicsDevice = graphicsdevice;
            Screen.contentManager = contentmanager;
        }

        #region Constructors/Destructors/Initialisers

        public Screen()
        {
            // New screens start inactive, without focus and with zero-length transitions.
            transitionState = ScreenTransitionState.ScreenNotActive;
            transitionInCounter = 0;
            endTransitionInAt = 0;
            transitionOutCounter = 0;
            endTransitionOutAt = 0;
            hasControlFocus = false;
        }

        public void SetNumberOfTransitionFrames(int numberOfFramesIn, int numberOfFramesOut)
        {
            this.endTransitionInAt = numberOfFramesIn;
            this.endTransitionOutAt = numberOfFramesOut;
        }

        public void SetNumberOfTransitionInFrames(int numberOfFramesIn)
        {
            this.endTransitionInAt = numberOfFramesIn;
        }

        public void SetNumberOfTransitionOutFrames(int numberOfFramesOut)
        {
            this.endTransitionOutAt = numberOfFramesOut;
        }
        
        private void LosingFocus()
        {
            SetFocus(false);
        }

        public void SetFocus(bool hasControl)
        {
            this.hasControlFocus = hasControl;
        }

        public void RouteInMainGameObjects()
        {

        }

        #endregion

        #region Destroy/Initialise/Load/Unload
        
        protected virtual void Initialise()
        {

        }

        protected virtual void LoadGraphicsContent(bool loadAllContent)
        {

        }
        #endregion

        public void OnScreenChangeExit(GameTime gameTime)
        {
            // Only runs the derived exit hook; unlike the losing-focus path, it changes neither
            // the state nor focus.
            OnScreenChangeExitDerived(gameTime);
        }

        public void OnScreenChangeLosingFocus(GameTime gameTime)
        {
            SetFocus(false);

            // With out-frames set, the screen keeps running through UpdateScreen until the count
            // completes. Otherwise it is deactivated, notified and removed within this call.
            // transitionOutCounter is not reset here, only in OnScreenChangeEnter.
            if (this.endTransitionOutAt > 0)
            {
                this.transitionState = ScreenTransitionState.GoingOut;
                this.TransitionOutBeginning(gameTime);
            }
            else
            {
                this.transitionState = ScreenTransitionState.ScreenNotActive;
                this.OnScreenChangeExitDerived(gameTime);
                ScreenManager.RemoveLowerScreen();
            }
        }

        public void OnScreenChangeEnter(GameTime gameTime)
        {
            SetFocus(true);
            // Both counters restart, so a screen re-entered during an earlier transition begins
            // its in-transition at frame 0.
            transitionInCounter = 0;
            transitionOutCounter = 0;
            if (this.endTransitionInAt > 0)
            {
                this.transitionState = ScreenTransitionState.GoingIn;
            }
            else
            {
                this.transitionState = ScreenTransitionState.Arrived;
            }
            // The derived enter hook runs after the state is set, so it sees TransitionState as
            // GoingIn or Arrived.
            OnScreenChangeEnterDerived(gameTime);
        }

        #region Derived Functions

        public virtual void OnScreenChangeExitDerived(GameTime gameTime)
        { }

        public virtual void OnScreenChangeEnterDerived(GameTime gameTime)
        { }

        #endregion

        #region Update and Draw

        public virtual void TransitionInEnded(GameTime gameTime)
        {

        }

        public virtual void TransitionOutBeginning(GameTime gameTime)
        {

        }

        public virtual void UpdateScreen_TransitioningIn(GameTime gameTime, float percentDone, int currentTransitionFrame, int lastTransitionFrame)
        {

        }

        public virtual void UpdateScreen_TransitioningOut(GameTime gameTime, float percentDone, int currentTransitionFrame, int lastTransitionFrame)
        {

        }

        public virtual void UpdateScreen_AllTransitionStates(GameTime gameTime, ScreenTransitionState transitionState)
        {

        }

        public virtual void UpdateScreen_NotIncludingTransitions(GameTime gameTime)
        {

        }

        //This is final! No overrides
        public void UpdateScreen(GameTime gameTime)
        {
            // The new state is held aside and stored only after the switch. TransitionInEnded and
            // OnScreenChangeExitDerived therefore run while TransitionState still reports the old
            // state, and UpdateScreen_AllTransitionStates then receives the new one.
            ScreenTransitionState newState = this.transitionState;

            switch (transitionState)
            {
                case ScreenTransitionState.Arrived:
                    // Only Arrived runs the ordinary per-update hook; transitioning screens get
                    // their own hooks instead.
                    UpdateScreen_NotIncludingTransitions(gameTime);
                    break;

                case ScreenTransitionState.GoingIn:
                    // The fraction is taken before the counter increments, so the hook never sees
                    // 1. With 4 in-frames it gets 0, 0.25, 0.5 and 0.75, and the fourth call then
                    // switches to Arrived.
                    UpdateScreen_TransitioningIn(gameTime, (float)transitionInCounter / endTransitionInAt, transitionInCounter, endTransitionInAt);
                    transitionInCounter++;
                    if (transitionInCounter >= endTransitionInAt)
                    {
                        newState = ScreenTransitionState.Arrived;
                        TransitionInEnded(gameTime);
                    }
                    break;

                case ScreenTransitionState.GoingOut:
                    // Counts the same way as the in-transition; on the last out-frame the exit
                    // hook runs and ScreenManager.RemoveLowerScreen is called before the state
                    // becomes ScreenNotActive.
                    UpdateScreen_TransitioningOut(gameTime, (float)transitionOutCounter / endTransitionOutAt, transitionOutCounter, endTransitionOutAt);
                    transitionOutCounter++;
                    if (transitionOutCounter >= endTransitionOutAt)
                    {
                        newState = ScreenTransitionState.ScreenNotActive;
                        OnScreenChangeExitDerived(gameTime);
                        ScreenManager.RemoveLowerScreen();
                    }
                    break;
                // An inactive screen does nothing here but still receives
                // UpdateScreen_AllTransitionStates below.
                case ScreenTransitionState.ScreenNotActive:
                    break;
            }
            this.transitionState = newState;
            UpdateScreen_AllTransitionStates(gameTime, this.transitionState);
        }

        public virtual void DrawScreen(GameTime gameTime)
        {

        }

        #endregion
    }
}
