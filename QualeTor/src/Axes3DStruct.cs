using System;
using System.Linq;
using System.Text;   // For virtual data type string
using Microsoft.Xna.Framework; // For XNA Matrix type etc.
using Microsoft.Xna.Framework.Graphics; // For XNA Texture Type 
using Microsoft.Xna.Framework.Content; // For XNA ContentManager Type.



namespace QualeTor
{
    // Incorporates both a position component and a rotation component.
    public struct Axes3DStruct 
    {
        public Matrix rotation;

        public Axes3DStruct(Axes3D axes)
        {
            this.rotation = axes.GetAxes();
        }


        public Axes3DStruct(Matrix axes)
        {
            rotation = axes;
        }


        /// <summary>
        /// new Axes3DStruct() has an all-zero matrix, so the identity is set explicitly; the
        /// translation stays at the origin.
        /// </summary>
        public static Axes3DStruct ZeroRotationaAndPosition
        {
            get
            {
                // Note: We don't set the position and leave it at 0.  
                // This will only be useful IF the identity matrix - as assigned is 
                // assigned to the translation component of the axes matrix.
                Axes3DStruct newAxes = new Axes3DStruct();
                newAxes.rotation = Matrix.Identity;
                return newAxes;
            }
        }


        /* 
         * These are the fundamental 3x4 "Axes" structure which underlies all the
         * other "Axes" functions.  Note that this is NOT traditional Axes notation
         * because we must incorporate OrientationPosition information in the translation
         * part of the full matrix (which doesn't form part of the Axes).
         */


        public static Axes3DStruct IdentityMatrix()
        {
            // Note: We don't set the position and leave it at 0.  
            // This will only be useful IF the identity matrix - as assigned is 
            // assigned to the translation component of the axes matrix.
            Axes3DStruct newAxes = new Axes3DStruct();
            newAxes.rotation = Matrix.Identity;
            return newAxes;
        }


        public void SetPosition(float xx, float yy, float zz)
        {
            // Important - do not adjust anything except the translation part of the matrix.
            rotation.M41 = xx;
            rotation.M42 = yy;
            rotation.M43 = zz;
        }


        public void SetPosition(ref Vector3 pos)
        {
            // Important - do not adjust anything except the translation part of the matrix.
            rotation.Translation = pos;
        }



        /// <summary>
        /// Set the rotational aspects of the original axes matrix; and keep the position unchanged.
        /// </summary>
        /// <param name="mat">Rotational axes matrix.</param>
        public void SetRotation(ref Matrix mat)
        {
            // Important - do not adjust the translation part of the matrix.
            Vector3 pos = rotation.Translation;
            // Copying mat overwrites the translation too, so the saved position is written back
            // after.
            rotation = mat;
            rotation.Translation = pos;
        }

        /// <summary>
        /// Set the rotational aspects of the original axes matrix to the identity matrix,
        /// but keep the position unchanged.
        /// </summary>
        public void SetRotationToZero () 
        {
		    // Important - do not adjust anything except the translation part of the matrix.
            Vector3 pos = rotation.Translation;
            rotation = Matrix.Identity; 
            rotation.Translation = pos;
	    }

        /// <summary>
        /// Set the position aspect of the internal data member (the axes matrix) to zero.
        /// </summary>
        public void SetPositionToZero () 
        {
            rotation.Translation = Vector3.Zero; 

	    }


        /// <summary>
        /// Explicitly set the whole of the axes matrix.
        /// </summary>
        /// <param name="mat"></param>
        public void SetAxes(ref Matrix mat)
        {
            rotation = mat;
        }

        public void SetAxes (Axes3DStruct ax)
        {
            this.rotation = ax.rotation;
        }

        /// <summary>
        /// M44 and the other fields not listed keep their previous values; each axis becomes one
        /// row of the matrix.
        /// </summary>
        public void SetAxes (ref Vector3 pos, ref Vector3 xaxis, ref Vector3 yaxis, ref Vector3 zaxis)
        {
            rotation.Translation = pos;
            rotation.M11 = xaxis.X;
            rotation.M12 = xaxis.Y;
            rotation.M13 = xaxis.Z;
            rotation.M14 = 0.0f;    
            rotation.M21 = yaxis.X; 
            rotation.M22 = yaxis.Y;
            rotation.M23 = yaxis.Z;
            rotation.M24 = 0.0f;    
            rotation.M31 = zaxis.X; 
            rotation.M32 = zaxis.Y;
            rotation.M33 = zaxis.Z;
            rotation.M34 = 0.0f;    
        }


