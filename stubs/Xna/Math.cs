// Stand-in for Microsoft XNA Framework 3.1: the math value types (Vector2/3/4, Matrix, Quaternion,
// MathHelper, Rectangle, PlayerIndex), with XNA 3.1's names and only the members the game calls.
// The work is handed on to System.Numerics, which shares XNA's row-vector, right-handed conventions.
using System;
using Num = System.Numerics;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One = 0, Two = 1, Three = 2, Four = 3 }

    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
        public const float TwoPi = (float)(Math.PI * 2.0);
        public const float PiOver4 = (float)(Math.PI / 4.0);
        public static float Clamp(float value, float min, float max) { return value > max ? max : (value < min ? min : value); }
        public static float Lerp(float value1, float value2, float amount) { return value1 + (value2 - value1) * amount; }
        public static float ToRadians(float degrees) { return degrees * (Pi / 180f); }
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;
        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
        public static Rectangle Empty { get { return new Rectangle(); } }
    }

    public struct Vector2
    {
        public float X, Y;
        public Vector2(float x, float y) { X = x; Y = y; }
        public Vector2(float value) { X = value; Y = value; }
        public static Vector2 Zero { get { return new Vector2(); } }
        public float Length() { return (float)Math.Sqrt(X * X + Y * Y); }
        public void Normalize() { float l = Length(); X /= l; Y /= l; }
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { return new Vector2(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t); }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator *(Vector2 a, float s) { return new Vector2(a.X * s, a.Y * s); }
        public static Vector2 operator *(float s, Vector2 a) { return new Vector2(a.X * s, a.Y * s); }
        public static Vector2 operator /(Vector2 a, float s) { return new Vector2(a.X / s, a.Y / s); }
        public override string ToString() { return "{X:" + X + " Y:" + Y + "}"; }
    }

    public struct Vector3
    {
        public float X, Y, Z;
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        public Vector3(float value) { X = value; Y = value; Z = value; }
        internal Vector3(Num.Vector3 v) { X = v.X; Y = v.Y; Z = v.Z; }
        internal Num.Vector3 N { get { return new Num.Vector3(X, Y, Z); } }

        public static Vector3 Zero { get { return new Vector3(); } }
        public static Vector3 One { get { return new Vector3(1, 1, 1); } }
        public static Vector3 Up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 Forward { get { return new Vector3(0, 0, -1); } }
        public static Vector3 Backward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 UnitZ { get { return new Vector3(0, 0, 1); } }

        public float Length() { return N.Length(); }
        public float LengthSquared() { return N.LengthSquared(); }
        public void Normalize() { this = Normalize(this); }
        public static Vector3 Normalize(Vector3 v) { return new Vector3(Num.Vector3.Normalize(v.N)); }
        public static float Dot(Vector3 a, Vector3 b) { return Num.Vector3.Dot(a.N, b.N); }
        public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(Num.Vector3.Cross(a.N, b.N)); }
        public static void Cross(ref Vector3 a, ref Vector3 b, out Vector3 result) { result = Cross(a, b); }
        public static float Distance(Vector3 a, Vector3 b) { return Num.Vector3.Distance(a.N, b.N); }
        public static float DistanceSquared(Vector3 a, Vector3 b) { return Num.Vector3.DistanceSquared(a.N, b.N); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return new Vector3(Num.Vector3.Lerp(a.N, b.N, t)); }
        public static Vector3 Clamp(Vector3 v, Vector3 min, Vector3 max) { return new Vector3(Num.Vector3.Clamp(v.N, min.N, max.N)); }
        public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Num.Vector3.Min(a.N, b.N)); }
        public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Num.Vector3.Max(a.N, b.N)); }
        public static Vector3 Hermite(Vector3 v1, Vector3 t1, Vector3 v2, Vector3 t2, float s)
        {
            float s2 = s * s, s3 = s2 * s;
            return v1 * (2 * s3 - 3 * s2 + 1) + v2 * (-2 * s3 + 3 * s2) + t1 * (s3 - 2 * s2 + s) + t2 * (s3 - s2);
        }
        public static Vector3 Transform(Vector3 v, Matrix m) { return new Vector3(Num.Vector3.Transform(v.N, m.N)); }
        public static void Transform(ref Vector3 v, ref Matrix m, out Vector3 result) { result = Transform(v, m); }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.X, -a.Y, -a.Z); }
        public static Vector3 operator *(Vector3 a, float s) { return new Vector3(a.X * s, a.Y * s, a.Z * s); }
        public static Vector3 operator *(float s, Vector3 a) { return new Vector3(a.X * s, a.Y * s, a.Z * s); }
        public static Vector3 operator /(Vector3 a, float s) { return new Vector3(a.X / s, a.Y / s, a.Z / s); }
        public static bool operator ==(Vector3 a, Vector3 b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Vector3 && this == (Vector3)obj; }
        public override int GetHashCode() { return N.GetHashCode(); }
        public override string ToString() { return "{X:" + X + " Y:" + Y + " Z:" + Z + "}"; }
    }

    public struct Vector4
    {
        public float X, Y, Z, W;
        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
        public Vector4(Vector3 v, float w) { X = v.X; Y = v.Y; Z = v.Z; W = w; }
        public static Vector4 Lerp(Vector4 a, Vector4 b, float t)
        {
            return new Vector4(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t, a.Z + (b.Z - a.Z) * t, a.W + (b.W - a.W) * t);
        }
        public static Vector4 Transform(Vector3 v, Matrix m)
        {
            Num.Vector4 r = Num.Vector4.Transform(new Num.Vector4(v.X, v.Y, v.Z, 1f), m.N);
            return new Vector4(r.X, r.Y, r.Z, r.W);
        }
        public static Vector4 operator +(Vector4 a, Vector4 b) { return new Vector4(a.X + b.X, a.Y + b.Y, a.Z + b.Z, a.W + b.W); }
        public static Vector4 operator -(Vector4 a, Vector4 b) { return new Vector4(a.X - b.X, a.Y - b.Y, a.Z - b.Z, a.W - b.W); }
        public static Vector4 operator *(Vector4 a, float s) { return new Vector4(a.X * s, a.Y * s, a.Z * s, a.W * s); }
        public static Vector4 operator *(float s, Vector4 a) { return a * s; }
        public override string ToString() { return "{X:" + X + " Y:" + Y + " Z:" + Z + " W:" + W + "}"; }
    }

    public struct Quaternion
    {
        public float X, Y, Z, W;
        internal Quaternion(Num.Quaternion q) { X = q.X; Y = q.Y; Z = q.Z; W = q.W; }
        internal Num.Quaternion N { get { return new Num.Quaternion(X, Y, Z, W); } }
        public static void CreateFromRotationMatrix(ref Matrix m, out Quaternion result)
        {
            result = new Quaternion(Num.Quaternion.CreateFromRotationMatrix(m.N));
        }
        public static Quaternion Slerp(Quaternion a, Quaternion b, float amount) { return new Quaternion(Num.Quaternion.Slerp(a.N, b.N, amount)); }
    }

    public struct Matrix
    {
        public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

        internal Matrix(Num.Matrix4x4 m)
        {
            M11 = m.M11; M12 = m.M12; M13 = m.M13; M14 = m.M14;
            M21 = m.M21; M22 = m.M22; M23 = m.M23; M24 = m.M24;
            M31 = m.M31; M32 = m.M32; M33 = m.M33; M34 = m.M34;
            M41 = m.M41; M42 = m.M42; M43 = m.M43; M44 = m.M44;
        }
        internal Num.Matrix4x4 N
        {
            get { return new Num.Matrix4x4(M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44); }
        }

        public static Matrix Identity { get { return new Matrix(Num.Matrix4x4.Identity); } }
        public Vector3 Right { get { return new Vector3(M11, M12, M13); } set { M11 = value.X; M12 = value.Y; M13 = value.Z; } }
        public Vector3 Up { get { return new Vector3(M21, M22, M23); } set { M21 = value.X; M22 = value.Y; M23 = value.Z; } }
        public Vector3 Backward { get { return new Vector3(M31, M32, M33); } set { M31 = value.X; M32 = value.Y; M33 = value.Z; } }
        public Vector3 Forward { get { return new Vector3(-M31, -M32, -M33); } set { M31 = -value.X; M32 = -value.Y; M33 = -value.Z; } }
        public Vector3 Translation { get { return new Vector3(M41, M42, M43); } set { M41 = value.X; M42 = value.Y; M43 = value.Z; } }

        public static Matrix CreateLookAt(Vector3 position, Vector3 target, Vector3 up)
        {
            return new Matrix(Num.Matrix4x4.CreateLookAt(position.N, target.N, up.N));
        }
        public static Matrix CreatePerspectiveFieldOfView(float fov, float aspect, float near, float far)
        {
            return new Matrix(Num.Matrix4x4.CreatePerspectiveFieldOfView(fov, aspect, near, far));
        }
        public static void CreatePerspectiveFieldOfView(float fov, float aspect, float near, float far, out Matrix result)
        {
            result = CreatePerspectiveFieldOfView(fov, aspect, near, far);
        }
        public static Matrix CreateOrthographicOffCenter(float left, float right, float bottom, float top, float near, float far)
        {
            return new Matrix(Num.Matrix4x4.CreateOrthographicOffCenter(left, right, bottom, top, near, far));
        }
        public static Matrix CreateRotationX(float radians) { return new Matrix(Num.Matrix4x4.CreateRotationX(radians)); }
        public static Matrix CreateRotationY(float radians) { return new Matrix(Num.Matrix4x4.CreateRotationY(radians)); }
        public static Matrix CreateRotationZ(float radians) { return new Matrix(Num.Matrix4x4.CreateRotationZ(radians)); }
        public static Matrix CreateScale(float scale) { return new Matrix(Num.Matrix4x4.CreateScale(scale)); }
        public static Matrix CreateScale(float x, float y, float z) { return new Matrix(Num.Matrix4x4.CreateScale(x, y, z)); }
        public static Matrix CreateTranslation(Vector3 position) { return new Matrix(Num.Matrix4x4.CreateTranslation(position.N)); }
        public static Matrix CreateTranslation(float x, float y, float z) { return new Matrix(Num.Matrix4x4.CreateTranslation(x, y, z)); }
        public static Matrix CreateFromAxisAngle(Vector3 axis, float angle) { return new Matrix(Num.Matrix4x4.CreateFromAxisAngle(axis.N, angle)); }
        public static Matrix CreateFromQuaternion(Quaternion q) { return new Matrix(Num.Matrix4x4.CreateFromQuaternion(q.N)); }
        public static Matrix operator *(Matrix a, Matrix b) { return new Matrix(Num.Matrix4x4.Multiply(a.N, b.N)); }
    }
}
