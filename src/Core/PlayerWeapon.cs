/*
 * Holds one weapon slot's ammo and firing timers. UpdateInput turns a trigger reading into a fire
 * request, limited by a cooldown, and decays a firing offset toward zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObmeDor.CMA.GameObjects;

namespace ObmeDor.Core
{
    public class PlayerWeapon
    {
        private const float fireResetRate = 32f;

        public const int MaxAmmo = 10000;
        public int ammo;
        public Weapon weapon;
        public float adjustedROF;
        public float fireTime;
        public float reloadTime;
        public float switchTime;
        public bool bFire;
        public float fireOffset;
        public float lastTrigger;

        public PlayerWeapon()
        {
            weapon = new Weapon();
        }

        public void UpdateInput( float totalSeconds, float trigger )
        {
            if( fireOffset > 0 )
            {
                // The offset falls by 32 units per second and is clamped at zero. An offset of 4
                // therefore reaches 0 after 0.125 s.
                fireOffset -= totalSeconds * fireResetRate;
                if( fireOffset <= 0.0f )
                {
                    fireOffset = 0.0f;
                }
            }
            
            // A shot is requested only when the trigger is above zero and the cooldown has run
            // out. adjustedROF is the number of seconds between shots, so 0.1 allows at most ten
            // shots a second.
            if( trigger > 0 && fireTime <= 0 )
            {
                fireTime = adjustedROF;
                bFire = true;
            }

            if( fireTime > 0 )
            {
                // The decrement runs in the same call that set the cooldown, so the firing frame
                // already counts toward the delay.
                fireTime -= totalSeconds;
            }

            lastTrigger = trigger;
        }

        public void AddAmmo( int amount )
        {
            ammo = ammo + amount;
            // Ammo above MaxAmmo is clamped, so adding 50 to 9990 leaves 10000.
            if( ammo > MaxAmmo ) 
            {
                ammo = MaxAmmo;
            }
        }
    }
}
