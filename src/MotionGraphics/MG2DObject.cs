/*
 * Time-driven 2D animation base. An object holds animatable alpha, depth, scale, rotation,
 * position and colour values. Each Update advances time and lets any attached modifier set a value
 * from the fraction of the object's length elapsed. MGModBase is the modifier type; it carries a
 * curve and writes into the variable it is given.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObmeDor.MotionGraphics
{
    public abstract class MGModBase
    {
        public Curve curve;

        public abstract void UpdateValue(MGVarBase mgVarBase, float pos);
    }

    public abstract class MG2DObject : MGBaseObject
    {
        public MGVarFloat alpha;
        public MGVarFloat depth;
        public MGVarFloat scale;
        public MGVarFloat rotation;
        public MGVarVector2 position;
        public Vector2 origin;
        public MGVarColor color;

        public MG2DObject()
            : base()
        {
            alpha = new MGVarFloat(1.0f);
            depth = new MGVarFloat(1.0f);
            scale = new MGVarFloat(1.0f);
            rotation = new MGVarFloat(0.0f);
            position = new MGVarVector2();
            color = new MGVarColor();
        }

        public override void Reset()
        {
            time = 0;
        }

        /// <summary>
        /// Sets the clock to the given time and every value back to its initial setting, then
        /// applies the modifiers at that time without advancing it.
        /// </summary>
        public override void Init(float timeSeconds)
        {
            time = timeSeconds;
            alpha.value = alpha.initial;
            depth.value = depth.initial;
            scale.value = scale.initial;
            rotation.value = rotation.initial;
            position.value = position.initial;
            color.value = color.initial;

            Update(0);
        }

        public override bool Update(float timeSeconds)
        {
            // Once time passes length, the method returns false and leaves values as they were.
            // Otherwise, for example, time 0.5 with length 2 gives fraction 0.25.
            time += timeSeconds;
            if (time > length)
                return false;

            float per = time / length;
            if (position.mgModVector2 != null)
                position.mgModVector2.UpdateValue(position, per);
            if (color.mgModColor != null)
                color.mgModColor.UpdateValue(color, per);
            if (alpha.mgModFloat != null)
                alpha.mgModFloat.UpdateValue(alpha, per);
            if (depth.mgModFloat != null)
                depth.mgModFloat.UpdateValue(depth, per);
            if (scale.mgModFloat != null)
                scale.mgModFloat.UpdateValue(scale, per);
            if (rotation.mgModFloat != null)
                rotation.mgModFloat.UpdateValue(rotation, per);

            // Alpha is written into the colour last, overriding any alpha a colour modifier set;
            // 0.5 gives 127.
            color.value.A = (byte)((float)255 * alpha.value);

            return true;
        }
    }
}
