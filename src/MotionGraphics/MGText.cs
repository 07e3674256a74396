/*
 * Motion-graphics element that draws a fixed string. It takes position, color, rotation, scale and
 * depth from the animated values of its base class, and opens and closes its own sprite batch on
 * every draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ObmeDor.MotionGraphics
{
    public class MGText : MG2DObject
    {
        private string text;
        private SpriteFont font;

        public MGText( string t, SpriteFont f, int x, int y )
        {
            text = t;
            font = f;

            position.initial.X = x;
            position.initial.Y = y;
            // Copying the initial position into the current value puts the text at x,y before any
            // animation has run.
            position.value = position.initial;
        }

        public void CenterOnOrigin()
        {
            // Placing the origin at half the measured size makes rotation and scaling pivot on the
            // text's center. A 100 by 20 string gets an origin of (50,10).
            Vector2 measuredText = font.MeasureString( text );
            origin.X = measuredText.X / 2.0f;
            origin.Y = measuredText.Y / 2.0f;
        }

        public override void LoadContent(Game game)
        {
        }

        public override void Draw(SpriteBatch spriteBatch, float timeSeconds)
        {
            // Begin and End happen inside this call, so Draw must not run while the same
            // SpriteBatch is already begun.
            spriteBatch.Begin();
            spriteBatch.DrawString( font, text, position.value, color.value, rotation.value, origin, scale.value, SpriteEffects.None, depth.value );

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
