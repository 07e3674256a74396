/*
 * Moves a Vector2 variable between two values along a curve: the curve maps the position to a
 * ratio, and each component is interpolated by that ratio.
 */
using Microsoft.Xna.Framework;
using ObmeDor.MotionGraphics;

namespace ObmeDor.MotionGraphics
{
    //Lerps between startingValue and endingValue.  Vector2 values
    public class MGModVector2 : MGModBase
    {
        public Vector2 startingValue;
        public Vector2 endingValue;

        public MGModVector2(Vector2 start, Vector2 end, Curve newCurve)
        {
            startingValue = start;
            endingValue = end;
            curve = newCurve;
        }

        /// <summary>
        /// The target must be an MGVarVector2 or the cast throws. With start (0,0), end (10,20) and
        /// a curve value of 0.5 the result is (5,10); MathHelper.Lerp does not clamp, so curve
        /// values outside 0 to 1 extrapolate.
        /// </summary>
        override public void UpdateValue(MGVarBase mgVarBase, float pos)
        {
            float ratio = curve.Evaluate(pos);

            Vector2 newVector = Vector2.Zero;
            newVector.X = MathHelper.Lerp(startingValue.X, endingValue.X, ratio);
            newVector.Y = MathHelper.Lerp(startingValue.Y, endingValue.Y, ratio);

            MGVarVector2 varVector2 = (MGVarVector2)mgVarBase;
            varVector2.value = newVector;
        }
    }//MGModVector2
}//Namespace
