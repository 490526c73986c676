using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameScreensAndMenus
{
    /// <summary>
    /// Builds motor speeds fresh each frame from effects added since the last Update, sends them
    /// once, and then clears them.
    /// </summary>
    public static class JoypadRumbeHack
    {
        private static QualeTor.Counter rumbleDuration;
        private static float leftMotor;
        private static float rightMotor;

        static JoypadRumbeHack()
        {
            Initialise();
        }

        /// <summary>
        /// To make the class re-usable for another game
        /// </summary>
        public static void Initialise()
        {
            // Effect 1 drives the left motor at full for a 15-step count once started.
            rumbleDuration = new QualeTor.Counter(false, 15);
            leftMotor = 0;
            rightMotor = 0;
        }

        /// <summary>
        /// To be called by main game. To turn off the rumbles at the start of a game, so that they don't override the Debug Menus intended behaviour
        /// </summary>
        public static void AllRumbleOff()
        {
            SetMotorSpeedsToZero();
            rumbleDuration.Reset();
        }

        /// <summary>
        /// just some rumbles we can add together
        /// </summary>
        public static void PlayEffect1()
        {
            rumbleDuration.Reset();
            rumbleDuration.Start();
        }

        /// <summary>
        /// just some rumbles we can add together
        /// </summary>
        public static void PlayEffectSunEffect( float strength)
        {
            // Strength is clamped to 0..1 and then scaled to at most 0.16 on the right motor. The
            // call must repeat each frame, because Update clears it.
            if (strength > 1.0f)
            {
                strength = 1.0f;
            }
            if (strength < 0.0f)
            {
                strength = 0.0f;
            }
            float s = strength * 0.16f;
            AddToMotorSpeed( 0.0f, s);
        }

        /// <summary>
        /// When looping on the main game loop... this will update the effects we've thrown in and reset at the end of each cycle
        /// </summary>
        public static void Update()
        {
            rumbleDuration.Update();
            rumbleDuration.StopAndResetIfAtEnd();
            if ( rumbleDuration.IsCounting )
            {
                AddToMotorSpeed(1.0f, 0.0f);
            }

            // The motors are sent before the speeds are cleared; swapping these two would always
            // send zero.
            TurnRumbleMotors();
            SetMotorSpeedsToZero();
        }

        private static void SetMotorSpeedsToZero()
        {
            leftMotor = 0;
            rightMotor = 0;
        }

        private static void AddToMotorSpeed(float left, float right)
        {
            leftMotor += left;
            rightMotor += right;
        }

        private static void TurnRumbleMotors()
        {
            if ( Game1.GameGlobal.GameState.userSettings.GetCanRumble() )
            {
                if (leftMotor > 1.0f)
                {
                    leftMotor = 1.0f;
                }
                else if (leftMotor < 0.0f)
                {
                    leftMotor = 0.0f;
                }
                if (rightMotor > 1.0f)
                {
                    rightMotor = 1.0f;
                }
                else if (rightMotor < 0.0f)
                {
                    rightMotor = 0.0f;
                }
                // Near-zero speeds turn all four pads off rather than only the active one, so no
                // other pad is left buzzing.
                if ((leftMotor < 0.01f) && (rightMotor < 0.01f))
                {
                    AllControllersRumbleOff();
                }
                else
                {
                    GamePad.SetVibration(OrganonInput.ActiveProfileIndex, leftMotor, rightMotor);
                }
            }
            else
            {
                AllControllersRumbleOff();
            }
        }

        private static void AllControllersRumbleOff()
        {
            GamePad.SetVibration(PlayerIndex.One, 0.0f, 0.0f);
            GamePad.SetVibration(PlayerIndex.Two, 0.0f, 0.0f);
            GamePad.SetVibration(PlayerIndex.Three, 0.0f, 0.0f);
            GamePad.SetVibration(PlayerIndex.Four, 0.0f, 0.0f);
        }

        /// <summary>
        /// Returns true if either of the vibration motors are getting a chance to gently buzz. Not super useful outside of debug IMHO
        /// </summary>
        /// <returns>true if either rumble effect can happen on this Xin1 controller</returns>
        public static bool CheckCaps_CheckForVibration()
        {
            GamePadCapabilities pad = GamePad.GetCapabilities(OrganonInput.ActiveProfileIndex );
            bool left = pad.HasLeftVibrationMotor;
            bool right = pad.HasRightVibrationMotor;
            return (left || right);
        }
    }
}
