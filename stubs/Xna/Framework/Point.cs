// Stand-in for XNA Game Studio 3.1: Point (only the members the game calls).
using System;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Point
    {
        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public static Point Zero
        {
            get { return new Point(0, 0); }
        }

        public static bool operator ==(Point a, Point b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        public static bool operator !=(Point a, Point b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Point && this == (Point)obj;
        }

        /// <summary>
        /// XNA adds the two hash codes; this mixing gives different values.
        /// </summary>
        public override int GetHashCode()
        {
            return X ^ (Y << 16) ^ (Y >> 16);
        }
    }
}
