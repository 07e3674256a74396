// Stand-in for XNA Game Studio 3.1: Quaternion (only the members the game calls).
using System;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Quaternion
    {
        // The game never reads the components; Matrix and Vector3 use them internally.
        internal float X;
        internal float Y;
        internal float Z;
        internal float W;

        internal Quaternion(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        // Yaw about Y, pitch about X, roll about Z; a vector is rolled first, then pitched,
        // then yawed (the product yaw * pitch * roll).
        public static Quaternion CreateFromYawPitchRoll(float yaw, float pitch, float roll)
        {
            float sy = (float)Math.Sin(yaw * 0.5f);
            float cy = (float)Math.Cos(yaw * 0.5f);
            float sp = (float)Math.Sin(pitch * 0.5f);
            float cp = (float)Math.Cos(pitch * 0.5f);
            float sr = (float)Math.Sin(roll * 0.5f);
            float cr = (float)Math.Cos(roll * 0.5f);

            return new Quaternion(
                cy * sp * cr + sy * cp * sr,
                sy * cp * cr - cy * sp * sr,
                cy * cp * sr - sy * sp * cr,
                cy * cp * cr + sy * sp * sr);
        }
    }
}
