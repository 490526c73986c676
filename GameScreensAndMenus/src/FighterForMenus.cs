/*
 * Flies a ship for menu scenery from the active profile's joypad, with motion computed straight
 * from input and no random error. Each frame, UpdateForControllerSetupScreen reads the pad through
 * a scheme mapper set from the user settings, eases speed toward a target set by the throttle,
 * rotates the local axes with the scheme's controls, moves forward along local -Z and wraps the
 * position to keep it near the origin. The view getters hand the axes' position, forward, up and
 * rotation to a camera.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MathHelper = Microsoft.Xna.Framework.MathHelper;

// A deterministic (no error in motions) ship that is used for setting/scene scenery activities,

namespace GameScreensAndMenus
{
    class FighterForMenus
    {
        /// <summary>
        /// The conversions assume 60 frames per second: 60*60*60 = 216000 frames an hour and 3600 a
        /// minute.
        /// </summary>
        const float SpeedWorldsPerHour_To_WorldsPerFrame = 1.0f/216000.0f;
        const float SpeedWorldsPerMinute_To_WorldsPerFrame = 1.0f / 3600.0f;
        const float SpeedWorldsPerSecond_To_WorldsPerFrame = 1.0f / 60.0f;

        /// <summary>
        /// Speeds are in world units per frame: 8/3600, about 0.00222, at full throttle and 3/3600,
        /// about 0.000833, at zero throttle.
        /// </summary>
        const float MaxSpeed = 8.0f * SpeedWorldsPerMinute_To_WorldsPerFrame;
        const float MinSpeed = 3.0f * SpeedWorldsPerMinute_To_WorldsPerFrame;

        QualeTor.Axes3D axes;

        JoypadControlSchemeMapper mapJoypad;
        float speed;

        


// Class Methods
public FighterForMenus()
{
    axes = new QualeTor.Axes3D();
    mapJoypad = new JoypadControlSchemeMapper();
    Clear();
}
public void Clear()
{
    axes.Reset();
    // Zero is below MinSpeed, so the first CalculateSpeed call lifts speed to MinSpeed through the
    // clamp at its end.
    speed = 0;
}
public void SetPosition(Vector3 position,bool resetOrientation)
{
    if (resetOrientation) axes.Reset();
    axes.SetPosition(ref position);
}
public void SetPosition(Vector3 position)
{
    axes.SetPosition(ref position);
}
public void SetControlScheme(ControlScheme controls)
{
    mapJoypad.controlScheme = controls;
}

// Messages Receiving
public void ReceiveControlInput(GamePadState joypadState)
{
    // The scheme is re-read from the user settings every frame, so a slider change takes effect on
    // the next update.
    mapJoypad.SetControlScheme(Game1.GameGlobal.GameState.userSettings.GetControlScheme());
    mapJoypad.MapInput(joypadState);
}

// Per-Frame Computation
//   This implementation is deterministic (no error in motions). 
public void UpdateForControllerSetupScreen()
{
    ReceiveControlInput(OrganonInput.GetJoystateForActiveProfile());
    CalculateSpeed();
    // Simple schemes drive yaw and roll from one combined input, while advanced ones use separate
    // rudder and aileron inputs.
    if (mapJoypad.IsUsingSimpleScheme)
        UpdateRotationalMovementForSimpleControls();
    else
        UpdateRotationalMovementForAdvancedControls();

    // Moves along local -Z, the same direction GetDirection reports as forward.
    axes.MoveInLocalAxes(0, 0, -speed);
    RestrictMovement_ForControllerSetupScreen(); 
}

private void UpdateRotationalMovementForSimpleControls()
{
    // Each axis turns 0.035 per unit of input per frame, except yaw, which turns at half that rate
    // (0.0175).
    axes.RotateAroundLocalXAxis(mapJoypad.elevator * -0.035f * 1f);
    axes.RotateAroundLocalYAxis(mapJoypad.turnYawAndRoll * -0.035f * 1f * 0.5f);
    axes.RotateAroundLocalZAxis(mapJoypad.turnYawAndRoll * -0.035f * 1f); 
}
private void UpdateRotationalMovementForAdvancedControls()
{
    axes.RotateAroundLocalXAxis(mapJoypad.elevator * -0.035f * 1f);
    axes.RotateAroundLocalYAxis(mapJoypad.rudder * -0.035f * 1f * 0.5f);
    axes.RotateAroundLocalZAxis(mapJoypad.aileron * -0.035f * 1f);
}

private void CalculateSpeed()
{
    // This is dependent on the screens, I would like to eventually work out
    // how to make it independent. But for now it is enough.
    float calculationFactor = 0.0001f;
  
    // For example, throttle 0.5 gives a target of 5.5/3600, about 0.00153; from MinSpeed, speed
    // grows by 0.0001 a frame and gets there in about 7 frames, snapping to the target on the last
    // step instead of overshooting.
    float desiredSpeed = MathHelper.Lerp(MinSpeed, MaxSpeed, mapJoypad.throttle);
    if ( speed < desiredSpeed)
    {
        if (speed + calculationFactor >= desiredSpeed)
            speed = desiredSpeed;
        else
            speed += calculationFactor;
    }
    else if (speed - calculationFactor <= desiredSpeed)
        speed = desiredSpeed;
    else
        speed -= calculationFactor;

    // The clamp also covers throttle values outside 0 to 1, which Lerp extrapolates past the
    // range.
    if (speed > MaxSpeed)
        speed = MaxSpeed;
    if (speed < MinSpeed)
        speed = MinSpeed;
}


// Interface to Test
// (Perform all variable copies as value copies to not corruput original)
public Vector3 GetPosition()
{
    return axes.GetPosition();
}
public Vector3 GetDirection()
{
    return -axes.GetZAxis();
}
public Vector3 GetPositionInFrontOfFighter(float howFarInFront)
{
    Vector3 campos = axes.GetPosition();
    Vector3 direction = -axes.GetZAxis();
    // Normalising makes howFarInFront a true distance even if the Z axis is not unit length.
    direction.Normalize();
    campos += direction * (float)howFarInFront;
    return campos;
}
private void RestrictMovement()
{
    // Restict faving the cubeworld 
    Vector3 pos = Vector3.Clamp(axes.GetPosition(), new Vector3(
        ((1792.0f * 10.4f) / (1792.0f * 1024.0f)),
        ((1792.0f * 10.4f) / (1792.0f * 1024.0f)),
        ((1792.0f * 10.4f) / (1792.0f * 1024.0f))),  // Min bounds
        new Vector3(
        1.0f - ((1792.0f * 10.4f) / (1792.0f * 1024.0f)),
        1.0f - ((1792.0f * 10.4f) / (1792.0f * 1024.0f)),
        1.0f - ((1792.0f * 10.4f) / (1792.0f * 1024.0f))));  // Max bounds
    axes.SetPosition(ref pos);
} // end RestrictMovement()
private void RestrictMovement_ForControllerSetupScreen()
{
    // Restict faving the cubeworld 
    Vector3 pos = axes.GetPosition();
	// Any coordinate past plus or minus 2 is shifted one unit back toward the origin, once per
	// frame; for example, X = 2.001 becomes 1.001, and at these speeds a single shift is always
	// enough.
	if(pos.X > 2f)
		pos.X -= 1f;
	if(pos.X < -2f)
		pos.X += 1f;
	if(pos.Y > 2f)
		pos.Y -= 1f;
	if(pos.Y < -2f)
		pos.Y += 1f;
	if(pos.Z > 2f)
		pos.Z -= 1f;
	if(pos.Z < -2f)
		pos.Z += 1f;
    axes.SetPosition(ref pos);
} // end RestrictMovement_ForControllerSetupScreen()

public Vector3 OptionsScreenGetEyePosition()
{
    return axes.GetPosition();
}
/// <summary>
/// Eye forward is -Z and up is +Y of the local axes, matching the direction the ship moves in.
/// </summary>
public Vector3 OptionsScreenGetEyeDirection()
{
    return -axes.GetZAxis();
}
public Vector3 OptionsScreenGetEyeUp()
{
    return axes.GetYAxis();
}
public Matrix OptionsScreenGetRotation()
{
    return axes.GetRotation();
}


}// class FighterForMenus
} // end namespace GameScreensAndMenus
