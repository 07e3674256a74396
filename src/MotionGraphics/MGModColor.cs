/*
 * Moves a colour variable's red, green and blue from startingValue to endingValue as the curve
 * maps pos, keeping the variable's alpha. Each channel is lerped in the 0 to 1 range that a Color
 * built from a Vector3 expects. With start (1, 0, 0), end (0, 0, 1) and a curve value of 0.25, the
 * result is (0.75, 0, 0.25).
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObmeDor.MotionGraphics
{
    public class MGModColor : MGModBase
    {
        public Vector3 startingValue;
        public Vector3 endingValue;

        public override void UpdateValue(MGVarBase mgVarBase, float pos)
        {
            float ypos = curve.Evaluate(pos);

            Vector3 newValue = Vector3.Zero;

            newValue.X = MathHelper.Lerp(startingValue.X, endingValue.X, ypos);
            newValue.Y = MathHelper.Lerp(startingValue.Y, endingValue.Y, ypos);
            newValue.Z = MathHelper.Lerp(startingValue.Z, endingValue.Z, ypos);
            
            MGVarColor currVal = (MGVarColor)mgVarBase;
            
            // A Color made from a Vector3 is fully opaque, so the old alpha is saved and written
            // back.
            byte oldAlpha = currVal.value.A;

            currVal.value = new Color(newValue);
            currVal.value.A = oldAlpha;
        }
    }
}
