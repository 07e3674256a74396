// Stand-in for XNA Game Studio 3.1: Curve, CurveKey, CurveKeyCollection (only the members the game calls).
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    // Behaves like an XNA curve with PreLoop/PostLoop Constant and keys whose tangents are 0.
    [Serializable]
    public class Curve
    {
        private readonly CurveKeyCollection keys = new CurveKeyCollection();

        public CurveKeyCollection Keys
        {
            get { return keys; }
        }

        public float Evaluate(float position)
        {
            int count = keys.Count;
            if (count == 0)
            {
                return 0f;
            }

            CurveKey first = keys[0];
            CurveKey last = keys[count - 1];
            if (position <= first.Position)
            {
                return first.Value;
            }
            if (position >= last.Position)
            {
                return last.Value;
            }

            // First key strictly after position; the loop ends because last.Position > position.
            int next = 1;
            while (keys[next].Position <= position)
            {
                next++;
            }

            CurveKey k0 = keys[next - 1];
            CurveKey k1 = keys[next];
            float t = (position - k0.Position) / (k1.Position - k0.Position);
            float t2 = t * t;
            float t3 = t2 * t;

            // Hermite blend; the tangent terms drop out because all tangents are 0.
            return k0.Value * (2f * t3 - 3f * t2 + 1f) + k1.Value * (3f * t2 - 2f * t3);
        }
    }

    [Serializable]
    public class CurveKey
    {
        private readonly float position;
        private readonly float value;

        public CurveKey(float position, float value)
        {
            this.position = position;
            this.value = value;
        }

        internal float Position
        {
            get { return position; }
        }

        internal float Value
        {
            get { return value; }
        }
    }

    [Serializable]
    public class CurveKeyCollection
    {
        private readonly List<CurveKey> items = new List<CurveKey>();

        // Keeps the keys sorted by position; a key goes after any existing keys at the same position.
        public void Add(CurveKey item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            int index = items.Count;
            while (index > 0 && items[index - 1].Position > item.Position)
            {
                index--;
            }
            items.Insert(index, item);
        }

        internal int Count
        {
            get { return items.Count; }
        }

        internal CurveKey this[int index]
        {
            get { return items[index]; }
        }
    }
}
