/*
 * Draws one texture as an animated 2D motion-graphics object, using the animated position, color,
 * rotation, scale and depth it inherits. The constructor sets both the initial and the current
 * position. CenterOnOrigin moves the pivot to the texture's centre.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
/*
 * Handles a Motion Graphic (2D animated images).
 */
namespace ObmeDor.MotionGraphics
{
    public class MGImage : MG2DObject
    {
        Texture2D image;

        public MGImage(Texture2D t, int x, int y)
        {
            image = t;
            position.initial.X = x; position.initial.Y = y;
            position.value = position.initial;
        }

        public void CenterOnOrigin()
        {
            // With the origin at half size, position marks the image centre and rotation and
            // scaling pivot there.
            origin.X = image.Width/2;
            origin.Y = image.Height/2;
        }

        public override void LoadContent(Microsoft.Xna.Framework.Game game)
        {

        }

        public override void Draw(SpriteBatch spriteBatch, float timeSeconds)
        {
            // Each image opens and closes its own sprite batch.
            spriteBatch.Begin();
            spriteBatch.Draw(image, position.value, null, color.value, rotation.value,  origin, scale.value, SpriteEffects.None, depth.value);
            spriteBatch.End();
        }

        public override void Pause()
        {
        }
        public override void Resume()
        {
        }
    }
}
