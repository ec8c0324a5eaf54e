// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Vector3 (real maths on System.Numerics).
using System;
using System.Globalization;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Unlike XNA's Vector3, this stub has no Dot, Distance, DistanceSquared, LengthSquared, Min,
    /// Max, Clamp or Transform by Quaternion, and no Forward, Backward, Down, Left or Right
    /// directions.
    /// </summary>
    [Serializable]
    public struct Vector3 : IEquatable<Vector3>
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        public Vector3(float value) { X = value; Y = value; Z = value; }

        public static Vector3 Zero => new Vector3(0f, 0f, 0f);
        public static Vector3 One => new Vector3(1f, 1f, 1f);
        public static Vector3 UnitX => new Vector3(1f, 0f, 0f);
        public static Vector3 UnitY => new Vector3(0f, 1f, 0f);
        public static Vector3 UnitZ => new Vector3(0f, 0f, 1f);
        public static Vector3 Up => new Vector3(0f, 1f, 0f);

        public float Length() => this.ToNum().Length();
        public void Normalize() { this = Normalize(this); }

        public static Vector3 Normalize(Vector3 value) => N.Vector3.Normalize(value.ToNum()).ToXna();
        public static Vector3 Cross(Vector3 a, Vector3 b) => N.Vector3.Cross(a.ToNum(), b.ToNum()).ToXna();
        public static Vector3 Lerp(Vector3 a, Vector3 b, float amount) => N.Vector3.Lerp(a.ToNum(), b.ToNum(), amount).ToXna();

        public static void CatmullRom(ref Vector3 v1, ref Vector3 v2, ref Vector3 v3, ref Vector3 v4, float amount, out Vector3 result) =>
            result = CatmullRom(v1, v2, v3, v4, amount);
        public static Vector3 CatmullRom(Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4, float amount) =>
            new Vector3(MathHelper.CatmullRom(v1.X, v2.X, v3.X, v4.X, amount),
                        MathHelper.CatmullRom(v1.Y, v2.Y, v3.Y, v4.Y, amount),
                        MathHelper.CatmullRom(v1.Z, v2.Z, v3.Z, v4.Z, amount));

        public static Vector3 Transform(Vector3 position, Matrix matrix) =>
            N.Vector3.Transform(position.ToNum(), matrix.ToNum()).ToXna();
        public static Vector3 TransformNormal(Vector3 normal, Matrix matrix) =>
            N.Vector3.TransformNormal(normal.ToNum(), matrix.ToNum()).ToXna();

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3 operator -(Vector3 v) => new Vector3(-v.X, -v.Y, -v.Z);
        public static Vector3 operator *(Vector3 a, Vector3 b) => new Vector3(a.X * b.X, a.Y * b.Y, a.Z * b.Z);
        public static Vector3 operator *(Vector3 v, float s) => new Vector3(v.X * s, v.Y * s, v.Z * s);
        public static Vector3 operator *(float s, Vector3 v) => new Vector3(v.X * s, v.Y * s, v.Z * s);
        public static Vector3 operator /(Vector3 v, float s) => new Vector3(v.X / s, v.Y / s, v.Z / s);
        public static bool operator ==(Vector3 a, Vector3 b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public bool Equals(Vector3 other) => this == other;
        public override bool Equals(object obj) => obj is Vector3 v && this == v;
        public override int GetHashCode() => HashCode.Combine(X, Y, Z);
        public override string ToString() =>
            string.Format(CultureInfo.CurrentCulture, "{{X:{0} Y:{1} Z:{2}}}", X, Y, Z);
    }
}
