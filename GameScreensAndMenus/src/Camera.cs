/*
 * Keeps a perspective projection plus a position and orientation held in an Axes3D, and builds
 * view matrices from them. Movement and rotation calls pass straight through to the Axes3D, while
 * the projection is rebuilt only by SetCameraPerspective or SetCameraFOV. An optional offset in
 * the camera's local axes moves the eye away from the Axes3D position while the look-at target
 * stays at that position plus its forward vector, which gives a trailing or orbiting view.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using QualeTor;



namespace GameScreensAndMenus
{
    class Camera
    {
        private float nearPlane, farPlane;
        private float fieldOfView;
        private float aspectRatio;

        /// <summary>
        /// Public, so callers can read or overwrite it directly; SetCameraFOV rebuilds it from the
        /// stored near, far and aspect values.
        /// </summary>
        public Matrix projection;
        public Axes3D axes3D;

        /// <summary>
        /// Eye offset in local axes; zero puts the eye exactly at the Axes3D position.
        /// </summary>
        private Vector3 offsetPosition;



        public Camera()
        {
            this.nearPlane = 0;
            this.farPlane = 0;
            this.fieldOfView = 0;
            this.aspectRatio = 0;

            this.projection = Matrix.Identity;
            this.axes3D = new Axes3D();
            this.offsetPosition = Vector3.Zero;

            this.SetDefaultCamera();
        }



        public void Clear()
        {
            this.SetDefaultCamera();
        }


        private void SetDefaultCamera()
        {
            this.axes3D.Reset();
            this.offsetPosition = Vector3.Zero;

            // Defaults: near plane 0.01, far plane 10, a 53.13 degree field of view converted to
            // radians, and a 16:9 aspect ratio.
            this.SetCameraPerspective(0.01f, 10f, MathHelper.ToRadians(53.13f), (16.0f / 9.0f));
        }


        public void SetCameraPerspective(float nearplane, float farplane, float fov, float aspectratio)
        {
            this.nearPlane = nearplane;
            this.farPlane = farplane;
            this.fieldOfView = fov;
            this.aspectRatio = aspectratio;

            Matrix.CreatePerspectiveFieldOfView(this.fieldOfView, aspectratio, this.nearPlane, this.farPlane, out this.projection);
        }


        public void SetCameraFOV(float fov)
        {
            this.fieldOfView = fov;
            Matrix.CreatePerspectiveFieldOfView(this.fieldOfView, this.aspectRatio, this.nearPlane, this.farPlane, out this.projection);
        }


        /// <summary>
        /// Stores the ratio only; the projection keeps its old aspect until SetCameraFOV rebuilds
        /// it.
        /// </summary>
        public void SetCameraAspectRatio(float aspectratio)
        {
            this.aspectRatio = aspectratio;
        }


        /// <summary>
        /// Used only by GetViewMatrix, which rotates it into the camera's orientation before adding
        /// it to the eye.
        /// </summary>
        public void SetOffsetPosition(float xx, float yy, float zz)
        {
            this.offsetPosition.X = xx;
            this.offsetPosition.Y = yy;
            this.offsetPosition.Z = zz;
        }


        public void SetPosition(float xx, float yy, float zz)
        {
            this.axes3D.SetPosition(xx, yy, zz);
        }

        public Vector3 GetPosition()
        {
            return this.axes3D.GetPosition();
        }


        public void SetPosition(ref Vector3 pos)
        {
            this.axes3D.SetPosition(ref pos);
        }


        public void SetPositionAndDirection(ref Vector3 pos, ref Vector3 xAxis, ref Vector3 yAxis, ref Vector3 zAxis)
        {
            this.axes3D.SetAxes(ref pos, ref xAxis, ref yAxis, ref zAxis);            
        }

        public void SetPositionAndDirection(ref Matrix mat)
        {
            this.axes3D.SetAxes(ref mat);
        }


        public void RotateAroundLocalXAxis(float rotx)
        {
            this.axes3D.RotateAroundLocalXAxis(rotx);
        }
        public void RotateAroundLocalYAxis(float roty)
        {
            this.axes3D.RotateAroundLocalYAxis(roty);
        }
        public void RotateAroundLocalZAxis(float rotz)
        {
            this.axes3D.RotateAroundLocalZAxis(rotz);
        }

        public void RotateAroundWorldXAxis(float rotx)
        {
            this.axes3D.RotateAroundWorldXAxis(rotx);
        }
        public void RotateAroundWorldYAxis(float roty)
        {
            this.axes3D.RotateAroundWorldYAxis(roty);
        }
        public void RotateAroundWorldZAxis(float rotz)
        {
            this.axes3D.RotateAroundWorldZAxis(rotz);
        }


        public void MoveInLocalAxes(float xx, float yy, float zz)
        {
            this.axes3D.MoveInLocalAxes(xx, yy, zz);
        }

        public void MoveInLocalAxes(ref Vector3 pos)
        {
            this.axes3D.MoveInLocalAxes(ref pos);
        }




        public void MoveInWorldAxes(float xx, float yy, float zz)
        {
            this.axes3D.MoveInWorldAxes(xx, yy, zz);
        }

        public void MoveInWorldAxes(ref Vector3 pos)
        {
            this.axes3D.MoveInWorldAxes(ref pos);
        }



        public Matrix GetProjectionMatrix()
        {
            return this.projection;
        }
        public void GetProjectionMatrix(out Matrix projMat)
        {
            projMat = this.projection;
        }


        public Matrix GetViewMatrix()
        {
            Matrix viewMat;
            GetViewMatrix(out viewMat);
            return viewMat;
        }
        
        /// <summary>
        /// The rotated offset moves the eye only, while the target is the position plus Forward.
        /// With rotation-free axes at position P and an offset of (0, 0, 2), the eye is at P + (0,
        /// 0, 2) and the target at P + (0, 0, -1), since XNA's Forward is the negated third row, so
        /// the camera looks through P from 2 units behind it.
        /// </summary>
        public void GetViewMatrix(out Matrix viewMat)
        {
            Matrix axesmatrix = this.axes3D.GetAxes();
            Matrix rotaxes = this.axes3D.GetRotation();
            Vector3 temppos = Vector3.Transform(this.offsetPosition, rotaxes);
            viewMat = Matrix.CreateLookAt(axesmatrix.Translation + temppos, axesmatrix.Translation + axesmatrix.Forward, axesmatrix.Up);
        }


        public Vector3 GetDirection()
        {
            return this.axes3D.GetZAxis();
        }




        /// <summary>
        /// View comes first, matching XNA's row-vector order, where a vertex is moved into view
        /// space before being projected.
        /// </summary>
        public Matrix GetViewProjectionMatrix()
        {
            return this.GetViewMatrix() * this.GetProjectionMatrix();
        }



        public Matrix GetRotationMatrix()
        {
            return this.axes3D.GetRotation();
        }





    }
}
