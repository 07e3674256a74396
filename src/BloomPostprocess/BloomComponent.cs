using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BloomPostprocess
{
    /// <summary>
    /// Bloom post-process: picks out the bright parts of the finished picture, blurs them at
    /// half size and adds them back over the picture as a glow. The game drives it by hand:
    /// Initialize, LoadContent, then Draw once the scene is in the back buffer.
    /// </summary>
    public class BloomComponent
    {
        // Texels sampled on each side of the centre by the blur effect; the effect expects
        // 2 * BlurTaps + 1 weights and offsets.
        const int BlurTaps = 7;

        Game game;
        ContentManager content;

        SpriteBatch spriteBatch;

        Effect bloomExtractEffect;
        Effect gaussianBlurEffect;
        Effect bloomCombineEffect;

        // The scene, copied out of the back buffer.
        ResolveTexture2D resolveTarget;

        // Half-size targets: the blur passes go from one to the other and back.
        RenderTarget2D renderTarget1;
        RenderTarget2D renderTarget2;

        float[] blurWeights = new float[BlurTaps * 2 + 1];
        Vector2[] blurOffsets = new Vector2[BlurTaps * 2 + 1];

        public BloomComponent(Game game, ContentManager content)
        {
            this.game = game;
            this.content = content;
        }

        public BloomSettings Settings { get; set; }

        /// <summary>
        /// Starts from the first preset until the game picks one.
        /// </summary>
        public void Initialize()
        {
            if (Settings == null)
            {
                Settings = BloomSettings.PresetSettings[0];
            }
        }

        public void LoadContent()
        {
            GraphicsDevice device = game.GraphicsDevice;

            spriteBatch = new SpriteBatch(device);

            bloomExtractEffect = content.Load<Effect>("BloomExtract");
            gaussianBlurEffect = content.Load<Effect>("GaussianBlur");
            bloomCombineEffect = content.Load<Effect>("BloomCombine");

            PresentationParameters pp = device.PresentationParameters;
            int width = pp.BackBufferWidth;
            int height = pp.BackBufferHeight;
            SurfaceFormat format = pp.BackBufferFormat;

            resolveTarget = new ResolveTexture2D(device, width, height, 1, format);

            // Blurring at half size costs a quarter of the work and widens the glow for free.
            renderTarget1 = new RenderTarget2D(device, width / 2, height / 2, 1, format);
            renderTarget2 = new RenderTarget2D(device, width / 2, height / 2, 1, format);
        }

        /// <summary>
        /// Applies the bloom to what is in the back buffer now.
        /// </summary>
        public void Draw(float elapsedSeconds)
        {
            GraphicsDevice device = game.GraphicsDevice;
            BloomSettings settings = Settings;

            device.ResolveBackBuffer(resolveTarget);

            // 1. Keep only the pixels brighter than the threshold.
            bloomExtractEffect.Parameters["BloomThreshold"].SetValue(settings.BloomThreshold);
            DrawToTarget(resolveTarget, renderTarget1, bloomExtractEffect);

            // 2. Blur them across, then down.
            SetBlurParameters(1.0f / renderTarget1.Width, 0, settings.BlurAmount);
            DrawToTarget(renderTarget1.GetTexture(), renderTarget2, gaussianBlurEffect);

            SetBlurParameters(0, 1.0f / renderTarget1.Height, settings.BlurAmount);
            DrawToTarget(renderTarget2.GetTexture(), renderTarget1, gaussianBlurEffect);

            // 3. Mix the glow with the original scene, back into the back buffer.
            device.SetRenderTarget(0, null);

            EffectParameterCollection parameters = bloomCombineEffect.Parameters;
            parameters["BloomIntensity"].SetValue(settings.BloomIntensity);
            parameters["BaseIntensity"].SetValue(settings.BaseIntensity);
            parameters["BloomSaturation"].SetValue(settings.BloomSaturation);
            parameters["BaseSaturation"].SetValue(settings.BaseSaturation);
            parameters["BaseTexture"].SetValue(resolveTarget);

            PresentationParameters pp = device.PresentationParameters;
            DrawQuad(renderTarget1.GetTexture(), pp.BackBufferWidth, pp.BackBufferHeight, bloomCombineEffect);
        }

        /// <summary>
        /// Draws texture through effect to fill target, then resolves target so its texture can
        /// be read.
        /// </summary>
        void DrawToTarget(Texture2D texture, RenderTarget2D target, Effect effect)
        {
            GraphicsDevice device = game.GraphicsDevice;

            device.SetRenderTarget(0, target);
            DrawQuad(texture, target.Width, target.Height, effect);
            device.SetRenderTarget(0, null);
        }

        void DrawQuad(Texture2D texture, int width, int height, Effect effect)
        {
            // Immediate mode, so the effect's pixel shader replaces the sprite batch's own.
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);

            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                spriteBatch.Draw(texture, new Rectangle(0, 0, width, height), Color.White);
                pass.End();
            }

            spriteBatch.End();
            effect.End();
        }

        /// <summary>
        /// Gaussian weights, summing to 1, for the centre texel and BlurTaps texels on each side
        /// along (dx, dy), one texel apart.
        /// </summary>
        void SetBlurParameters(float dx, float dy, float blurAmount)
        {
            float sigma = Math.Max(blurAmount, 0.01f);
            float total = 0;

            for (int i = -BlurTaps; i <= BlurTaps; i++)
            {
                float weight = (float)Math.Exp(-(i * i) / (2 * sigma * sigma));
                blurWeights[i + BlurTaps] = weight;
                blurOffsets[i + BlurTaps] = new Vector2(dx * i, dy * i);
                total += weight;
            }

            for (int i = 0; i < blurWeights.Length; i++)
            {
                blurWeights[i] /= total;
            }

            gaussianBlurEffect.Parameters["SampleWeights"].SetValue(blurWeights);
            gaussianBlurEffect.Parameters["SampleOffsets"].SetValue(blurOffsets);
        }
    }
}