        /// <summary>
        /// zAxis must not be zero or parallel to world up (0,1,0); otherwise the cross product is
        /// zero and normalising it yields NaN.
        /// </summary>
        public void HACK_SetDirection_KeepPos(Vector3 zAxis)
        {
            zAxis.Normalize();

            Vector3 xAxis;
            Vector3 yAxis;

            Vector3 up = Vector3.Zero;
            up.X = 0; up.Y = 1; up.Z = 0;

            // remember to use this order - crossproduct is not associative
            Vector3.Cross(ref up, ref zAxis, out xAxis);
            xAxis.Normalize();

            Vector3.Cross(ref zAxis, ref xAxis, out yAxis);

            // Axes are written into columns here, unlike the rows used by SetAxes and GetXAxis, so
            // the result is the transpose of that layout.
            rotation.M11 = xAxis.X;
            rotation.M21 = yAxis.X;
            rotation.M31 = zAxis.X;
            rotation.M12 = xAxis.Y;
            rotation.M22 = yAxis.Y;
            rotation.M32 = zAxis.Y;
            rotation.M13 = xAxis.Z;
            rotation.M23 = yAxis.Z;
            rotation.M33 = zAxis.Z;

            //must share the translation component of original matrix
            rotation.M14 = 0;
            rotation.M24 = 0;
            rotation.M34 = 0;
            rotation.M44 = 1f;
        }

        // Take the part of the axes which is a classic 3x3 axes matrix, and
        // rotate it by Mat2, which we must ensure has no Pos (translation) component.
        // Other implementation would be to pass a classic 3x3 rotation matrix.
        private void Rotate3x3Matrix(Matrix mat1, Matrix mat2, out Matrix result)
        {
            // The position is kept; only the axes turn.
            Vector3 pos = rotation.Translation;

            // Remove translations and set result to 0.
            mat1.Translation = Vector3.Zero;
            mat2.Translation = Vector3.Zero;

            // Do the Matrix multiplication.
            result = mat1 * mat2;
            result.Translation = pos;
        }


        public void RotateAroundLocalXAxis(float rotx)
        {
            // Rotation first then existing axes turns about the object's own axis; the world
            // variants reverse the order.
            Rotate3x3Matrix(Matrix.CreateRotationX(rotx), this.rotation, out this.rotation);
        }

        public void RotateAroundLocalYAxis(float roty)
        {
            Rotate3x3Matrix(Matrix.CreateRotationY(roty), this.rotation, out this.rotation);
        }

        public void RotateAroundLocalZAxis(float rotz)
        {
            Rotate3x3Matrix(Matrix.CreateRotationZ(rotz), this.rotation, out this.rotation);
        }

        public void RotateAroundWorldXAxis(float rotx)
        {
            Rotate3x3Matrix(this.rotation, Matrix.CreateRotationX(rotx), out this.rotation);
        }

        public void RotateAroundWorldYAxis(float roty)
        {
            Rotate3x3Matrix(this.rotation, Matrix.CreateRotationY(roty), out this.rotation);
        }

        public void RotateAroundWorldZAxis(float rotz)
        {
            Rotate3x3Matrix(this.rotation, Matrix.CreateRotationZ(rotz), out this.rotation);
        }

        //If you use the local axes to specify the direction, the movement will be relative to the 
        //local axes of this object.  This concatenates the movement onto any previous movements.
        public void MoveInLocalAxes(float xx, float yy, float zz)
        {
            // Important - do not adjust the pure rotational components of the matrix, M11 .. 33.
            rotation.M41 += rotation.M11 * xx + rotation.M21 * yy + rotation.M31 * zz;
            rotation.M42 += rotation.M12 * xx + rotation.M22 * yy + rotation.M32 * zz;
            rotation.M43 += rotation.M13 * xx + rotation.M23 * yy + rotation.M33 * zz;
        }

        public void MoveInLocalAxes(ref Vector3 pos)
        {
            this.MoveInLocalAxes(pos.X, pos.Y, pos.Z);
        }
  

        //If you use the World axes to specify the direction, the movement will be relative to the 
        //world axes.  This concatenates the movement onto any previous movements.
        public void MoveInWorldAxes(float xx, float yy, float zz)
        {
            // Important - do not adjust the pure rotational components of the matrix, M11 .. 33.

            rotation.M41 += xx;
            rotation.M42 += yy;
            rotation.M43 += zz;
        }


        /// <summary>
        /// Adjust the current position by the updated vector origination from the
        /// other world axes passed in.
        /// </summary>
        /// <param name="pos"></param>
        public void MoveInWorldAxes(ref Vector3 pos)
        {
            rotation.Translation += pos;
        }

        //This transforms the axes so they are moved relative to another set of axes.  This adds to any movements previously done as well.
        public void TransformBy(ref Axes3D axes)
        {
            // Important - note below that we do not adjust the position to zero.

            Matrix matrix = this.GetAxes();

            matrix *= axes.GetAxes();

            this.SetAxes(ref matrix);
        }

