// Stand-in for XNA Game Studio 3.1: Rectangle (only the members the game calls).
using System;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public static Rectangle Empty
        {
            get { return new Rectangle(0, 0, 0, 0); }
        }

        public int Left
        {
            get { return X; }
        }

        public int Right
        {
            get { return X + Width; }
        }

        public int Top
        {
            get { return Y; }
        }

        public int Bottom
        {
            get { return Y + Height; }
        }

        // Integer halving, so odd sizes round towards zero.
        public Point Center
        {
            get { return new Point(X + Width / 2, Y + Height / 2); }
        }

        // Strict: rectangles that only share an edge do not intersect.
        public bool Intersects(Rectangle value)
        {
            return X < value.Right && value.X < Right && Y < value.Bottom && value.Y < Bottom;
        }

        // Grows by the given amounts on every side.
        public void Inflate(int horizontalAmount, int verticalAmount)
        {
            X -= horizontalAmount;
            Y -= verticalAmount;
            Width += horizontalAmount * 2;
            Height += verticalAmount * 2;
        }

        public void Offset(Point amount)
        {
            X += amount.X;
            Y += amount.Y;
        }

        public static bool operator ==(Rectangle a, Rectangle b)
        {
            return a.X == b.X && a.Y == b.Y && a.Width == b.Width && a.Height == b.Height;
        }

        public static bool operator !=(Rectangle a, Rectangle b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Rectangle && this == (Rectangle)obj;
        }

        /// <summary>
        /// XNA adds the four fields' hash codes; this multiply-by-31 mix gives different values,
        /// though equal rectangles still hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = X;
                hash = hash * 31 + Y;
                hash = hash * 31 + Width;
                return hash * 31 + Height;
            }
        }
    }
}
