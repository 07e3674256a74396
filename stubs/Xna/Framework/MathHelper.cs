// Stand-in for XNA Game Studio 3.1: MathHelper (only the members the game calls).
using System;

namespace Microsoft.Xna.Framework
{
    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
        public const float PiOver2 = (float)(Math.PI / 2.0);
        public const float TwoPi = (float)(Math.PI * 2.0);

        private const float RadiansPerDegree = (float)(Math.PI / 180.0);

        public static float ToRadians(float degrees)
        {
            return degrees * RadiansPerDegree;
        }

        public static float Lerp(float value1, float value2, float amount)
        {
            return value1 + (value2 - value1) * amount;
        }

        // Max is applied first, so when min > max the result is min.
        public static float Clamp(float value, float min, float max)
        {
            value = value > max ? max : value;
            value = value < min ? min : value;
            return value;
        }
    }
}
