/*
 * Runs the title screen: the logo and a press-start prompt fade in over the title cube background
 * while the menu theme plays, then an accept press starts a storage device request and, once that
 * finishes, moves to the menu screen. Time on screen is counted per update and drives three XNA
 * Curves that set when each image fades in and when the logo flashes brighter; CycleFloat values
 * add a pulsing glow once the fades are done. Entering the screen resets the timer, curves, glows
 * and request flags, so every visit replays the sequence. Leaving takes two flags, one set when an
 * accept press is taken and one set once the screen change has been requested.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameScreensAndMenus
{
    class TitleScreen : Screen
    {
        private Texture2D organonLogo;
        private Texture2D PressAToStart;
        private SpriteFont pressStartText;
        private QualeTor.CycleFloat glowingPressStart;

        private QualeTor.CycleFloat glowingOrganonLogo;
        private QualeTor.CycleFloat glowingOrganonLogo2;
        private Curve fadeCurvePressStart;
        private Curve fadeCurveOrganonLogo;
        private Curve brightenCurveOrganonLogo;
        /// <summary>
        /// Advanced by 1/60 per update rather than read from GameTime; all three curves are
        /// evaluated against it.
        /// </summary>
        private float numberOfSecondsTheScreenHasBeenActive;
        /// <summary>
        /// Set by an accept press when the guide panel isn't up; while it is true and the request
        /// hasn't been executed, each update polls WaitForDecisionOnStorageDevice.
        /// </summary>
        private bool haveRequestedMenuScreenButIsWaitingOntheSaveCapability;
        /// <summary>
        /// Keeps the menu screen change from being requested more than once per visit.
        /// </summary>
        private bool haveExecutedRequestForMenuScreen;





        public TitleScreen()
            : base()
        {
            this.organonLogo = contentManager.Load<Texture2D>("OrganonLogo");
            this.pressStartText = contentManager.Load<SpriteFont>("HyperionSunset");
            this.PressAToStart = contentManager.Load<Texture2D>("PressAToStart");
            this.numberOfSecondsTheScreenHasBeenActive = 0;
            // Its range of -0.5 to 1.5 is clamped to 0..1 when drawn, so the prompt sits fully
            // dark and fully lit for part of each cycle.
            this.glowingPressStart = new QualeTor.CycleFloat(-0.5f, 1.5f, 0.04f, QualeTor.LoopType.ReverseAtEnd);

            // Multiplies the logo alpha; after ResetToLowerBound it holds 1.0 until it starts
            // updating.
            this.glowingOrganonLogo = new QualeTor.CycleFloat(1.0f, 1.2f, 0.0035f, QualeTor.LoopType.ReverseAtEnd);
            this.glowingOrganonLogo2 = new QualeTor.CycleFloat(0.0f, 1.0f, 0.01f, QualeTor.LoopType.ReverseAtEnd);


            InitialiseFadeInCurves();

            this.haveRequestedMenuScreenButIsWaitingOntheSaveCapability = false;
            this.haveExecutedRequestForMenuScreen = false;
        }



        private void InitialiseFadeInCurves()
        {
            this.fadeCurvePressStart = new Curve();
            this.fadeCurveOrganonLogo = new Curve();
            this.brightenCurveOrganonLogo = new Curve();

            // All three curves hold their last key afterwards because PostLoop is Constant, so
            // later times evaluate to that key's value.
            const float time_for_blend_in = 0.7f;
            {
                const float pressstart_starttime = 3.0f;

                // Prompt alpha factor: 0 until 3 s, rising to 1 by 3.7 s and then held; Keys[2] at
                // 3.7 s is also when UpdateScreen starts the prompt's glow.
                this.fadeCurvePressStart.Keys.Add(new CurveKey(0, 0));
                this.fadeCurvePressStart.Keys.Add(new CurveKey(pressstart_starttime, 0));
                this.fadeCurvePressStart.Keys.Add(new CurveKey(pressstart_starttime + time_for_blend_in, 1));
                this.fadeCurvePressStart.Keys.Add(new CurveKey(pressstart_starttime + time_for_blend_in + 1, 1));

                this.fadeCurvePressStart.PostLoop = CurveLoopType.Constant;
            }

            
            {
                const float organonlogo_starttime = 1;

                // Logo alpha factor: 0 until 1 s, reaching 1 at 1.7 s and held there.
                this.fadeCurveOrganonLogo.Keys.Add(new CurveKey(0, 0));
                this.fadeCurveOrganonLogo.Keys.Add(new CurveKey(organonlogo_starttime, 0));
                this.fadeCurveOrganonLogo.Keys.Add(new CurveKey(organonlogo_starttime + time_for_blend_in, 1f));
                this.fadeCurveOrganonLogo.Keys.Add(new CurveKey(organonlogo_starttime + time_for_blend_in + 1, 1));

                this.fadeCurveOrganonLogo.PostLoop = CurveLoopType.Constant;
            }


            {
                const float server_starttime = 1;

                // Brightness flash: 0 until 1 s, up to 1 at 1.7 s, back to 0 at 1 + 0.7 × 2.5 =
                // 2.75 s; Keys[3] at 2.75 s is when the logo's glow starts cycling.
                this.brightenCurveOrganonLogo.Keys.Add(new CurveKey(0, 0));
                this.brightenCurveOrganonLogo.Keys.Add(new CurveKey(server_starttime, 0));
                this.brightenCurveOrganonLogo.Keys.Add(new CurveKey(server_starttime + time_for_blend_in, 1));
                this.brightenCurveOrganonLogo.Keys.Add(new CurveKey(server_starttime + time_for_blend_in * 2.5f, 0));
                this.brightenCurveOrganonLogo.PostLoop = CurveLoopType.Constant;
            }

        }


        public override void OnScreenChangeEnterDerived(Microsoft.Xna.Framework.GameTime gameTime)
        {
            // Fresh curves and a zeroed timer make every entry replay the fades from the start.
            this.InitialiseFadeInCurves();
            this.numberOfSecondsTheScreenHasBeenActive = 0;
            this.glowingPressStart.ResetToLowerBound();

            this.glowingOrganonLogo.ResetToLowerBound();

            ScreenManager.TitleCubes.Director_ChangeCameraAngle(0, 0.005f);
            AudioManager.PlayMusic_MenuTheme();

            

            // Clearing both flags lets a new accept press start another storage request on this
            // visit.
            this.haveRequestedMenuScreenButIsWaitingOntheSaveCapability = false;
            this.haveExecutedRequestForMenuScreen = false;

        }


        public override void UpdateScreen_AllTransitionStates(GameTime gameTime, ScreenTransitionState transitionState )
        {
            // Adds 1/60 per call whatever gameTime says, so 60 calls make one second of curve
            // time.
            this.numberOfSecondsTheScreenHasBeenActive += 1.0f / 60.0f;

            //Logic - Check if need to go to MainMenu
            if ((((OrganonInput.AnyJoypad).uiInfo.AcceptPressed))
                && this.haveRequestedMenuScreenButIsWaitingOntheSaveCapability == false)
            {
                //force storage version, if applicable
                Game1.GameGlobal.saveGames.GetStorageDevice();


                // If the guide panel is up after the GetStorageDevice call, the request flag stays
                // false so a later accept press tries again; otherwise the flag is set and
                // WaitForDecisionOnStorageDevice takes over.
                if (Game1.GameGlobal.saveGames.IsGuidePanelUp() == true)
                {
                    this.haveRequestedMenuScreenButIsWaitingOntheSaveCapability = false;
                }
                else
                {
                    this.haveRequestedMenuScreenButIsWaitingOntheSaveCapability = true;
                }
            }



            // The prompt's glow only advances once its fade-in is complete at 3.7 s.
            if (this.numberOfSecondsTheScreenHasBeenActive >= this.fadeCurvePressStart.Keys[2].Position)
            {
                this.glowingPressStart.Update();
            }

            // The logo's glow only advances after the brightness flash ends at 2.75 s.
            if (this.numberOfSecondsTheScreenHasBeenActive >= this.brightenCurveOrganonLogo.Keys[3].Position)
            {
                this.glowingOrganonLogo.Update();
            }
            this.glowingOrganonLogo2.Update();

            //b) haveRequestedMenu == true
            if (this.haveRequestedMenuScreenButIsWaitingOntheSaveCapability 
                && this.haveExecutedRequestForMenuScreen == false)
            {
                this.WaitForDecisionOnStorageDevice();
            }







        }


        public override void OnScreenChangeExitDerived(Microsoft.Xna.Framework.GameTime gameTime)
        {
        }


        
        public override void DrawScreen(GameTime gameTime)
        {
            Screen.graphicsDevice.Clear(Color.Black);

            // The cubes are drawn right after clearing to black, so the logo and prompt blend over
            // them.
            ScreenManager.TitleCubes.Draw(Screen.graphicsDevice);

            {
                float xx, yy;
                float origScale;
                int scaledWidth, scaledHeight;
                float halfwidth, halfheight;


                xx = Screen.graphicsDevice.Viewport.Width * 0.5f;
                yy = Screen.graphicsDevice.Viewport.Height * 0.5f;

                // The logo is drawn at 1.3 times its texture size, centred on the viewport, then
                // moved up 90 pixels: 70 plus the -20 of logooffset.
                origScale = 1.3f;
                scaledWidth = (int)(this.organonLogo.Width * origScale);
                scaledHeight = (int)(this.organonLogo.Height * origScale);

                halfwidth = scaledWidth * 0.5f;
                halfheight = scaledHeight * 0.5f;

                // ModulateAlpha and ModulateBrightness set here are replaced by the fade values
                // below before the effect begins.
                ScreenManager.BlendTransitionsAndLogos.CurrentTechnique = ScreenManager.BlendTransitionsAndLogos.Techniques["MultiplyAndAddColour"];
                ScreenManager.BlendTransitionsAndLogos.Parameters["ModulateBrightness"].SetValue(1.0f);
                ScreenManager.BlendTransitionsAndLogos.Parameters["ModulateAlpha"].SetValue(1.0f);
                ScreenManager.BlendTransitionsAndLogos.Parameters["AddBrightness"].SetValue(0.0f);
                ScreenManager.BlendTransitionsAndLogos.Parameters["AddAlpha"].SetValue(0.0f);

                #region fade
                float glow;
                float soft_fade_factor;
                // Alpha is glow times fade; at 1.7 s with the glow still at 1.0 this gives 1.0,
                // and once the glow cycles up toward 1.2 it goes above 1.
                glow = this.glowingOrganonLogo.currentValue * (this.fadeCurveOrganonLogo.Evaluate(this.numberOfSecondsTheScreenHasBeenActive));
                ScreenManager.BlendTransitionsAndLogos.Parameters["ModulateAlpha"].SetValue(glow);



                soft_fade_factor = (this.brightenCurveOrganonLogo.Evaluate(this.numberOfSecondsTheScreenHasBeenActive));
                // Brightness runs 1.0 to 1.3 and back as the flash curve goes 0, 1, 0; at 1.7 s it
                // is 1 × 0.3 + 1 = 1.3.
                ScreenManager.BlendTransitionsAndLogos.Parameters["ModulateBrightness"].SetValue(soft_fade_factor * 0.3f + 1.0f);
                #endregion




                // Immediate sort mode draws the sprite during the Draw call, while the effect pass
                // begun after SpriteBatch.Begin is active, so the effect's shader shades the logo;
                // the prompt block repeats this Begin and End order.
                Screen.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None);
                ScreenManager.BlendTransitionsAndLogos.Begin(SaveStateMode.None);
                ScreenManager.BlendTransitionsAndLogos.CurrentTechnique.Passes[0].Begin();


                const int logooffset = (-20);


                Screen.spriteBatch.Draw(this.organonLogo, new Rectangle((int)(xx - halfwidth), (int)(yy - halfheight) - 70 + (logooffset), scaledWidth, scaledHeight), Color.White);

                Screen.spriteBatch.End();
                ScreenManager.BlendTransitionsAndLogos.CurrentTechnique.Passes[0].End();
                ScreenManager.BlendTransitionsAndLogos.End();



                #region press start
                {
                    float rescalemul;

                    rescalemul = 0.6f;
                    int playstationlogowidth = (int)(this.PressAToStart.Width * rescalemul);
                    int playstationlogoheight = (int)(this.PressAToStart.Height * rescalemul);


                    Screen.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None);

                    #region fade in pressa
                    // Clamping the glow keeps the prompt alpha within 0..1 before the fade curve
                    // scales it; before 3 s the fade is 0, so the prompt stays invisible whatever
                    // the glow is.
                    glow = MathHelper.Clamp(this.glowingPressStart.currentValue, 0, 1) * (this.fadeCurvePressStart.Evaluate(this.numberOfSecondsTheScreenHasBeenActive));
                    ScreenManager.BlendTransitionsAndLogos.Parameters["ModulateAlpha"].SetValue(glow);

                    ScreenManager.BlendTransitionsAndLogos.Parameters["ModulateBrightness"].SetValue(1.0f);
                    ScreenManager.BlendTransitionsAndLogos.Parameters["AddBrightness"].SetValue(0.0f);
                    ScreenManager.BlendTransitionsAndLogos.Parameters["AddAlpha"].SetValue(0.0f);
                    ScreenManager.BlendTransitionsAndLogos.Begin(SaveStateMode.None);
                    ScreenManager.BlendTransitionsAndLogos.CurrentTechnique.Passes[0].Begin();
                    #endregion

                    // Drawn at 0.6 scale, centred horizontally, with its top at a fixed 500 pixels
                    // whatever the viewport height.
                    Screen.spriteBatch.Draw(this.PressAToStart, new Rectangle((int)(xx - (playstationlogowidth / 2)), 500, playstationlogowidth, playstationlogoheight), Color.White);

                    Screen.spriteBatch.End();
                    ScreenManager.BlendTransitionsAndLogos.CurrentTechnique.Passes[0].End();
                    ScreenManager.BlendTransitionsAndLogos.End();
                }
                #endregion




            }
        }




        /// <summary>
        /// Polled every update until the storage selector panel has finished. If no valid device
        /// came back, GotStorageDeviceSelectorPanel_Part2 is called; the scoreboard is loaded only
        /// when a valid device exists and the scoreboard is still empty, so a second visit doesn't
        /// reload it. The menu change is requested whether or not a device was obtained.
        /// </summary>
        private void WaitForDecisionOnStorageDevice()
        {
            if (Game1.GameGlobal.saveGames.haveFinishedWithStorageDeviceSelectorPanel() == true)
            {
                if (Game1.GameGlobal.saveGames.HaveGotValidStorageDevice() == false)
                {
                    //runs useless if HaveGotValidStorageDevice == true already
                    Game1.GameGlobal.saveGames.GotStorageDeviceSelectorPanel_Part2();
                }

                //got storage device, can read
                if (Game1.GameGlobal.saveGames.HaveGotValidStorageDevice() == true)
                {
                    if (Game1.GameGlobal.GameState.scoreBoard.IsEmpty)
                    {
                        Game1.GameGlobal.saveGames.LoadFile(Game1.GameGlobal.GameState.scoreBoard.LoaderFunction);
                    }
                }


                // Marks the request done so polling stops and the change to MenuScreen is
                // requested once.
                this.haveExecutedRequestForMenuScreen = true;
                ScreenManager.RequestScreenChange(ScreenNames.MenuScreen);
            }

        }

        

    }
}
