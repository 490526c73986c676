/*
 * A level-select screen built around one numeric slider named "LevelSelector". On entering, the
 * slider is set from the furthest level the scoreboard records for the active profile, capped at
 * TrialLevelLimit in trial mode. Accepting restarts the game at the chosen level and asks for the
 * play screen. Cancelling plays a sound and returns to the main menu. Input reaches the GUI only
 * once the screen has fully arrived and has focus.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameScreensAndMenus;


namespace GameScreensAndMenus
{
    class LevelSelectScreen : Screen
    {
        /// <summary>
        /// The highest level a trial player can choose. It is also shown on screen in trial mode.
        /// </summary>
        public const int TrialLevelLimit = 12;
        
        LevelSelectGUI gui;
        public LevelSelectScreen()
        {
            gui = new LevelSelectGUI(Game1.globalGame);
            // The GUI is built and its content loaded before the handlers are attached to the
            // slider by name.
            gui.LoadContent(Screen.spriteBatch);

            HookUpMenuItems();
        }

        void FindGameLevelSaveState()
        {
            var slider = gui.menu.GetSlider("LevelSelector");
            if (slider != null)
            {

                // Lowered to the trial limit only in trial mode
                int trialLimitIndex = 1000;

                
                if (Guide.IsTrialMode)
                {
                    trialLimitIndex = TrialLevelLimit;
                }
              
                // IF IsAnonymousPlayer is true, gamertag shouldn't be used by AIGameScoreBoard code
                bool IsAnonymousPlayer = OrganonInput.IsAnonymous;
                string gamertag = OrganonInput.GetGamertagOfActiveProfile();
      
                // Both the anonymous flag and the gamertag are passed, so the scoreboard decides
                // which of the two it uses.
                int highestLevel =
                    Game1.GameGlobal.GameState.scoreBoard.GetLastLevelReached(IsAnonymousPlayer, gamertag);

                // For example, a recorded level of 20 in trial mode becomes 12. Outside trial mode
                // the cap of 1000 leaves the value unchanged.
                highestLevel = Math.Min(highestLevel, trialLimitIndex);
                // The capped level is passed as both arguments, overriding the 1–10 range the
                // slider was built with.
                slider.Hack_SetSliderRangeAndCurrentValue(highestLevel, highestLevel);
            }
            else
            {
                // Without the slider there is nothing to choose, so the screen leaves for the main
                // menu.
                ScreenManager.RequestScreenChange(ScreenNames.MenuScreen);
            }
        }

        void HookUpMenuItems()
        {
            gui.menu.HookUpMenuItemAccept("LevelSelector", HaveChosenStartLevel);
            gui.menu.HookUpMenuItemCancel("LevelSelector", BackToMainMenu);
        }

        void HaveChosenStartLevel(object o, MenuItemEventArgs ea)
        {
            var slider = gui.menu.GetSlider("LevelSelector");

            if (slider != null)
            {
                int level = slider.GetNumericSliderValue();

                // The level is reset to the chosen value before the screen change is requested.
                Game1.GameGlobal.AIGame1_ResetAndRestartLevel(level);

                ScreenManager.RequestScreenChange(ScreenNames.PlayLevelScreen);
            }
             else
            {
                ScreenManager.RequestScreenChange(ScreenNames.MenuScreen);
            }

        }

        void BackToMainMenu(object o, MenuItemEventArgs ea)
        {
            AudioManager.PlayMenuCancelSound();
            ScreenManager.RequestScreenChange(ScreenNames.MenuScreen);
        }
        

        public override void OnScreenChangeEnterDerived(GameTime gameTime)
        {
            int i = NumberOfTransitionInFrames;
            gui.StartTransitionIn(i);

            float ang = MathHelper.ToRadians(20.0f);
            // Passes −20 degrees in radians, and one sixtieth of that angle as the second
            // argument.
            ScreenManager.TitleCubes.Director_ChangeCameraAngle(-ang, ang / 60);
            // Runs on every entry, so progress made since the last visit shows up in the slider.
            FindGameLevelSaveState();
        }

        public override void OnScreenChangeExitDerived(GameTime gameTime)
        {
        }

        public override void TransitionOutBeginning(GameTime gameTime)
        {
            int i = NumberOfTransitionOutFrames;
            gui.StartTransitionOut(i);
        }

        public override void UpdateScreen_NotIncludingTransitions(GameTime gameTime)
        {
        }

        public override void UpdateScreen_AllTransitionStates(GameTime gameTime, ScreenTransitionState transitionState)
        {
            bool allowInputBecauseScreenArrived = (transitionState == ScreenTransitionState.Arrived);
            // Input is blocked during both transitions and while another screen holds focus.
            bool allowInput = HasControlFocus && allowInputBecauseScreenArrived;
            gui.UpdateFromActiveProfileJoypad(allowInput);
        }

        public override void DrawScreen(GameTime gameTime)
        {
            graphicsDevice.Clear(Microsoft.Xna.Framework.Graphics.Color.Black);

            ScreenManager.TitleCubes.Draw(Screen.graphicsDevice);

            var c = GUITextColour.NotSelected();

            // Only used for the trial-mode message.
            int maxLevels = Game1.GameGlobal.World.blockWorld.GetNumberOfLevelsLoaded();

            float yInfo;

            yInfo = 83.0f;
            
            if (Guide.IsTrialMode)
            {
                Screen.spriteBatch.Begin();
                {
                    Screen.spriteBatch.DrawString(
                    gui.defaultFont,
                    "Trial Mode level limit is " + TrialLevelLimit + "\n"
                + "Unlock game to play all " + maxLevels,
                         new Vector2(96, yInfo),
                         c);
                }
                Screen.spriteBatch.End();
            }
            


            gui.Draw();
        }


    }

    class LevelSelectGUI : GUI
    {
        internal GUIMenu menu;

        internal LevelSelectGUI(Game game) : base(game)
        {
            this.defaultStringNameAndPath = "HyperionSunset";

            // A spacing of 23 holds only until ChangeMenuPosition replaces it with the font's line
            // spacing.
            menu = new GUIMenu(100, 220, 23);
            this.AddItem(menu);


             // Range 1–10 starting at 1, with its value text offset by 500. FindGameLevelSaveState
             // overwrites the range on each entry.
             menu.AddMenuSliderWithNumericValues(
                "LevelSelector", "Level", 1, 10, 1, 500);


            SetFocus(menu);

            InitialiseReadyForDisplay();
        }

        protected override void LoadContentDerived()
        {
            
            menu.LoadContent(contentManager);


            // Must follow content loading, because it reads defaultFont.LineSpacing.
            ChangeMenuPosition();

        }

        public void ChangeMenuPosition()
        {
            int fontSpacing = this.defaultFont.LineSpacing;

            // Relative to its laid-out X, the item's transition offsets are −400 and +100. With
            // the one slider, its timing window is 0 to 0.3.
            float posEnd = 100.0f;
            float posStart = -400.0f;

            float staggerTime = 0.1f;

            float menuItemTransitionTime = 0.3f;

            menu.SetTransitions(
                fontSpacing,
                posStart,
                posEnd,
                staggerTime,
                menuItemTransitionTime);

        }

        public void Hack_ChangeMenuPosition()
        {
            int fontSpacing = this.defaultFont.LineSpacing;

            menu.ResizeAndPosition(fontSpacing,1.5f,new Vector2(80.0f, 220.0f));
        }

        protected override void DrawDerived()
        {
        }

        void ActivateTransitIn(object sender, EventArgs arg)
        {
            // Starts the GUI transition over a fixed 40 frames.
            StartTransitionIn(40);
        }

        void ActivateTransitOut(object sender, EventArgs arg)
        {
            StartTransitionOut(40);
        }
    }
}
