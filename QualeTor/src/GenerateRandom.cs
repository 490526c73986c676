using System;
using Microsoft.Xna.Framework;

namespace QualeTor
{
    /// <summary>
    /// One shared random sequence; SetSeed restarts it, so a level seeded the same way plays the
    /// same way each time.
    /// </summary>
    public static class GenerateRandom
    {
        private static Random random = new Random(0);

        public static void SetSeed(int seed)
        {
            random = new Random(seed);
        }

        /// <summary>0 up to 1.</summary>
        public static float Float()
        {
            return (float)random.NextDouble();
        }

        /// <summary>0 up to max.</summary>
        public static float Float(float max)
        {
            return Float() * max;
        }

        /// <summary>min up to max.</summary>
        public static float Float(float min, float max)
        {
            return min + Float() * (max - min);
        }

        /// <summary>min up to max - 1, e.g. (300, 400) gives 300 to 399.</summary>
        public static int Integer(int min, int max)
        {
            return random.Next(min, max);
        }

        /// <summary>-max up to max.</summary>
        public static float FloatPositiveOrNegative(float max)
        {
            return Float(-max, max);
        }

        /// <summary>-max to max, both included.</summary>
        public static int IntegerPositiveOrNegative(int max)
        {
            return random.Next(-max, max + 1);
        }

        /// <summary>A random unit vector, even over all directions.</summary>
        public static Vector3 DirectionVector()
        {
            Vector3 v;
            float lengthSquared;
            do
            {
                v = new Vector3(FloatPositiveOrNegative(1), FloatPositiveOrNegative(1), FloatPositiveOrNegative(1));
                lengthSquared = v.LengthSquared();
            } while (lengthSquared > 1 || lengthSquared < 0.0001f);
            return Vector3.Normalize(v);
        }

        /// <summary>A random point in the unit cube.</summary>
        public static Vector3 Vec3()
        {
            return new Vector3(Float(), Float(), Float());
        }

        /// <summary>A random RGB colour with alpha 1.</summary>
        public static Vector4 Vec4OpaqueColour()
        {
            return new Vector4(Float(), Float(), Float(), 1);
        }

        /// <summary>Each component from -max up to max.</summary>
        public static Vector4 Vec4PositiveToNegative(float max)
        {
            return Vec4PositiveToNegative(-max, max);
        }

        /// <summary>Each component from min up to max.</summary>
        public static Vector4 Vec4PositiveToNegative(float min, float max)
        {
            return new Vector4(Float(min, max), Float(min, max), Float(min, max), Float(min, max));
        }

        /// <summary>A random rotation, with no translation.</summary>
        public static Matrix RotationMatrix()
        {
            return Matrix.CreateFromAxisAngle(DirectionVector(), Float(MathHelper.TwoPi));
        }
    }
}
