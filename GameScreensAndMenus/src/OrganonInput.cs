using System;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

using Microsoft.Xna.Framework;
namespace GameScreensAndMenus
{
    /// <summary>
    /// This is the static interface that allows us to encapsulate
    /// 1) the singling of which joypad is active
    /// 2) which Gamer is signed in.
    /// </summary>
    public static class OrganonInput
    {
        /// <summary>
        /// Placeholder tag stored while anonymous; it is never matched because anonymous returns
        /// false first.
        /// </summary>
        const string AnonymousUserName = "AnonUser";

        static bool haveActivePort; // The joypad whose signal we pay attention to, (no inactive joypad(s))
        static PlayerIndex activePortIndex;
        static Joypad[] joypads;

        static SignedInGamerCollection signedInGamers;

        // This is a member varibale to store the gamer.
        static GamerID whoIsPlayingNow;

        public static event EventHandler ActiveProfileJustSignedOut;


        static OrganonInput()
        {
            signedInGamers = null;
            haveActivePort = false;
            activePortIndex = PlayerIndex.One;
            // Fixed at four, one per PlayerIndex, so JoypadIndex 0 to 3 is always in range.
            joypads = new Joypad[4];
            
            joypads[0] = new Joypad(PlayerIndex.One);
            joypads[1] = new Joypad(PlayerIndex.Two);
            joypads[2] = new Joypad(PlayerIndex.Three);
            joypads[3] = new Joypad(PlayerIndex.Four);

            whoIsPlayingNow = new GamerID();
            ActiveProfileJustSignedOut = null;
        }

        public static void Initialise()
        {
            signedInGamers = Gamer.SignedInGamers;
            // Call once; each call adds another handler pair.
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);
        }

        static void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            signedInGamers = Gamer.SignedInGamers;
            if (e != null)
            {
                if (e.Gamer != null)
                {
                    // Only the active profile signing out sends the game back to the title screen;
                    // other sign-outs just refresh the list.
                    if (whoIsPlayingNow.DoesItMatchThisGametag(e.Gamer.Gamertag))
                    {
                        // Cleared before the screen change and the event, so handlers see no
                        // active profile.
                        SetActiveProfileIndexStateToInactive();
                        Hack_GoBackToTitleScreen();
                        if (ActiveProfileJustSignedOut != null)
                            ActiveProfileJustSignedOut(null, null);
                    }
                }
            }
        }

        static void Hack_GoBackToTitleScreen()
        {
            JoypadRumbeHack.AllRumbleOff();
            ScreenManager.HACK_OptionsScreen_CameFromPlayLevelWindow = false;
            AudioManager.StopLevelMusicAndLevelSounds();
            ScreenManager.RequestScreenChange(ScreenNames.TitleScreen);
        }

        static void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            signedInGamers = Gamer.SignedInGamers;
        }

        private static bool SignedGamersListNotEmptyOrNull()
        {

            if (signedInGamers == null)
            {
                // No users at all, we are in anonymous mode.
                return false;
            }
            if (signedInGamers.Count <= 0)
            {
                // No users at all, we are in anonymous mode.
                return false;
            }

            return true;
        }


        public static string GetGamertagOfActiveProfile()
        {
           
            return whoIsPlayingNow.GetGamertag();
        }

        /* This is where we find out if an Active port has been selected yet
         */
        public static bool HaveActivePort { get { return haveActivePort; } }
        
        /* This is where we find out if an Active profile has been selected yet
         */
        public static bool HaveActiveProfile { get { return (!whoIsPlayingNow.IsAnonymousAndNotSignedIn); } }
        
        
        
        
        public static bool IsAnonymous
        {
            get { return whoIsPlayingNow.IsAnonymousAndNotSignedIn; }
        }




        public static PlayerIndex ActiveProfileIndex
        { 
            get {  return activePortIndex; }
        }

        // This is a method to find out the player index(if any), whose controller is active
        public static string Debug_GetActiveProfileIndex()
        {
            // Shown as 1-based, e.g. PlayerIndex.Two gives "Player 2".
            if (whoIsPlayingNow.IsAnonymousAndNotSignedIn == false) return ("Player " + (JoypadIndex+1));
            return ("Not Selected");
        }

        static int JoypadIndex
        {
            get 
            {
                int i = (int)activePortIndex;
                return i;
            }
        }

        // This is a method to find out what the GamePadState is
        public static GamePadState GetJoystateForActiveProfile()
        {
            int i = JoypadIndex;
            return joypads[i].currentState;
        }

        internal static Joypad GetJoypadForActiveProfile()
        {
            int i = JoypadIndex;
            return joypads[i];
        }

      
        internal static Joypad ActiveProfileJoypad { get { return joypads[JoypadIndex]; } }

        // Note: If we are in anon mode, we still need 'port' as this determines which joypad is READ from.
        public static void SetActiveProfileState(PlayerIndex player)
        {
            // The port is kept even when anonymous, since it picks which pad is read.
            haveActivePort = true;
            activePortIndex = player;
            // Set anonymous first; replaced only when a gamer is signed in on that exact port.
            whoIsPlayingNow.SetGamertag(AnonymousUserName, true);
            if (SignedGamersListNotEmptyOrNull())
            {
                SignedInGamer player_ = signedInGamers[activePortIndex];
                if (player_ != null)
                {
                    whoIsPlayingNow.SetGamertag(player_.Gamertag, false); // i.e. not anonymous
                }
            }
        }
        public static void SetActiveProfileIndexStateToInactive()
        {
            // Port index is kept; only the flag and profile are cleared, so reads still come from
            // the last port.
            haveActivePort = false;
            whoIsPlayingNow.SetToNoGamertagSet();
        }

        public static void Update()
        {
            // (Signals will be read for joypad locations one to four)
            joypads[0].Update();
            joypads[1].Update();
            joypads[2].Update();
            joypads[3].Update();
        }

        // This function is what we use in the Screens, to filter input before and after any allscreenIsUp state
        // When in the Screens themselves, the getJoypad(for active profile OR signed gamer profile) will then be needed.
        // The results of this function are NOT to be stored
        internal static Joypad FilterAllJoypadsForUIInput()
        {
            // If signed in is #2 and you press a button on #1, it gets sent as a UI signal
            // HasActiveProfile (of which JoypadIndex == activeProfileNumber) is  a different concept to
            // the joypad on which events are keying, in UI Input.
            // i.e. Both variables track different things, we don't use #2 state whilst #1 state is being read.
            // We look for first signal.

            if (joypads[0].uiInfo.IsAnyButtonOrDirectionPressed())
            {
                return  joypads[0];
            }
            if (joypads[1].uiInfo.IsAnyButtonOrDirectionPressed())
            {
                return joypads[1];
            }
            if (joypads[2].uiInfo.IsAnyButtonOrDirectionPressed())
            {
                return joypads[2];
            }
            if (joypads[3].uiInfo.IsAnyButtonOrDirectionPressed())
            {
                return joypads[3];
            }
            return joypads[0];
        }

        internal static Joypad AnyJoypad
        {
            get
            {
                if (joypads[0].uiInfo.IsAnyButtonOrDirectionPressed())
                {
                    return joypads[0];
                }
                if (joypads[1].uiInfo.IsAnyButtonOrDirectionPressed())
                {
                    return joypads[1];
                }
                if (joypads[2].uiInfo.IsAnyButtonOrDirectionPressed())
                {
                    return joypads[2];
                }
                if (joypads[3].uiInfo.IsAnyButtonOrDirectionPressed())
                {
                    return joypads[3];
                }
                return joypads[0];
            }
        }
    }

}
