/*
 * Wrappers for animatable values; MGVarVector2 keeps a current and an initial Vector2, both
 * starting at zero, plus a reference to an MGModVector2.
 */
using Microsoft.Xna.Framework;


namespace ObmeDor.MotionGraphics
{
    #region MGVarBase
    public class MGVarBase
    {
        public MGVarBase()
        {
        }
    }
    #endregion
    #region MGVarVector2
    public class MGVarVector2 : MGVarBase
    {
        public Vector2 value;

        public Vector2 initial;

        public MGModVector2 mgModVector2;

        public MGVarVector2()
        {
            value = Vector2.Zero;
            initial = Vector2.Zero;
        }
    }
    #endregion
}
