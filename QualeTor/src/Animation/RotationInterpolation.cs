/*
 * Converts rotation matrices into quaternion keyframes and blends between them for a parameter t
 * from 0 to 1. The constructor seeds four keys: identity, then 0.5-radian turns about Y, X and Z.
 * AddMatrix appends further keys in call order. GetRotation spreads the keys evenly over t, slerps
 * between the two keys on either side of t, and returns the blend as a matrix.
 */
using System.Collections.Generic;

namespace QualeTor.Animation
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    class RotationInterpolation
    {
        /// <summary>
        /// Keys are stored as quaternions so that neighbouring keys can be slerped; the order of
        /// the list is the order along t.
        /// </summary>
        private List<Quaternion> rotations;

        public RotationInterpolation()
        {
            this.rotations = new List<Quaternion>();

            this.CreateTestRotations();
        }

        public void CreateTestRotations()
        {
            this.AddMatrix(Matrix.Identity);
            this.AddMatrix(Matrix.CreateRotationY(0.5f));
            this.AddMatrix(Matrix.CreateRotationX(0.5f));
            this.AddMatrix(Matrix.CreateRotationZ(0.5f));
        }

        public void AddMatrix(Matrix matrix)
        {
            Quaternion rotation;

            Quaternion.CreateFromRotationMatrix(ref matrix, out rotation);

            this.rotations.Add(rotation);
        }

        public Matrix GetRotation(float t)
        {
            // An empty list gives the identity, and a single key gives that key for every t, so
            // there is never a zero-length segment to divide by.
            if (this.rotations.Count == 0)
                return Matrix.Identity;
            if (this.rotations.Count == 1)
                return this.StartRotation();

            if (t <= 0f)
                return this.StartRotation();
            else if (t >= 1f)
                return this.EndRotation();

            // With 4 keys and t = 0.5, count = 3 and n = (int)1.5 = 1. Each segment is 1/3 long,
            // so n0 = 1/3 and localt = (0.5 - 1/3) / (1/3) = 0.5, which slerps halfway from key 1
            // to key 2.
            int count = this.rotations.Count - 1;
            int n = (int)(count * t);

            float partLength = 1f / count;
            float n0 = n * partLength;

            float localt = (t - n0) / partLength;

            // n + 1 is safe because t < 1 keeps n at most count - 1.
            Quaternion result = Quaternion.Slerp(this.rotations[n], this.rotations[n + 1], localt);

            return Matrix.CreateFromQuaternion(result);
        }

        private Matrix StartRotation()
        {
            return Matrix.CreateFromQuaternion(this.rotations[0]);
        }

        private Matrix EndRotation()
        {
            return Matrix.CreateFromQuaternion(this.rotations[this.rotations.Count-1]);
        }
    }
}
