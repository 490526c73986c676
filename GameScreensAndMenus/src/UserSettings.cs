/*
 * Holds the player's control scheme, volumes and rumble flag, starting at AdvancedA, full volume
 * and rumble on. Values are set one at a time through the setters, or pulled in bulk from the
 * options and controller setup screens. Pulling the volumes also pushes them to AudioManager.
 */
namespace GameScreensAndMenus
{
    public class UserSettings
    {
        ControlScheme controlScheme;

        float sfxVolume;
        float musicVolume;
        bool rumbleOn;

        public UserSettings()
        {
            // default defaults
            controlScheme = ControlScheme.AdvancedA;
            sfxVolume = 1.0f;
            musicVolume = 1.0f;
            rumbleOn = true;
        }

        public ControlScheme GetControlScheme()
        {
            return controlScheme;
        }

        public void SetControlScheme(ControlScheme scheme)
        {
            controlScheme = scheme;
        }

        public float GetSFXVolume()
        {
            return sfxVolume;
        }

        public void SetSFXVolume(float vol)
        {
            sfxVolume = vol;
        }

        public float GetMusicVolume()
        {
            return musicVolume;
        }

        public void SetMusicVolume(float vol)
        {
            musicVolume = vol;
        }

        public bool GetCanRumble()
        {
            return rumbleOn;
        }

        public void SetCanRumble(bool canRumble)
        {
            rumbleOn = canRumble;
        }

        public void GetAllUserSettingsFromMenus()
        {
            GetUserSettingsFromOptionsScreen();
            GetUserSettingsFromControllerSetupScreen();
        }

        private void GetUserSettingsFromControllerSetupScreen()
        {
            Screen screen = ScreenManager.GetScreen(ScreenNames.OptionsControllerSetupScreen);
            ControllerSetupScreen castScreen = screen as ControllerSetupScreen;
            // The as cast gives null when the registered screen is missing or of another type, and
            // the stored scheme is then left unchanged.
            if (castScreen == null)
            {
                return;
            }

            ControlScheme scheme = castScreen.GetControlScheme();
            SetControlScheme(scheme);
        }

       private void GetUserSettingsFromOptionsScreen()
        {
            Screen screen = ScreenManager.GetScreen(ScreenNames.OptionsScreen);
            OptionsScreen castScreen = screen as OptionsScreen;
            if (castScreen == null)
            {
                return;
            }

            // Reads the live slider values. Where a slider is missing, the screen's getters fall
            // back to full volume and rumble allowed.
            sfxVolume   = castScreen.GetSFXVolume();
            musicVolume = castScreen.GetMusicVolume();
            rumbleOn    = castScreen.GetRumbleIsAllowed();
            // Unlike the individual setters, this path also applies the volumes to AudioManager.
            // Rumble needs no push, because JoypadRumbeHack checks GetCanRumble each frame.
            AudioManager.SetSFXVolume(sfxVolume);
            AudioManager.SetMusicVolume(musicVolume);
        }
    }
}
