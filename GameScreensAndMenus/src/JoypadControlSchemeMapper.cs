/*
 * Turns two thumbsticks and the left trigger into flight-control values for one of six control
 * schemes. MapInput(GamePadState) sets boost from the trigger and passes the four stick axes to
 * the float overload. That overload routes them to elevator, throttle, and either a combined turn
 * or separate aileron and rudder, then applies a dead zone and clamps throttle. The public fields
 * hold the result of the last call until the next one.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace GameScreensAndMenus
{
    public class JoypadControlSchemeMapper
    {
        public ControlScheme controlScheme;

        public float aileron;
        public float elevator;
        public float rudder;
        public float throttle;
        public float turnYawAndRoll;
        public bool boost;

        /// <summary>
        /// The parameterless constructor starts on SimpleB.
        /// </summary>
        public JoypadControlSchemeMapper()
            : this(ControlScheme.SimpleB)
        {
        }

        public JoypadControlSchemeMapper(ControlScheme scheme)
        {
            this.controlScheme = scheme;
            aileron = 0;
            elevator = 0;
            rudder = 0;
            throttle = 0;
            turnYawAndRoll = 0;
            boost = false;
        }

        public bool IsUsingSimpleScheme
        {
            get { return controlScheme == ControlScheme.SimpleA || controlScheme == ControlScheme.SimpleB; }
        }

        public void SetControlScheme(ControlScheme scheme)
        {
            this.controlScheme = scheme;
        }

        public void MapInput(GamePadState joypadState)
        {
            // Boost is on only while the trigger is pressed past half way.
            if (joypadState.Triggers.Left > 0.5f)
            {
                boost = true;
            }
            else
            {
                boost = false;
            }
            MapInput(joypadState.ThumbSticks.Left.X, joypadState.ThumbSticks.Left.Y, joypadState.ThumbSticks.Right.X, joypadState.ThumbSticks.Right.Y);
        }

        /// <summary>
        /// Values strictly between -0.14 and 0.14 become 0; 0.1 gives 0, while 0.14 passes through
        /// unchanged.
        /// </summary>
        private float FDeadZone(float fcont)
        {
            if (fcont > -.14f && fcont < .14f)
            {
                fcont = 0.0f;
            }
            return fcont;
        }

        public void MapInput(float leftStickX, float leftStickY, float rightStickX, float rightStickY)
        {
            // Cleared first because each scheme sets only the turn, or only aileron and rudder, so
            // the unused ones must read 0. Every case sets elevator and throttle.
            turnYawAndRoll = 0.0f;
            aileron = 0.0f;
            rudder = 0.0f;

            switch (controlScheme)
            {
                case ControlScheme.SimpleA:
                    elevator = leftStickY;
                    throttle = rightStickY;
                    turnYawAndRoll = leftStickX;
                    break;
                case ControlScheme.SimpleB:
                    elevator = rightStickY;
                    throttle = leftStickY;
                    turnYawAndRoll = rightStickX;
                    break;
                // Unknown schemes fall through to the AdvancedA mapping.
                case ControlScheme.AdvancedA:
                default:
                    elevator = leftStickY;
                    throttle = rightStickY;
                    rudder = rightStickX;
                    aileron = leftStickX;
                    break;
                case ControlScheme.AdvancedB:
                    elevator = leftStickY;
                    throttle = rightStickY;
                    rudder = leftStickX;
                    aileron = rightStickX;
                    break;
                case ControlScheme.AdvancedC:
                    elevator = rightStickY;
                    throttle = leftStickY;
                    rudder = leftStickX;
                    aileron = rightStickX;
                    break;
                case ControlScheme.AdvancedD:
                    elevator = rightStickY;
                    throttle = leftStickY;
                    rudder = rightStickX;
                    aileron = leftStickX;
                    break;
            }

            elevator = FDeadZone(elevator);
            aileron = FDeadZone(aileron);
            rudder = FDeadZone(rudder);
            turnYawAndRoll = FDeadZone(turnYawAndRoll);
            // Throttle gets no dead zone but is clamped, so pushing its stick down gives 0; for
            // example, -0.6 becomes 0.
            throttle = MathHelper.Clamp(throttle, 0f, 1f);
        }
    }
}
