/*
 * Plays the startup sequence. Lines read from a text file advance at a fixed interval, and each
 * change of line starts a swoosh sound, while a background sound starts once after 1.5 seconds.
 * Text is drawn only for the first two lines; from the third line on, a 3D model is drawn instead,
 * growing each frame and shifting colour, while a tiled scan-line overlay fades in over
 * everything. LoadContent must run first, since it loads the lines, assets and matrices; Reset
 * then sets bRunning, and the caller drives Update and Draw each frame. Update moves currLine and
 * the sounds and calls Stop once totalTime passes timeOut; Draw reads the same currLine and
 * intervalTime to size and fade its output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    /// <summary>
    /// Class for rending startup text and procedural audio/video.
    /// </summary>
    public class StartupIntro
    {
        /// <summary>
        /// This volume is applied to every sound instance the intro plays.
        /// </summary>
        private float audioVolume = 0.5f;

        private int lastCurrLine = -1;


        /// <summary>
        /// This is the number of seconds each line is shown, and it is also the divisor of the grow
        /// and fade ratio in Draw.
        /// </summary>
        private const float interval = 2.0f;
        private const float endPauseTime = 3.0f;

        /// <summary>
        /// Reset sets it and Stop clears it; Update returns at once while it is false.
        /// </summary>
        public bool bRunning; // internal to this class
        /// <summary>
        /// It only decides whether the skip hint is drawn; nothing here reads input.
        /// </summary>
        public bool bCanSkip; // set from outside

        private ObmeDor.Engine.GameEngine game;

        private InfoTextData infoText;

        // state data
        private float intervalTime = 0;
        private float totalTime = 0;
        private float timeOut = 0; // secs

        private int currLine = 0;
        private int maxLines = 0;

        /// <summary>
        /// Text is centred on the middle of a 1280x720 area.
        /// </summary>
        private Vector2 drawPos = new Vector2((float)(1280/2), (float)(720/2));

        private Vector2 skipPos;
        private string skipString;

        private Rectangle backRect = new Rectangle(0, 0, 1280, 720);


        private Texture2D scanLines;
        private Color scanLineColor;

        private Model cmaLogo;
        private Color cmaLogoColor;

        // Variables for 3D to 2D manual rendering:
        Matrix matrixWorld;
        Matrix matrixView;
        Matrix matrixProjection;

        // Sounds used
        private SoundEffect swooshShort;
        private SoundEffect swooshLong;
        private SoundEffect introBackground;
        private SoundEffectInstance lastPlayedSound;
        private SoundEffectInstance introBackInstance;

        private bool bAnniversay = false;



        public StartupIntro()
        {
            this.bRunning = false;

            DateTime date = DateTime.Now;
            if (date.Month == 7 && date.Day == 20)
            {
                this.bAnniversay = true;
            }
        }


        public void LoadContent(GameEngine game)
        {
            this.game = game;

            infoText = new InfoTextData();
            infoText.stringList = new List<string>();

            string filePath = "Content/intro.txt";

            using (StreamReader sr = new StreamReader(filePath))
            {
                while (!sr.EndOfStream)
                {
                    infoText.stringList.Add(sr.ReadLine());
                }
            }

            maxLines = infoText.stringList.Count;
            // For example, 4 lines give 2 * 4 + 3 = 11 seconds before the intro stops itself.
            timeOut = interval * maxLines + endPauseTime;

            this.skipString = "press START to skip";
            Vector2 size = TransitionScreen.smallFont.MeasureString(this.skipString);
            this.skipPos = new Vector2(1024-size.X, 576-size.Y); // bottom right

            this.scanLines = game.Content.Load<Texture2D>("textures/UI/GUIBox/scan_lines");
            this.scanLineColor = Color.White;
            // The overlay starts almost transparent at alpha 32; Draw raises it by one per call.
            this.scanLineColor.A = 32;

            this.cmaLogo = game.Content.Load<Model>("models/cma_logo/ObmeDorArena");
            this.cmaLogoColor = Color.White;

            // Audio

            this.swooshShort = game.Content.Load<SoundEffect>("audio/intro/IntroShort");
            this.swooshLong = game.Content.Load<SoundEffect>("audio/intro/IntroLong");
            this.introBackground = game.Content.Load<SoundEffect>("audio/intro/IntroBackground");

            // the background sound
            this.introBackInstance = this.introBackground.CreateInstance();

            Init3D();
        }

        public void Init3D()
        {
            this.matrixWorld = Matrix.Identity;

            // With XNA's row-vector convention, this diagonal matrix keeps X and negates Y and Z.
            this.matrixView = new Matrix(
                1, 0, 0, 0,
                0, -1, 0, 0,
                0, 0, -1, 0,
                0, 0, 0, 1);

            this.matrixProjection = Matrix.CreateOrthographicOffCenter(
                0, this.game.graphics.GraphicsDevice.Viewport.Width,
                -this.game.graphics.GraphicsDevice.Viewport.Height, 0,
                -2000, 2000);

            // This orthographic volume is centred on the origin, is the size of the viewport with
            // a negated height, and has depth from -2000 to 2000.
            this.matrixProjection = Matrix.CreateOrthographic(
                this.game.graphics.GraphicsDevice.Viewport.Width,
                -this.game.graphics.GraphicsDevice.Viewport.Height,
                -2000,2000);


        }

        public void DrawCMALogo(float scale)
        {
            // Blending is turned off and depth testing on before the model is drawn, so its meshes
            // sort by depth.
            this.game.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            this.game.GraphicsDevice.RenderState.DepthBufferEnable = true;


            // Only a uniform scale is applied, so the model stays at the origin, which is the
            // centre of the centred orthographic volume.
            Matrix matrixWorld = Matrix.CreateScale(scale);

            this.DrawModel(this.cmaLogo, matrixWorld, this.cmaLogoColor.ToVector3()); // default normal render method
        }

        public void DrawModel(Model model, Matrix world, Vector3 color)
        {
            // Each mesh is placed by the absolute transform of its parent bone and then by the
            // world scale.
            Matrix[] modelTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(modelTransforms);

            int meshCount = model.Meshes.Count;
            ModelMesh mesh = null;

            for (int index = 0; index < meshCount; index++)
            {
                mesh = model.Meshes[index];

                Matrix meshMatrix = modelTransforms[mesh.ParentBone.Index] * world;

                int effectCount = mesh.Effects.Count;
                Effect effect = null;


                for (int indexEffect = 0; indexEffect < effectCount; indexEffect++)
                {
                    effect = mesh.Effects[indexEffect];

                    // Only BasicEffect parts receive the lighting, colour and matrices; other
                    // effect types draw with whatever values they already hold.
                    if (effect is BasicEffect)
                    {
                        BasicEffect basicEffect = (BasicEffect)effect;
                        basicEffect.EnableDefaultLighting();
                        basicEffect.DiffuseColor = color;
                        basicEffect.World = meshMatrix;
                        basicEffect.View = this.matrixView;
                        basicEffect.Projection = this.matrixProjection;
                    }
                }

                mesh.Draw();
            }
        }

        public void DrawTestLeg()
        {
        }

        /// <summary>
        /// It writes four parameters by name into every effect, so the model needs custom effects
        /// that expose them. WvpXf gets the full mesh-view-projection product, while WorldXf gets
        /// the class's identity world matrix rather than the mesh matrix.
        /// </summary>
        public void DrawTestModel(Model model, Matrix world, Vector3 color)
        {
            Matrix[] modelTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(modelTransforms);

            int meshCount = model.Meshes.Count;
            ModelMesh mesh = null;

            for (int index = 0; index < meshCount; index++)
            {
                mesh = model.Meshes[index];

                Matrix meshMatrix = modelTransforms[mesh.ParentBone.Index] * world;

                int effectCount = mesh.Effects.Count;
                Effect effect = null;


                for (int indexEffect = 0; indexEffect < effectCount; indexEffect++)
                {
                    effect = mesh.Effects[indexEffect];
                    
                    effect.Parameters["WorldITXf"].SetValue(world);
                    effect.Parameters["WvpXf"].SetValue(meshMatrix * this.matrixView * this.matrixProjection);
                    effect.Parameters["WorldXf"].SetValue(this.matrixWorld);
                    effect.Parameters["ViewIXf"].SetValue(this.matrixView);
                }

                mesh.Draw();
            }
        }

        public void Reset()
        {
            this.bRunning = true;
            this.currLine = 0;
        }

        public void Stop()
        {
            // Clearing bRunning makes later Update calls return early, so the timeout path calls
            // Stop only once.
            this.bRunning = false;
            if (null != this.lastPlayedSound)
            {
                this.lastPlayedSound.Stop();
                this.lastPlayedSound.Dispose();
            }
            if (null != this.introBackInstance)
            {
                this.introBackInstance.Stop();
                this.introBackInstance.Dispose();
            }
        }

        public void Update(float timeSeconds)
        {
            if (!this.bRunning)
            {
                return;
            }

            this.totalTime += timeSeconds;
            this.intervalTime += timeSeconds;

            // Advancing stops at the last line, so currLine always indexes a loaded line; from
            // then on intervalTime keeps growing.
            if (this.currLine < (this.maxLines - 1))
            {
                if (this.intervalTime >= interval)
                {
                    // For example, 2.1 accumulated seconds leave 0.1 toward the next line.
                    this.intervalTime -= interval; // keep extra time from overflow
                    this.currLine += 1;
                }
            }

            if (null != this.introBackInstance)
            {
                // Starts once, on the frame that passes 1.5 s.
                if (this.totalTime > 1.5f && this.totalTime - timeSeconds <= 1.5f)
                {
                    this.introBackInstance.Volume = this.audioVolume;
                    this.introBackInstance.Play();
                }
            }

            if (this.totalTime > this.timeOut)
            {
                // all messages displayed, auto exit to game
                this.Stop();
            }

            // just finished drawing a particular line, play audio
            if (this.lastCurrLine != this.currLine)
            {
                this.lastCurrLine = this.currLine;

                if (null != this.lastPlayedSound)
                {
                    this.lastPlayedSound.Stop();
                    this.lastPlayedSound.Dispose();
                }

                if (this.lastCurrLine < 2)
                {
                    this.lastPlayedSound = this.swooshShort.CreateInstance();
                    this.lastPlayedSound.Volume = this.audioVolume;
                    this.lastPlayedSound.Play();
                }
                else
                {
                    this.lastPlayedSound = this.swooshLong.CreateInstance();
                    this.lastPlayedSound.Volume = this.audioVolume;
                    this.lastPlayedSound.Play();
                }
            }
        }

        public void Draw(float timeSeconds)
        {
            Vector2 pos = this.drawPos;
            Color color = Color.White;
            SpriteFont font = TransitionScreen.largeFont;

            // For example, 0.5 s into a line gives ratio 0.25, so the scale is 1.25 and the alpha
            // is (byte)(255 * 0.75) = 191.
            float ratio = this.intervalTime / interval; // 0 - 1
            // The origin is half the measured size, so the text grows around drawPos; at least one
            // line must be loaded or this index fails.
            Vector2 origin = font.MeasureString(infoText.stringList[this.currLine]); // help center
            origin.X *= 0.5f;
            origin.Y *= 0.5f;
            float scale = (1.0f + ratio);
            color.A = (byte)(255 * (1.0 - ratio)); // fade out
            if (this.currLine == (this.maxLines - 1))
            {
                color.A = 255; // last message, don't fade
            }

            this.game.spriteBatch.Begin();

            // Only the first two lines are drawn as text; later lines show the logo instead.
            if (this.currLine < 2)
            {
                this.game.spriteBatch.DrawString(font, infoText.stringList[this.currLine], pos, color, 0.0f, origin, scale, SpriteEffects.None, 0);
            }

            if (this.bCanSkip)
            {
                this.game.spriteBatch.DrawString(TransitionScreen.smallFont, this.skipString, this.skipPos, Color.Gray);
            }

            this.game.spriteBatch.End();


            if (this.currLine >= 2)
            {
                // The step is per Draw call, not per second, so alpha goes from 32 to 255 after
                // 223 calls.
                if (scanLineColor.A < 255)
                {
                    scanLineColor.A += 1; // the overlay that fades in, covering text and cma logo
                }

                // At ratio 0 the model scale is 8, and at ratio 0.5 it is 33; on the last line the
                // ratio passes 1 and the model keeps growing until the timeout.
                this.DrawCMALogo(8.0f + 50.0f * scale);

                if (this.bAnniversay)
                {
                    // Starting from white, R and B drop by 2 per call while R is above 142, ending
                    // at 141 with G still 255.
                    if (this.cmaLogoColor.R > 142)
                    {
                        this.cmaLogoColor.R -= 2; // bright red
                        this.cmaLogoColor.B -= 2; // bright red
                    }
                }
                else
                {
                    // Here R stays at 255, so the test always passes; G falls by 1 per call to
                    // 128, and B falls by 2 per call to 1.
                    if (this.cmaLogoColor.R > 142)
                    {
                        if (this.cmaLogoColor.G > 128)
                        {
                            this.cmaLogoColor.G -= 1; // bright red
                        }
                        if (this.cmaLogoColor.B > 1)
                        {
                            this.cmaLogoColor.B -= 2; // bright red
                        }
                    }
                }

                // Since 255 is a multiple of 3, the overlay's colour reaches 0 after 85 calls
                // while its alpha keeps rising.
                if (scanLineColor.R > 2)
                {
                    scanLineColor.R -= 3; // bright
                    scanLineColor.G -= 3; // bright
                    scanLineColor.B -= 3; // bright
                }
            }

            // The scan lines are drawn after the text and the logo so they cover both, and bloom
            // is applied last.
            this.DrawScanLines();

            this.game.bloom.Draw(timeSeconds);
        }


        public void DrawScanLines()
        {
            // The Immediate sort mode with SaveState lets the wrap sampler settings below apply to
            // this draw and restores the device state at End. Using backRect as the source
            // rectangle tiles the texture across the whole 1280x720 area.
            this.game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            this.game.GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            this.game.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

            this.game.spriteBatch.Draw(this.scanLines, this.backRect, this.backRect, scanLineColor);

            this.game.spriteBatch.End();
        }
    }
}
