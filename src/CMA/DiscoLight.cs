/*
 * Holds a light's rotation offset and color, with no behavior of its own.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObmeDor.CMA
{
    public class DiscoLight
    {
        public float rotationalOffset;
        public Color color;
    }
}
