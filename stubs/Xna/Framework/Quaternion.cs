// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Quaternion (real maths on System.Numerics).
using System;
using System.Globalization;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Unlike XNA's Quaternion, this stub has no Slerp, Inverse, Conjugate, Dot, Length or static
    /// Normalize, and no addition, subtraction, negation or scalar multiply.
    /// </summary>
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }

        public static Quaternion Identity => new Quaternion(0f, 0f, 0f, 1f);

        public void Normalize() { this = N.Quaternion.Normalize(this.ToNum()).ToXna(); }

        public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle) =>
            N.Quaternion.CreateFromAxisAngle(axis.ToNum(), angle).ToXna();
        public static Quaternion CreateFromYawPitchRoll(float yaw, float pitch, float roll) =>
            N.Quaternion.CreateFromYawPitchRoll(yaw, pitch, roll).ToXna();
        public static Quaternion CreateFromRotationMatrix(Matrix matrix) =>
            N.Quaternion.CreateFromRotationMatrix(matrix.ToNum()).ToXna();
        /// <summary>The rotation <paramref name="value1"/> followed by <paramref name="value2"/>.</summary>
        public static Quaternion Concatenate(Quaternion value1, Quaternion value2) =>
            N.Quaternion.Concatenate(value1.ToNum(), value2.ToNum()).ToXna();
        public static Quaternion Lerp(Quaternion a, Quaternion b, float amount) =>
            N.Quaternion.Lerp(a.ToNum(), b.ToNum(), amount).ToXna();

        public static Quaternion operator *(Quaternion a, Quaternion b) => (a.ToNum() * b.ToNum()).ToXna();
        public static bool operator ==(Quaternion a, Quaternion b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z && a.W == b.W;
        public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);

        public bool Equals(Quaternion other) => this == other;
        public override bool Equals(object obj) => obj is Quaternion q && this == q;
        public override int GetHashCode() => HashCode.Combine(X, Y, Z, W);
        public override string ToString() =>
            string.Format(CultureInfo.CurrentCulture, "{{X:{0} Y:{1} Z:{2} W:{3}}}", X, Y, Z, W);
    }
}
