// Not a stand-in: the stand-ins' own internal conversions between their XNA maths types and System.Numerics.
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    internal static class NumericsConversions
    {
        internal static N.Vector2 ToNum(this Vector2 v) => new N.Vector2(v.X, v.Y);
        internal static N.Vector3 ToNum(this Vector3 v) => new N.Vector3(v.X, v.Y, v.Z);
        internal static N.Vector4 ToNum(this Vector4 v) => new N.Vector4(v.X, v.Y, v.Z, v.W);
        internal static N.Quaternion ToNum(this Quaternion q) => new N.Quaternion(q.X, q.Y, q.Z, q.W);
        internal static N.Matrix4x4 ToNum(this Matrix m) => new N.Matrix4x4(
            m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24,
            m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44);

        internal static Vector3 ToXna(this N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
        internal static Vector4 ToXna(this N.Vector4 v) => new Vector4(v.X, v.Y, v.Z, v.W);
        internal static Quaternion ToXna(this N.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);
        internal static Matrix ToXna(this N.Matrix4x4 m) => new Matrix(
            m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24,
            m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44);
    }
}
