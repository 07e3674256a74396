/*
 * Draws a debug overlay of screen-safe zones on a 1280 × 720 screen: a green inner area, a yellow
 * ring around it and a red outer border, each a translucent tint of a supplied texture. Nothing is
 * drawn until bDraw is set, and each band can be switched off on its own.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace ObmeDor.Engine
{
    public class SafeZoneRenderer : Renderer
    {
        public bool bDraw;
        public bool bDrawGreen;
        public bool bDrawYellow;
        public bool bDrawRed;
        public Texture2D texture;
        public Rectangle greenRect;
        public Rectangle[] yellowRects;
        public Rectangle[] redRects;

        private Color greenColor;
        private Color yellowColor;
        private Color redColor;

        public SafeZoneRenderer()
        {
            bDraw = false;

            bDrawGreen = true;
            bDrawYellow = true;
            bDrawRed = true;

            // Green covers the inner 80% (1024 × 576 from 128, 72). The boot intro text starts at
            // this same corner.
            greenRect = new Rectangle(128, 72, 1024, 576);
            yellowRects = new Rectangle[4];
            // These four strips form the ring between the 80% area and the 90% area (1152 × 648
            // from 64, 36).
            yellowRects[0] = new Rectangle(64, 36, 1152, 36);
            yellowRects[1] = new Rectangle(64, 648, 1152, 36);
            yellowRects[2] = new Rectangle(64, 72, 64, 576);
            yellowRects[3] = new Rectangle(1152, 72, 64, 576);

            redRects = new Rectangle[4];
            // These four strips cover the outer 5% border outside the 90% area.
            redRects[0] = new Rectangle(0, 0, 1280, 36);
            redRects[1] = new Rectangle(0, 684, 1280, 36);
            redRects[2] = new Rectangle(0, 36, 64, 648);
            redRects[3] = new Rectangle(1216, 36, 64, 648);

            greenColor = Color.Green;
            yellowColor = Color.Yellow;
            redColor = Color.Red;

            // Alpha 64 of 255 keeps the screen visible beneath the overlay.
            greenColor.A = 64;
            yellowColor.A = 64;
            redColor.A = 64;
        }

        override public void Draw(float totalSeconds)
        {
            if (!bDraw)
                return;

            // Submit the draw commands to the graphics processor
            game.spriteBatch.Begin();

            if (bDrawGreen)
                game.spriteBatch.Draw(texture, greenRect, greenColor);

            if (bDrawYellow)
            {
                // The fixed count of 4 matches the arrays built in the constructor.
                for (int i = 0; i < 4; ++i)
                    game.spriteBatch.Draw(texture, yellowRects[i], yellowColor);
            }

            if (bDrawRed)
            {
                for (int i = 0; i < 4; ++i)
                    game.spriteBatch.Draw(texture, redRects[i], redColor);
            }

            // End sprite batching
            game.spriteBatch.End();
        }
    }
}
