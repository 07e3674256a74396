/*
 * Game-specific gameplay layer that plugs this game's bullet handling into the engine's pooled
 * bullet systems. Reset first runs the base reset, then installs per-bullet-type delegates: plain
 * bullets and flames do direct damage to the object they hit, while both rocket sizes explode.
 * RocketExplode does area damage. It builds a square around the rocket, records it for the
 * overlay, spawns explosion particles, and walks the collision grid cells under that square to
 * damage every object whose mask matches and whose rectangle overlaps. Update and Draw only defer
 * to the base class.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using ObmeDor.Core;
using ObmeDor.Engine;
using ObmeDor.CMA.GameObjects;

namespace ObmeDor.CMA
{
    public class CMAGameplay : ObmeDor.Engine.Gameplay
    {
        public CMAGameplay()
            : base()
        {
        }

        public override void Reset()
        {
            // The base reset runs first so the delegates below are installed on the level's bullet
            // systems after the base state is cleared.
            base.Reset();

            // Add delegates for bullets
            level.bulletSystem.bulletTracker[(int)BulletTypes.Normal].SetBulletDelegates(BulletCollide, null);
            // Each rocket size gets a collide delegate and an explode delegate. Both routes end in
            // the same splash damage, and only the explosion sound differs by size.
            level.bulletSystem.bulletTracker[(int)BulletTypes.RocketSmall].SetBulletDelegates(RocketCollideSmall, RocketExplodeSmall);
            level.bulletSystem.bulletTracker[(int)BulletTypes.RocketLarge].SetBulletDelegates(RocketCollideLarge, RocketExplodeLarge);

            // Flame types live in the separate fire pool but share the plain bullet's
            // direct-damage handler, with no explode delegate.
            level.fireSystem.bulletTracker[(int)BulletTypes.Flame].SetBulletDelegates(BulletCollide, null);
            level.fireSystem.bulletTracker[(int)BulletTypes.HeavyFlame].SetBulletDelegates(BulletCollide, null);
        }

        public override void Update(float totalSeconds)
        {
            base.Update(totalSeconds);
        }

        public override void Draw(float totalSeconds)
        {
            base.Draw(totalSeconds);
        }

        /// <summary>
        /// The bullet is spent even when the object is not damagable, because
        /// ProcessBulletCollisions deactivates it after this returns.
        /// </summary>
        public void BulletCollide(Bullet b, GameObject collisionObject2D)
        {
            // Objects that are not damagable are skipped here, but the hit still counts and the
            // bullet is still used up.
            if (collisionObject2D.bDamagable)
            {
                collisionObject2D.TakeDamage(b.damage, b.attacker);
            }
        }

        public void RocketCollideSmall(Bullet b, GameObject collisionObject2D)
        {
            // A rocket touching any object explodes at its own position rather than damaging just
            // the object it hit.
            RocketExplodeSmall(b);
        }

        public void RocketCollideLarge(Bullet b, GameObject collisionObject2D)
        {
            RocketExplodeLarge(b);
        }

        public void RocketExplodeSmall(Bullet b)
        {
            RocketExplode(b);
            // Sounds are not played directly; the bPlay flag is set on the shared sound entry.
            GameData.gameSounds.miniRocketExplosion.bPlay = true;
        }

        public void RocketExplodeLarge(Bullet b)
        {
            RocketExplode(b);
            GameData.gameSounds.rocketExplosion.bPlay = true;
        }

        public void RocketExplode(Bullet b)
        {
            // Do splash damage
            // Centred on the bullet position: position (300, 200) with radius 128 gives rect (172,
            // 72, 256, 256).
            Rectangle boundsExplode = new Rectangle((int)b.position.X - Gameplay.GrenadeDamageRadius,
                                                      (int)b.position.Y - Gameplay.GrenadeDamageRadius, Gameplay.GrenadeDamageRadius * 2, Gameplay.GrenadeDamageRadius * 2);

            // The splash rectangle is stored on the overlay renderer, so the most recent explosion
            // area can be drawn there.
            GameData.overlayRenderer.lastGrenadeRect = boundsExplode;

            // Particle counts come from the renderer's shared constants, so small and large
            // rockets produce the same visual explosion.
            GameData.orthoRenderer.AddExplosion(boundsExplode, OrthoRenderer.numExplosionParticles, OrthoRenderer.numExplosionSmokeParticles);

            int collisionCount = 0;

            // Test for collisions with bullets
            Rectangle testRectangle = level.collisionMgr.GetCollisionTestRectangle(boundsExplode);

            // The test rectangle's X, Y, Width and Height are used as cell indices for GetCell,
            // and the end bounds are exclusive.
            int start_x = testRectangle.X;
            int end_x = testRectangle.X + testRectangle.Width;

            int start_y = testRectangle.Y;
            int end_y = testRectangle.Y + testRectangle.Height;

            int numColumns = level.collisionMgr.GetMapSize().X;

            TileMapCollisionCell c;

            GameObject testObject2D;

            for (int y = start_y; y < end_y; ++y)
            {
                for (int x = start_x; x < end_x; ++x)
                {
                    c = level.collisionMgr.GetCell(x, y);

                    // Each grid cell holds a linked list of objects threaded through their next
                    // fields.
                    for (testObject2D = c.head; testObject2D != null; testObject2D = testObject2D.next)
                    {
                        // Only objects whose collision mask shares at least one bit with the
                        // rocket's mask are considered.
                        if ((testObject2D.collisionMask & b.collisionMask) > 0)
                        {
                            if (boundsExplode.Intersects(testObject2D.rect))
                            {
                                ++collisionCount;
                                // Every matching object inside the square takes the rocket's full
                                // damage, with no falloff by distance from the centre.
                                testObject2D.TakeDamage(b.damage, b.attacker);
                            }
                        }
                    }
                }
            }
        }
    }
}
