// Stand-in for the Barrage engine: Barrage.Global.GameMath, the game's maths helpers (real: random
// numbers, interpolation, frame-rate independent damping, clamping, angles, HSV colours, and the
// invariant-culture number and vector texts that saved data and screens use).
using System;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Barrage.Global
{
    /// <summary>The engine's random generator: System.Random with float and bool draws.</summary>
    public class GameRandom : System.Random
    {
        public GameRandom() { }
        public GameRandom(int seed) : base(seed) { }

        /// <summary>A float in [0, 1).</summary>
        public float NextFloat() { return (float)NextDouble(); }

        /// <summary>A float between min and max (either order).</summary>
        public float NextFloat(float min, float max) { return min + (max - min) * (float)NextDouble(); }

        public bool NextBool() { return Next(2) == 1; }
    }

    public static class GameMath
    {
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        /// <summary>The shared generator of the game.</summary>
        public static GameRandom Random = new GameRandom();

        #region Interpolation and damping

        /// <summary>Linear interpolation from a (t = 0) to b (t = 1); t is not clamped.</summary>
        public static float Interpolate(float a, float b, float t) { return a + (b - a) * t; }

        /// <summary>Moves value towards target, keeping the fraction factor of the distance (per call).</summary>
        public static float Damping(float value, float target, float factor)
        {
            return target + (value - target) * factor;
        }

        /// <summary>Moves value towards target, keeping the fraction factor of the distance per second
        /// of the given elapsed time.</summary>
        public static float Damping(float value, float target, float factor, float elapsedSeconds)
        {
            return target + (value - target) * Remaining(factor, elapsedSeconds);
        }

        public static Vector3 Damping(Vector3 value, Vector3 target, float factor, float elapsedSeconds)
        {
            return target + (value - target) * Remaining(factor, elapsedSeconds);
        }

        public static Color Damping(Color value, Color target, float factor, float elapsedSeconds)
        {
            return new Color(Vector4.Lerp(target.ToVector4(), value.ToVector4(), Remaining(factor, elapsedSeconds)));
        }

        /// <summary>Damping of angles (radians, per component) along the shorter way round.</summary>
        public static Vector3 AngleDamping(Vector3 value, Vector3 target, float factor, float elapsedSeconds)
        {
            return value - AngleDifferenceRadians(value, target) * (1 - Remaining(factor, elapsedSeconds));
        }

        /// <summary>a - b per component, wrapped into [-pi, pi].</summary>
        public static Vector3 AngleDifferenceRadians(Vector3 a, Vector3 b)
        {
            return new Vector3(WrapAngle(a.X - b.X), WrapAngle(a.Y - b.Y), WrapAngle(a.Z - b.Z));
        }

        static float WrapAngle(float angle)
        {
            angle = Mod(angle + MathHelper.Pi, MathHelper.TwoPi) - MathHelper.Pi;
            return angle;
        }

        static float Remaining(float factor, float seconds)
        {
            if (seconds <= 0) return 1;
            return (float)Math.Pow(Math.Max(0f, factor), seconds);
        }

        #endregion

        #region Ranges

        public static float Clamp(float min, float max, float value) { return value < min ? min : (value > max ? max : value); }
        public static int Clamp(int min, int max, int value) { return value < min ? min : (value > max ? max : value); }

        /// <summary>True when value lies in [min, max].</summary>
        public static bool Between(float min, float max, float value) { return value >= min && value <= max; }

        /// <summary>value modulo m, in [0, m) for a positive m.</summary>
        public static float Mod(float value, float m)
        {
            float r = value % m;
            if (r < 0) r += m;
            return r >= m ? 0 : r;
        }

        #endregion

        #region Random values

        /// <summary>An angle in [0, 2 pi).</summary>
        public static float RandomAngle() { return Random.NextFloat() * MathHelper.TwoPi; }

        /// <summary>Each component in [0, 1).</summary>
        public static Vector2 RandomVector2() { return new Vector2(Random.NextFloat(), Random.NextFloat()); }

        /// <summary>Each component in [0, 1).</summary>
        public static Vector3 RandomVector3() { return new Vector3(Random.NextFloat(), Random.NextFloat(), Random.NextFloat()); }

        #endregion

        #region Colours and projection

        /// <summary>HSV (hue in turns, wrapped; saturation; value, may pass 1) to a colour; channels clamp at 1.</summary>
        public static Color HSVtoRGB(Vector3 hsv)
        {
            float h = Mod(hsv.X, 1f) * 6f, s = Clamp(0f, 1f, hsv.Y), v = Math.Max(0f, hsv.Z);
            int sector = (int)h % 6;
            float f = h - (int)h;
            float p = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
            switch (sector)
            {
                case 0: return new Color(new Vector3(v, t, p));
                case 1: return new Color(new Vector3(q, v, p));
                case 2: return new Color(new Vector3(p, v, t));
                case 3: return new Color(new Vector3(p, q, v));
                case 4: return new Color(new Vector3(t, p, v));
                default: return new Color(new Vector3(v, p, q));
            }
        }

        /// <summary>A projected point divided by its W (W becomes 1).</summary>
        public static Vector4 UnprojectVector(Vector4 v)
        {
            if (v.W == 0) return v;
            return new Vector4(v.X / v.W, v.Y / v.W, v.Z / v.W, 1);
        }

        #endregion

        #region Texts

        public static string IntToString(int value) { return value.ToString(Invariant); }
        public static string IntToString(int value, string format) { return value.ToString(format, Invariant); }
        public static string UIntToString(uint value) { return value.ToString(Invariant); }
        public static string UIntToString(uint value, string format) { return value.ToString(format, Invariant); }
        public static string LongToString(long value, string format) { return value.ToString(format, Invariant); }
        public static string FloatToString(float value, string format) { return value.ToString(format, Invariant); }

        /// <summary>English ordinal suffix: 1 st, 2 nd, 3 rd, 4 th, 11 th, 21 st ...</summary>
        public static string OrdinalFor(int n)
        {
            int last2 = Math.Abs(n) % 100;
            if (last2 >= 11 && last2 <= 13) return "th";
            switch (Math.Abs(n) % 10)
            {
                case 1: return "st";
                case 2: return "nd";
                case 3: return "rd";
                default: return "th";
            }
        }

        /// <summary>"X,Y" in invariant culture (round-trips through ParseVector2).</summary>
        public static string VectorToString(ref Vector2 v)
        {
            return v.X.ToString("R", Invariant) + "," + v.Y.ToString("R", Invariant);
        }

        /// <summary>Reads "X,Y" (or "X Y"); Vector2.Zero when the text is not a vector.</summary>
        public static Vector2 ParseVector2(string text)
        {
            if (text == null) return Vector2.Zero;
            string[] parts = text.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            float x, y;
            if (parts.Length != 2
                || !float.TryParse(parts[0], NumberStyles.Float, Invariant, out x)
                || !float.TryParse(parts[1], NumberStyles.Float, Invariant, out y))
                return Vector2.Zero;
            return new Vector2(x, y);
        }

        /// <summary>Invariant parse; 0 when the text is not a number.</summary>
        public static uint ParseUInt(string text)
        {
            uint v;
            return uint.TryParse(text, NumberStyles.Integer, Invariant, out v) ? v : 0;
        }

        /// <summary>Invariant parse; 0 when the text is not a number.</summary>
        public static long ParseLong(string text)
        {
            long v;
            return long.TryParse(text, NumberStyles.Integer, Invariant, out v) ? v : 0;
        }

        #endregion
    }
}
