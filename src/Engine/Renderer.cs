/*
 * Base renderer whose lifecycle methods for initialize, reset, load, unload, update and draw are
 * all empty virtuals for subclasses to override as needed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObmeDor.Engine
{
    public class Renderer
    {
        /// <summary>
        /// One engine reference shared by every renderer instance and subclass.
        /// </summary>
        public static GameEngine game;

        public Renderer()
        {
        }

        public virtual void Initialize()
        {
        }

        public virtual void Reset()
        {
        }

        public virtual void LoadContent()
        {
        }

        public virtual void UnloadContent()
        {
        }

        public virtual void Update(float totalSeconds)
        {
        }

        public virtual void Draw(float totalSeconds)
        {
        }
    }
}
