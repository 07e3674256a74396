/*
 * Supplies a still background image where an animated one is expected. LoadContent loads one
 * texture, Update does nothing, and Draw paints the texture at the top-left corner at its own size
 * with a white tint, so its colours are unchanged.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    public class StaticBackground : AnimatedBackground
    {
        Texture2D image;
        Vector2 pos;

        //----------------------------------------------
        public override void LoadContent (GameEngine game)  
        {
            image = game.Content.Load<Texture2D>("screens/screen_background");
            pos = Vector2.Zero;
        }

        //----------------------------------------------
        public override void Update (float timeSeconds)
        {
        }

        //----------------------------------------------
        public override void Draw (SpriteBatch spriteBatch)
        {
            spriteBatch.Begin ();
            spriteBatch.Draw (image, pos, Color.White);
            spriteBatch.End ();
        }
    } // class StaticBackground
} // namespace ObmeDor.CMA
