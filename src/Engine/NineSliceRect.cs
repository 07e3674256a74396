/*
 * Splits a rectangle into a 3 by 3 grid for nine-slice drawing, described by the size of the
 * source image and its center rectangle. Source rects carve the image itself into corners, edges
 * and center. Target rects lay the same corner sizes into a destination of any size, so the
 * corners keep their pixels while the edges and center take up the rest. Both methods fill rects
 * indexed [column, row], where 0, 1 and 2 mean left, middle and right, or top, middle and bottom.
 * The NineSliceScaler overloads only fetch the center rect and size and pass them on.
 */
using Microsoft.Xna.Framework;

namespace ObmeDor.Engine
{
    public class NineSliceRect
    {
        public Rectangle[,] rects;

        /// <summary>
        /// Leaves all nine entries as empty rectangles until one of the Calculate methods is
        /// called.
        /// </summary>
        public NineSliceRect()
        {
            rects = new Rectangle[3,3];
        }

        public NineSliceRect(NineSliceScaler scaler)
        {
            rects = new Rectangle[3,3];
            CalculateSourceRects(scaler);
        }

        public NineSliceRect(NineSliceScaler scaler, Rectangle mainTargetRect)
        {
            rects = new Rectangle[3, 3];
            CalculateTargetRects(scaler, mainTargetRect);
        }

        public void CalculateSourceRects(NineSliceScaler scaler)
        {
            this.CalculateSourceRects(scaler.GetCenterRect(), scaler.GetSize());
        }

        public void CalculateSourceRects(Rectangle centerRect, Point size)
        {
            // The bottom-right cell starts where the center ends and runs to the image edge; for a
            // 48 by 48 image with center (16, 16, 16, 16) it is (32, 32, 16, 16).
            Rectangle bottomRightRect = new Rectangle(centerRect.X + centerRect.Width, centerRect.Y + centerRect.Height, size.X - (centerRect.X + centerRect.Width), size.Y - (centerRect.Y + centerRect.Height));
            rects[0, 0] = new Rectangle(0, 0, centerRect.X, centerRect.Y);
            // The second index is the row, so [0, 1] is the left column's middle cell, here (0,
            // 16, 16, 16).
            rects[0, 1] = new Rectangle(0, centerRect.Y, centerRect.X, centerRect.Height);
            rects[0, 2] = new Rectangle(0, bottomRightRect.Y, centerRect.X, bottomRightRect.Height);
            rects[1, 0] = new Rectangle(centerRect.X, 0, centerRect.Width, centerRect.Y);
            rects[1, 1] = centerRect;
            rects[1, 2] = new Rectangle(centerRect.X, bottomRightRect.Y, centerRect.Width, bottomRightRect.Height);
            rects[2, 0] = new Rectangle(bottomRightRect.X, 0, bottomRightRect.Width, centerRect.Y);
            rects[2, 1] = new Rectangle(bottomRightRect.X, centerRect.Y, bottomRightRect.Width, centerRect.Height);
            rects[2, 2] = bottomRightRect;
        }

        public void CalculateTargetRects(NineSliceScaler scaler, Rectangle mainTargetRect)
        {
            this.CalculateTargetRects(scaler.GetCenterRect(), scaler.GetSize(), mainTargetRect);
        }

        public void CalculateTargetRects(Rectangle centerRect, Point size, Rectangle mainTargetRect)
        {
            // The left border width and top border height come straight from the center rect's
            // position, the same sizes as in the source image.
            Point topLeftPoint = new Point(centerRect.X, centerRect.Y);
            // Offset of the bottom-right corner inside the destination; it is used only to get the
            // right and bottom border sizes as the mainTargetRect size minus this offset.
            Point bottomRightPoint = new Point(mainTargetRect.Width - (size.X - (centerRect.X + centerRect.Width)),
                                               mainTargetRect.Height - (size.Y - (centerRect.Y + centerRect.Height)));
            // The center takes whatever remains after both borders. With the 48 by 48 image above
            // and a destination of (100, 50, 200, 80), it is (116, 66, 168, 48). A destination
            // narrower or shorter than its two borders together gives a negative width or height.
            Rectangle centerTargetRect = new Rectangle(mainTargetRect.X + centerRect.X,
                                                       mainTargetRect.Y + centerRect.Y,
                                                       mainTargetRect.Width - (centerRect.X + (size.X - (centerRect.X + centerRect.Width))),
                                                       mainTargetRect.Height - (centerRect.Y + (size.Y - (centerRect.Y + centerRect.Height))));
            // For the same example this is (284, 114, 16, 16), so the right and bottom borders
            // keep their 16 px.
            Rectangle bottomRightRect = new Rectangle(centerTargetRect.X + centerTargetRect.Width,
                                                      centerTargetRect.Y + centerTargetRect.Height,
                                                      mainTargetRect.Width - bottomRightPoint.X,
                                                      mainTargetRect.Height - bottomRightPoint.Y);

            // Corner cells are placed from the destination's own edges; here [0, 0] is (100, 50,
            // 16, 16).
            rects[0, 0] = new Rectangle(mainTargetRect.X, mainTargetRect.Y, topLeftPoint.X, topLeftPoint.Y);
            rects[0, 1] = new Rectangle(mainTargetRect.X, centerTargetRect.Y, topLeftPoint.X, centerTargetRect.Height);
            rects[0, 2] = new Rectangle(mainTargetRect.X, bottomRightRect.Y, topLeftPoint.X, bottomRightRect.Height);
            rects[1, 0] = new Rectangle(centerTargetRect.X, mainTargetRect.Y, centerTargetRect.Width, topLeftPoint.Y);
            rects[1, 1] = centerTargetRect;
            rects[1, 2] = new Rectangle(centerTargetRect.X, bottomRightRect.Y, centerTargetRect.Width, bottomRightRect.Height);
            rects[2, 0] = new Rectangle(bottomRightRect.X, mainTargetRect.Y, bottomRightRect.Width, topLeftPoint.Y);
            rects[2, 1] = new Rectangle(bottomRightRect.X, centerTargetRect.Y, bottomRightRect.Width, centerTargetRect.Height);
            rects[2, 2] = bottomRightRect;
        }
    }
}