        /// <summary>
        /// This routine simply returns the un-modified XYZ rotation matrix part of the
        /// NewAxes data stucture.
        /// </summary>
        /// <returns></returns>
        public Matrix GetAxes()
        {
            return rotation;
        }


        public void GetAxes(out Matrix mat)
        {
            mat = rotation;
        }


        /// <Summary>
        /// This routine realises the position part of the data members of the class
        /// </Summary>
        public Vector3 GetPosition()
        {
            return rotation.Translation;
        }


        /// <Summary>
        /// This routine constructs a stand alone rotation matrix
        /// </Summary>
        public Matrix GetRotation()
        {
            Matrix mat = rotation;
            
            // Matrix is a struct, so mat is already a copy; clearing the translation leaves only
            // the orientation.
            mat.Translation = Vector3.Zero;  // Needed because not just a copy, we assigne the return value to something else.
            return mat; // creates a copy anyway
        }

        /// <Summary>
        /// Access the orientation part of this object's position, as specified
        /// in the classes matrix data member.
        /// </Summary>
        public Vector3 GetXAxis()
        {
            Vector3 newVec = Vector3.Zero;
            newVec.X = rotation.M11;
            newVec.Y = rotation.M12;
            newVec.Z = rotation.M13;

            // is a copy anyway
            return newVec;
        }


        /// <Summary>
        /// Access the orientation part of this object's position, as specified
        /// in the classes matrix data member.
        /// </Summary>
        public Vector3 GetYAxis()
        {
            Vector3 newVec = Vector3.Zero;
            newVec.X = rotation.M21;
            newVec.Y = rotation.M22;
            newVec.Z = rotation.M23;

            // is a copy anyway
            return newVec;
        }


        /// <Summary>
        /// Access the orientation part of this object's position, as specified
        /// in the classes matrix data member.
        /// </Summary>
        public Vector3 GetZAxis()
        {
            Vector3 newVec = Vector3.Zero;
            newVec.X = rotation.M31;
            newVec.Y = rotation.M32;
            newVec.Z = rotation.M33;

            // is a copy anyway
            return newVec;
        }



        //These routines allow one axes to be transformed by one, or two Axes3D class data types.
        public static void TransformAxes(out Axes3D result, ref Axes3D axes1, ref Axes3D axes2)
        {
            result = axes1;
            result.TransformBy(ref axes2);
        }

        
        /// <summary>
        /// PointInLocalCoords, worldPoint is an absolute world position of a point, 
        /// which needs to be translated into position relative to this objects 
        /// position and axes.
        /// This is useful in contrast to the AllAxesAreAbsolute function which
        /// gives a classes axes absolute to the world (and not an object.)  
        /// This is useful because we can store all our position and rotational information
        ///  as absolute rather than remembering that we need relative information when projecting 
        /// from object to world, but not if point is being presented in object's absolute frame.
        /// </summary>
        public void PointInLocalCoords(ref Vector3 worldPoint, out Vector3 localPoint)
        {
            // this is not a copy, but a deceit to get the object's pos remembering that it is
            // stored in the matrix's "Translate" part..
            Vector3 pos = worldPoint - this.rotation.Translation;

            localPoint = Vector3.Zero;

            // XNA Backward is the +Z row, Right is +X and Up is +Y.
            localPoint.Z = Vector3.Dot(pos, rotation.Backward);   // ZAxis
            localPoint.X = Vector3.Dot(pos, rotation.Right);      // XAxis
            localPoint.Y = Vector3.Dot(pos, rotation.Up);         // YAxis
        }

        public Vector3 PointInLocalCoords (Vector3 worldPoint)
        {
            // this is not a copy, but a deceit to get the object's pos remembering that it is
            // stored in the matrix's "Translate" part..
            worldPoint -= this.rotation.Translation;

            Vector3 localPoint = Vector3.Zero;

            localPoint.Z = Vector3.Dot(worldPoint, rotation.Backward);   // ZAxis
            localPoint.X = Vector3.Dot(worldPoint, rotation.Right);      // XAxis
            localPoint.Y = Vector3.Dot(worldPoint, rotation.Up);         // YAxis

            return localPoint;
        }

        

        //This sets up a view matrix from the axes.  This is useful for cameras and such.
        public Matrix GetViewMatrixFromAxes()
        {
            // Forward in XNA is the negated Z row, so the camera looks down local -Z.
            return Matrix.CreateLookAt(rotation.Translation, rotation.Translation + rotation.Forward, rotation.Up);
        }


        //This sets it back to the original axes orientation.
        public void Reset()
        {
            // Also sets the position back to the origin, not only the orientation.
            rotation = Matrix.Identity;
        }
    }
}
