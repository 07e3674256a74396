/*
 * Animated sprites driven by a shared animValue. The base Draw does nothing and AnimDoor only
 * stores textures. AnimDoorH draws the door texture twice side by side and slides the two copies
 * apart as animValue grows.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObmeDor.Engine
{
    public class AnimObject
    {
        public Vector2 position;
        public float animValue;

        public virtual void Draw(SpriteBatch spriteBatch, float timeSeconds)
        {
        }
    }

    public class AnimDoor : AnimObject
    {
        protected Texture2D doorTexture, frameTexture;

        public void SetDoorTextures(Texture2D doorTexture, Texture2D frameTexture)
        {
            this.doorTexture = doorTexture;
            this.frameTexture = frameTexture;
        }

        public override void Draw(SpriteBatch spriteBatch, float timeSeconds)
        {

        }
    }

    public class AnimDoorH : AnimDoor
    {
        public override void Draw(SpriteBatch spriteBatch, float timeSeconds)
        {
            base.Draw(spriteBatch, timeSeconds);

            Vector2 doorPos1 = position, doorPos2 = position;
            doorPos2.X += 64;

            // Each half moves 64 px per unit of animValue; at 0.5 the halves sit at position.X -
            // 32 and position.X + 96.
            float animOffsetX = 64 * animValue;

            doorPos1.X -= animOffsetX;
            doorPos2.X += animOffsetX;

            spriteBatch.Draw(doorTexture, doorPos1, Color.White);
            spriteBatch.Draw(doorTexture, doorPos2, Color.White);
        }
    }
}
