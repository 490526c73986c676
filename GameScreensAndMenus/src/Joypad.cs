/*
 * Polls one controller port and turns raw pad input into menu events. Each Update keeps the
 * previous sample and reads a new one, then fills uiInfo. Buttons count only on the sample where
 * they go from released to pressed. Directions also fire on the first press and then auto-repeat
 * while held, using per-direction counters that advance once per Update. Update must run once per
 * frame before uiInfo is read.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace GameScreensAndMenus
{
    internal class Joypad
    {
        /// <summary>
        /// A stick axis must pass this much deflection to count as held; moving past it from inside
        /// counts as a new press.
        /// </summary>
        private const float UIThumbStickAcceptAmount = 0.4f;
        
        /// <summary>
        /// Update moves currentState into previousState before polling, so every UI method compares
        /// exactly these two samples. A button already held at the first Update reads as a new
        /// press, because the starting state has nothing pressed.
        /// </summary>
        public Microsoft.Xna.Framework.Input.GamePadState currentState = new GamePadState();
        private Microsoft.Xna.Framework.Input.GamePadState previousState = new GamePadState();
        private Microsoft.Xna.Framework.Input.GamePadState[] historyState = null;

        public PlayerIndex PortIndex
        {
            get { return playerIndex; }
        }
        private PlayerIndex playerIndex;
        /// <summary>
        /// Binds the controller port. uiInfo is created once here and then refilled in place on
        /// every Update.
        /// </summary>
        internal Joypad(PlayerIndex playerControllerIndex)
        {
            playerIndex = playerControllerIndex;
            uiMoveDownRepeatTimer = 0;
            uiMoveUpRepeatTimer = 0;
            uiMoveRightRepeatTimer = 0;
            uiMoveLeftRepeatTimer = 0;
            uiMoveRightDpadRepeatTimer = 0;
            uiMoveLeftDpadRepeatTimer = 0;
            uiInfo = new JoypadUIInfo();
        }

        /// <summary>
        /// previousState must be saved before polling, or no press edges could be detected;
        /// UpdateUIInfo then works on the fresh pair.
        /// </summary>
        internal void Update()
        {
            previousState = currentState;
            currentState = GamePad.GetState(playerIndex);
            this.UpdateUIInfo();
        }

        
        private void MapJoystateToActionsAndControls()
        {
            

        }
        
        private float GetActionState(string actionName)
        {
            return (0);

        }

        internal JoypadUIInfo uiInfo;
        /// <summary>
        /// Reads each input once per Update, then settles clashes within the same sample.
        /// </summary>
        internal void UpdateUIInfo()
        {
            uiInfo.AcceptPressed = this.UIAccept();
            uiInfo.CancelPressed = this.UICancel();
            uiInfo.LeftPressed = this.UIMoveLeft();
            uiInfo.RightPressed = this.UIMoveRight();
            uiInfo.RightPressed_Dpad = this.UIMoveRight_Dpad();
            uiInfo.LeftPressed_Dpad = this.UIMoveLeft_Dpad();
            uiInfo.UpPressed = this.UIMoveUp();
            uiInfo.DownPressed = this.UIMoveDown();
            uiInfo.StartButtonPressed = this.UIStartButtonOnly();
            // Cancel outranks Accept and Start, so pressing B and A together only cancels.
            if (uiInfo.CancelPressed == true)
            {
                
                uiInfo.AcceptPressed = false;
                uiInfo.StartButtonPressed = false;
            }
            // Left beats Right and Up beats Down when both fire in the same sample; the dpad-only
            // pair is left as read.
            if (uiInfo.LeftPressed == true)
            {
                uiInfo.RightPressed = false;
            }
            if (uiInfo.UpPressed == true)
            {
                uiInfo.DownPressed = false;
            }
        }

        /// <summary>
        /// Hold counters, one per direction, counted in calls to Update rather than in time.
        /// </summary>
        private int uiMoveDownRepeatTimer;
        private int uiMoveUpRepeatTimer;
        private int uiMoveRightRepeatTimer;
        private int uiMoveLeftRepeatTimer;
        private int uiMoveRightDpadRepeatTimer;
        private int uiMoveLeftDpadRepeatTimer;
        /// <summary>
        /// With one Update per frame, the first repeat fires 25 updates after the press and then
        /// every 8 updates.
        /// </summary>
        private const int UIRepeatStartAmount = 25;
        private const int UIRepeatIntervalAmount = 8;
        /// <summary>
        /// Down fires on a new dpad-down press or when stick Y drops to -0.4 or lower, then
        /// auto-repeats while held.
        /// </summary>
        private bool UIMoveDown()
        {
            bool rtn;
            bool newPress;
            newPress = false;
            newPress |= ((currentState.DPad.Down == Microsoft.Xna.Framework.Input.ButtonState.Pressed) && (previousState.DPad.Down == Microsoft.Xna.Framework.Input.ButtonState.Released));
            newPress |= ((currentState.ThumbSticks.Left.Y <= -UIThumbStickAcceptAmount) && (previousState.ThumbSticks.Left.Y > -UIThumbStickAcceptAmount));
            // A new down press clears the up counter, so reversing direction does not carry over
            // the old hold.
            if (newPress == true)
            {
                this.uiMoveUpRepeatTimer = 0;
            }
            // The counter advances only if dpad down is held on both samples, or the stick stays
            // at -0.4 or lower on both. Otherwise it resets to 0, so it is still 0 on the press
            // sample itself.
            if ((currentState.DPad.Down != Microsoft.Xna.Framework.Input.ButtonState.Pressed) || (previousState.DPad.Down != Microsoft.Xna.Framework.Input.ButtonState.Pressed))
            {
                if ((currentState.ThumbSticks.Left.Y > -UIThumbStickAcceptAmount) || (previousState.ThumbSticks.Left.Y > -UIThumbStickAcceptAmount))
                {
                    this.uiMoveDownRepeatTimer = 0;
                }
                else
                {
                    this.uiMoveDownRepeatTimer++;
                    this.uiMoveUpRepeatTimer = 0;
                }
            }
            else
            {
                this.uiMoveDownRepeatTimer++;
                this.uiMoveUpRepeatTimer = 0;
            }
            // Example: at counter 25, (25-25)%8 is 0, so it repeats; 26 to 32 give no repeat; 33
            // repeats again.
            rtn = ((uiMoveDownRepeatTimer >= UIRepeatStartAmount) && (((uiMoveDownRepeatTimer-UIRepeatStartAmount) % UIRepeatIntervalAmount) == 0));

            // A new press returns true whatever the counter shows.
            if (newPress)
            {
                return(true);
            }
            return rtn;

        }

        /// <summary>
        /// Mirror of UIMoveDown for up: dpad up or stick Y at 0.4 or more, and it clears the down
        /// counter.
        /// </summary>
        private bool UIMoveUp()
        {
            bool rtn;
            bool newPress;
            newPress = false;
            newPress |= ((currentState.DPad.Up == Microsoft.Xna.Framework.Input.ButtonState.Pressed) && (previousState.DPad.Up == Microsoft.Xna.Framework.Input.ButtonState.Released));
            newPress |= ((currentState.ThumbSticks.Left.Y >= UIThumbStickAcceptAmount) && (previousState.ThumbSticks.Left.Y < UIThumbStickAcceptAmount));
            if (newPress == true)
            {
                this.uiMoveDownRepeatTimer = 0;
            }
            if ((currentState.DPad.Up != Microsoft.Xna.Framework.Input.ButtonState.Pressed) || (previousState.DPad.Up != Microsoft.Xna.Framework.Input.ButtonState.Pressed))
            {
                if ((currentState.ThumbSticks.Left.Y < UIThumbStickAcceptAmount) || (previousState.ThumbSticks.Left.Y < UIThumbStickAcceptAmount))
                {
                    this.uiMoveUpRepeatTimer = 0;
                }
                else
                {
                    this.uiMoveUpRepeatTimer++;
                    this.uiMoveDownRepeatTimer = 0;
                }
            }
            else
            {
                this.uiMoveUpRepeatTimer++;
                this.uiMoveDownRepeatTimer = 0;
            }
            rtn = ((uiMoveUpRepeatTimer >= UIRepeatStartAmount) && (((uiMoveUpRepeatTimer - UIRepeatStartAmount) % UIRepeatIntervalAmount) == 0));
            if (newPress)
            {
                return (true);
            }
            return rtn;

        }
        /// <summary>
        /// Same scheme on stick X at 0.4 or more. Unlike the vertical methods, it leaves the
        /// opposite counter alone.
        /// </summary>
        private bool UIMoveRight()
        {
            bool rtn;
            bool newPress;
            newPress = false;
            newPress |= ((currentState.DPad.Right == Microsoft.Xna.Framework.Input.ButtonState.Pressed) && (previousState.DPad.Right == Microsoft.Xna.Framework.Input.ButtonState.Released));
            newPress |= ((currentState.ThumbSticks.Left.X >= UIThumbStickAcceptAmount) && (previousState.ThumbSticks.Left.X < UIThumbStickAcceptAmount));
            if ((currentState.DPad.Right != Microsoft.Xna.Framework.Input.ButtonState.Pressed) || (previousState.DPad.Right != Microsoft.Xna.Framework.Input.ButtonState.Pressed))
            {
                if ((currentState.ThumbSticks.Left.X < UIThumbStickAcceptAmount) || (previousState.ThumbSticks.Left.X < UIThumbStickAcceptAmount))
                {
                    this.uiMoveRightRepeatTimer = 0;
                }
                else
                {
                    this.uiMoveRightRepeatTimer++;
                }
            }
            else
            {
                this.uiMoveRightRepeatTimer++;
            }
            rtn = ((uiMoveRightRepeatTimer >= UIRepeatStartAmount) && (((uiMoveRightRepeatTimer - UIRepeatStartAmount) % UIRepeatIntervalAmount) == 0));

            if (newPress)
            {
                return (true);
            }
            else
            {
                return rtn;
            }
        }
        /// <summary>
        /// Dpad-only right: the stick is ignored, and the counter advances only while right is held
        /// on both samples.
        /// </summary>
        private bool UIMoveRight_Dpad()
        {
            bool rtn;
            bool newPress;
            newPress = false;
            newPress |= ((currentState.DPad.Right == Microsoft.Xna.Framework.Input.ButtonState.Pressed) && (previousState.DPad.Right == Microsoft.Xna.Framework.Input.ButtonState.Released));

            if ((currentState.DPad.Right == Microsoft.Xna.Framework.Input.ButtonState.Pressed) && (previousState.DPad.Right == Microsoft.Xna.Framework.Input.ButtonState.Pressed))
            {
                this.uiMoveRightDpadRepeatTimer++;
                
            }
            else
            {
                this.uiMoveRightDpadRepeatTimer = 0;
            }
            rtn = ((uiMoveRightDpadRepeatTimer >= UIRepeatStartAmount) && (((uiMoveRightDpadRepeatTimer - UIRepeatStartAmount) % UIRepeatIntervalAmount) == 0));

            if (newPress)
            {
                return (true);
            }
            else
            {
                return rtn;
            }
        }

        /// <summary>
        /// Left mirror of UIMoveRight, using stick X at -0.4 or lower.
        /// </summary>
        private bool UIMoveLeft()
        {
            bool rtn;
            bool newPress;
            newPress = false;
            newPress |= ((currentState.DPad.Left == Microsoft.Xna.Framework.Input.ButtonState.Pressed) && (previousState.DPad.Left == Microsoft.Xna.Framework.Input.ButtonState.Released));
            newPress |= ((currentState.ThumbSticks.Left.X <= -UIThumbStickAcceptAmount) && (previousState.ThumbSticks.Left.X > -UIThumbStickAcceptAmount));
            if ((currentState.DPad.Left != Microsoft.Xna.Framework.Input.ButtonState.Pressed) || (previousState.DPad.Left != Microsoft.Xna.Framework.Input.ButtonState.Pressed))
            {
                if ((currentState.ThumbSticks.Left.X > -UIThumbStickAcceptAmount) || (previousState.ThumbSticks.Left.X > -UIThumbStickAcceptAmount))
                {
                    this.uiMoveLeftRepeatTimer = 0;
                }
                else
                {
                    this.uiMoveLeftRepeatTimer++;
                }
            }
            else
            {
                this.uiMoveLeftRepeatTimer++;
            }
            rtn = ((uiMoveLeftRepeatTimer >= UIRepeatStartAmount) && (((uiMoveLeftRepeatTimer - UIRepeatStartAmount) % UIRepeatIntervalAmount) == 0));

            if (newPress)
            {
                return (true);
            }
            else
            {
                return rtn;
            }
        }

        /// <summary>
        /// Dpad-only left, built like UIMoveRight_Dpad.
        /// </summary>
        private bool UIMoveLeft_Dpad()
        {
            bool rtn;
            bool newPress;
            newPress = false;
            newPress |= ((currentState.DPad.Left == Microsoft.Xna.Framework.Input.ButtonState.Pressed) && (previousState.DPad.Left == Microsoft.Xna.Framework.Input.ButtonState.Released));

            if ((currentState.DPad.Left == Microsoft.Xna.Framework.Input.ButtonState.Pressed) && (previousState.DPad.Left == Microsoft.Xna.Framework.Input.ButtonState.Pressed))
            {
                this.uiMoveLeftDpadRepeatTimer++;
                
            }
            else
            {
                this.uiMoveLeftDpadRepeatTimer = 0;
            }
            rtn = ((uiMoveLeftDpadRepeatTimer >= UIRepeatStartAmount) && (((uiMoveLeftDpadRepeatTimer - UIRepeatStartAmount) % UIRepeatIntervalAmount) == 0));
            
            if (newPress)
            {
                return (true);
            }
            else
            {
                return rtn;
            }
        }

        /// <summary>
        /// True when A or Start was just pressed, so Start also counts as accept.
        /// </summary>
        private bool UIAccept()
        {
            bool rtn;
            rtn = false;
            rtn |= ((currentState.Buttons.A == Microsoft.Xna.Framework.Input.ButtonState.Pressed) && (previousState.Buttons.A == Microsoft.Xna.Framework.Input.ButtonState.Released));
            rtn |= ((currentState.Buttons.Start == Microsoft.Xna.Framework.Input.ButtonState.Pressed) && (previousState.Buttons.Start == Microsoft.Xna.Framework.Input.ButtonState.Released));
            return rtn;
        }

        /// <summary>
        /// Start alone, so callers can tell it apart from A.
        /// </summary>
        private bool UIStartButtonOnly()
        {
            bool rtn;
            rtn = false;
            rtn |= ((currentState.Buttons.Start == Microsoft.Xna.Framework.Input.ButtonState.Pressed) && (previousState.Buttons.Start == Microsoft.Xna.Framework.Input.ButtonState.Released));
            return rtn;
        }

        /// <summary>
        /// True when B or Back was just pressed.
        /// </summary>
        private bool UICancel()
        {
            bool rtn;
            rtn = false;
            rtn |= ((currentState.Buttons.B == Microsoft.Xna.Framework.Input.ButtonState.Pressed) && (previousState.Buttons.B == Microsoft.Xna.Framework.Input.ButtonState.Released));
            rtn |= ((currentState.Buttons.Back == Microsoft.Xna.Framework.Input.ButtonState.Pressed) && (previousState.Buttons.Back == Microsoft.Xna.Framework.Input.ButtonState.Released));
            return rtn;
        }



    }

    /// <summary>
    /// Fixed values 0 to 3 for both analog sticks and both shoulders.
    /// </summary>
    public enum ControllerControlPoint
    {
        LeftAnalog = 0,
        RightAnalog = 1,
        LeftShoulder = 2,
        RightShoulder = 3,
        
    }

    /// <summary>
    /// Six control schemes with fixed values, two simple and four advanced.
    /// </summary>
    public enum ControlScheme
    {
        SimpleA = 0,
        SimpleB = 1,
        AdvancedA = 2,
        AdvancedB = 3,
        AdvancedC = 4,
        AdvancedD = 5,

    }
}
