/*
 * Defines two small joypad value types for menus: one gathers the UI press flags of a joypad, and
 * the other names which of the four gamepad ports a player uses, through static presets.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Vector2 = Microsoft.Xna.Framework.Vector2;


namespace GameScreensAndMenus
{
    /// <summary>
    /// OrganonInput and the screens read these flags through Joypad.uiInfo to drive menu navigation
    /// and to find which pad has input.
    /// </summary>
    internal struct JoypadUIInfo
    {
        internal bool RightPressed;
        internal bool LeftPressed;
        internal bool RightPressed_Dpad;
        internal bool LeftPressed_Dpad;
        internal bool UpPressed;
        internal bool DownPressed;
        internal bool AcceptPressed;
        internal bool CancelPressed;
        internal bool StartButtonPressed;

        // Basically used by each screen to 'eat' any keypresses before the screen is active.
        internal bool IsAnyButtonOrDirectionPressed()
        {
            // The non-short-circuit | still evaluates every flag, which is harmless for plain
            // bools; the result is true when at least one flag is set, and OrganonInput uses it to
            // pick the first pad with input.
            return
                RightPressed|
                LeftPressed | 
                RightPressed_Dpad | 
                LeftPressed_Dpad | 
                UpPressed | 
                DownPressed | 
                AcceptPressed | 
                CancelPressed | 
                StartButtonPressed;
        }
    }

    /// <summary>
    /// Each preset getter builds and returns a new value, so changing the returned copy has no
    /// effect on later calls.
    /// </summary>
    internal struct JoypadPlayerInfo
    {
        public PlayerIndex playerIndex;
        public static JoypadPlayerInfo AnyPort
        {
            get
            {
                JoypadPlayerInfo info = new JoypadPlayerInfo();
                info.playerIndex = PlayerIndex.One;
                return info;
            }
        }
        public static JoypadPlayerInfo PortOne
        {
            get
            {
                JoypadPlayerInfo info = new JoypadPlayerInfo();
                info.playerIndex = PlayerIndex.One;
                return info;
            }
        }
        public static JoypadPlayerInfo PortTwo
        {
            get
            {
                JoypadPlayerInfo info = new JoypadPlayerInfo();
                info.playerIndex = PlayerIndex.Two;
                return info;
            }
        }
        public static JoypadPlayerInfo PortThree
        {
            get
            {
                JoypadPlayerInfo info = new JoypadPlayerInfo();
                info.playerIndex = PlayerIndex.Three;
                return info;
            }
        }
        public static JoypadPlayerInfo PortFour
        {
            get
            {
                JoypadPlayerInfo info = new JoypadPlayerInfo();
                info.playerIndex = PlayerIndex.Four;
                return info;
            }
        }
    }
}
