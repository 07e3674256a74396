/*
 * Float variable for motion graphics that keeps its current value beside the initial value it
 * started from; SetValue resets both at once, as the constructor does.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ObmeDor.Engine;

namespace ObmeDor.MotionGraphics
{
    public class MGVarFloat : MGVarBase
    {
        public float value;
        public MGModFloat mgModFloat;

        public float initial;

        public MGVarFloat(float init)
        {
            value = init;
            initial = init;
        }

        public void SetValue(float val)
        {
            initial = val; value = val;
        }
    }
}
