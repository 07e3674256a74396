// Stand-in for XNA Game Studio 3.1: Color (only the members the game calls).
using System;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    // One packed 32-bit value laid out as in XNA 3.1: A in the top byte, then R, G, B.
    [Serializable]
    public struct Color
    {
        private uint packedValue;

        public Color(byte r, byte g, byte b)
            : this(r, g, b, 255)
        {
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            packedValue = ((uint)a << 24) | ((uint)r << 16) | ((uint)g << 8) | b;
        }

        public Color(float r, float g, float b)
            : this(ToByte(r), ToByte(g), ToByte(b), 255)
        {
        }

        public Color(Vector3 vector)
            : this(ToByte(vector.X), ToByte(vector.Y), ToByte(vector.Z), 255)
        {
        }

        public Color(Vector4 vector)
            : this(ToByte(vector.X), ToByte(vector.Y), ToByte(vector.Z), ToByte(vector.W))
        {
        }

        public byte R
        {
            get { return GetByte(16); }
            set { SetByte(16, value); }
        }

        public byte G
        {
            get { return GetByte(8); }
            set { SetByte(8, value); }
        }

        public byte B
        {
            get { return GetByte(0); }
            set { SetByte(0, value); }
        }

        public byte A
        {
            get { return GetByte(24); }
            set { SetByte(24, value); }
        }

        public Vector3 ToVector3()
        {
            return new Vector3(R / 255f, G / 255f, B / 255f);
        }

        public Vector4 ToVector4()
        {
            return new Vector4(R / 255f, G / 255f, B / 255f, A / 255f);
        }

        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }
        public static Color Cyan { get { return new Color(0, 255, 255); } }
        public static Color DarkBlue { get { return new Color(0, 0, 139); } }
        public static Color DarkGray { get { return new Color(169, 169, 169); } }
        public static Color DarkGreen { get { return new Color(0, 100, 0); } }
        public static Color DarkOrange { get { return new Color(255, 140, 0); } }
        public static Color DarkRed { get { return new Color(139, 0, 0); } }
        public static Color Gold { get { return new Color(255, 215, 0); } }
        public static Color Gray { get { return new Color(128, 128, 128); } }
        public static Color Green { get { return new Color(0, 128, 0); } }
        public static Color LightBlue { get { return new Color(173, 216, 230); } }
        public static Color LightGray { get { return new Color(211, 211, 211); } }
        public static Color LightGreen { get { return new Color(144, 238, 144); } }
        public static Color Lime { get { return new Color(0, 255, 0); } }
        public static Color Magenta { get { return new Color(255, 0, 255); } }
        public static Color Orange { get { return new Color(255, 165, 0); } }
        public static Color OrangeRed { get { return new Color(255, 69, 0); } }
        public static Color Pink { get { return new Color(255, 192, 203); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Silver { get { return new Color(192, 192, 192); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }
        public static Color YellowGreen { get { return new Color(154, 205, 50); } }

        private byte GetByte(int shift)
        {
            return (byte)(packedValue >> shift);
        }

        private void SetByte(int shift, byte value)
        {
            packedValue = (packedValue & ~(0xFFu << shift)) | ((uint)value << shift);
        }

        // Clamps to 0..1 (NaN counts as 0), scales to 0..255 and rounds to the nearest integer.
        private static byte ToByte(float value)
        {
            if (float.IsNaN(value) || value < 0f)
            {
                return 0;
            }
            if (value > 1f)
            {
                return 255;
            }
            return (byte)Math.Round(value * 255f);
        }
    }
}
