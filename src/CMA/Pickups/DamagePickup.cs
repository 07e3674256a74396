/*
 * Pickup named "Damage" that keeps a damage multiplier given at construction; giving it to an
 * object only runs the base Pickup behaviour.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ObmeDor.Engine;
using ObmeDor.CMA.GameObjects;

namespace ObmeDor.CMA.Pickups
{
    public class DamagePickup : Pickup
    {
        public float multiplier;
        public int baseDamage;

        public DamagePickup(float multiplier)
            : base("Damage", CMAObjectTypes.Pickup)
        {
            this.multiplier = multiplier;
        }

        public override void Give(GameObject gameObject)
        {
            base.Give(gameObject);
        }
    }
}
