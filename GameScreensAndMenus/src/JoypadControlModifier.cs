using System;
using QualeTor;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameScreensAndMenus
{
    class JoypadControlModifier
    {
        public const float DEADZONE_AXIS = 0.14f;    // dead zone in input of Axis
        public const float DEADZONE_TRIGGER = 0.1f;  // Trigger is on the controller
        public static Vector2 LeftThumbstick;

        static JoypadControlModifier()
        {
        }

        /// <summary>
        /// Maps a stick reading outside a 0.14 dead zone to an output in -1..1 on each axis. It
        /// always returns true.
        /// </summary>
        public static bool SetAxisValues_ImitateSquareBase(float xx, float yy, out float xAxis, out float yAxis)
        {
            /*
       This scaling method has edges that appear square. in centre of edges of the deadzone, they produce a vector that is perpendicular
       to the centre of the edge at the point of output. Diagonal direction maintained once moved outside of the deadzone. Edges at 
       max displacement between each quarter of the circle. scales motion from edge of deadzone to the square outer control surface limit.
     */

            // get the signs of the values for scalings and corrections at the end
            float xSign = (xx >= 0.0f) ? 1.0f : -1.0f;
            float ySign = (yy >= 0.0f) ? 1.0f : -1.0f;

            // If one axis is inside the dead zone, only the other counts. It is rescaled so the
            // dead-zone edge gives 0 and full tilt gives 1; for example, 0.57 becomes 0.5.
            if ((xx >= -DEADZONE_AXIS) && (xx <= DEADZONE_AXIS)) // if x is inside the deadzone, only vertical input from the thumbstick
            {
                xx = 0;
                if ((yy >= -DEADZONE_AXIS) && (yy <= DEADZONE_AXIS))
                {
                    xAxis = 0.0f;    // dead input in both sides means dead output.
                    yAxis = 0.0f;
                    return true;
                }
                else if (yy > 0.0f)  // shift the vector virtually to the edge of the o/p square
                {
                    yy = ((yy - DEADZONE_AXIS) / (1.0f - DEADZONE_AXIS));
                }
                else
                {
                    yy = ((yy + DEADZONE_AXIS) / (1.0f - DEADZONE_AXIS));
                }
                xAxis = 0.0f;
                yAxis = yy;
                return true;
            }
            else if ((yy >= -DEADZONE_AXIS) && (yy <= DEADZONE_AXIS)) // if y is inside the deadzone, only horizontal input from the thumbstick
            {
                if ((xx >= -DEADZONE_AXIS) && (xx <= DEADZONE_AXIS))
                {
                    xAxis = 0.0f;
                    yAxis = 0.0f;
                    return true;
                }
                else if (xx > 0.0f)
                {
                    xx = ((xx - DEADZONE_AXIS) / (1.0f - DEADZONE_AXIS));
                }
                else
                {
                    xx = ((xx + DEADZONE_AXIS) / (1.0f - DEADZONE_AXIS));
                }
                xAxis = xx;
                yAxis = 0.0f;
                return true;
            }
            // okay, get the vector. reduce x by a DZ, y by a DZ
            else
            {
                // Both axes are pulled in toward zero by the dead zone before the direction is
                // found.
                if (xx > 0.0f)
                {
                    xx = xx - DEADZONE_AXIS;
                }
                else
                {
                    xx = xx + DEADZONE_AXIS;
                }
                if (yy > 0.0f)
                {
                    yy = yy - DEADZONE_AXIS;
                }
                else
                {
                    yy = yy + DEADZONE_AXIS;
                }

                // so we know what magnitude and unit vector we need
                float magnitude;
                float xNorm;
                float yNorm;
                magnitude = (float)Math.Sqrt((xx * xx) + (yy * yy));
                // The length is capped at 1 before normalising. Dividing by it keeps the
                // direction, and it cannot be zero because both axes sit outside the dead zone.
                if (magnitude > 1.0f)
                {
                    magnitude = 1.0f;
                }

                xNorm = xx / magnitude;
                yNorm = yy / magnitude;
       
                float largestAxisValueBeforeDZ;

                largestAxisValueBeforeDZ = DEADZONE_AXIS * xSign / xNorm; 
                float largestAxisValueSomeWhereInsideOutputArea = DEADZONE_AXIS * ySign / yNorm;

                float largestPossibleAxisValue = 1.0f;
                float largestPossibleXAxisValue = largestPossibleAxisValue * xSign / xNorm;
                float largestPossibleYAxisValue = largestPossibleAxisValue * ySign / yNorm;
                   
                if (Math.Abs(xx) >= Math.Abs(yy))
                {
                    float scaleForInput = 0;
                    scaleForInput = magnitude / (1.0f - largestAxisValueBeforeDZ) * largestPossibleXAxisValue  ;
                    
                    xAxis = xNorm * (scaleForInput);
                    yAxis = yNorm * (scaleForInput);
                }
                else
                {
                    // Y was largest
                    float scaleForInput;

                    scaleForInput = magnitude / (1.0f - largestAxisValueSomeWhereInsideOutputArea) * largestPossibleYAxisValue;

                    xAxis = xNorm * (scaleForInput);
                    yAxis = yNorm * (scaleForInput);
                }

                // Scaling can overshoot, so each axis is clamped to -1..1 at the end.
                if (xAxis > 1.0f)
                {
                    xAxis = 1.0f;
                }
                if (xAxis < -1.0f)
                {
                    xAxis = -1.0f;
                }
                if (yAxis > 1.0f)
                {
                    yAxis = 1.0f;
                }
                if (yAxis < -1.0f)
                {
                    yAxis = -1.0f;
                }
                return true;
            }
        }
    }
}
