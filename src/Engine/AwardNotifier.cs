using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace ObmeDor.Engine
{
    /// <summary>
    /// Class used to indicate the unlocking of awards on the award screen.
    /// </summary>
    public abstract class AwardNotifier
    {
        /// <summary>
        /// Implementations get the engine once here, before any notification is set, updated or
        /// drawn.
        /// </summary>
        public abstract void LoadContent(GameEngine game);

        public abstract void SetNotification(string text);

        public abstract void Update(float timeSeconds);

        public abstract void Draw(SpriteBatch spriteBatch);
    }
}
