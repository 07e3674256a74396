/*
 * Draws a vertical door after the base drawing as two copies of the door texture, one at position
 * and one 64 pixels below, pushed apart by 64 times animValue in each direction. At animValue 0.5
 * the top copy moves up 32 and the bottom one ends 96 below position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using ObmeDor.CMA;

namespace ObmeDor.Engine
{
    public class AnimDoorV : AnimDoor
    {
        public override void Draw(SpriteBatch spriteBatch, float timeSeconds)
        {
            base.Draw(spriteBatch, timeSeconds);

            Vector2 topPos = position;
            Vector2 bottomPos = position;
            bottomPos.Y += 64;

            float half = 64 * animValue;

            topPos.Y -= half;
            bottomPos.Y += half;

            spriteBatch.Draw(this.doorTexture, topPos, Color.White);
            spriteBatch.Draw(this.doorTexture, bottomPos, Color.White);
        }
    }
}
