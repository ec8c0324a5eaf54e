// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Graphics.Color (byte RGBA, real conversions).
using System;
using System.Globalization;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        private byte r, g, b, a;

        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a)
        {
            this.r = ClampByte(r); this.g = ClampByte(g); this.b = ClampByte(b); this.a = ClampByte(a);
        }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public Color(float r, float g, float b, float a)
        {
            this.r = ToByte(r); this.g = ToByte(g); this.b = ToByte(b); this.a = ToByte(a);
        }
        public Color(Vector3 vector) : this(vector.X, vector.Y, vector.Z, 1f) { }
        public Color(Vector4 vector) : this(vector.X, vector.Y, vector.Z, vector.W) { }

        /// <summary>
        /// Only A is exposed; XNA's Color also has R, G, B and PackedValue properties.
        /// </summary>
        public byte A { get => a; set => a = value; }

        public Vector4 ToVector4() => new Vector4(r / 255f, g / 255f, b / 255f, a / 255f);

        public static Color Lerp(Color value1, Color value2, float amount) =>
            new Color(System.Numerics.Vector4.Lerp(value1.ToVector4().ToNum(), value2.ToVector4().ToNum(), amount).ToXna());

        public static Color White => new Color(255, 255, 255, 255);
        public static Color Black => new Color(0, 0, 0, 255);
        public static Color Gray => new Color(128, 128, 128, 255);
        public static Color Green => new Color(0, 128, 0, 255);
        public static Color Yellow => new Color(255, 255, 0, 255);
        public static Color TransparentWhite => new Color(255, 255, 255, 0);
        public static Color TransparentBlack => new Color(0, 0, 0, 0);

        public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public bool Equals(Color other) => this == other;
        public override bool Equals(object obj) => obj is Color c && this == c;
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
        public override string ToString() =>
            string.Format(CultureInfo.CurrentCulture, "{{R:{0} G:{1} B:{2} A:{3}}}", r, g, b, a);

        private static byte ClampByte(int value) => (byte)(value < 0 ? 0 : (value > 255 ? 255 : value));
        private static byte ToByte(float value) => (byte)MathF.Round(Math.Clamp(value, 0f, 1f) * 255f);
    }
}
