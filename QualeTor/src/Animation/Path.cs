/*
 * Maps a parameter t from 0 to 1 onto a position along an ordered list of 3D points, either by
 * straight-line interpolation between neighbouring points or by a Hermite curve whose tangents are
 * unit vectors along the segments. The constructor fills the list with four sample points, so
 * AddPoint appends after them. Both lookups give every segment an equal share of t, whatever its
 * length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace QualeTor.Animation
{
    public class Path
    {
        private List<Vector3> pathPoints;

        public Path()
        {
            pathPoints = new List<Vector3>();
            CreateTestPath();
        }

        public void CreateTestPath()
        {
            AddPoint(new Vector3(.1f, .1f, .1f));
            AddPoint(new Vector3(.5f, .1f, .5f));
            AddPoint(new Vector3(.5f, .5f, .5f));
            AddPoint(new Vector3(.9f, .5f, .9f));
        }

        public void AddPoint(Vector3 point)
        {
            pathPoints.Add(point);
        }

        public Vector3 GetPosition(float t)
        {
            if (pathPoints.Count == 0)
                return Vector3.Zero;
            else if (pathPoints.Count == 1)
                return pathPoints[0];

            // Clamping first keeps nextIndex in range; t of exactly 1 would otherwise give
            // exactIndex equal to numPositions and nextIndex past the end.
            if (t <= 0.0f)
                return pathPoints[0];
            else if (t >= 1.0f)
                return pathPoints[pathPoints.Count - 1];

            int numPositions = pathPoints.Count - 1;
            // With 4 points numPositions is 3; t = 0.5 gives exactIndex 1, exactIndexPosition 1/3
            // and distanceCovered (0.5 - 0.333) * 3 = 0.5, halfway between points 1 and 2.
            int exactIndex = (int)(numPositions * t);
            int nextIndex = exactIndex + 1;

            float exactIndexPosition = exactIndex * (1.0f / numPositions);
            float distancePastExact = t - exactIndexPosition;
            float distanceCovered = distancePastExact / (1.0f / numPositions);
            return Vector3.Lerp(pathPoints[exactIndex], pathPoints[nextIndex], distanceCovered);
        }

        public Vector3 GetPositionHermite(float t)
        {
            if (pathPoints.Count == 0)
                return Vector3.Zero;
            else if (pathPoints.Count == 1)
                return pathPoints[0];

            if (t <= 0.0f)
                return pathPoints[0];
            else if (t >= 1.0f)
                return pathPoints[pathPoints.Count - 1];

            Vector3 result;
            Vector3 unitvectorPrevious;
            Vector3 unitvectorNext;



            int numPositions = pathPoints.Count - 1;
            int exactIndex = (int)(numPositions * t);
            int nextIndex = exactIndex + 1;

            float exactIndexPosition = exactIndex * (1.0f / numPositions);
            float distancePastExact = t - exactIndexPosition;
            float distanceCovered = distancePastExact / (1.0f / numPositions);

            unitvectorPrevious = Vector3.Normalize(pathPoints[nextIndex] - pathPoints[exactIndex]);
            // The end tangent follows the next segment; on the last segment there is none, so the
            // current direction is reused.
            if (nextIndex + 1 < pathPoints.Count)
                unitvectorNext = Vector3.Normalize(pathPoints[nextIndex + 1] - pathPoints[nextIndex]);
            else
                unitvectorNext = unitvectorPrevious;

            result = Vector3.Hermite(pathPoints[exactIndex], unitvectorPrevious, pathPoints[nextIndex], unitvectorNext, distanceCovered);

            return result;

        }
    }

}
