/*
 * Animates a float variable. It maps a normalized position through a curve, uses the result as a
 * weight between a start and an end value, and writes that value into the variable.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ObmeDor.MotionGraphics
{
    public class MGModFloat : MGModBase
    {
        public float startingValue;
        public float endingValue;

        public MGModFloat( float start, float end, Curve newCurve )
        {
            startingValue = start;
            endingValue = end;
            curve = newCurve;
        }

        public override void UpdateValue( MGVarBase mgVarBase, float pos )
        {
            // The curve output is not clamped, so a curve that leaves 0 to 1 overshoots the range.
            // With start 10, end 20 and a curve value of 0.5, the result is 15.
            float lerpVal = curve.Evaluate( pos );
            float newVal = MathHelper.Lerp( startingValue, endingValue, lerpVal );

            // set new value
            MGVarFloat floatMGVar = (MGVarFloat)mgVarBase;
            floatMGVar.value = newVal;
        }
    }
}
