/*
 * Runs a level. Every update forwards to the game's update and every draw to the game's draw.
 * Pressing Start opens the options screen and pauses the level, unless the world reports a
 * non-pausable place. The level is unpaused when the transition in ends, which covers returning
 * from options. Leaving turns all rumble off and, unless options was opened from here, stops level
 * music and sounds.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameScreensAndMenus;

namespace GameScreensAndMenus
{
    class PlayLevelScreen : Screen
    {

        public PlayLevelScreen()
        {
            HookUpMenuItems();
        }

        void HookUpMenuItems()
        {
        }

        void ChangeScreenToOptions()
        {
            // Paused before the screen change is requested, so the level stays still while options
            // is shown.
            Game1.GameGlobal.GameState.PauseLevel();

            ScreenManager.RequestScreenChange(ScreenNames.PlayLevelOptionsScreen);
            
            // OnScreenChangeExitDerived reads this flag to keep level audio playing while options
            // is open.
            ScreenManager.HACK_OptionsScreen_CameFromPlayLevelWindow = true;

        }


        public override void OnScreenChangeEnterDerived(GameTime gameTime)
        {
        }

        public override void OnScreenChangeExitDerived(GameTime gameTime)
        {
            JoypadRumbeHack.AllRumbleOff();
            if (!ScreenManager.HACK_OptionsScreen_CameFromPlayLevelWindow)
            {
                // We want to keep playing level sounds when
                // options screen has been opened
                AudioManager.StopLevelMusicAndLevelSounds();
            }
        }

        public override void TransitionOutBeginning(GameTime gameTime)
        {
            JoypadRumbeHack.AllRumbleOff();
        }


        public override void TransitionInEnded(GameTime gameTime)
        {
            // Resumes the level only after this screen has fully arrived.
            Game1.GameGlobal.GameState.UnPauseLevel();
        }

        public override void UpdateScreen_AllTransitionStates(GameTime gameTime, ScreenTransitionState transitionState)
        {
            // The game keeps updating in every transition state, not only once the screen has
            // arrived.
            UpdateGame(gameTime, transitionState);
        }

        public override void UpdateScreen_NotIncludingTransitions(GameTime gameTime)
         {
        }

        public override void DrawScreen(GameTime gameTime)
        {
            Game1.GameGlobal.AIGame1_Draw(gameTime);
        }



        void UpdateGame(GameTime gameTime, ScreenTransitionState transitionState)
        {
            // Start is checked before the game update, so the pause request is made in the same
            // frame it is pressed.
            if (OrganonInput.ActiveProfileJoypad.uiInfo.StartButtonPressed)
            {
                if (!Game1.GameGlobal.World.IsInUserNonPausablePlace())
                {
                    ChangeScreenToOptions();
                }
            }


            


            Game1.GameGlobal.AIGame1_Update(gameTime);
        }



    }
}
