/*
 * Heals the player who takes it: Give casts the receiver to PlayerMouse, adds health and caps hit
 * points at 100 before the base handling runs, so 80 plus 25 gives 100.
 */
using ObmeDor.CMA.GameObjects;
using ObmeDor.Engine;

namespace ObmeDor.CMA.Pickups
{
    public class HealthPickup : Pickup
    {
        public int health;

        public HealthPickup(int health)
            : base("Health", CMAObjectTypes.Pickup)
        {
            this.health = health;
        }

        public override void Give(GameObject gameObject)
        {
            PlayerMouse mouse = (PlayerMouse)gameObject;

            mouse.hitPoints += health;
            if (mouse.hitPoints > 100)
            {
                mouse.hitPoints = 100;
            }

            base.Give(mouse);
        }
    }
}
