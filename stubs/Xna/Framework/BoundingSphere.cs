// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.BoundingSphere (real maths).
using System;
using System.Collections.Generic;
using System.Globalization;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Unlike XNA's BoundingSphere, this stub has no Contains, Intersects, Transform, CreateMerged
    /// or CreateFromBoundingBox; only the fields, CreateFromPoints, equality and ToString exist.
    /// </summary>
    [Serializable]
    public struct BoundingSphere : IEquatable<BoundingSphere>
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius) { Center = center; Radius = radius; }

        /// <summary>
        /// A sphere holding every point: starts from the two points farthest apart along the
        /// axes, then grows to take in any point left outside.
        /// </summary>
        public static BoundingSphere CreateFromPoints(IEnumerable<Vector3> points)
        {
            if (points == null) throw new ArgumentNullException(nameof(points));
            var list = new List<Vector3>(points);
            if (list.Count == 0) throw new ArgumentException("The collection holds no points.", nameof(points));

            Vector3 minX = list[0], maxX = list[0], minY = list[0], maxY = list[0], minZ = list[0], maxZ = list[0];
            foreach (Vector3 p in list)
            {
                if (p.X < minX.X) minX = p; if (p.X > maxX.X) maxX = p;
                if (p.Y < minY.Y) minY = p; if (p.Y > maxY.Y) maxY = p;
                if (p.Z < minZ.Z) minZ = p; if (p.Z > maxZ.Z) maxZ = p;
            }
            Vector3 a = minX, b = maxX;
            if (DistanceSquared(minY, maxY) > DistanceSquared(a, b)) { a = minY; b = maxY; }
            if (DistanceSquared(minZ, maxZ) > DistanceSquared(a, b)) { a = minZ; b = maxZ; }

            Vector3 center = (a + b) * 0.5f;
            float radius = (b - a).Length() * 0.5f;
            foreach (Vector3 p in list)
            {
                float d = (p - center).Length();
                if (d > radius)
                {
                    float newRadius = (radius + d) * 0.5f;
                    center += (p - center) * ((newRadius - radius) / d);
                    radius = newRadius;
                }
            }
            return new BoundingSphere(center, radius);
        }

        private static float DistanceSquared(Vector3 a, Vector3 b) => N.Vector3.DistanceSquared(a.ToNum(), b.ToNum());

        public static bool operator ==(BoundingSphere a, BoundingSphere b) => a.Center == b.Center && a.Radius == b.Radius;
        public static bool operator !=(BoundingSphere a, BoundingSphere b) => !(a == b);
        public bool Equals(BoundingSphere other) => this == other;
        public override bool Equals(object obj) => obj is BoundingSphere s && this == s;
        public override int GetHashCode() => HashCode.Combine(Center, Radius);
        public override string ToString() =>
            string.Format(CultureInfo.CurrentCulture, "{{Center:{0} Radius:{1}}}", Center, Radius);
    }
}
