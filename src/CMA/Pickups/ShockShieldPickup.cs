/*
 * A pickup carrying a health amount fixed at construction; giving it does only what the base
 * Pickup.Give does.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObmeDor.CMA.Pickups
{
	public class ShockShieldPickup : Engine.Pickup
	{

		public int health;

		public ShockShieldPickup(int health) : base("ShockShield", GameObjects.CMAObjectTypes.Pickup) 
		{
			this.health = health;
			
		}

		public override void Give(Engine.GameObject gameObject)
		{
			base.Give(gameObject);
		}
	}
}
