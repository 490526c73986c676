/*
 * Runs the main menu: it builds a MainMenuGUI, binds each named menu item to a handler, and drives
 * the GUI's transitions over the shared title-cube backdrop. The handlers request a screen change,
 * start play, end the game or open the marketplace. The screen manager calls the enter and exit
 * hooks, the per-frame update and the draw. The update also drops the Buy item once the game is no
 * longer in trial mode.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameScreensAndMenus.World;
using QualeTor;

namespace GameScreensAndMenus
{
    class MenuScreen : Screen
    {
        MainMenuGUI gui;
        /// <summary>
        /// Latch so that the GUI's RemoveBuyOption runs at most once for this screen.
        /// </summary>
        bool haveRemovedBuOptionAlready;

        public MenuScreen()
            : base()
        {
            // The GUI is created and its content loaded with the shared Screen.spriteBatch before
            // HookUpMenuItems, which reaches into gui.menu.
            gui = new MainMenuGUI(Game1.globalGame);
            gui.LoadContent(Screen.spriteBatch);
            HookUpMenuItems();

            haveRemovedBuOptionAlready = false;
        }

        public void RemoveBuyOption()
        {
            if (haveRemovedBuOptionAlready)
            {
                return;
            }

            haveRemovedBuOptionAlready = true;

            gui.RemoveBuyOption();
        }

        public override void UpdateScreen_AllTransitionStates(GameTime gameTime, ScreenTransitionState transitionState)
        {
            // Checked every frame in every transition state, so a trial that ends while the menu
            // is showing loses its Buy item on the next update.
            CheckForLateSignInAndRemoveBuyOption();

            // Input is read from several joypads; HasControlFocus tells the GUI whether this
            // screen currently owns input.
            gui.UpdateFromMultipleJoypads(HasControlFocus);
        }

        private void HookUpMenuItems()
        {
            // Each string must match an item name in the GUI's menu, and the handler runs when
            // that item is accepted.
            gui.menu.HookUpMenuItemAccept("Options", HaveChosenOptions);
            gui.menu.HookUpMenuItemAccept("HowToPlay", HaveChosenHowToPlayScreen);
            gui.menu.HookUpMenuItemAccept("Play", HaveChosenPlay);
            gui.menu.HookUpMenuItemAccept("Highscore", HaveChosenHighScoreScreen);
            gui.menu.HookUpMenuItemAccept("Credits", HaveChosenCreditsScreen);
            gui.menu.HookUpMenuItemAccept("Exit", HaveChosenToEndGame);
            gui.menu.HookUpMenuItemAccept("Buy", HaveChosenToBuy);
        }

        void HaveChosenHowToPlayScreen(object o, EventArgs ea)
        {
            ScreenManager.RequestScreenChange(ScreenNames.HowToPlayScreen);
        }

        void HaveChosenPlay(object o, MenuItemEventArgs ea)
        {
            // ea carries the port of the controller that accepted the item. That profile becomes
            // active before controller settings refresh and before progress is looked up by its
            // anonymous state and gamertag.
            if (ea != null)
            {
                OrganonInput.SetActiveProfileState(ea.PortIndex);
            }
            ScreenManager.UpdateScreensControllerSettings();

            // A player who has finished the first level goes to level select; otherwise level 1 is
            // set, reset and started directly.
            if (Game1.GameGlobal.GameState.HasCompletedTheFirstLevel(OrganonInput.IsAnonymous, OrganonInput.GetGamertagOfActiveProfile()))
            {
                ScreenManager.RequestScreenChange(ScreenNames.LevelSelectScreen);
                return;
            }
            else
            {
                Game1.GameGlobal.GameState.SetLevelToPlay(1);
                Game1.GameGlobal.AIGame1_ResetAndRestartLevel();
                ScreenManager.RequestScreenChange(ScreenNames.PlayLevelScreen);
            }

        }

        void HaveChosenOptions(object o, EventArgs ea)
        {
            ScreenManager.RequestScreenChange(ScreenNames.OptionsScreen);
        }

        void HaveChosenHighScoreScreen(object sender, MenuItemEventArgs ea)
        {
            // As with Play, the accepting controller's profile becomes active before the
            // high-score screen opens.
            if (ea != null)
            {
                OrganonInput.SetActiveProfileState(ea.PortIndex);
            }

            ScreenManager.RequestScreenChange(ScreenNames.HighScoreScreen);
        }

        void HaveChosenCreditsScreen(object o, EventArgs ea)
        {
            ScreenManager.RequestScreenChange(ScreenNames.EndCreditsScreen);
        }

        void HaveChosenToEndGame(object o, EventArgs ea)
        {
            ScreenManager.EndGame();
        }

        void HaveChosenToBuy(object o, MenuItemEventArgs ea)
        {
            if (ea != null)
            {
                BuyNow(ea.PortIndex);
            }
        }

        void BuyNow(PlayerIndex player_index)
        {
            // Opens the marketplace only in trial mode, with a gamer signed in on that controller
            // (SignedInGamers gives null otherwise) whose privileges allow purchases; in every
            // other case the choice does nothing.
            if (Guide.IsTrialMode)
            {
                SignedInGamer signed_in_gamer = Gamer.SignedInGamers[player_index];
                if (signed_in_gamer != null)
                {
                    bool canBuy = signed_in_gamer.Privileges.AllowPurchaseContent;
                    if (canBuy)
                    {
                        Guide.ShowMarketplace(player_index);
                    }
                }
            }
        }

        void CheckForLateSignInAndRemoveBuyOption()
        {
            // While still in trial mode the Buy item stays.
            if (Guide.IsTrialMode == true)
            {
                return;
            }

            RemoveBuyOption();
        }

        public override void OnScreenChangeEnterDerived(GameTime gameTime)
        {
            // Clearing the active profile means the next accepted item decides whose profile is
            // used.
            OrganonInput.SetActiveProfileIndexStateToInactive();
            int NumberOfTransitionIn = NumberOfTransitionInFrames;
            gui.StartTransitionIn(NumberOfTransitionIn);
            
            // 20 degrees is about 0.349 radians, so the camera is sent to -0.349 with a second
            // argument of 0.349/60, about 0.0058.
            float angleValue = MathHelper.ToRadians(20.0f);
            ScreenManager.TitleCubes.Director_ChangeCameraAngle(-angleValue, angleValue / 60.0f);
        }

        public override void OnScreenChangeExitDerived(GameTime gameTime)
        {
        }

        public override void TransitionOutBeginning(GameTime gameTime)
        {
            int NumberOfTransitionOut = NumberOfTransitionOutFrames;
            gui.StartTransitionOut(NumberOfTransitionOut);
        }

        public override void DrawScreen(GameTime gameTime)
        {
            // The backdrop cubes are drawn before the GUI, so the menu appears on top.
            graphicsDevice.Clear(Color.Black);

            ScreenManager.TitleCubes.Draw(graphicsDevice);
            gui.Draw();
        }
    }
}
