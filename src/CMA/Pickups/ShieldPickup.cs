/*
 * Adds the pickup's health amount to a PlayerMouse's shield, then lets the base Pickup finish the
 * hand-off.
 */
using ObmeDor.CMA.GameObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ObmeDor.Engine;

namespace ObmeDor.CMA.Pickups
{
    public class ShieldPickup : Pickup
    {
        public int health;

        public ShieldPickup(int health)
            : base("Shield", CMAObjectTypes.Pickup)
        {
            this.health = health;
        }

        public override void Give(GameObject gameObject)
        {
            // The cast throws InvalidCastException for any object that is not a PlayerMouse.
            PlayerMouse pm = (PlayerMouse)gameObject;
            pm.shield += this.health;

            base.Give(pm);
        }
    }
}
