/*
 * Solid, damageable game object with no 3D transform, whose look tracks its health through an
 * AnimCrate. Each Update sets the crate's animValue to hitPoints over startingHP, so at 25 of 100
 * HP the crate draws at a quarter strength. animCrate must be assigned before Update or Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ObmeDor.Engine {
    public class BreakableContainer : GameObject {
        public AnimCrate animCrate;

        public BreakableContainer(string name, byte type) : base(name, type) {
            this.bDamagable = true;
            this.bSolid = true; 
            this.transform3D = null;
        }
        public override void Destroy() {
            base.Destroy();
        }
        public override void TakeDamage(int damage, GameObject attacker) {
            base.TakeDamage(damage, attacker);
        }
        public override void Update(float timeSeconds) {
            animCrate.animValue = (float)this.hitPoints / (float)this.startingHP;
        }
        public override void Draw(SpriteBatch spriteBatch, float timeSeconds) {
            animCrate.Draw(spriteBatch, timeSeconds);
        }
    }
}
