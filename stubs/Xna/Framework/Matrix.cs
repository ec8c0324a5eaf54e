// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Matrix (real maths on System.Numerics; row vectors,
// right-handed, so it maps field for field onto System.Numerics.Matrix4x4).
using System;
using System.Globalization;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Unlike XNA's Matrix, this stub has no Up, Down, Left, Right or Backward properties, no
    /// CreateRotationX, CreateRotationZ, CreateOrthographic, Transpose, Lerp or static Multiply,
    /// and no matrix addition, subtraction or scalar multiply; only the members below exist.
    /// </summary>
    [Serializable]
    public struct Matrix : IEquatable<Matrix>
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public Matrix(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24,
                      float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
        {
            M11 = m11; M12 = m12; M13 = m13; M14 = m14;
            M21 = m21; M22 = m22; M23 = m23; M24 = m24;
            M31 = m31; M32 = m32; M33 = m33; M34 = m34;
            M41 = m41; M42 = m42; M43 = m43; M44 = m44;
        }

        public static Matrix Identity => N.Matrix4x4.Identity.ToXna();

        public Vector3 Translation
        {
            get => new Vector3(M41, M42, M43);
            set { M41 = value.X; M42 = value.Y; M43 = value.Z; }
        }
        public Vector3 Forward => new Vector3(-M31, -M32, -M33);

        public static Matrix CreateTranslation(Vector3 position) => N.Matrix4x4.CreateTranslation(position.ToNum()).ToXna();
        public static Matrix CreateScale(Vector3 scales) => N.Matrix4x4.CreateScale(scales.ToNum()).ToXna();
        public static Matrix CreateRotationY(float radians) => N.Matrix4x4.CreateRotationY(radians).ToXna();
        public static Matrix CreateFromYawPitchRoll(float yaw, float pitch, float roll) =>
            N.Matrix4x4.CreateFromYawPitchRoll(yaw, pitch, roll).ToXna();
        public static Matrix CreateFromQuaternion(Quaternion quaternion) =>
            N.Matrix4x4.CreateFromQuaternion(quaternion.ToNum()).ToXna();
        public static Matrix CreateWorld(Vector3 position, Vector3 forward, Vector3 up) =>
            N.Matrix4x4.CreateWorld(position.ToNum(), forward.ToNum(), up.ToNum()).ToXna();
        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector) =>
            N.Matrix4x4.CreateLookAt(cameraPosition.ToNum(), cameraTarget.ToNum(), cameraUpVector.ToNum()).ToXna();
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance) =>
            N.Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance).ToXna();

        /// <summary>Splits into scale, rotation and translation; false when that cannot be done.</summary>
        public bool Decompose(out Vector3 scale, out Quaternion rotation, out Vector3 translation)
        {
            bool ok = N.Matrix4x4.Decompose(this.ToNum(), out N.Vector3 s, out N.Quaternion r, out N.Vector3 t);
            scale = s.ToXna(); rotation = r.ToXna(); translation = t.ToXna();
            return ok;
        }

        /// <summary>The inverse; a singular matrix gives all NaN, as in XNA.</summary>
        public static Matrix Invert(Matrix matrix)
        {
            N.Matrix4x4.Invert(matrix.ToNum(), out N.Matrix4x4 result);
            return result.ToXna();
        }

        public static Matrix operator *(Matrix a, Matrix b) => (a.ToNum() * b.ToNum()).ToXna();
        public static bool operator ==(Matrix a, Matrix b) => a.ToNum() == b.ToNum();
        public static bool operator !=(Matrix a, Matrix b) => !(a == b);

        public bool Equals(Matrix other) => this == other;
        public override bool Equals(object obj) => obj is Matrix m && this == m;
        public override int GetHashCode() => this.ToNum().GetHashCode();
        public override string ToString() => string.Format(CultureInfo.CurrentCulture,
            "{{ {{M11:{0} M12:{1} M13:{2} M14:{3}}} {{M21:{4} M22:{5} M23:{6} M24:{7}}} {{M31:{8} M32:{9} M33:{10} M34:{11}}} {{M41:{12} M42:{13} M43:{14} M44:{15}}} }}",
            M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44);
    }
}
