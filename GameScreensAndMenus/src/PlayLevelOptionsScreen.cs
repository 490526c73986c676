/*
 * Runs the options screen opened from a level. It builds and loads a PlayLevelOptionsGUI, then
 * wires menu item names to cancel, accept and slider-change handlers. Cancel on any item goes back
 * to the level. Accepting Controls opens controller setup, and accepting the exit item stops
 * rumble and level audio and goes to the title screen. Slider handlers read the slider's current
 * value and store it in the user settings, and the volume handlers also apply it to the audio
 * manager.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using  GameScreensAndMenus;
 
namespace GameScreensAndMenus
{
    class PlayLevelOptionsScreen : Screen
    {
        PlayLevelOptionsGUI gui;
        
        // CONSTRUCTOR
        public PlayLevelOptionsScreen()
        {
            // The GUI is loaded at once, using the spriteBatch inherited from Screen.
            gui = new PlayLevelOptionsGUI(Game1.globalGame);
            gui.LoadContent(spriteBatch);
            HookUpMenuItems();
        }

        // UPDATE
        public override void UpdateScreen_AllTransitionStates(GameTime gameTime, ScreenTransitionState transitionState)
        {
            // Runs in every transition state, so the GUI's transition counter moves with the
            // screen's; the menu gets input only while HasControlFocus is true.
            gui.UpdateFromActiveProfileJoypad(HasControlFocus);
        }

        private void HookUpMenuItems()
        {
            // These names must match the ids given when the menu items were added; each item gets
            // the same cancel handler, so cancel anywhere returns to the level.
            gui.menu.HookUpMenuItemCancel("Volume", BackToPlayingGame);
            gui.menu.HookUpMenuItemCancel("SoundEffects", BackToPlayingGame);
			gui.menu.HookUpMenuItemCancel("Rumble", BackToPlayingGame);
			gui.menu.HookUpMenuItemCancel("Controls", BackToPlayingGame);
            gui.menu.HookUpMenuItemCancel("ReturnToMainMenu", BackToPlayingGame);

            // Only the two text items get accept handlers; the sliders report changes instead.
            gui.menu.HookUpMenuItemAccept("Controls", HaveChosenControllerSetup);
            gui.menu.HookUpMenuItemAccept("ReturnToMainMenu", HaveChosenExitToMenu);

            gui.menu.HookUpSliderHasChange("Volume", MusicVolumeSliderHasMoved);
            gui.menu.HookUpSliderHasChange("SoundEffects", SFXVolumeSliderHasMoved);
			gui.menu.HookUpSliderHasChange("Rumble", RumbleSettingHasChanged);
        }

        private void HaveChosenControllerSetup(Object o, EventArgs ea)
        {
            ScreenManager.RequestScreenChange(ScreenNames.OptionsControllerSetupScreen);
        }

        private void HaveChosenExitToMenu(Object o, EventArgs ea)
        {
			// Rumble is turned off and level audio is stopped before leaving the level for the
			// title screen.
			JoypadRumbeHack.AllRumbleOff();

            ScreenManager.HACK_OptionsScreen_CameFromPlayLevelWindow = false;

            AudioManager.StopLevelMusicAndLevelSounds();
            ScreenManager.RequestScreenChange(ScreenNames.TitleScreen);
        }

        private void MusicVolumeSliderHasMoved(Object o, EventArgs ea)
        {
            // The value is read back from the slider rather than from the event args, then saved
            // and applied at once.
            float newVolume = GetMusicVolume();
            Game1.GameGlobal.GameState.userSettings.SetMusicVolume(newVolume);
			AudioManager.SetMusicVolume(newVolume);
        }

        private void SFXVolumeSliderHasMoved(Object o, EventArgs ea)
        {
            float newVolume = GetSFXVolume();
            Game1.GameGlobal.GameState.userSettings.SetSFXVolume(newVolume);
			AudioManager.SetSFXVolume(newVolume);
        }

		private void RumbleSettingHasChanged(Object o, EventArgs ea)
		{
			bool allowRumble = GetRumbleIsAllowed();
			Game1.GameGlobal.GameState.userSettings.SetCanRumble(allowRumble);
		}
        private void BackToPlayingGame(Object o, MenuItemEventArgs ea)
        {
            ScreenManager.RequestScreenChange(ScreenNames.PlayLevelScreen);

            ScreenManager.HACK_OptionsScreen_CameFromPlayLevelWindow = false;
        }

        public override void OnScreenChangeEnterDerived(GameTime gameTime)
        {
            // Uses the screen's own transition length, so the GUI's transition lasts the same
            // number of frames as the screen's.
            int requiredTransitionInFrames = NumberOfTransitionInFrames;
            gui.StartTransitionIn(requiredTransitionInFrames);

            gui.SetMenuPositionToFirstItem();

            // The camera turns to -20 degrees in steps of 20/60 degrees, about 0.0058 radians per
            // frame.
            float angle = MathHelper.ToRadians(20);
            float rotationPerFrameAboutYAxis = angle / 60;
            ScreenManager.TitleCubes.Director_ChangeCameraAngle(-angle, rotationPerFrameAboutYAxis);
        }

        public override void OnScreenChangeExitDerived(GameTime gameTime)
        {
        }

        public override void TransitionOutBeginning(GameTime gameTime)
        {
            int requiredTransitionOutFrames = NumberOfTransitionOutFrames;
            // Gives the GUI the screen's transition-out length in frames.
            gui.StartTransitionOut(requiredTransitionOutFrames);
        }

        // DRAW

        public override void DrawScreen(GameTime gameTime)
        {
            graphicsDevice.Clear(Color.Black);
            // The title cubes are drawn first and the GUI after them.
            ScreenManager.TitleCubes.Draw(graphicsDevice);

            gui.Draw();
        }

        public float GetSFXVolume()
        {
            // Returns full volume, 1.0, when no slider has this name.
            float volume = 1.0f;
			GUIMenuSlider slider = gui.menu.GetSlider("SoundEffects");
            if (slider != null)
            {
                volume = slider.GetNumericGraphicalSliderValue();
            }
            return volume;
        }

        public float GetMusicVolume()
        {
            float volume = 1.0f;
			GUIMenuSlider slider = gui.menu.GetSlider("Volume");
            if (slider != null)
            {
                volume = slider.GetNumericGraphicalSliderValue();
            }
            return volume;
        }

		public bool GetRumbleIsAllowed()
		{
			bool isAllowed = true;	// On by default - ie. slider in "on/off" mode
			GUIMenuSlider slider = gui.menu.GetSlider("Rumble");
			if (slider != null)
			{
				// A slider value of 0 counts as allowed; the Rumble slider was given the values
				// "On" and then "Off".
				isAllowed = (0 == slider.GetNumericSliderValue());
			}
			return isAllowed;
		}
    }

}
