using Microsoft.Xna.Framework;

namespace QualeTor
{
    public static class GeneralMathsHelpers
    {
        private const float epsilon = 0.000001f;

        public static bool AreEqual(float a, float b)
        {
            return System.Math.Abs(a - b) < epsilon;
        }

        /// <summary>
        /// 0 at or below edge0, 1 at or above edge1, and the smooth 3t^2 - 2t^3 curve between;
        /// unlike MathHelper.SmoothStep, which blends two values.
        /// </summary>
        public static float SmoothStep(float edge0, float edge1, float x)
        {
            float t = Clamp0To1((x - edge0) / (edge1 - edge0));
            return t * t * (3.0f - 2.0f * t);
        }

        /// <summary>
        /// SmoothStep that copes with edges in either order (a blend can go down) and with equal
        /// edges, where it gives 1.
        /// </summary>
        public static float SmoothStepValidated(float edge0, float edge1, float x)
        {
            if (AreEqual(edge0, edge1))
            {
                return 1.0f;
            }
            if (edge0 > edge1)
            {
                return 1.0f - SmoothStep(edge1, edge0, x);
            }
            return SmoothStep(edge0, edge1, x);
        }

        public static float Range(float value, float min, float max)
        {
            return MathHelper.Clamp(value, min, max);
        }

        public static int Range(int value, int min, int max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        public static float Clamp0To1(float value)
        {
            return MathHelper.Clamp(value, 0.0f, 1.0f);
        }
    }
}
