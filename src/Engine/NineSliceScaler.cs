/*
 * Draws a texture as a 3×3 grid so that its borders keep their size while the grid stretches to
 * fill a target rectangle. The texture size and centre rectangle define the grid. Init fills the
 * source cells from them through NineSliceRect. CalculateTargetRects fills the destination cells.
 * The Draw methods then pair each source cell with the destination cell at the same grid position.
 * For correct output, call CalculateTargetRects before using the stored targets.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObmeDor.Engine
{
    public class NineSliceScaler
    {
        private Point size;

        private Rectangle centerRect;

        private readonly NineSliceRect sourceRects;

        private readonly NineSliceRect targetRects;

        public NineSliceScaler(Point size, Rectangle center)
        {
            this.size = size;
            this.centerRect = center;
            sourceRects = new NineSliceRect();
            targetRects = new NineSliceRect();
            Init();
        }


        public NineSliceScaler(Point size, int sliceDistance)
        {
            this.size = size;
            // A single distance makes every border that wide, and the centre takes what is left.
            centerRect = new Rectangle(sliceDistance, sliceDistance, size.X - 2 * sliceDistance, size.Y - 2 * sliceDistance);
            sourceRects = new NineSliceRect();
            targetRects = new NineSliceRect();
            Init();
        }


        public Rectangle GetCenterRect()
        {
            return centerRect;
        }

        public Point GetSize()
        {
            return size;
        }

        /// <summary>
        /// This runs from both constructors. Call it again if the size or centre is to take effect,
        /// although neither can change after construction.
        /// </summary>
        public void Init()
        {
            sourceRects.CalculateSourceRects(this);
        }

        /// <summary>
        /// The stored targets stay in place until the next call, so call this again whenever the
        /// destination rectangle moves or resizes.
        /// </summary>
        public void CalculateTargetRects(Rectangle mainTargetRect)
        {
            targetRects.CalculateTargetRects(this, mainTargetRect);
        }

        public void DrawDebug(SpriteBatch spriteBatch, Texture2D texture)
        {

            Color drawColor = Color.White;
            for (int x = 0; x < 3; ++x)
            {
                for (int y = 0; y < 3; ++y)
                {

                    // Each cell gets its own tint so the grid can be seen. For example, x = 2 and
                    // y = 1 give (128, 64, 255).
                    drawColor = new Color((byte)(x * 64), (byte)(y * 64), 255);


                    spriteBatch.Draw(texture, targetRects.rects[x, y], sourceRects.rects[x, y], drawColor, 0, Vector2.Zero, SpriteEffects.None, 0.5f);
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch, Texture2D texture, Color drawColor)
        {
            for (int x = 0; x < 3; ++x)
            {
                for (int y = 0; y < 3; ++y)
                {
                    spriteBatch.Draw(texture, targetRects.rects[x, y], sourceRects.rects[x, y], drawColor);
                }
            }
        }

        /// <summary>
        /// This uses externally computed targets instead of the stored ones, which lets one scaler
        /// draw at several places without recalculating.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, NineSliceRect otherTargetRects, Texture2D texture, Color drawColor)
        {
            for (int x = 0; x < 3; ++x)
            {
                for (int y = 0; y < 3; ++y)
                {
                    spriteBatch.Draw(texture, otherTargetRects.rects[x, y], sourceRects.rects[x, y], drawColor);
                }
            }
        }
    }
}
