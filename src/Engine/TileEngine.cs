/*
 * Converts between pixel positions and 64-pixel tile cells.
 */
using Microsoft.Xna.Framework;

namespace ObmeDor.Engine
{
    public static class TileEngine
    {
        public const int TileWidth = 64;
        public const int TileHeight = 64;

        /// <summary>
        /// Divides and truncates toward zero; for example, (130, -10) gives cell (2, 0).
        /// </summary>
        public static Point ConvertPositionToCell(Vector2 position)
        {
            return new Point(
                (int)(position.X / TileWidth), (int)(position.Y / TileHeight));
        }

        /// <summary>
        /// Returns the cell's pixel bounds; for example, cell (2,1) gives 128,64,64,64.
        /// </summary>
        public static Rectangle CreateRectForCell(Point cell)
        {
            return new Rectangle(
                cell.X * TileWidth,
                cell.Y * TileHeight,
                TileWidth, TileHeight);
        }
    }
}
