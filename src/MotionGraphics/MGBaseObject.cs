/*
 * Abstract base for timed motion-graphics objects: each one carries its current time, start time
 * and length as floats, and must implement reset, content loading, initialisation, per-frame
 * update and draw, and pause and resume.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;


namespace ObmeDor.MotionGraphics
{
    #region MGBaseObject
    public abstract class MGBaseObject
    {        
        public float time;

        public float startTime;

        public float length;

        public abstract void Reset();
        public abstract void LoadContent(Microsoft.Xna.Framework.Game game);

        public abstract bool Update(float timeSeconds);
        public abstract void Draw(SpriteBatch spriteBatch, float timeSeconds);

        public abstract void Init(float timeSeconds);

        public abstract void Pause();
        public abstract void Resume();
    }
    #endregion
}
