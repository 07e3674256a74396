/*
 * A pickup that carries an EMP duration and a size. Give requires the receiver to be a
 * PlayerMouse; the cast throws otherwise. It then hands over to the base Pickup.
 */
using ObmeDor.Engine;

using ObmeDor.CMA.GameObjects;
using Microsoft.Xna.Framework;

namespace ObmeDor.CMA.Pickups
{
    public class EMPPickup : Pickup
    {
        public float empTime;
        public int size;

        public EMPPickup(float time) :
            base("EMP", CMAObjectTypes.Pickup)
        {
            empTime = time;
        }

        public override void Give(GameObject gameObject)
        {
            PlayerMouse mouse = (PlayerMouse)gameObject;

            Rectangle testRect = mouse.rect;
            // The rectangle is moved by half its size, then grown by size on each side; for
            // example, (0,0,64,64) with size 10 becomes (22,22,84,84).
            testRect.X += testRect.Width / 2;
            testRect.Y += testRect.Height / 2;
            testRect.Inflate(size, size);

            base.Give(mouse);
        }
    }
}
