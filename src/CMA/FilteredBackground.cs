/*
 * Animated backdrop built from two full-screen texture layers. The plain layer is tinted by a
 * colour that blends from the previous target to a new random one over each five-second period.
 * The detailed layer is drawn over it in the same tint, with an alpha that pulses with the
 * absolute sine of elapsed time. Update advances both clocks and picks the colours, and Draw only
 * reads them. LoadContent must run first, since it loads the textures and creates the random
 * source.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ObmeDor.Engine;

namespace ObmeDor.CMA {
    public class FilteredBackground : AnimatedBackground {
        /// <summary>
        /// Seconds spent blending toward each random colour before a new one is chosen; both ends
        /// start grey, so the first period shows a steady grey tint.
        /// </summary>
        const float ColorChangeTimeout = 5f;
        private Texture2D simple;
        private Texture2D complex;
        private Vector2 pos;
        private Rectangle rect;
        private Vector2 origin;
        private GameEngine game;

        private float time;
        private float colorTime;

        private Color sourceColor;
        private Color destColor;
        private Random random;

        public override void LoadContent(GameEngine game) {
            sourceColor = Color.Gray;
            destColor = Color.Gray;

            time = 0f;
            this.game = game;
            rect = new Rectangle(0, 0, 1280, 720);
            origin = new Vector2(0, 0);

            simple = game.Content.Load<Texture2D>("screens/background_layer_simple");
            complex = game.Content.Load<Texture2D>("screens/background_layer_complex");

            pos = Vector2.Zero;

            random = new Random();
        }
        public override void Update(float timeSeconds) {
            time += timeSeconds;
            colorTime += timeSeconds;

            // When the period ends, the colour just reached becomes the start and a new target is
            // drawn; Random.Next(255) gives 0 to 254 per channel.
            if (colorTime > ColorChangeTimeout) {
                colorTime = 0f;

                sourceColor = destColor;
                destColor = new Color(
                    (byte)random.Next(255),
                    (byte)random.Next(255),
                    (byte)random.Next(255)
                    );
            }
        }
        public override void Draw(SpriteBatch spriteBatch) {
            // Fraction of the period done: at colorTime 2.5 it is 0.5, halfway between the two
            // colours.
            float lerpAmt = colorTime / ColorChangeTimeout;

            Vector3 v0 = sourceColor.ToVector3();
            Vector3 v1 = destColor.ToVector3();
            Color animColor = Color.White;
            animColor = new Color(
                new Vector3() {
                    X = MathHelper.Lerp(v0.X, v1.X, lerpAmt),
                    Y = MathHelper.Lerp(v0.Y, v1.Y, lerpAmt),
                    Z = MathHelper.Lerp(v0.Z, v1.Z, lerpAmt)
                    });

            float timeWarp = (float)Math.Abs(Math.Sin(time));
            // Overlay alpha from |sin time|: at 0.5 s this is about 0.48, giving 122, and it falls
            // to 0 every pi seconds.
            byte a = (byte)(255f * timeWarp);
            // SaveState makes the batch restore the device states at End, so the Wrap sampler
            // settings below do not carry over into later drawing.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            // Wrap addressing lets the source rectangle tile the textures if they are smaller than
            // 1280 by 720. In immediate mode the batch applies its states at Begin, so these stay.
            game.GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            game.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;
            spriteBatch.Draw(simple, rect, rect, animColor);
            animColor.A = a;
            spriteBatch.Draw(complex, rect, rect, animColor);
            spriteBatch.End();
        }
    }
}
