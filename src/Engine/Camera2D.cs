/*
 * Keeps a 2D camera position and turns it into a translation matrix for drawing. LockToRect and
 * LoctToVector2 center the screen on a rectangle or a point, and ClampToArea then keeps the
 * position within a range.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObmeDor.Engine
{
    public class Camera2D
    {
        public bool bFollowPlayers, bConstrainCameraToRect;
        public Vector2 cameraFocus, cameraOffset, lastCameraFocus;
        public Rectangle constrainRect;
        public Matrix TransformMatrix
        {
            // Negating Position shifts the world so that the point at Position lands at the
            // screen's top-left corner.
            get { return Matrix.CreateTranslation(new Vector3(-Position, 0.0f)); }
        }

        public Vector2 Position = Vector2.Zero;
        public Camera2D()
        {
        }

        public void LockToRect(Rectangle rect, int screenWidth, int screenHeight)
        {
            // The rect's center ends up mid-screen. A rect at (100, 100) of 400 by 200 on an 800
            // by 600 screen gives Position (-100, -100). Integer division drops the half pixel of
            // odd sizes.
            Position.X = rect.X + (rect.Width / 2) - (screenWidth / 2);
            Position.Y = rect.Y + (rect.Height / 2) - (screenHeight / 2);
        }

        public void LoctToVector2(Vector2 vector, int screenWidth, int screenHeight)
        {
            Position.X = vector.X - (screenWidth / 2);
            Position.Y = vector.Y - (screenHeight / 2);
        }

        public void ClampToArea(int width, int height)
        {
            // Keeps Position within 0..width and 0..height. The zero checks run last, so a
            // negative width or height still yields 0.
            if (Position.X > width)
                Position.X = width;
            if (Position.Y > height)
                Position.Y = height;
            if (Position.X < 0)
                Position.X = 0;
            if (Position.Y < 0)
                Position.Y = 0;
        }
    }
}
