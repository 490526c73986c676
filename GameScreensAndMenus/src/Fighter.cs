/*
 * Simulates the player's flying craft: it turns gamepad input into control-surface goals, then
 * each frame turns those into speed, rotation and forward movement. Each frame it also keeps the
 * craft outside a guard zone around the sun and inside a fixed cube, fires alternating bolts, and
 * moves the camera and audio listener to match. ReceiveControlInput fills the control surfaces
 * that Update reads, so it should run before Update in a frame. Hits lower life energy, knock the
 * craft backwards and start a short screen flash that Update counts down.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;



using QualeTor;
using GameScreensAndMenus.World;

namespace GameScreensAndMenus
{
    internal class Fighter
    {
        #region Constant Data
      
        const float SpeedWorldsPerHour_To_WorldsPerFrame = (1.0f / 216000.0f);
        const float SpeedWorldsPerMinute_To_WorldsPerFrame = (1.0f / 3600.0f);
        const float SpeedWorldsPerSecond_To_WorldsPerFrame = (1.0f / 60.0f);

        const float MaxSpeed = 0.0033333334f;

        const float MinSpeed = 0.00083333335f;

        const int RapidFireIntervalBetweenShots                     = 0;
       
        
        #endregion

        Axes3D axes;

        public ControlScheme controlScheme;

        FighterControlSurface eleva;
        FighterControlSurface ailer;
        FighterControlSurface rudde;
        FighterControlSurface throt;

        float elevator;
        float throttle;
        float rudder;
        float aileron;

        bool firing;
        bool boost;

        float speed;


        int framesToNextFiringOpportunity;
        int alternateLeftAndRightGuns;

        float lifeEnergy;

        BlendFloat screenFlash;
        Counter screenFlashCounter;

        bool useAutoAimThisFrame;
        Vector3 autoAimTarget;


        public Fighter()
        {
            axes = new Axes3D();
            controlScheme = ControlScheme.AdvancedA;
            eleva = new FighterControlSurface();
            ailer = new FighterControlSurface();
            rudde = new FighterControlSurface();
            throt = new FighterControlSurface();
            elevator = 0.0f;
            throttle = 0.0f;
            rudder = 0.0f;
            aileron = 0.0f;
            firing = false;
            boost = false;
            speed = 0.0f;
            framesToNextFiringOpportunity = 0;
            alternateLeftAndRightGuns = 0;
            lifeEnergy = 100.0f;
            screenFlash = new BlendFloat();
            screenFlashCounter = new Counter();
            useAutoAimThisFrame = false;
            autoAimTarget = new Vector3();
            // Clear rebuilds every field, so the values set above are replaced straight away; the
            // effect is a fighter at rest with 100 energy.
            Clear();
        }

        /// <summary>
        /// Resets the fighter for reuse: zero speed, full energy, fresh control surfaces and flash
        /// counters, and the axes reset. The scheme returns to AdvancedA, but ReceiveControlInput
        /// reloads it from the user settings on its next call.
        /// </summary>
        public void Clear()
        {
            axes.Reset();
            controlScheme = ControlScheme.AdvancedA;
           
            elevator = 0.0f;
            throttle = 0.0f;
            rudder = 0.0f;
            aileron = 0.0f;
            firing = false;
            boost = false;
            speed = 0.0f;
            framesToNextFiringOpportunity = 0;
            alternateLeftAndRightGuns = 0;
            lifeEnergy = 100.0f;
            eleva = new FighterControlSurface();
            ailer = new FighterControlSurface();
            rudde = new FighterControlSurface();
            throt = new FighterControlSurface();
            screenFlash = new BlendFloat();
            screenFlashCounter = new Counter();
            useAutoAimThisFrame = false;
            autoAimTarget = new Vector3();

        }

        public void SetPosition(Vector3 position)
        {
            axes.SetPosition(ref position);
        }

        public void Rotate(float rx, float ry, float rz)
        {
            axes.RotateAroundLocalXAxis(rx);
            axes.RotateAroundLocalYAxis(ry);
            axes.RotateAroundLocalZAxis(rz);
        }

        public void SetControlScheme(ControlScheme controls)
        {
            controlScheme = controls;
        }

        public bool IsScreenFlashingBecauseOfCollision()
        {
            return screenFlashCounter.IsCounting;
        }

        /// <summary>
        /// Builds a triangle over the counter's progress: 1 - |2t - 1| is 0 at t = 0, peaks at 1
        /// when t = 0.5 and is back to 0 at t = 1. The result is scaled to at most 0.10, so t =
        /// 0.25 gives 0.05.
        /// </summary>
        public float GetScreenFlashAmount()
        {
            float onaScale0To2ThenApproach0 = 1.0f - Math.Abs ( (screenFlashCounter.GetPositionBetweenStartAndEnd() * 2.0f) - 1.0f );                        
            return onaScale0To2ThenApproach0 * 0.10f;
        }

       

        public void ReceiveControlInput()
        {
            // The scheme is read from the user settings on every call, so a value passed to
            // SetControlScheme lasts only until the next input read.
            controlScheme = Game1.GameGlobal.GameState.userSettings.GetControlScheme();

            GamePadState joypadState = OrganonInput.GetJoystateForActiveProfile() ;

            
            // Either trigger pressed past halfway fires; firing stays true while it is held, and
            // Shoot paces the shots.
            if ((joypadState.Triggers.Right > 0.5f) || (joypadState.Triggers.Left > 0.5f))
            {
                firing = true;
            }
            else
            {
                firing = false;
            }
            

            float goalElevator = joypadState.ThumbSticks.Right.Y;
            float goalThrottle = joypadState.ThumbSticks.Left.Y;

            float goalRudder = joypadState.ThumbSticks.Left.X;
            float goalAileron = joypadState.ThumbSticks.Right.X;
           
           

            // These calls replace the raw stick values read just above with the reshaped ones
            // returned through the out parameters.
            JoypadControlModifier.SetAxisValues_ImitateSquareBase(joypadState.ThumbSticks.Left.X, joypadState.ThumbSticks.Left.Y, out goalRudder, out goalThrottle);
            JoypadControlModifier.SetAxisValues_ImitateSquareBase(joypadState.ThumbSticks.Right.X, joypadState.ThumbSticks.Right.Y, out goalAileron, out goalElevator);

            // Each scheme maps the four stick axes onto the four controls. Unknown values fall to
            // the default label and behave like AdvancedA. In SimpleA and SimpleB one axis drives
            // both rudder and aileron.
            switch (controlScheme)
            {
                case ControlScheme.SimpleA: 
                    elevator = goalThrottle;
                    throttle = goalElevator;
                    aileron = goalRudder * 1.0f;
                    rudder = goalRudder;
                    break;

                case ControlScheme.SimpleB:
                    elevator = goalElevator;
                    throttle = goalThrottle;
                    aileron = goalAileron * 1.0f;
                    rudder = goalAileron;
                    break;

                case ControlScheme.AdvancedA:
                default:
                    elevator = goalThrottle;
                    throttle = goalElevator;
                    rudder =  goalAileron;
                    aileron = goalRudder;
                    break;

                case ControlScheme.AdvancedB:
                    elevator = goalThrottle;
                    throttle = goalElevator;
                    rudder = goalRudder;
                    aileron = goalAileron;
                    break;

                case ControlScheme.AdvancedC:
                    elevator = goalElevator;
                    throttle = goalThrottle;
                    rudder = goalRudder;
                    aileron = goalAileron;
                    break;

                case ControlScheme.AdvancedD:
                    elevator = goalElevator;
                    throttle = goalThrottle;
                    rudder = goalAileron;
                    aileron = goalRudder;
                    break;
            }








            //speed control
            if (throttle < 0.0f)
            {
                // Pulling back cannot lower speed below MinSpeed, because CalculateSpeed lerps the
                // throttle from MinSpeed upward.
                throttle = 0.0f;
            }

            ailer.Update(aileron);
            eleva.Update(elevator);
            throt.Update(throttle);
            rudde.Update(rudder);
        }

        /// <summary>
        /// Order matters: speed is settled before the move, position is limited before shots take
        /// their start point from it, and camera and listener follow the final position.
        /// </summary>
        public void Update()
        {
            CalculateSpeed();

                // Pitch and roll turn by up to 0.035 per frame at full deflection, yaw by half
                // that. Negative signs map positive inputs to turns in the opposite direction.
                axes.RotateAroundLocalXAxis(eleva.Value*-0.035f*1.0f);
                axes.RotateAroundLocalZAxis(ailer.Value*-0.035f*1.0f);
                axes.RotateAroundLocalYAxis(rudde.Value*-0.035f*1.0f*0.5f);


            //update position
            axes.MoveInLocalAxes(0, 0, -speed);

            //limit position
            RestrictMovement();

            //fire bullet?
            Shoot();

            //update camera position
            UpdateCameraPosition();

            UpdateAudioListenerPosition();

            
            //screen flash
            screenFlash.Update();
            screenFlashCounter.Update();
            screenFlashCounter.StopAndResetIfAtEnd();
        }

        /// <summary>
        /// Moves speed toward a goal by at most 0.0001 per call and snaps to it when within one
        /// step. Half throttle gives a goal near 0.00208. After a bump sets speed to -0.0019,
        /// reaching MinSpeed takes 28 calls.
        /// </summary>
        private void CalculateSpeed()
        {            
            const float acceleration = 0.0001f;

            float goalspeed = MathHelper.Lerp(MinSpeed, MaxSpeed, throt.Value);
            if(speed<goalspeed)
            {
                if ((speed + acceleration) >= goalspeed)
                {
                    speed = goalspeed;
                }
                else {
                    speed += acceleration;
                }
            }
            else
            {
                if ((speed - acceleration) <= goalspeed)
                {
                    speed = goalspeed;
                }
                else {
                    speed -= acceleration;
                }
            }

            // Only the upper bound is enforced here, so a negative knock-back speed survives until
            // acceleration brings it back up.
            if(speed>MaxSpeed)
            {
                speed = MaxSpeed;
            }
        }
        

        /// <summary>
        /// A negative speed makes the next moves go backwards, because Update moves by -speed along
        /// the local Z axis.
        /// </summary>
        public void HasBumpedIntoOrganism()
        {
            speed = -0.0019f;
        }
        
        public void HasBumpedIntoOrganism(ref Vector3 deflection)
        {
        }


        float CalculateAdditionalBoostSpeed()
        {
            if (boost)
            {
                return 0.0015277778f;
            }
            return 0.0f;
        }

        private void Shoot()
        {
            Vector3 aim =new Vector3();

            // A shot needs both the trigger and a zero cooldown. The cooldown is set to 6 and then
            // decremented in the same call, so while firing is held a bolt leaves on every sixth
            // update.
            if ((firing) && (framesToNextFiringOpportunity == 0))
            {
                axes.GetZAxisReversed(out aim);

                // The auto-aim vector runs from the fighter to the target and is not normalised,
                // unlike the reversed Z axis it replaces.
                if (useAutoAimThisFrame)
                {
                    aim = autoAimTarget - axes.GetPosition();
                }

                // The flag toggles after each shot. A value of 1 fires from the +X offset, tagged
                // Left, and 0 fires from the -X offset, tagged Right.
                if (alternateLeftAndRightGuns == 1)
                {
                    Vector3 position = axes.ConvertToWorldCoordinates(new Vector3(0.006f, -0.005f, 0.0f));

                    GameWorld.SendMessage_FireEnergyBolt(ref position, ref aim, EnergyBoltSide.Left);
                }
                else
                {
                    Vector3 position = axes.ConvertToWorldCoordinates(new Vector3(-0.006f, -0.005f, 0.0f));

                    GameWorld.SendMessage_FireEnergyBolt(ref position, ref aim, EnergyBoltSide.Right);
                }
                framesToNextFiringOpportunity = 6;
                alternateLeftAndRightGuns ^= 1;
            }

            if (framesToNextFiringOpportunity > 0)
            {
                framesToNextFiringOpportunity--;
            }
        }


        private void UpdateCameraPosition()
        {                                    
            GameWorld.SendMessage_SetCameraPosition(axes.GetAxes(), 0.010f );
        }


        private void UpdateAudioListenerPosition()
        {
           
            Vector3 position = axes.GetPosition();

            AudioManager.SetListenersPosition(position);


            // The rumble strength uses the squared distance to the fixed point (0.5, 0.5, 0.5),
            // not the sun position used by ApplySunForceAndRestriction.
            float distanceSquaredToSun = Vector3.DistanceSquared(position, new Vector3(0.5f, 0.5f, 0.5f));


            // The strength is 1 at that point and falls smoothly to 0 once the squared distance
            // reaches 0.02, which is a distance of about 0.141.
            float Capped = 1.0f - GeneralMathsHelpers.SmoothStep(0.0f, 0.0002f*100.0f, distanceSquaredToSun);

            JoypadRumbeHack.PlayEffectSunEffect(Capped);
        }

        public Vector3 GetPosition()
        {
            return axes.GetPosition();
        }

        /// <summary>
        /// Negative local Z is forward; movement and shooting use the same direction.
        /// </summary>
        public Vector3 GetDirection()
        {
            return axes.GetZAxis() * -1.0f;
        }

        public Vector3 GetPositionInFrontOfFighter(float howFarInFront)
        {
            Vector3 direction = axes.GetPosition();

            Vector3 target = axes.GetZAxis() * -1.0f;
            target.Normalize();
            direction += target * howFarInFront;
            return direction;
        }


        /// <summary>
        /// The sun push runs first, so the cube clamp wins when the two conflict.
        /// </summary>
        private void RestrictMovement()
        {
            ApplySunForceAndRestriction();

            //prevents from flying outside a cube
            Vector3 wrappedPosition = Vector3.Clamp(axes.GetPosition(), new Vector3(2.6f / 128.0f / 2.0f, 2.6f / 128.0f / 2.0f, 2.6f / 128.0f / 2.0f), new Vector3(253.4f / 128.0f / 2.0f, 253.4f / 128.0f / 2.0f, 253.4f / 128.0f / 2.0f));
            // The bounds are 2.6/256 (about 0.0102) and 253.4/256 (about 0.9898) on every axis, so
            // the position is clamped rather than wrapped.
            axes.SetPosition(ref wrappedPosition);
        }


        /// <summary>
        /// Keeps the fighter at least 1.25 sun radii from the sun's centre. Inside that range it is
        /// placed exactly on the boundary. Outside it, it is pushed away by up to 0.05/128 per
        /// frame. The push fades to nothing 20/128 beyond the boundary, and there is none when the
        /// fighter sits exactly on the centre.
        /// </summary>
        private void ApplySunForceAndRestriction()
        {
             Vector3 sunPosition = Game1.GameGlobal.World.GetSunPosition();
             Vector3 currentPosition =  axes.GetPosition();
             float safeGuardRange = Game1.GameGlobal.World.Sun.Radius*1.25f;

            //force from sun
             Vector3 direction = currentPosition - sunPosition;
             float distance = direction.Length ();

             if (distance > 0)
             {
                 direction /= distance;



                 float towardsSurface = distance - safeGuardRange ;

                float scale = 1.0f-GeneralMathsHelpers.SmoothStep(0.0f, 20.0f / 128.0f, towardsSurface);

                if (towardsSurface < 0)
                {
                    // The distance minus the range is negative here, so subtracting along the
                    // outward direction moves the fighter out by the shortfall.
                    currentPosition -= direction * (distance - safeGuardRange);
                }
                else
                {
                    currentPosition += direction * (scale * (1.0f / 128.0f) * 0.05f);
                }
             }

            SetPosition(currentPosition);
        }

        /// <summary>
        /// Each hit knocks the craft back, subtracts the damage for the kind of organism struck and
        /// restarts the 10-step flash counter. Every hit that leaves energy at or below zero sends
        /// another destroyed message.
        /// </summary>
        public void SendMessage_HasBeenHit(bool struckGoodie)
        {
            HasBumpedIntoOrganism();

            float howMuchDamageThisHits = struckGoodie ? GameWorld.GameplaySettings.CollisionDamageToYouGoodie : GameWorld.GameplaySettings.CollisionDamageToYouBaddie;
            lifeEnergy -= howMuchDamageThisHits;
            if (lifeEnergy <= 0)
            {
                GameWorld.SendMessage_FighterDestroyed();
            }

            screenFlash.SetTargetValue(0.5f, 3);
            screenFlashCounter = new Counter(true, 10);
        }

        public void SendMessage_NowPlayingOutro()
        {
            firing = false;
        }

        public float GetEnergyLevel()
        {
            return lifeEnergy;
        }

        public bool IsDead
        {
            get { return lifeEnergy <= 0 ? true : false; }
        }

        public void SetAutoAimTarget(ref Vector3 pos)
        {
            autoAimTarget = pos;
        }

        public void UseAutoAimThisFrame(bool use)
        {
            useAutoAimThisFrame = use;
        }
    }
}
