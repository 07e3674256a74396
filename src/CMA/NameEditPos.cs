/*
 * Pairs a per-instance size and offset with shared grid metrics: a 10 × 5 table, offsetSize 25 ×
 * 28 and imageSize 23 × 26.
 */
using Microsoft.Xna.Framework;

namespace ObmeDor.CMA
{
    public class NameEditPos
    {
        public static Point offsetSize = new Point(25, 28);
        public static Point imageSize = new Point(23, 26);
        public static int tableSize = 49;
        public static int tableWidth = 10;
        public static int tableHeight = 5;

        public int size;
        public int offset;

        public NameEditPos(int s, int o)
        {
            size = s;
            offset = o;
        }
    }
}
