/*
 * Draws a crate texture at the object's position, tinted by white scaled by animValue on all four
 * channels, so it darkens and fades together: at 0.5, each channel, alpha included, is halved.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ObmeDor.Engine {
    public class AnimCrate : AnimObject {
        protected Texture2D crateTexture;

        public void SetTexture(Texture2D texture) {
            crateTexture = texture;
        }

        public override void Draw(SpriteBatch spriteBatch, float timeSeconds) {

            Vector4 v = Color.White.ToVector4();
            v *= animValue;
            
            spriteBatch.Draw(crateTexture, position, new Color(v));
        }
    }
}
