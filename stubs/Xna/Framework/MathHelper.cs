// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.MathHelper (real maths).
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Only π constants, ToRadians and CatmullRom; XNA's MathHelper also has Clamp, Lerp, ToDegrees
    /// and more.
    /// </summary>
    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
        public const float TwoPi = (float)(Math.PI * 2.0);
        public const float PiOver2 = (float)(Math.PI / 2.0);
        public const float PiOver4 = (float)(Math.PI / 4.0);

        public static float ToRadians(float degrees) => degrees * (Pi / 180f);

        /// <summary>Catmull-Rom spline through value2 (amount 0) and value3 (amount 1).</summary>
        public static float CatmullRom(float value1, float value2, float value3, float value4, float amount)
        {
            double t = amount, t2 = t * t, t3 = t2 * t;
            return (float)(0.5 * (2.0 * value2
                + (value3 - value1) * t
                + (2.0 * value1 - 5.0 * value2 + 4.0 * value3 - value4) * t2
                + (3.0 * value2 - value1 - 3.0 * value3 + value4) * t3));
        }
    }
}
