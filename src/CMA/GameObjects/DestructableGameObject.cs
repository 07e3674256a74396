/*
 * A game object that starts non-damageable and gets a 3D transform when built. On Destroy it
 * spawns an explosion over its rect and returns itself to the current level's destructablePool, so
 * that level must be a CMALevel.
 */
using Microsoft.Xna.Framework;
using ObmeDor.Engine;
using Microsoft.Xna.Framework.Graphics;

namespace ObmeDor.CMA.GameObjects
{
    public class DestructableGameObject : GameObject
    {
        public DestructableGameObject(string name, byte type) : base(name, type)
        {
            this.bDamagable = false;
            transform3D = new GameObjectTransform3D(this);
        }

        public override void TakeDamage(int amount, GameObject attacker)
        {
            base.TakeDamage(amount, attacker);
        }

        public override void Destroy()
        {
            base.Destroy();

            GameData.orthoRenderer.AddExplosion(this.rect, OrthoRenderer.numExplosionParticles, OrthoRenderer.numExplosionSmokeParticles);

            CMALevel level = (CMALevel)gameplay.level;
            level.destructablePool.ReleaseObject(this);

        }
    }
}
