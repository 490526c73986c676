/*
 * Holds a sun's orientation axes, its radius and a fixed perspective projection, and combines the
 * view built from the axes with that projection.
 */
using System;
using Microsoft.Xna.Framework;
using QualeTor;
using Microsoft.Xna.Framework.Graphics;


namespace GameScreensAndMenus.World
{
    class SunEnergySource
    {
        public Axes3D axes;

        float sunRadius;

        public float Radius { get { return sunRadius; } }


        public Matrix shadowmapProjection;
        public SunEnergySource()
        {
            axes = new Axes3D();

            float sunTotalAngle = (float)Math.PI / 2.0f;
            // A 90-degree square frustum from 0.01 to 2.0; the radius below is 0.5/12.8 =
            // 0.0390625.
            shadowmapProjection = Matrix.CreatePerspectiveFieldOfView(sunTotalAngle, 1.0f, 0.01f, 2.0f);
            sunRadius = 0.5f / 12.8f;
        }

        public Matrix GetProjectionMatrix()
        {
            return shadowmapProjection;
        }

        public Matrix GetViewProjectionMatrix()
        {
            // XNA uses row vectors, so view times projection applies the view first.
            return GetViewMatrix() * shadowmapProjection;
        }

        private Matrix GetViewMatrix()
        {
            return axes.GetViewMatrixFromAxes();
        }
    }
}
