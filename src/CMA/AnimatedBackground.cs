using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    /// <summary>
    /// Base class for other animated backgrounds that are behind the UI.
    /// </summary>
    public abstract class AnimatedBackground
    {

        /// <summary>
        /// Subclasses load, step by elapsed seconds and draw with the caller's SpriteBatch, in that
        /// order.
        /// </summary>
        public abstract void LoadContent(ObmeDor.Engine.GameEngine game);
        public abstract void Update(float timeSeconds);
        public abstract void Draw(SpriteBatch spriteBatch);
    }
}
