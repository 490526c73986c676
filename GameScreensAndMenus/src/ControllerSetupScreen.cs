/*
 * Shows the controller-setup screen: a joypad picture, labels over its sticks and shoulder
 * buttons, a scheme slider, and behind them title cubes seen from a fighter ship that the player
 * flies with the chosen scheme. Each update passes joypad input to the GUI and, after two seconds,
 * moves the ship. Each draw clears the screen, draws the cubes through a camera taken from the
 * ship, then the picture, the labels and the menu. A slider move writes the scheme to the user
 * settings at once, and cancel stores it per profile and saves to disk only if it changed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Color = Microsoft.Xna.Framework.Graphics.Color;
using Matrix = Microsoft.Xna.Framework.Matrix;
using Quaternion = Microsoft.Xna.Framework.Quaternion;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Vector4 = Microsoft.Xna.Framework.Vector4;

using Microsoft.Xna.Framework.Input;

using CubeRendererForTitles;


namespace GameScreensAndMenus
{
    internal class ControllerSetupScreen : Screen
    {
        /// <summary>
        /// Seconds, at 60 frames per second, before cubes are drawn; the fade curve also stays at
        /// zero until this point.
        /// </summary>
        const float startDrawingBlocksTime = 0.5f;

        Texture2D joypadImage;

        ControllerSetupGUI gui;

        CubeRendererViewFrustumAndCamera CubeRendererViewFrustum;

        /// <summary>
        /// Stays false in this class, so UpdateFromActiveProfileJoypad always receives true.
        /// </summary>
        bool quickTestActive;

        // Ship for deterministic, but looks good, manouvering on the title screen
        FighterForMenus fighterShip;

        /// <summary>
        /// Maps seconds since entering the screen to a cube fade level between 0 and 1.
        /// </summary>
        Curve fadeCurve;
        /// <summary>
        /// Counts update calls since the screen was entered; DrawScreen turns it into seconds by
        /// dividing by 60, and the ship starts flying once it passes 120.
        /// </summary>
        long frameCounter;
		
        SpriteFont font;

        /// <summary>
        /// Each label keeps half its measured size as a draw origin, so the text is centred on the
        /// control point it describes.
        /// </summary>
        TextLocator rollAndPitch;
        TextLocator rollAndPower;
        TextLocator yawAndPitch;
        TextLocator yawAndPower;
        TextLocator Power;
        TextLocator Fire;

        public ControllerSetupScreen() 
        {
            joypadImage = contentManager
                .Load<Texture2D>("ControllerPicture");
            

            this.font = contentManager.Load<SpriteFont>("HyperionSunset");
            

            // The GUI is built and loaded before HookUpMenuItems runs, because hooking looks the
            // slider up by its key.
            gui = new ControllerSetupGUI(Game1.globalGame);
            gui.LoadContent(spriteBatch);
 
            HookUpMenuItems();

            CubeRendererViewFrustum = new CubeRendererViewFrustumAndCamera();
            quickTestActive = false;
            fighterShip = new FighterForMenus();

            fadeCurve = new Microsoft.Xna.Framework.Curve();
            float fadeinTime = 1.0f;
            // Keys give 0 at 0 s, 0 at 0.5 s, 1 at 1.5 s and 1 at 10 s; with the zero tangents
            // these keys get, the value at 1.0 s is exactly 0.5, and Constant post-looping holds 1
            // for any time past 10 s.
            fadeCurve.Keys.Add(new CurveKey(0.0f, 0.0f));
            fadeCurve.Keys.Add(new CurveKey(0.0f + startDrawingBlocksTime, 0.0f));
            fadeCurve.Keys.Add(new CurveKey(0.0f + startDrawingBlocksTime + fadeinTime, 1.0f));
            fadeCurve.Keys.Add(new CurveKey(10.0f, 1.0f));
            fadeCurve.PostLoop = CurveLoopType.Constant;
            frameCounter = 0;

            // The \n puts each pair of axis names on two lines, and the measured centre covers
            // both lines.
            rollAndPitch = new TextLocator(this.font, "Roll\nPitch");
            rollAndPower = new TextLocator(this.font, "Roll\nPower");
            yawAndPitch = new TextLocator(this.font, "Yaw\nPitch");
            yawAndPower = new TextLocator(this.font, "Yaw\nPower");
            Power = new TextLocator(this.font, "Power");
            Fire = new TextLocator(this.font, "Fire");
        }


        public override void UpdateScreen_AllTransitionStates(GameTime gameTime, ScreenTransitionState transitionState)
        {
            // Must react to user input
            gui.UpdateFromActiveProfileJoypad(quickTestActive == false);

            // 120 frames is two seconds at 60 per second, so the ship holds its start position
            // while the screen settles in.
            if (frameCounter > 2 * 60)
            {
                fighterShip.UpdateForControllerSetupScreen();
            }
            frameCounter++;
            
        }

        /// <summary>
        /// Cancel on the slider leaves the screen, and every slider move writes the scheme into the
        /// user settings, which the fighter re-reads each frame, so the preview ship switches
        /// controls at once.
        /// </summary>
        private void HookUpMenuItems()
        {
            gui.menu.HookUpMenuItemCancel("ControlScheme", new MenuItemEventHandler(BackToOptionsScreen));
            gui.menu.HookUpSliderHasChange("ControlScheme", new MenuItemEventHandler(ControlSchemeSliderHasMoved));
        }
        /// <summary>
        /// Round-trips with GetControlScheme only when each scheme's numeric value equals its
        /// slider index, SimpleA at 0 through AdvancedD at 5.
        /// </summary>
        public void SetControlScheme(ControlScheme scheme)
        {
            int sliderValue = (int)scheme;

            GUIMenuSlider slider = gui.menu.GetSlider("ControlScheme");
            slider.Hack_SetSliderCurrentValue(sliderValue);
        }
        
        /// <summary>
        /// Saves first, then plays the cancel sound and returns to whichever options screen opened
        /// this one, as chosen by the shared ScreenManager flag.
        /// </summary>
        private void BackToOptionsScreen(object o, MenuItemEventArgs ea)
        {
            this.SaveControllerSetup();
            if (ScreenManager.HACK_OptionsScreen_CameFromPlayLevelWindow)
            {
                AudioManager.PlayMenuCancelSound();
                
                ScreenManager.RequestScreenChange(ScreenNames.PlayLevelOptionsScreen);
            }
            else
            {
                AudioManager.PlayMenuCancelSound();
                ScreenManager.RequestScreenChange(ScreenNames.OptionsScreen);
            }

        }


        private void ControlSchemeSliderHasMoved(object o, MenuItemEventArgs ea)
        {
            ControlScheme scheme = this.GetControlScheme();
            Game1.GameGlobal.GameState.userSettings.SetControlScheme(scheme);
        }

        /// <summary>
        /// Restarts the two-second delay and the fade timing, and puts the ship back at (0.5, 0.5,
        /// 0.5) with its orientation reset, so each visit starts from the same view.
        /// </summary>
        public override void OnScreenChangeEnterDerived(GameTime gameTime)
        {
            frameCounter = 0;
            fighterShip.SetPosition(new Vector3(0.5f, 0.5f, 0.5f), true);
        }
        public override void OnScreenChangeExitDerived(GameTime gameTime)
        {
        }

        /// <summary>
        /// The scheme is stored per profile, keyed by the anonymous flag and the gamertag; the disk
        /// write happens only when the stored value differs, so leaving without a change costs no
        /// save.
        /// </summary>
        private void SaveControllerSetup()
        {
            bool isAnonymousAndNotSignedIn = OrganonInput.IsAnonymous;
            string gamerTag = OrganonInput.GetGamertagOfActiveProfile();
            ControlScheme oldScheme = (ControlScheme)Game1.GameGlobal.GameState.scoreBoard.GetControllerScheme(isAnonymousAndNotSignedIn, gamerTag);
            ControlScheme newScheme = GetControlScheme();
            if (oldScheme != newScheme)
            {
                Game1.GameGlobal.GameState.scoreBoard.SetControllerScheme(isAnonymousAndNotSignedIn, gamerTag, (int)newScheme);
                Game1.GameGlobal.GameState.SaveGameToDisk();
            }
        }

        public override void TransitionOutBeginning(GameTime gameTime)
        {
            // The GUI slides out over the same number of frames as the screen's own exit
            // transition.
            int stepCount = NumberOfTransitionOutFrames;
            gui.StartTransitionOut(stepCount);

        }

        public override void DrawScreen(GameTime gameTime)
        {
            // Calculation.
            //    There main cube starts coming in at frameCounter 0,
            float time = frameCounter / 60.0f;
            // For example, at frameCounter 90 time is 1.5 s and alpha is 1.5 - 0.75 = 0.75; alpha
            // reaches 0 at frame 180 and is clamped there from then on.
            float alpha = 1.5f - frameCounter / 120.0f;
            if (alpha < 0)
                alpha = 0;
            graphicsDevice.Clear(Color.Black);
            // Before 0.5 s only the cleared background lies behind the picture, and the cube draw
            // is skipped while the screen is going out.
            if (time > startDrawingBlocksTime)
            {
                CubeRendererViewFrustum.SetPosition(
                        fighterShip.OptionsScreenGetEyePosition(), fighterShip.OptionsScreenGetEyeDirection(), fighterShip.OptionsScreenGetEyeUp(), fighterShip.OptionsScreenGetRotation(),alpha);
                
                if (this.TransitionState != ScreenTransitionState.GoingOut)
                {  
                    ScreenManager.TitleCubes.DrawCubes_ControlPadSettingsWindow(
                      graphicsDevice, CubeRendererViewFrustum, fadeCurve.Evaluate(time));
                }
               
            } 
            float centreX;
            float centreY;
            float scaling;
            int scaleMaxX;
            int scaleMaxY;
            float halfScaleX;
            float halfScaleY;
            

            // The picture is drawn at native size, centred horizontally and 50 pixels below the
            // viewport centre; for example, a 1280x720 viewport and an 800x600 image give a
            // rectangle at (240, 110).
            centreX = graphicsDevice.Viewport.Width * 0.5f;
            centreY = graphicsDevice.Viewport.Height * 0.5f;

            scaling = 1.0f;
            scaleMaxX = (int)(joypadImage.Width * scaling);
            scaleMaxY = (int)(joypadImage.Height * scaling);
            halfScaleX = scaleMaxX * 0.5f;
            halfScaleY = scaleMaxY * 0.5f;

			spriteBatch.Begin ();

            // Drawing joypadImage image.
			spriteBatch.Draw(joypadImage, 
				new Rectangle ((int)(centreX - halfScaleX),(int)(centreY - halfScaleY) + 50,  scaleMaxX, scaleMaxY),
				Color.White);

          

            spriteBatch.End();

            // Labels and menu are drawn after the picture so they appear on top of it.
            this.DrawControllerText();

            gui.Draw();
        }

        private void DrawControllerText()
        {
            float textscaling = 1.0f;
            // Both sticks default to the roll/pitch label and both shoulders to fire; each scheme
            // then overrides only the stick labels, and a scheme matched by no branch keeps the
            // defaults.
            ControlScheme scheme = this.GetControlScheme();
            TextLocator leftstickText = this.rollAndPitch;
            TextLocator rightstickText = this.rollAndPitch;

            TextLocator rightShoulderText = this.Fire;
            TextLocator leftShoulderText = this.Fire;

            if (scheme == ControlScheme.AdvancedA)
            {
                leftstickText = this.rollAndPitch;
                rightstickText = this.yawAndPower;
            }
            if (scheme == ControlScheme.AdvancedB)
            {
                leftstickText = this.yawAndPitch;
                rightstickText = this.rollAndPower;
            }
            if (scheme == ControlScheme.AdvancedC)
            {
                leftstickText = this.yawAndPower;
                rightstickText = this.rollAndPitch;
            }
            if (scheme == ControlScheme.AdvancedD)
            {
                leftstickText = this.rollAndPower;
                rightstickText = this.yawAndPitch;
            }
            if (scheme == ControlScheme.SimpleA)
            {
                leftstickText = this.rollAndPitch;
                rightstickText = this.Power;
            }
            if (scheme == ControlScheme.SimpleB)
            {
                leftstickText = this.Power;
                rightstickText = this.rollAndPitch;
            }


            spriteBatch.Begin();
            DrawControllerTextAtControlPoint(ControllerControlPoint.LeftAnalog, leftstickText, textscaling);
            DrawControllerTextAtControlPoint(ControllerControlPoint.RightAnalog, rightstickText, textscaling);
            DrawControllerTextAtControlPoint(ControllerControlPoint.LeftShoulder, leftShoulderText, textscaling);
            DrawControllerTextAtControlPoint(ControllerControlPoint.RightShoulder, rightShoulderText, textscaling);
            spriteBatch.End();
        }
        private void DrawControllerTextAtControlPoint(int iControlPoint, string str,float scale )
        {
            Vector2 position = new Vector2(0,0);
            spriteBatch.DrawString(this.font, str, position, GUITextColour.Selected(), 0.0f,
            new Vector2(0.0f, 0.0f), scale,
                SpriteEffects.None, 0.5f);
        }

        private void DrawControllerTextAtControlPoint(ControllerControlPoint cpName,TextLocator text,float scale )
        {
            // The label's centre is used as the origin, so the middle of the text sits on the
            // control point.
            Vector2 position = GetControllerControlPoint(cpName);
           
            spriteBatch.DrawString(this.font,text.text, position, GUITextColour.Selected(), 0.0f,
            text.centre, scale ,
                SpriteEffects.None, 0.5f);
        }
        /// <summary>
        /// Positions are fixed screen pixels that do not scale with the viewport or the picture; a
        /// control point not listed here yields (0, 0).
        /// </summary>
        private Vector2 GetControllerControlPoint(ControllerControlPoint cp)
        {
            Vector2 position = new Vector2();
            if (cp == ControllerControlPoint.LeftAnalog)
                position= new Vector2(174.0f,434.0f);
            if (cp == ControllerControlPoint.RightAnalog)
                position = new Vector2(1105, 527);
            if (cp == ControllerControlPoint.LeftShoulder)
                position = new Vector2(215.0f,260.0f);
            if (cp == ControllerControlPoint.RightShoulder)
                position = new Vector2(1055.0f, 260.0f);
            return position;
        }

        /// <summary>
        /// Falls back to AdvancedA when the slider is missing or reports a value outside 0 to 5;
        /// otherwise indices 0 to 5 map to SimpleA, SimpleB and AdvancedA through AdvancedD,
        /// matching the slider's label order.
        /// </summary>
        public ControlScheme GetControlScheme()
        {
            ControlScheme scheme = ControlScheme.AdvancedA;
            GUIMenuSlider slider = gui.menu.GetSlider("ControlScheme");
            if (slider != null)
            {
                int sliderVal = slider.GetNumericSliderValue();
                if (sliderVal == 0) scheme = ControlScheme.SimpleA;
                if (sliderVal == 1) scheme = ControlScheme.SimpleB;
                if (sliderVal == 2) scheme = ControlScheme.AdvancedA;
                if (sliderVal == 3) scheme = ControlScheme.AdvancedB;
                if (sliderVal == 4) scheme = ControlScheme.AdvancedC;
                if (sliderVal == 5) scheme = ControlScheme.AdvancedD;
            }

            return scheme;
        }
    }

    // A piece of text together with the centre point of its drawn size
    public class TextLocator
    {
        public string text;
        public Vector2 centre;

        /// <summary>
        /// Halving the measured size gives the origin that centres the text on its draw position;
        /// for example, a 120x60 measurement gives (60, 30).
        /// </summary>
        public TextLocator(SpriteFont font, string str)
        {
            text = str;
            centre = font.MeasureString(str) * 0.5f;
        }
    }
}
