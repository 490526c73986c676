namespace GameScreensAndMenus
{
    using System.Collections.Generic;
    using System.Threading;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.GamerServices;

    using QualeTor;

    using CubeRendererForTitles;
    /// <summary>
    /// This class encapsulates controls all the different screens in the game
    /// It provides various global access pointer to things like graphicsDevice etc.
    /// It has a Initialise method which instantiates all the different screens
    /// It has a Screen changing method, which can sets up the request passing param info, which starts a transition off to the new screen and doing this
    /// It has a Update and Draw (virtual) methods to update and draw the current screen during transitions
    /// </summary>
    internal class ScreenManager
    {
        /// <summary>
        /// Keyed by screen name; every name passed to RequestScreenChange or GetScreen must already
        /// be added here, otherwise the dictionary lookup throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<ScreenNames, Screen> GameScreens = new Dictionary<ScreenNames, Screen>(7);	// 7 screens initially needed
       
        public static Screen CurrentGameScreen = null;
        protected static ScreenNames currentGameScreensName = ScreenNames.NoScreenSetYet;
       
        // used when more than 2 screens on at the time
        public static Screen LastOrLowerGameScreen = null;  // last current screen when a new screen change request comes in
        /// <summary>
        /// Holds the screen that was current before the last change, so it keeps being updated and
        /// drawn underneath until RemoveLowerScreen clears it.
        /// </summary>
        protected static ScreenNames LastOrLowerGameScreensName = ScreenNames.NoScreenSetYet;

        /// <summary>
        /// Set by RequestScreenChange and cleared by ChangeScreen, so the swap happens at the start
        /// of the next Update rather than partway through a frame.
        /// </summary>
        private static bool impendingScreenChange = false;
        public static Screen NextGameScreen = null;
        
        public static ScreenNames NextGameScreenName = ScreenNames.NoScreenSetYet;

        /// <summary>
        /// Sized from the back buffer at startup; the blend passes draw it into a fixed 1280x720
        /// rectangle, which only matches while the back buffer stays at that size.
        /// </summary>
        public static ResolveTexture2D TransitionTexture = null;    // blend transitioning between 2 scenes is done on graphics card (much faster)
        public static Effect BlendTransitionsAndLogos = null;

        public static SpriteBatch spriteBatch = null;       // convenient pointer to the spritebatch
        public static GraphicsDevice graphicsDevice = null; // convenient pointer to the graphics device
        public static ContentManager contentManager = null; // convenient pointer to the content manager

        /// <summary>
        /// finishedLoading is read and written through Interlocked, so 0 means loading is still
        /// running and 1 means everything is loaded.
        /// </summary>
        public static object lockObject1 = new object();
        public static int finishedLoading = 0;
        public static float amountLoaded = 0;
        public static CubeRenderer TitleCubes = new CubeRenderer();
        public static bool HACK_OptionsScreen_CameFromPlayLevelWindow = false;
        public static bool isInTrialMode = true;

         /// <summary>
        ///  Gets called just after Game class load content has finished loading the logo
        /// </summary>
        public static void InitialiseAndLoadLogoScreen(GraphicsDevice graphicsdevice, ContentManager contentmanager, SpriteBatch spritebatch)
        {
            // Screen globals have to be set before any Screen is constructed, because
            // InitialLoadStartScreen loads its logo through contentManager in its constructor.
            Screen.InitialiseGlobals(graphicsdevice, spritebatch, contentmanager);
            spriteBatch = spritebatch;
            graphicsDevice = graphicsdevice;
            contentManager = contentmanager; // just an alias for readability
           
            // The target has to match the back buffer width, height and format, or
            // ResolveBackBuffer into it fails.
            TransitionTexture = new ResolveTexture2D(graphicsDevice, graphicsDevice.PresentationParameters.BackBufferWidth, graphicsDevice.PresentationParameters.BackBufferHeight, 1, graphicsDevice.PresentationParameters.BackBufferFormat);
            BlendTransitionsAndLogos = contentmanager.Load<Effect>("SpriteBatchBlendPixelShader");

            // Only the logo screen is registered at this point; the change it requests does not
            // happen until the first Update, so CurrentGameScreen is still null now.
            GameScreens.Add(ScreenNames.InitialLoadStartScreen, new InitialLoadStartScreen());              
            
            ScreenManager.RequestScreenChange(ScreenNames.InitialLoadStartScreen); // we're always on this one first, after the MSLive logo
            
            // This runs synchronously, so every remaining screen and asset is loaded before
            // LoadContent returns.
            ScreenManager.LoadMainComponents();
        }

        /// <summary>
        ///  Gets called just after Game class load content has finished loading the logo
        /// </summary>
        public static void LoadMainComponents()
        {
            // tell the world to load its levels here
            Game1.GameGlobal.World.blockWorld.LoadLevels(contentManager);
            
            // Dictionary.Add throws on a duplicate key, so calling this method a second time
            // throws.
            GameScreens.Add(ScreenNames.TitleScreen, new TitleScreen());
            GameScreens.Add(ScreenNames.MenuScreen, new MenuScreen());
            GameScreens.Add(ScreenNames.OptionsScreen, new OptionsScreen());
            GameScreens.Add(ScreenNames.OptionsControllerSetupScreen, new ControllerSetupScreen());
            GameScreens.Add(ScreenNames.HowToPlayScreen, new HowToPlayScreen());
            GameScreens.Add(ScreenNames.PlayLevelScreen, new PlayLevelScreen());
            GameScreens.Add(ScreenNames.HighScoreScreen, new HighScoreScreen());
            GameScreens.Add(ScreenNames.EndCreditsScreen, new CreditsScreen());
            GameScreens.Add(ScreenNames.LevelSelectScreen, new LevelSelectScreen());
            GameScreens.Add(ScreenNames.PlayLevelOptionsScreen, new PlayLevelOptionsScreen());

            // 30 frames in and out is half a second at 60 updates per second; RequestScreenChange
            // can override it for one change.
            int tr = 30;
            GameScreens[ScreenNames.TitleScreen].SetNumberOfTransitionFrames(tr, tr);
            GameScreens[ScreenNames.MenuScreen].SetNumberOfTransitionFrames(tr, tr);
            GameScreens[ScreenNames.OptionsScreen].SetNumberOfTransitionFrames(tr, tr);
            GameScreens[ScreenNames.OptionsControllerSetupScreen].SetNumberOfTransitionFrames(tr, tr);
            GameScreens[ScreenNames.HowToPlayScreen].SetNumberOfTransitionFrames(tr, tr);
            GameScreens[ScreenNames.PlayLevelScreen].SetNumberOfTransitionFrames(tr, tr);
            GameScreens[ScreenNames.HighScoreScreen].SetNumberOfTransitionFrames(tr, tr);
            GameScreens[ScreenNames.EndCreditsScreen].SetNumberOfTransitionFrames(tr, tr);
            GameScreens[ScreenNames.LevelSelectScreen].SetNumberOfTransitionFrames(tr, tr);
            GameScreens[ScreenNames.PlayLevelOptionsScreen].SetNumberOfTransitionFrames(tr, tr);

            TitleCubes.LoadContent(graphicsDevice, spriteBatch, contentManager, @"TitleScreenCubes");
            GUIMenuSlider.LoadWidgetGraphics(contentManager);
            
            Game1.GameGlobal.AIGame1_LoadContent();

            // The logo screen polls this flag and does not leave until it reads 1.
            Interlocked.Exchange(ref finishedLoading, 1);  // signal that loading has finished
        }
       
        // test threading method with pausing!
        public static void DrawLoadingMessage()
        {
            // Cycles six clear colours, 0.5 s each, which blocks the calling thread for 3 s in
            // total before it raises the loaded flag.
            Color[] c = new Color[6] { Color.AliceBlue, Color.AntiqueWhite, Color.Aqua, Color.Aquamarine, Color.Azure, Color.Beige };

            foreach (Color col in c)
            {
                graphicsDevice.Clear(col);
                Thread.Sleep(5 * 100);
            }

            Interlocked.Exchange(ref finishedLoading, 1);  // signal that loading has finished
        }


        public static Screen GetScreen(ScreenNames screen_name)
        {
            return GameScreens[screen_name];
        }

        public static void EndGame()
        {
            Microsoft.Xna.Framework.Game game = Game1.globalGame;
            game.Exit();
        }

        public static bool RequestScreenChange(ScreenNames screenName)
        {
            return ScreenManager.RequestScreenChange(screenName, -1);
        }

        /// <summary>
        //// This is a neat method, whereby, we tell the currently active screen, that it's transition out now takes X number of frames
        //// and tell the new screen coming in, that it's transition in now takes X number of frames
        /// </summary>
        public static bool RequestScreenChange(ScreenNames screenName, int transitionFrames)
        {
            // A request for the current screen or for NoScreenSetYet is refused and returns false,
            // so repeating a request every frame does no harm.
            if ((screenName == currentGameScreensName) || (screenName == ScreenNames.NoScreenSetYet)) return false;

            impendingScreenChange = true;

            NextGameScreenName = screenName;
            // A later request made before the next Update replaces this one, so only the last
            // request in a frame takes effect.
            NextGameScreen = GameScreens[screenName];

            // if this is not specified, rather than just changing -0, we use it's own defaults.
            if (transitionFrames >= 0)
            {
                NextGameScreen.SetNumberOfTransitionInFrames(transitionFrames);
                CurrentGameScreen.SetNumberOfTransitionOutFrames(transitionFrames);
            }
            return true;
        }

        private static void ChangeScreen(GameTime gameTime)
        {
            // The outgoing screen becomes the lower screen and keeps being updated and drawn, so
            // its transition out can play underneath the incoming one.
            LastOrLowerGameScreen = CurrentGameScreen;
            LastOrLowerGameScreensName = currentGameScreensName;

            if (CurrentGameScreen != null) CurrentGameScreen.OnScreenChangeLosingFocus(gameTime);

            currentGameScreensName = NextGameScreenName;
            CurrentGameScreen = NextGameScreen; // change to the new screen
            // The new screen has to be assigned before OnScreenChangeEnter, so that code run on
            // entering already sees it as current.
            CurrentGameScreen.OnScreenChangeEnter(gameTime);

            // reset
            NextGameScreenName = ScreenNames.NoScreenSetYet;
            NextGameScreen = null;

            impendingScreenChange = false;
        }

        internal static void RemoveLowerScreen()
        {
            LastOrLowerGameScreen = null;
            LastOrLowerGameScreensName = ScreenNames.NoScreenSetYet;
        }

        /// <summary>
        /// if a new screen is requested, this then makes the transition for arrived back to going 
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            // The change is applied before any update, so the new screen gets its first update in
            // the same frame the change takes effect.
            if (impendingScreenChange) ChangeScreen(gameTime);

            if (LastOrLowerGameScreen != null) LastOrLowerGameScreen.UpdateScreen(gameTime);
            if (CurrentGameScreen != null) CurrentGameScreen.UpdateScreen(gameTime);

            TitleCubes.Update();
        }

        /// <summary>
        //// Draw and blend transitions
        /// </summary>
        public static void Draw(GameTime gameTime)
        {
            if (CurrentGameScreen == null) return;
            bool needToBlend = false;

            if (LastOrLowerGameScreen != null)
            {
                // The lower screen draws first; if it is mid-transition the back buffer is copied
                // to TransitionTexture, and the current screen then draws over it.
                LastOrLowerGameScreen.DrawScreen(gameTime);
                if (LastOrLowerGameScreen.IsTransitioning)
                {
                    ResolveScreenToTransitionBuffer();
                    needToBlend = true;
                }
            }

            // needToBlend can also be set here with no lower screen present, but
            // BlendTransitionBuffer2 returns early in that case and no blend is drawn.
            CurrentGameScreen.DrawScreen(gameTime);
            if (CurrentGameScreen.IsTransitioning)
            {
                needToBlend = true;
            }

            if(needToBlend)
            {
                BlendTransitionBuffer2();
            }
        }

        public static void ClearScreen()
        {
            graphicsDevice.Clear(Color.Black);
        }

        //TitleCubes - have a sep update from within title screen update, so they rotate when we're in the menu/lo
        public static void DrawTitleCubes()
        {
            if (TitleCubes == null) return;
            if ((currentGameScreensName != ScreenNames.TitleScreen) && (currentGameScreensName != ScreenNames.MenuScreen)) return;
            
            // Clearing before the cubes are drawn keeps leftover depth and colour from the last
            // frame out of the render.
            graphicsDevice.Clear(Color.Black); // the dept stuff doesn't clear, but when you draw the other way round, it does!
            TitleCubes.Draw(graphicsDevice);
        }

        public static bool IsCurrentScreen(ScreenNames scrName)
        {
            if (currentGameScreensName == scrName) return true;
            return false;
        }

        public static void ResolveScreenToTransitionBuffer()
        {
            graphicsDevice.ResolveBackBuffer(TransitionTexture);
        }

        public static void BlendTransitionBuffer()
        {
            // get blend ratio from the current screen
            float srcAlpha = CurrentGameScreen.TransitionPercentage;
            // This older single-weight blend is not called from Draw, which uses
            // BlendTransitionBuffer2 instead.
            float modTint = 0.5f;
            float modAlpha = 1.0f;
            float srcoAlpha = 0.2f;

            // blend transition startes to off (and logos when needed
            srcoAlpha = 1f - srcAlpha;

            BlendTransitionsAndLogos.CurrentTechnique = BlendTransitionsAndLogos.Techniques["BlendRenderTarget"];
            BlendTransitionsAndLogos.Parameters["TransitionModulateColour"].SetValue(modTint);
            BlendTransitionsAndLogos.Parameters["TransitionModulateAlpha"].SetValue(modAlpha);
            BlendTransitionsAndLogos.Parameters["TransitionSourceAlpha"].SetValue(srcoAlpha);

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            BlendTransitionsAndLogos.Begin(SaveStateMode.None);

            BlendTransitionsAndLogos.CurrentTechnique.Passes[0].Begin();

            spriteBatch.Draw(TransitionTexture, new Rectangle(0, 0, 1280, 720), Color.White);

            spriteBatch.End();
            BlendTransitionsAndLogos.CurrentTechnique.Passes[0].End();
            BlendTransitionsAndLogos.End();
        }

        public static void BlendTransitionBuffer2()
        {
            if ((CurrentGameScreen == null) || (LastOrLowerGameScreen == null)) return;

            // Each weight is a 0..1 visibility. An arrived screen counts 1, a screen going out
            // counts 1 minus its progress, and a screen coming in counts its progress.
            float top = 0;// get blend ratio from the current screen
            float bot = 0; // get blend ratio from the lower screen

            // A state of None or GoingIn on the lower screen gives a weight of 0, so it drops out
            // of the blend.
            if (LastOrLowerGameScreen.TransitionState == ScreenTransitionState.ScreenNotActive)
            {
                bot = 0f;
            }
            else if (LastOrLowerGameScreen.TransitionState == ScreenTransitionState.Arrived)
            {
                bot = 1f;
            }
            else if (LastOrLowerGameScreen.TransitionState == ScreenTransitionState.GoingIn)
            {
                //nothing, leave full
            }
            else if (LastOrLowerGameScreen.TransitionState == ScreenTransitionState.GoingOut)
            {
                bot = 1f - LastOrLowerGameScreen.TransitionPercentage;
            }

            // A state of None or GoingOut on the current screen gives a weight of 0.
            if (CurrentGameScreen.TransitionState == ScreenTransitionState.ScreenNotActive)
            {
                top = 0f;
            }
            else if (CurrentGameScreen.TransitionState == ScreenTransitionState.Arrived)
            {
                top = 1f;
            }
            else if (CurrentGameScreen.TransitionState == ScreenTransitionState.GoingIn)
            {
                top = CurrentGameScreen.TransitionPercentage;
            }
            else if (CurrentGameScreen.TransitionState == ScreenTransitionState.GoingOut)
            {
                //nothing, leave full
            }

            BlendTransitionBuffer(top, bot);
        }

        public static void BlendTransitionBuffer(float topScreenWeight, float bottomScreenWeight)
        {
            // get blend ratio from the screen weights
            float total = topScreenWeight + bottomScreenWeight;
            // With both weights at 0 the total is 0 and both ratios come out as NaN. Worked
            // example: top 0.25 and bottom 0.75 give a source alpha of 0.75.
            float topRatio = topScreenWeight / total;
            float bottomRatio = bottomScreenWeight / total;

            float modTint = 1f;
            float modAlpha = 1.0f;
            // The resolved texture holds the lower screen, so its share of the total sets the
            // source alpha used in the shader.
            float srcoAlpha = bottomRatio;

            BlendTransitionsAndLogos.CurrentTechnique = BlendTransitionsAndLogos.Techniques["BlendRenderTarget"];
            BlendTransitionsAndLogos.Parameters["TransitionModulateColour"].SetValue(modTint);
            BlendTransitionsAndLogos.Parameters["TransitionModulateAlpha"].SetValue(modAlpha);
            BlendTransitionsAndLogos.Parameters["TransitionSourceAlpha"].SetValue(srcoAlpha);  // B , the other guy

            // SaveState brings back the device states the shader pass changes once the batch ends.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            BlendTransitionsAndLogos.Begin(SaveStateMode.None);

            BlendTransitionsAndLogos.CurrentTechnique.Passes[0].Begin();

            spriteBatch.Draw(TransitionTexture, new Rectangle(0, 0, 1280, 720), Color.White);

            spriteBatch.End();
            BlendTransitionsAndLogos.CurrentTechnique.Passes[0].End();
            BlendTransitionsAndLogos.End();
        }

        internal static void CheckForTrialMode()
        {
            // Re-read from the Guide on each call, because a purchase can end trial mode while the
            // game is running.
            isInTrialMode = Guide.IsTrialMode;
        }

        internal static void RemoveBuyOptionIfItHasAlreadyBeenBought()
        {
            MenuScreen m = ScreenManager.GetScreen(ScreenNames.MenuScreen) as MenuScreen;
            // The buy option is removed only once the game is no longer in trial mode, and only if
            // the menu screen has been registered.
            if ((m != null) && ScreenManager.isInTrialMode == false) {
                m.RemoveBuyOption();
            }
        }

        internal static void UpdateScreensControllerSettings()
        {
            bool gamerIsAnon = OrganonInput.IsAnonymous;
            string gamertag = OrganonInput.GetGamertagOfActiveProfile();
            // The controller scheme is stored per gamertag, with a separate flag for anonymous
            // players, and is cast through int to ControlScheme.
            int cs = Game1.GameGlobal.GameState.scoreBoard.GetControllerScheme(gamerIsAnon, gamertag);

            ControllerSetupScreen c = ScreenManager.GetScreen(ScreenNames.OptionsControllerSetupScreen) as ControllerSetupScreen;
            if (c != null)
            {
                c.SetControlScheme((ControlScheme)cs);
            }
            // The shared user settings and the setup screen are both updated, so the two always
            // agree.
            Game1.GameGlobal.GameState.userSettings.SetControlScheme((ControlScheme)cs);  // move options screen internal state to current

        }
    }
}
