// Stand-in for Microsoft XNA Framework 3.1: Color (in Microsoft.Xna.Framework.Graphics, as in 3.1),
// packed as four bytes. A Vector4 is clamped to 0..1 and rounded to bytes; ToVector4 reads them back.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Color
    {
        byte r, g, b, a;

        public Color(byte r, byte g, byte b) : this(r, g, b, (byte)255) { }
        public Color(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(Vector4 vector)
        {
            r = Pack(vector.X); g = Pack(vector.Y); b = Pack(vector.Z); a = Pack(vector.W);
        }
        static byte Pack(float value) { return (byte)Math.Round(MathHelper.Clamp(value, 0, 1) * 255f); }

        /// <summary>
        /// Only A is readable in this stub, whereas XNA's Color also exposes R, G, B and
        /// PackedValue.
        /// </summary>
        public byte A { get { return a; } }
        public Vector4 ToVector4() { return new Vector4(r / 255f, g / 255f, b / 255f, a / 255f); }

        public static Color TransparentBlack { get { return new Color(0, 0, 0, 0); } }
        public static Color AliceBlue { get { return new Color(240, 248, 255); } }
        public static Color AntiqueWhite { get { return new Color(250, 235, 215); } }
        public static Color Aqua { get { return new Color(0, 255, 255); } }
        public static Color Aquamarine { get { return new Color(127, 255, 212); } }
        public static Color Azure { get { return new Color(240, 255, 255); } }
        public static Color Beige { get { return new Color(245, 245, 220); } }
        public static Color Bisque { get { return new Color(255, 228, 196); } }
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color DarkGray { get { return new Color(169, 169, 169); } }
        public static Color Lavender { get { return new Color(230, 230, 250); } }
        public static Color LightPink { get { return new Color(255, 182, 193); } }
        public static Color Orange { get { return new Color(255, 165, 0); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color SeaGreen { get { return new Color(46, 139, 87); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }
    }
}
