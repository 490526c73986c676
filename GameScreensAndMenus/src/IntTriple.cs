/*
 * Value type holding three integers, with component-wise equality, arithmetic, dot product, min,
 * max and clamping. It also generates random triples from one Random shared by every triple.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameScreensAndMenus
{
    struct IntTriple
    {
        /// <summary>
        /// Shared by all instances. SetRandomNumberSeed replaces it, so later sequences repeat for
        /// the same seed.
        /// </summary>
        static Random rnd = new Random();

        public static readonly IntTriple Zero = new IntTriple(0, 0, 0);
        public static void SetRandomNumberSeed(int seedValue)
        {
            rnd = new Random(seedValue);
        }

        public int A, B, C;
        public IntTriple(int a, int b, int c)
        {
            A = a;
            B = b;
            C = c;
        }
        public static IntTriple GenerateRandomIntTriple(int max)
        {
            // Each component lies in [0, max). A max of 0 gives zero components, and a negative
            // max makes Random.Next throw ArgumentOutOfRangeException.
            return new IntTriple(rnd.Next(max), rnd.Next(max), rnd.Next(max));
        }

        #region object.Equals, operators and GetHashCode

        //object.Equals(object) calls Equals(T) if obj is type T, otherwise returns false
        public override bool Equals(object obj)
        {
            // Boxed triples compare by value; any other type, or null, gives false.
            return obj is IntTriple && Equals((IntTriple)obj);
        }
        public bool Equals(IntTriple other)
        {
            return (A == other.A) && (B == other.B) && (C == other.C);
        }
        //overloads "==" operator
        public static bool operator ==(IntTriple value1, IntTriple value2)
        {
            return (value1.A == value2.A) &&
                    (value1.B == value2.B) &&
                    (value1.C == value2.C);
        }
        //overloads "!=" operator
        public static bool operator !=(IntTriple value1, IntTriple value2)
        {
            return (value1.A != value2.A) ||
                   (value1.B != value2.B) ||
                   (value1.C != value2.C);
        }
        public override int GetHashCode()
        {
            return A.GetHashCode() + B.GetHashCode() + B.GetHashCode();
        }
        #endregion

        #region Class methods
        public static int DotProduct(IntTriple lhs, IntTriple rhs)
        {
            // Example: (1,2,3)·(4,5,6) = 4 + 10 + 18 = 32. Here and in Product, results wrap
            // silently on overflow in the default unchecked context.
            return (lhs.A * rhs.A) + (lhs.B * rhs.B) + (lhs.C * rhs.C);
        }
        public int Product()
        { return A * B * C; }
        #endregion
        
        #region Operators
        public static IntTriple operator +(IntTriple lhs, IntTriple rhs)
        {
            // lhs is a copy passed by value, so modifying and returning it leaves the caller's
            // operands unchanged; the same holds for subtraction.
            lhs.A += rhs.A;
            lhs.B += rhs.B;
            lhs.C += rhs.C;
            return lhs;
        }

        public static IntTriple operator -(IntTriple lhs, IntTriple rhs)
        {
            lhs.A -= rhs.A;
            lhs.B -= rhs.B;
            lhs.C -= rhs.C;
            return lhs;
        }
        #endregion

        public static IntTriple Min(IntTriple triple1, IntTriple triple2)
        {
            return new IntTriple(triple1.A < triple2.A ? triple1.A : triple2.A,
                triple1.B < triple2.B ? triple1.B : triple2.B,
                triple1.C < triple2.C ? triple1.C : triple2.C);
        }
        public static IntTriple Max(IntTriple triple1, IntTriple triple2)
        {
            return new IntTriple(triple1.A > triple2.A ? triple1.A : triple2.A,
                triple1.B > triple2.B ? triple1.B : triple2.B,
                triple1.C > triple2.C ? triple1.C : triple2.C);
        }
        public static IntTriple Clamp(IntTriple triple, IntTriple min, IntTriple max)
        {
            // Capping at max before raising to min means a component whose min exceeds its max
            // ends at min. Example: (5,-2,9) with min (0,0,0) and max (7,7,7) becomes (5,-2,7),
            // then (5,0,7).
            triple = Min(triple, max);
            return Max(triple, min);
        }
        public void ClampInPlace(IntTriple min, IntTriple max)
        {
            // Assigning to this rewrites the struct in place; called on a copy, such as a
            // property's return value, only the copy changes.
            this = Min(this, max);
            this = Max(this, min);
        }
    }
}
