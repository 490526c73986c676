/*
 * Keeps a camera whose eye position is wrapped into the unit cell on each axis, and publishes
 * values derived from the unwrapped position. SetPosition is the entry point. It stores the eye,
 * direction and rotation, then works out a sign per axis from the view direction. Next it builds
 * an axis-aligned box around a small point set that is rotated and placed at the eye, and takes
 * the eye's fractional position. Only after that does it replace the eye with its fractional part
 * and build viewMatrix. The CSMenu_ fields carry these results to callers, and
 * ResetToStartingPosition restores the starting values.
 */
using System;
using Microsoft.Xna.Framework;

namespace CubeRendererForTitles
{
    public class CubeRendererViewFrustumAndCamera
    {
        public Vector3 eyePosition;
        public Vector3 eyeDirection;
        public Matrix viewMatrix;
        Matrix rotationMatrix;

        public Vector3 CSMenu_PositionWithinCycle;
        public Vector3 CSMenu_CurrentCycleNumber;
        public Vector3 CSMenu_DirectionToCycleBlocksFrom;
        public Vector3 CSMenu_CycleBoundary;
        public Vector3 CSMenu_CycleMinBoundary;

        const float MaxNumberOfCycles = 6;
        Vector3[] FrustumPoints;
        Vector3[] findLimitPoints;

        public CubeRendererViewFrustumAndCamera()
        {
            eyePosition = new Vector3();
            eyeDirection = new Vector3();
            viewMatrix = new Matrix();
            rotationMatrix = new Matrix();
            // Camera-space template: a point just behind the eye at z 0.01, and four corners at x,
            // y ±0.5 on the negative-Z side, which is where XNA's Vector3.Forward points.
            FrustumPoints = new Vector3[]
            {
                new Vector3 (0f,    0f,     0.01f),
                new Vector3 (-0.5f, -0.5f,  -0.7071060f),
                new Vector3 (-0.5f, 0.5f,   -0.7071060f),
                new Vector3 (0.5f,  0.5f,   -0.7071060f),
                new Vector3 (0.5f,  -0.5f,  -0.7071060f)
            };

            // Scratch array of the same length; every FindLimits call overwrites it with the
            // transformed points.
            findLimitPoints = new Vector3[FrustumPoints.Length];

            for ( int i = 0; i < FrustumPoints.Length; i ++ )
            {
                findLimitPoints[i] = FrustumPoints[i];
            }

            ResetToStartingPosition();
        }
        
        public void ResetToStartingPosition()
        {
            eyePosition = new Vector3(0.5f, 0.5f, 0f);
            eyeDirection = Vector3.Forward;
            viewMatrix = Matrix.Identity;
            rotationMatrix = Matrix.Identity;

            this.CSMenu_PositionWithinCycle = new Vector3(0,0,0);
            this.CSMenu_CurrentCycleNumber = new Vector3(0, 0, 0);
            this.CSMenu_DirectionToCycleBlocksFrom = new Vector3(1,1,1);
            this.CSMenu_CycleBoundary = new Vector3(0, 0, 0);
            this.CSMenu_CycleMinBoundary = new Vector3(0, 0, 0);
        }

        private void FindDirectionToCycleFrom() 
        {
            // X is tested against −X, so its sign is flipped relative to Y and Z, and a dot
            // product of zero counts as positive; for Vector3.Forward (0,0,−1) the result is (1,
            // 1, −1).
            float x = Vector3.Dot(this.eyeDirection, new Vector3(-1f, 0, 0));
            float y = Vector3.Dot(this.eyeDirection, new Vector3(0, 1f, 0));
            float z = Vector3.Dot(this.eyeDirection, new Vector3(0, 0, 1f));

            this.CSMenu_DirectionToCycleBlocksFrom.X = x >= 0 ? 1f : -1f;
            this.CSMenu_DirectionToCycleBlocksFrom.Y = y >= 0 ? 1f : -1f;
            this.CSMenu_DirectionToCycleBlocksFrom.Z = z >= 0 ? 1f : -1f;
        }

