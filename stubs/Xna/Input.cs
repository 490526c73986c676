// Stand-in for Microsoft XNA Framework 3.1: GamePad, Keyboard and their states, with the members the
// game calls. Pad one and the keyboard are the console (see ConsolePad in Game.cs); the other pads
// are not connected and read as idle.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState { Released, Pressed }

    public enum Keys
    {
        Back = 8, Enter = 13, Space = 32, Left = 37, Up = 38, Right = 39, Down = 40, Delete = 46,
        D0 = 48, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A = 65, C = 67, D = 68, P = 80, Q = 81, R = 82, S = 83, V = 86,
        OemPeriod = 190, OemMinus = 189
    }

    public struct GamePadButtons
    {
        internal ButtonState a, b, back, start, rightShoulder;
        public ButtonState A { get { return a; } }
        public ButtonState B { get { return b; } }
        public ButtonState Back { get { return back; } }
        public ButtonState Start { get { return start; } }
        public ButtonState RightShoulder { get { return rightShoulder; } }
    }

    public struct GamePadDPad
    {
        internal ButtonState up, down, left, right;
        public ButtonState Up { get { return up; } }
        public ButtonState Down { get { return down; } }
        public ButtonState Left { get { return left; } }
        public ButtonState Right { get { return right; } }
    }

    public struct GamePadThumbSticks
    {
        internal Vector2 left, right;
        public Vector2 Left { get { return left; } }
        public Vector2 Right { get { return right; } }
    }

    public struct GamePadTriggers
    {
        internal float left, right;
        public float Left { get { return left; } }
        public float Right { get { return right; } }
    }

    public struct GamePadState
    {
        internal GamePadButtons buttons;
        internal GamePadDPad dPad;
        internal GamePadThumbSticks thumbSticks;
        internal GamePadTriggers triggers;
        public GamePadButtons Buttons { get { return buttons; } }
        public GamePadDPad DPad { get { return dPad; } }
        public GamePadThumbSticks ThumbSticks { get { return thumbSticks; } }
        public GamePadTriggers Triggers { get { return triggers; } }
    }

    public struct GamePadCapabilities
    {
        internal bool connected;
        public bool HasLeftVibrationMotor { get { return connected; } }
        public bool HasRightVibrationMotor { get { return connected; } }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            GamePadState state = new GamePadState();
            if (playerIndex != PlayerIndex.One) return state;
            state.buttons.a = Held("A"); state.buttons.b = Held("B"); state.buttons.back = Held("Back");
            state.buttons.start = Held("Start"); state.buttons.rightShoulder = Held("RightShoulder");
            state.dPad.up = Held("DPadUp"); state.dPad.down = Held("DPadDown");
            state.dPad.left = Held("DPadLeft"); state.dPad.right = Held("DPadRight");
            state.thumbSticks.left = Stick("LeftStick");
            state.thumbSticks.right = Stick("RightStick");
            // Triggers read only 0 or 1 in this stub, whereas XNA reports analog trigger pressure
            // anywhere from 0 to 1.
            state.triggers.left = ConsolePad.IsHeld("LeftTrigger") ? 1 : 0;
            state.triggers.right = ConsolePad.IsHeld("RightTrigger") ? 1 : 0;
            return state;
        }

        static ButtonState Held(string control) { return ConsolePad.IsHeld(control) ? ButtonState.Pressed : ButtonState.Released; }

        static Vector2 Stick(string stick)
        {
            // Each stick axis here is only -1, 0 or 1, from which directions are held, unlike
            // XNA's analog stick positions.
            return new Vector2((ConsolePad.IsHeld(stick + "Right") ? 1 : 0) - (ConsolePad.IsHeld(stick + "Left") ? 1 : 0),
                               (ConsolePad.IsHeld(stick + "Up") ? 1 : 0) - (ConsolePad.IsHeld(stick + "Down") ? 1 : 0));
        }

        public static GamePadCapabilities GetCapabilities(PlayerIndex playerIndex)
        {
            GamePadCapabilities capabilities = new GamePadCapabilities();
            // Only pad one reports vibration motors in this stub, whatever is attached, unlike
            // XNA, which reports the controller's own capabilities.
            capabilities.connected = playerIndex == PlayerIndex.One;
            return capabilities;
        }

        // Rumble is accepted; the console has no motor.
        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            return playerIndex == PlayerIndex.One;
        }
    }

    public struct KeyboardState
    {
        HashSet<Keys> down;
        internal KeyboardState(HashSet<Keys> down) { this.down = down; }
        public bool IsKeyDown(Keys key) { return down != null && down.Contains(key); }
        public bool IsKeyUp(Keys key) { return !IsKeyDown(key); }
    }

    public static class Keyboard
    {
        public static KeyboardState GetState()
        {
            HashSet<Keys> down = new HashSet<Keys>();
            foreach (Keys key in Enum.GetValues(typeof(Keys)))
                if (ConsolePad.IsHeld("Keys." + key)) down.Add(key);
            return new KeyboardState(down);
        }
    }
}
