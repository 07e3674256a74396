/*
 * Plays a terminal-style boot sequence. LoadContent reads the text lines and loads the textures
 * and a beep, Reset starts the run, and Update reveals one more line every 0.1 seconds, beeping
 * for each non-empty line. Draw paints the revealed lines over a black screen, then overlays
 * tinted scan lines and randomly shifted static noise before the bloom pass. bRunning turns false
 * once the lines' intervals plus a one-second pause have passed, so callers can poll it to know
 * the intro is over. LoadContent must run before Reset, because Reset plays the beep.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    public class BootUpIntro
    {
        /// <summary>
        /// Seconds between revealed lines. Together with endPauseTime it sets the total run length
        /// in LoadContent.
        /// </summary>
        private const float interval = 0.1f;
        private const float endPauseTime = 1.0f;

        /// <summary>
        /// Set by Reset and cleared by Update once totalTime passes timeOut.
        /// </summary>
        public bool bRunning;

        private GameEngine game;
        private InfoTextData infoText;
        private float intervalTime;
        private float totalTime;
        private float timeOut;
        /// <summary>
        /// Index of the last revealed line. After Reset it is -1, which means no line is drawn yet.
        /// </summary>
        private int currLine;
        private int maxLines;

        private Vector2 drawPos;
        private Rectangle backRect;
        private Texture2D scanLines;
        private Color scanLineColor;
        private Texture2D staticNoise;
        private Rectangle staticRect;
        private Color staticColor;
        private Random random;
        private SoundEffect beep;
        private static float beepVolume = 0.5f;

        private Color globalColor;

        public BootUpIntro()
        {
            bRunning = false;
            drawPos = new Vector2(128.0f, 72.0f);
            backRect = new Rectangle(0, 0, 1280, 720);

            random = new Random();

            globalColor = Color.OrangeRed;
            // This value replaces the one above, so it is the default tint for the text, scan
            // lines and static.
            globalColor = new Color(255, 191, 0);

            DateTime now = DateTime.Now;

            // On one fixed month and day each year, every tint derives from light green instead.
            if ((now.Month == 7) && (now.Day == 20))
                globalColor = Color.LightGreen;
        }

        public void LoadContent(GameEngine game)
        {
            this.game = game;

            infoText = new InfoTextData();
            infoText.stringList = new List<string>();

            string fileName = "Content/bootup.txt";
            using (StreamReader input = new StreamReader(fileName))
            {
                while (!input.EndOfStream)
                {
                    infoText.stringList.Add(input.ReadLine());
                }
            }

            maxLines = infoText.stringList.Count;
            // Run length is one interval per line plus the end pause, so 20 lines give 0.1 × 20 +
            // 1.0 = 3.0 seconds.
            timeOut = interval * maxLines + endPauseTime;

            scanLines = game.Content.Load<Texture2D>("textures/UI/GUIBox/scan_lines");
            scanLineColor = globalColor;
            // Alpha 64 of 255 keeps the scan lines a faint overlay; the static below uses 32.
            scanLineColor.A = 64;

            staticNoise = game.Content.Load<Texture2D>("textures/UI/GUIBox/staticNoise");
            staticRect = backRect;
            staticColor = globalColor;
            staticColor.A = 32;

            beep = game.Content.Load<SoundEffect>("audio/intro/CMA Beep 2");

        }

        public void Reset()
        {
            bRunning = true;
            currLine = -1;
            beep.Play(beepVolume, 0.0f, 0.0f);
        }

        public void Update(float timeSeconds)
        {
            if (bRunning)
            {
                totalTime += timeSeconds;
                intervalTime += timeSeconds;

                // At most one line is revealed per call, and subtracting the interval keeps any
                // leftover time. For example, 0.13 s pending reveals a line and leaves 0.03 s.
                if ((currLine < (maxLines - 1)) && (intervalTime >= interval))
                {
                    intervalTime -= interval;
                    ++currLine;

                    if (infoText.stringList[currLine] != "")
                        beep.Play(beepVolume, 0.0f, 0.0f);
                }

                // Measured from the accumulated total, so the intro ends at timeOut even if line
                // reveals fall behind on long frames.
                if (totalTime > timeOut)
                    bRunning = false;
            }
        }
        public void Draw(float timeSeconds)
        {
            Vector2 pos = drawPos;
            Color col = globalColor;
            SpriteFont font = TransitionScreen.smallFont;

            game.spriteBatch.Begin();
            game.spriteBatch.Draw(TransitionScreen.fadeTexture, backRect, Color.Black);

            for (int i = 0; i <= currLine; ++i)
            {
                game.spriteBatch.DrawString(font, infoText.stringList[i], pos, col);
                pos.Y += font.LineSpacing;
            }

            game.spriteBatch.End();

            DrawScanLines();
            DrawStaticNoise();
            game.bloom.Draw(timeSeconds);
        }

        public void DrawStaticNoise()
        {
            game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            game.GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            game.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

            // A new random source offset each frame, combined with the requested wrap addressing,
            // makes the noise appear to jitter. Offsets range from 0 up to the screen width and
            // height.
            staticRect.X = (int)(backRect.Width * random.NextDouble());
            staticRect.Y = (int)(backRect.Height * random.NextDouble());

            game.spriteBatch.Draw(staticNoise, backRect, staticRect, staticColor);
            game.spriteBatch.End();
        }

        public void DrawScanLines()
        {
            game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            game.GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            game.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

            // The source rectangle equals the destination, so the texture is sampled at one texel
            // per pixel and repeated by wrap addressing rather than stretched.
            game.spriteBatch.Draw(scanLines, backRect, backRect, scanLineColor);
            game.spriteBatch.End();
        }
    }
}
