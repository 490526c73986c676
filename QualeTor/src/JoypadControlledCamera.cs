/*
 * Implements a free-flying camera steered by the first gamepad. It stores orientation as a
 * rotation matrix whose rows are the camera's local x, y and z axes, and keeps position
 * separately. It rebuilds a perspective projection whenever a lens setting changes. Callers place
 * and orient it with the Set, Rotate and Move methods, call UpdateUserInputAndPosition once per
 * frame to apply stick, trigger, D-pad and shoulder input, and then read the view or
 * view-projection matrix for rendering. The translation part of rotation is kept at zero; GetAxes
 * combines rotation and position only when asked.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace QualeTor
{
    public class JoypadControlledCamera
    {
        /// <summary>
        /// Rows 1 to 3 are the local x, y and z axes, as MoveInLocalAxes shows; XNA's Forward
        /// property returns the negated third row.
        /// </summary>
        Matrix rotation; // view matrix rotation part
        Vector3 position; // view matrix translation part

        float rotationSpeed;
        float forwardMovementSpeed;
        float strafeMovementSpeed;

        #region PROPERTIES
        Matrix ProjectionMatrix;

        float fov;

        private float RotationSpeed
        {
            get { return rotationSpeed; }
            set { rotationSpeed = value; }
        }
        private float ForwardMovementSpeed
        {
            get { return forwardMovementSpeed; }
            set { forwardMovementSpeed = value; }
        }
        private float UpDownLeftRightMovementSpeed
        {
            get { return strafeMovementSpeed; }
            set { strafeMovementSpeed = value; }
        }

        float aspectRatio;
        float nearPlane;
        float farPlane;

        private float AspectRatio
        {
            get { return aspectRatio; }
            set
            {
                aspectRatio = value;
                ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(fov, aspectRatio, nearPlane, farPlane);
            }
        }
        private float FieldOfView
        {
            get { return fov; }
            set
            {
                // The value is clamped to 0.1 to 3.1 radians because CreatePerspectiveFieldOfView
                // needs an angle strictly between 0 and pi.
                fov = value;

                // clamp fov
                if (fov < 0.1f) fov = 0.1f;
                if (fov > 3.1f) fov = 3.1f;

                ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(fov, aspectRatio, nearPlane, farPlane);
            }
        }
        private float NearPlane
        {
            get { return nearPlane; }
            set
            {
                nearPlane = value;
                ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(fov, aspectRatio, nearPlane, farPlane);
            }
        }
        private float FarPlane
        {
            get { return farPlane; }
            set
            {
                farPlane = value;
                ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(fov, aspectRatio, nearPlane, farPlane);
            }
        }
        #endregion

        #region CTOR
        /// <summary> PLAYER INTERACTIVE FREE FLYING CAMERA
        /// </summary>
        public JoypadControlledCamera()
        {
            rotationSpeed = 0.05f;
            forwardMovementSpeed = 0.05f;
            strafeMovementSpeed = 0.01f;

            // A 45 degree field of view at 16:9, with anything closer than 0.01 or farther than 10
            // units clipped.
            fov = MathHelper.PiOver4; // Value used to Construct first Projection Matrix
            aspectRatio = 16.0f / 9.0f;
            nearPlane = 0.01f;
            farPlane = 10.0f;
            ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(fov, aspectRatio, nearPlane, farPlane); // Construct Projection Matrix

            position = Vector3.Zero;
            rotation = Matrix.Identity; // camera construction
        }
        #endregion

        #region SetPosition
        /// <summary> Set Position
        /// </summary>
        public void SetPosition(float xx, float yy, float zz)
        {
            position.X = xx;
            position.Y = yy;
            position.Z = zz;
        }
        #endregion

        #region SetPosition
        /// <summary> Set Position
        /// </summary>
        public void SetPosition(ref Vector3 pos)
        {
            position = pos;
        }
        #endregion

        #region SetRotation
        /// <summary> Set Rotation
        /// </summary>
        public void SetRotation(ref Matrix mat)
        {
            rotation = mat;
        }
        #endregion

        #region SetRotationToZero
        /// <summary> Set Rotation To Zero
        /// </summary>
        public void SetRotationToZero()
        {
            rotation = Matrix.Identity;
        }
        #endregion

        #region SetPositionToZero
        /// <summary> Set Position To Zero
        /// </summary>
        public void SetPositionToZero()
        {
            position = Vector3.Zero;
        }
        #endregion

        #region SetPositionAndRotation
        /// <summary> Set Position And Rotation
        /// </summary>
        public void SetPositionAndRotation(ref Matrix mat)
        {
            // The translation is moved into position and cleared from rotation, keeping rotation a
            // pure orientation for the local moves and the view matrix.
            position = mat.Translation;
            rotation = mat;
            rotation.Translation = Vector3.Zero;
        }
        #endregion

        #region SetPositionAndRotation
        /// <summary> Set Position And Rotation
        /// </summary>
        public void SetPositionAndRotation(JoypadControlledCamera cam)
        {
            position = cam.position;
            rotation = cam.rotation;
        }
        #endregion

        #region SetAxes
        /// <summary> Set Axes
        /// </summary>
        public void SetAxes(ref Vector3 pos, ref Vector3 xaxis, ref Vector3 yaxis, ref Vector3 zaxis)
        {
            position = pos;
            // The axes are copied as given without normalising, so the caller must supply
            // orthonormal vectors for the view to be undistorted.
            rotation.M11 = xaxis.X; rotation.M12 = xaxis.Y; rotation.M13 = xaxis.Z; rotation.M14 = 0.0f;
            rotation.M21 = yaxis.X; rotation.M22 = yaxis.Y; rotation.M23 = yaxis.Z; rotation.M24 = 0.0f;
            rotation.M31 = zaxis.X; rotation.M32 = zaxis.Y; rotation.M33 = zaxis.Z; rotation.M34 = 0.0f;
            rotation.M41 = 0.0f; rotation.M42 = 0.0f; rotation.M43 = 0.0f; rotation.M44 = 1.0f;
        }
        #endregion

        #region SetDirection
        /// <summary> Set Direction
        /// </summary>
        public void SetDirection(Vector3 zAxis)
        {
            // zAxis must not be zero or parallel to world up (0,1,0); otherwise the cross product
            // below is zero and cannot be normalised.
            zAxis.Normalize();

            Vector3 xAxis, yAxis;

            Vector3 up = Vector3.Zero;
            up.X = 0.0f; up.Y = 1.0f; up.Z = 0.0f;
            // The local x axis is perpendicular to both world up and z, so the camera has no roll
            // relative to the world.
            Vector3.Cross(ref up, ref zAxis, out xAxis);
            xAxis.Normalize();

            // z and x are unit length and perpendicular, so this y axis is already unit length and
            // needs no normalising.
            Vector3.Cross(ref zAxis, ref xAxis, out yAxis);

            rotation.M11 = xAxis.X; rotation.M21 = yAxis.X; rotation.M31 = zAxis.X; rotation.M41 = 0.0f;
            rotation.M12 = xAxis.Y; rotation.M22 = yAxis.Y; rotation.M32 = zAxis.Y; rotation.M42 = 0.0f;
            rotation.M13 = xAxis.Z; rotation.M23 = yAxis.Z; rotation.M33 = zAxis.Z; rotation.M43 = 0.0f;
            rotation.M14 = 0.0f; rotation.M24 = 0.0f; rotation.M34 = 0.0f; rotation.M44 = 1.0f;
        }
        #endregion

        #region GetDirection
        /// <summary> Get Direction
        /// </summary>
        public Vector3 GetDirection()
        {
            // Forward is the negated third row, so this returns the opposite of the z axis stored
            // by SetDirection or SetAxes.
            return rotation.Forward;
        }
        #endregion

        #region SetPositionAndDirection
        /// <summary> Set Position And Direction
        /// </summary>
        public void SetPositionAndDirection(Vector3 pos, Vector3 zAxisDirection)
        {
            position = pos;
            SetDirection(zAxisDirection);
        }
        #endregion

        #region PointTowards
        /// <summary> Point Towards
        /// </summary>
        public void PointTowards(Vector3 zPointsTo)
        {
            // The vector from the camera to the target becomes the z axis passed to SetDirection.
            Vector3 directionVector = zPointsTo - position;
            SetDirection(directionVector);
        }
        #endregion

        #region RotateAroundLocalXAxis
        /// <summary> Rotate Around Local X Axis
        /// </summary>
        public void RotateAroundLocalXAxis(float rotx)
        {
            // Pre-multiplying rotates the axis rows about the camera's own x axis; the Y and Z
            // versions below work the same way.
            rotation = Matrix.CreateRotationX(rotx)*rotation;
        }
        #endregion

        #region RotateAroundLocalYAxis
        /// <summary> Rotate Around Local Y Axis
        /// </summary>
        public void RotateAroundLocalYAxis(float roty)
        {
            rotation = Matrix.CreateRotationY(roty)*rotation;
        }
        #endregion

        #region RotateAroundLocalZAxis
        /// <summary> Rotate Around Local Z Axis
        /// </summary>
        public void RotateAroundLocalZAxis(float rotz)
        {
            rotation = Matrix.CreateRotationZ(rotz)*rotation;
        }
        #endregion

        #region RotateAroundWorldXAxis
        /// <summary> Rotate Around World X Axis
        /// </summary>
        public void RotateAroundWorldXAxis(float rotx)
        {
            // Post-multiplying rotates the axes about the fixed world axis instead of the camera's
            // own.
            rotation *= Matrix.CreateRotationX(rotx);
        }
        #endregion

        #region RotateAroundWorldYAxis
        /// <summary> Rotate Around World Y Axis
        /// </summary>
        public void RotateAroundWorldYAxis(float roty)
        {
            rotation *= Matrix.CreateRotationY(roty);
        }
        #endregion

        #region RotateAroundWorldZAxis
        /// <summary> Rotate Around World Z Axis
        /// </summary>
        public void RotateAroundWorldZAxis(float rotz)
        {
            rotation *= Matrix.CreateRotationZ(rotz);
        }
        #endregion

        #region MoveInLocalAxes
        /// <summary> Move In Local Axes
        /// </summary>
        public void MoveInLocalAxes(float xx, float yy, float zz)
        {
            // Adds xx times the x-axis row, yy times the y-axis row and zz times the z-axis row,
            // so a negative zz moves along Forward.
            position.X += rotation.M11 * xx + rotation.M21 * yy + rotation.M31 * zz;
            position.Y += rotation.M12 * xx + rotation.M22 * yy + rotation.M32 * zz;
            position.Z += rotation.M13 * xx + rotation.M23 * yy + rotation.M33 * zz;
        }
        #endregion

        #region MoveInLocalAxes
        /// <summary> Move In Local Axes
        /// </summary>
        public void MoveInLocalAxes(ref Vector3 pos)
        {
            MoveInLocalAxes(pos.X, pos.Y, pos.Z);
        }
        #endregion

        #region MoveInWorldAxes
        /// <summary> Move In World Axes
        /// </summary>
        public void MoveInWorldAxes(float xx, float yy, float zz)
        {
            position.X += xx;
            position.Y += yy;
            position.Z += zz;
        }
        #endregion

        #region MoveInWorldAxes
        /// <summary> Move In World Axes
        /// </summary>
        public void MoveInWorldAxes(ref Vector3 pos)
        {
            position+=pos;
        }
        #endregion

        #region GetAxes
        /// <summary> Get Axes
        /// </summary>
        public Matrix GetAxes()
        {
            Matrix mat = rotation;
            mat.Translation = position;
            return mat;
        }

        /// <summary> Gets the Axes
        /// </summary>
        public void GetAxes(out Matrix mat)
        {
            mat = rotation;
            mat.Translation = position;
        }
        #endregion

        #region GetPosition
        /// <summary> Get Position
        /// </summary>
        public Vector3 GetPosition()
        {
            return position;
        }
        #endregion

        #region GetRotation
        /// <summary> Get Rotation
        /// </summary>
        public Matrix GetRotation()
        {
            return rotation;
        }
        #endregion

        #region GetViewMatrix
        /// <summary> Get a camera view matrix
        /// </summary>
        public Matrix GetViewMatrix()
        {
            // The look target is one unit along Forward and the up vector is the y-axis row, so
            // the view is rebuilt from rotation and position on each call.
            return Matrix.CreateLookAt(position, position + rotation.Forward, rotation.Up);
        }
        #endregion

        #region GetProjectionMatrix
        /// <summary> Get a Projection Matrix
        /// </summary>
        public Matrix GetProjectionMatrix()
        {
            return ProjectionMatrix;
        }
        #endregion

        #region GetViewProjectionMatrix
        /// <summary> Get a Camera View Projection Matrix
        /// </summary>
        public Matrix GetViewProjectionMatrix()
        {
            // View comes first, then projection, matching XNA's row-vector order.
            return Matrix.CreateLookAt(position, position + rotation.Forward, rotation.Up) * ProjectionMatrix;
        }
        #endregion

        #region UpdateUserInputAndPosition
        /// <summary> Update User Input And Position
        /// </summary>
        public void UpdateUserInputAndPosition()
        {
            // Amounts are applied per call with no elapsed time. speedMult sets the base forward
            // scale to 0.2 and the D-pad scale to 0.1.
            float speedMult = 0.2f;

            float xx = 0.0f;
            float yy = 0.0f;

            float rotMult = 1.0f;

            float rotXxSpeed = 1.0f * speedMult;
            float rotYySpeed = 1.0f * speedMult * 0.5f;

            // Read you keypad here
            GamePadState gamePad = GamePad.GetState(PlayerIndex.One);

            // At full stick deflection each axis turns 0.05 radians per call: right stick Y
            // pitches, left stick X yaws and right stick X rolls.
            RotateAroundLocalXAxis(-gamePad.ThumbSticks.Right.Y * rotationSpeed * rotMult);
            RotateAroundLocalYAxis(-gamePad.ThumbSticks.Left.X * rotationSpeed * rotMult);
            RotateAroundLocalZAxis(-gamePad.ThumbSticks.Right.X * rotationSpeed * rotMult);

            // Each trigger ranges from 0 to 1, so the forward scale runs from 0.2 with none
            // pressed to 2.2 with both fully pressed.
            rotXxSpeed += (gamePad.Triggers.Right + gamePad.Triggers.Left);

            // Clamping at zero keeps the stick's forward and back directions from being swapped.
            if (forwardMovementSpeed < 0.0f) forwardMovementSpeed = 0.0f;

            // Down takes priority over Up and Left over Right; a press moves 0.1 * 0.01 = 0.001
            // units along the local axis per call.
            if (gamePad.DPad.Down == ButtonState.Pressed) yy = rotYySpeed * -strafeMovementSpeed; else
                if (gamePad.DPad.Up == ButtonState.Pressed) yy = rotYySpeed * strafeMovementSpeed;

            if (gamePad.DPad.Left == ButtonState.Pressed) xx = rotYySpeed * -strafeMovementSpeed; else if
               (gamePad.DPad.Right == ButtonState.Pressed) xx = rotYySpeed * strafeMovementSpeed;

            // Holding the right shoulder adds a fixed 0.002 step along Forward on top of the stick
            // movement.
            if (gamePad.Buttons.RightShoulder == ButtonState.Pressed)
            {
                MoveInLocalAxes(0, 0, -0.002f);
            }
            // Pushing the left stick fully forward with no triggers gives -1 * 0.05 * 0.2 = -0.01
            // on local z, which is 0.01 units along Forward.
            MoveInLocalAxes(xx, yy, -gamePad.ThumbSticks.Left.Y * forwardMovementSpeed * rotXxSpeed);
        }
        #endregion
   
    }
}
