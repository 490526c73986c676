/*
 * Hosts the options menu as a screen. Each update it forwards joypad input to OptionsGUI, and it
 * wires menu events to handlers. Slider changes write straight into the shared user settings, and
 * volume changes also go to AudioManager. Cancelling on any item returns to the main menu, and
 * accepting Controls moves to the controller setup screen. Entering starts the GUI transition and
 * turns the title cubes' camera. The getters expose the current slider values so UserSettings can
 * read them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics ;
using Microsoft.Xna.Framework.Content ;
using Microsoft.Xna.Framework.Input ;
using Microsoft.Xna.Framework.Audio;

namespace GameScreensAndMenus
{
    class OptionsScreen : Screen
    {
        OptionsGUI   gui;

        public OptionsScreen()
        {
            gui = new OptionsGUI(Game1.globalGame);
            gui.LoadContent(spriteBatch);
            // Handlers are looked up by the item keys given in OptionsGUI, so the keys here must
            // match those names.
            HookUpMenuItems();
        }

        public override void UpdateScreen_AllTransitionStates(GameTime gameTime, ScreenTransitionState transitionState)
        {
            // the input for the current screen is checked
            gui.UpdateFromMultipleJoypads(HasControlFocus);
        }

        private void HookUpMenuItems()
        {
            // Every item gets the same cancel handler, so backing out works from whichever item
            // has focus.
            gui.menu.HookUpMenuItemCancel("Volume", new MenuItemEventHandler(BackToMainMenu));
            gui.menu.HookUpMenuItemCancel("SoundEffects", new MenuItemEventHandler(BackToMainMenu));
            gui.menu.HookUpMenuItemCancel("Rumble", new MenuItemEventHandler(BackToMainMenu));
            gui.menu.HookUpMenuItemCancel("Controls", new MenuItemEventHandler(BackToMainMenu));

            gui.menu.HookUpMenuItemAccept("Controls", new MenuItemEventHandler(HaveChosenControllerSetup));
            
            gui.menu.HookUpSliderHasChange("Volume", new MenuItemEventHandler(MusicVolumeSliderHasMoved));
            gui.menu.HookUpSliderHasChange("SoundEffects", new MenuItemEventHandler(SFXVolumeSliderHasMoved));
            gui.menu.HookUpSliderHasChange("Rumble", new MenuItemEventHandler(RumbleSettingHasChanged));
        }
        private void HaveChosenControllerSetup(object o, MenuItemEventArgs ea)
        {
            // When there are no event args, the active profile is left as it was before the screen
            // changes.
            if (ea != null)
            {
                OrganonInput.SetActiveProfileState(ea.PortIndex);
            }

            // Controller settings are refreshed before the change request so that the setup screen
            // opens with the current profile.
            ScreenManager.UpdateScreensControllerSettings();
            ScreenManager.RequestScreenChange(ScreenNames.OptionsControllerSetupScreen);
        }
        private void HaveChosenStart(object o, EventArgs ea)
        {
            ScreenManager.RequestScreenChange(ScreenNames.TitleScreen);
        }

        private void HaveChosenExit(object o, EventArgs ea)
        {
            ScreenManager.EndGame();
        }

        private void MusicVolumeSliderHasMoved(object o, EventArgs ea)
        {
            // The new volume is stored in the settings and applied to audio at once, so the player
            // hears it while the slider moves.
            float volume;
            volume = GetMusicVolume();
            Game1.GameGlobal.GameState.userSettings.SetMusicVolume(volume);
            AudioManager.SetMusicVolume(volume);
        }
        private void SFXVolumeSliderHasMoved(object o, EventArgs ea)
        {
            float volume;
            volume = GetSFXVolume();
            Game1.GameGlobal.GameState.userSettings.SetSFXVolume(volume);
            AudioManager.SetSFXVolume(volume);
        }

        private void RumbleSettingHasChanged(object o, EventArgs ea)
        {
            // Only the setting is stored here. JoypadRumbeHack reads GetCanRumble every frame, so
            // the change takes effect on the next update.
            bool allowed;
            allowed = GetRumbleIsAllowed();
            Game1.GameGlobal.GameState.userSettings.SetCanRumble(allowed);
        }

        private void BackToMainMenu(object o, MenuItemEventArgs ea)
        {
            AudioManager.PlayMenuCancelSound();
            ScreenManager.RequestScreenChange(ScreenNames.MenuScreen);
        }

        public override void OnScreenChangeEnterDerived(GameTime gameTime)
        {
            // Clears the active profile on entry, so a profile is chosen again by whichever pad
            // accepts Controls.
            OrganonInput.SetActiveProfileIndexStateToInactive();
            int framesTransition = NumberOfTransitionInFrames;            
            gui.StartTransitionIn(framesTransition);

            // set up for the spin
            float ang = MathHelper.ToRadians(20); 
            ScreenManager.TitleCubes.Director_ChangeCameraAngle(-ang, ang/60.0f);
       }

        public override void OnScreenChangeExitDerived(GameTime gameTime)
        {
          
        }

        public override void TransitionOutBeginning(GameTime gameTime)
        {
           int framesTransition = NumberOfTransitionOutFrames;            
           gui.StartTransitionOut(framesTransition);
        }

        public override void DrawScreen(GameTime gameTime)
        {
            // The order is clear, then the title cubes, then the GUI, so the menu draws over the
            // cube backdrop.
            graphicsDevice.Clear(Color.Black );    
            ScreenManager.TitleCubes.Draw(graphicsDevice);

            gui.Draw();
        }

        public float GetSFXVolume()
        {
            // Falls back to full volume when no slider with this key exists.
            float volume = 1.0f;
            GUIMenuSlider s = gui.menu.GetSlider("SoundEffects");
            if ( s != null )
            {
               volume = s.GetNumericGraphicalSliderValue(); 
            }
            return volume;
        }

        public float GetMusicVolume()
        {
            float volume = 1.0f;
            GUIMenuSlider s = gui.menu.GetSlider("Volume");
            if ( s != null )
            {
               volume = s.GetNumericGraphicalSliderValue(); 
            }
            return volume;
        }

        public bool  GetRumbleIsAllowed()
        {
            // Defaults to allowed. Otherwise only the slider's first value, "On", counts as
            // allowed.
            bool allowed = true;
            GUIMenuSlider s = gui.menu.GetSlider("Rumble");
            if ( s != null )
            {
               allowed = ( 0 == s.GetNumericSliderValue() ); 
            }
            return allowed;
        }
    }
}
