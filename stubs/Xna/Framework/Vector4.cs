// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Vector4 (real maths on System.Numerics).
using System;
using System.Globalization;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Unlike XNA's Vector4, this stub has no Zero or unit vectors, no Dot or Length, no
    /// subtraction or scalar multiply, and no constructor from a Vector3 and W.
    /// </summary>
    [Serializable]
    public struct Vector4 : IEquatable<Vector4>
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }

        public static Vector4 One => new Vector4(1f, 1f, 1f, 1f);

        public void Normalize() { this = N.Vector4.Normalize(this.ToNum()).ToXna(); }

        public static Vector4 Lerp(Vector4 a, Vector4 b, float amount) => N.Vector4.Lerp(a.ToNum(), b.ToNum(), amount).ToXna();
        public static Vector4 Transform(Vector3 position, Matrix matrix) =>
            N.Vector4.Transform(position.ToNum(), matrix.ToNum()).ToXna();
        public static Vector4 Transform(Vector3 value, Quaternion rotation) =>
            N.Vector4.Transform(value.ToNum(), rotation.ToNum()).ToXna();
        public static Vector4 Transform(Vector4 vector, Matrix matrix) =>
            N.Vector4.Transform(vector.ToNum(), matrix.ToNum()).ToXna();

        public static Vector4 operator +(Vector4 a, Vector4 b) => new Vector4(a.X + b.X, a.Y + b.Y, a.Z + b.Z, a.W + b.W);
        public static bool operator ==(Vector4 a, Vector4 b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z && a.W == b.W;
        public static bool operator !=(Vector4 a, Vector4 b) => !(a == b);

        public bool Equals(Vector4 other) => this == other;
        public override bool Equals(object obj) => obj is Vector4 v && this == v;
        public override int GetHashCode() => HashCode.Combine(X, Y, Z, W);
        public override string ToString() =>
            string.Format(CultureInfo.CurrentCulture, "{{X:{0} Y:{1} Z:{2} W:{3}}}", X, Y, Z, W);
    }
}
