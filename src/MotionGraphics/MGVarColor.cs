using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObmeDor.MotionGraphics
{
    public class MGVarColor : MGVarBase
    {
        public Color value;      //Where we are now
        public Color initial;    //Where we started
        public MGModColor mgModColor; //No intermediate variabels used

        //ctor - default values for test
        public MGVarColor()
        {
            // Both start white until a modifier writes value.
            value = Color.White;
            initial = Color.White;
        }
    }//MGVarColor
}//Namespace
