/*
 * Pans a background image slowly around the screen, turning to a new random direction at a fixed
 * interval. LoadContent must run before Update or Draw, because it loads the texture, sets the
 * clamp bounds from the viewport and picks the first direction. Update advances a timer, re-rolls
 * the direction each time the timeout passes, moves the position and clamps it. Draw renders the
 * image at that position in its own sprite batch.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using ObmeDor.Engine;
using ObmeDor.CMA;

namespace ObmeDor.CMA
{
    public class AnimatedBigPoster : AnimatedBackground
    {
        Texture2D image;
        Vector2 pos;
        /// <summary>
        /// Most negative allowed offset per axis: viewport size minus image size. For a 1280x720
        /// viewport and a 1600x900 image this is (-320, -180).
        /// </summary>
        Vector2 minBounds;
        /// <summary>
        /// Largest allowed offset per axis; with it at zero, the image's top-left corner never
        /// moves right of or below the screen's top-left corner.
        /// </summary>
        Vector2 maxBounds;

        static float moveRate = 32; // pixels per second
        static float moveTimeout = 2; // seconds

        float moveTime;
        /// <summary>
        /// Unit-length direction of travel, scaled by moveRate and the frame time in Update.
        /// </summary>
        Vector2 moveVector;

        public override void LoadContent(GameEngine game)
        {
            image = game.Content.Load<Texture2D>("textures/UI/GUIBox/dana/Background");

            Viewport vp = game.GraphicsDevice.Viewport;

            minBounds = new Vector2(vp.Width - image.Width, vp.Height - image.Height);
            maxBounds = new Vector2(0, 0);

            // Starts halfway between the two bounds, e.g. (-160, -90) in the 1280x720 example, so
            // the image is centred.
            pos = new Vector2(minBounds.X / 2, minBounds.Y / 2);

            moveTime = 0;

            SetRandomBackVector();
        }

        void SetRandomBackVector()
        {
            // A random fraction in [0, 1) scaled by 2π gives an angle anywhere around the circle.
            float ang = (float)GameData.random.NextDouble();
            ang *= (float)Math.PI;
            ang *= 2;

            // Sin and cos of one angle always give a vector of length 1, so speed does not depend
            // on direction.
            moveVector.X = (float)Math.Sin((double)ang);
            moveVector.Y = (float)Math.Cos((double)ang);
        }

        void CheckBounds()
        {
            // Clamping leaves moveVector unchanged, so a blocked image slides along or rests at
            // the edge until the next direction change.
            if (pos.X < minBounds.X)
            {
                pos.X = minBounds.X;
            }
            else if (pos.X > maxBounds.X)
            {
                pos.X = maxBounds.X;
            }

            if (pos.Y < minBounds.Y)
            {
                pos.Y = minBounds.Y;
            }
            else if (pos.Y > maxBounds.Y)
            {
                pos.Y = maxBounds.Y;
            }
        }

        public override void Update(float timeSeconds)
        {
            moveTime += timeSeconds;
            if (moveTime > moveTimeout)
            {
                SetRandomBackVector();
                // Subtracting keeps the leftover time rather than zeroing it: 2.05 s becomes 0.05
                // s toward the next change.
                moveTime -= moveTimeout;
            }

            Vector2 change = moveVector;
            // At 32 px/s, a 1/60 s frame moves about 0.53 px.
            change *= (timeSeconds * moveRate);
            pos += change;
            CheckBounds();
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            spriteBatch.Draw(image, pos, Microsoft.Xna.Framework.Graphics.Color.White);
            spriteBatch.End();
        }
    }
}