        private void FindLimits()
        {
            // Sentinels for a running min and max, which assume every transformed point stays
            // within ±10000 on each axis.
            Vector3 min = new Vector3(10000f, 10000f, 10000f);
            Vector3 max = new Vector3(-10000f, -10000f, -10000f);

            for (int p = 0; p < this.FrustumPoints.Length; p++)
            {
                // Each point is rotated by rotationMatrix, then moved to the unwrapped eye, so
                // this must run before SetPosition wraps eyePosition.
                findLimitPoints[p] = Vector3.Transform(this.FrustumPoints[p], rotationMatrix) + this.eyePosition;

                max = Vector3.Max(findLimitPoints[p], max);
                min = Vector3.Min(findLimitPoints[p], min);
            }

            // On each axis the boundary is the box minimum when the direction sign is +1 and the
            // maximum when it is −1, so FindDirectionToCycleFrom has to run first.
            this.CSMenu_CycleBoundary.X = this.CSMenu_DirectionToCycleBlocksFrom.X >= 0 ? min.X : max.X;
            this.CSMenu_CycleBoundary.Y = this.CSMenu_DirectionToCycleBlocksFrom.Y >= 0 ? min.Y : max.Y;
            this.CSMenu_CycleBoundary.Z = this.CSMenu_DirectionToCycleBlocksFrom.Z >= 0 ? min.Z : max.Z;

            // Box minimum relative to the whole-unit cell holding the eye. For eye (2.3, 0.5,
            // −1.2) and min (1.8, 0, −1.9), the floor is (2, 0, −2) and the result is (−0.2, 0,
            // 0.1).
            this.CSMenu_CycleMinBoundary = min - Floor(eyePosition);
        }

        private Vector3 CycleRound(Vector3 v)
        {
            // Keeps only the fractional part, which also wraps negatives: −0.25 becomes 0.75 and
            // 3.25 becomes 0.25.
            v.X = v.X - (float)Math.Floor(v.X);
            v.Y = v.Y - (float)Math.Floor(v.Y);
            v.Z = v.Z - (float)Math.Floor(v.Z);

            return v;
        }

        private Vector3 CycleRound1(Vector3 v)
        {
            if (v.X > 1)
                v.X = 0;
            if (v.Y > 1)
                v.Y = 0;
            if (v.Z > 1)
                v.Z = 0;
            if (v.X < 0)
                v.X = 1;
            if (v.Y < 0)
                v.Y = 1;
            if (v.Z < 0)
                v.Z = 1;
            return v;
        }

        private Vector3 Floor(Vector3 v) 
        {
            v.X = (float)Math.Floor(v.X);
            v.Y = (float)Math.Floor(v.Y);
            v.Z = (float)Math.Floor(v.Z);
            return v;
        }

        private void FindPositionWithinCycle()
        {
            this.CSMenu_PositionWithinCycle.X = this.eyePosition.X - (float)Math.Floor(this.eyePosition.X);
            this.CSMenu_PositionWithinCycle.Y = this.eyePosition.Y - (float)Math.Floor(this.eyePosition.Y);
            this.CSMenu_PositionWithinCycle.Z = this.eyePosition.Z - (float)Math.Floor(this.eyePosition.Z);

            // Only the X component of the cycle number is written here, so Y and Z keep whatever
            // they held before.
            this.CSMenu_CurrentCycleNumber.X = (float)Math.Floor(this.eyePosition.X);
        }

        /// <summary>
        /// Main Function that sets the camera position, direction to face, upright direction, and precalulates the cycling cube
        /// parameters: view position, view direction, up direction, rotation
        /// </summary>
        public void SetPosition(Vector3 eyePos, Vector3 eyeDir, Vector3 eyeUp, Matrix rotMat)
        {
            // eyeUp is used only to build the view matrix and is not stored.
            this.eyePosition = eyePos;
            this.eyeDirection = eyeDir;
            this.rotationMatrix = rotMat;

            FindDirectionToCycleFrom();
            FindLimits();
            FindPositionWithinCycle();

            // From here on eyePosition holds the wrapped value, not eyePos: (3.25, −0.5, 7)
            // becomes (0.25, 0.5, 0), and the view matrix is built from that.
            this.eyePosition = CycleRound(this.eyePosition);

            this.viewMatrix = Matrix.CreateLookAt(this.eyePosition, this.eyePosition + eyeDir, eyeUp);
        }

        public void SetPosition(Vector3 eyePos, Vector3 eyeDir, Vector3 eyeUp, Matrix rotMat, float offset)
        {
            this.eyePosition = eyePos;
            this.eyeDirection = eyeDir;
            this.rotationMatrix = rotMat;

            FindDirectionToCycleFrom();
            FindLimits();
            FindPositionWithinCycle();

            this.eyePosition = CycleRound(this.eyePosition);

            // Only the eye is pushed along Z by offset, while the target stays at eyePosition +
            // eyeDir, so the look direction changes unless eyeDir lies along Z. For example,
            // offset 2, eye (0.25, 0.5, 0) and eyeDir (0, 0, −1) put the camera at (0.25, 0.5, 2),
            // looking at (0.25, 0.5, −1).
            this.viewMatrix = Matrix.CreateLookAt(this.eyePosition + new Vector3(0,0,offset), this.eyePosition + eyeDir, eyeUp);
        }
    }
}
