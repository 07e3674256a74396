/*
 * Draws the shared framed window behind the menu screens and animates it between screen rectangles
 * as screens change. LoadContent loads the frame pieces, the spinner and the scan-line overlay,
 * and hands them to the one GUIBox this class owns. SetScreen picks a start and an end rectangle
 * for that box and starts its resize, and Update and Draw pass each frame on to the box.
 * IsTransitioning reports the box's resize flag, and DrawLast tiles faint scan lines over the box
 * interior. LoadContent has to run before Draw or DrawLast, since both need the textures and the
 * game it stores.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using ObmeDor.MotionGraphics;
using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    public class CMAMenuBox : SharedScreen
    {
        GameEngine game;
        Color drawColor;

        /// <summary>
        /// The frame this screen animates; it is public so the secret-award check can read its
        /// record of held buttons.
        /// </summary>
        public readonly GUIBox guiBox;
        Texture2D[] guibox_corners;
        Texture2D[] guibox_edges;
        Texture2D guibox_center;
        Texture2D spinnerOuter;
        Texture2D spinnerInner;
        Texture2D scanLines;
        Texture2D staticNoise;

        /// <summary>
        /// The closed band a box with no rectangle starts from; the constructor gives it the full
        /// 1280 width and a height of the top corner height plus the bottom corner height.
        /// </summary>
        Rectangle resetRect;
        Point topCornerSize;
        int bottomCornerHeight;

        AnimatedBackground animatedBackground;

        Random random;
        float time;

        public CMAMenuBox()
        {
            drawColor = Color.LightBlue;

            // The top corners are 128 by 64 and the bottom corners 64 tall, so a box 128 tall has
            // a zero-height interior. That is the closed band ResetRect and SetScreen use.
            topCornerSize = new Point(128, 64);
            bottomCornerHeight = 64;

            guiBox = new GUIBox(topCornerSize, bottomCornerHeight);

            resetRect = new Rectangle(0, 0, 1280, topCornerSize.Y + bottomCornerHeight);

            // With Rectangle.Empty as the target, the guard in ResetRect is false, so the box
            // keeps its default rectangle here.
            ResetRect(Rectangle.Empty);

            // Cleared here, so LoadContent builds a background only if bLoadBackground is set to
            // true between construction and LoadContent.
            bLoadBackground = false;

            random = new Random();
        }

        public override void Initialize()
        {
        }

        /// <summary>
        /// True while the box is mid-resize; it turns false once the resize reaches its end
        /// rectangle or SetRect snaps the box.
        /// </summary>
        public override bool IsTransitioning() { return guiBox.bResizing; }

        public override void LoadContent(GameEngine game)
        {
            this.game = game;

            string dir = "melberex";

            // Corner slots run top-left, top-right, bottom-left, bottom-right, matching where
            // GUIBox.CalculateRects places corners 0 to 3.
            guibox_corners = new Texture2D[4];
            guibox_corners[0] = game.Content.Load<Texture2D>("textures/UI/GUIBox/" + dir + "/window_01");
            guibox_corners[1] = game.Content.Load<Texture2D>("textures/UI/GUIBox/" + dir + "/window_03");
            guibox_corners[2] = game.Content.Load<Texture2D>("textures/UI/GUIBox/" + dir + "/window_07");
            guibox_corners[3] = game.Content.Load<Texture2D>("textures/UI/GUIBox/" + dir + "/window_09");

            // Edge slots run top, bottom, left, right, the order GUIBox lays out edges 0 to 3.
            guibox_edges = new Texture2D[4];
            guibox_edges[0] = game.Content.Load<Texture2D>("textures/UI/GUIBox/" + dir + "/window_02");
            guibox_edges[1] = game.Content.Load<Texture2D>("textures/UI/GUIBox/" + dir + "/window_08");
            guibox_edges[2] = game.Content.Load<Texture2D>("textures/UI/GUIBox/" + dir + "/window_04");
            guibox_edges[3] = game.Content.Load<Texture2D>("textures/UI/GUIBox/" + dir + "/window_06");

            guibox_center = game.Content.Load<Texture2D>("textures/UI/GUIBox/" + dir + "/window_05");

            guiBox.SetTextures(guibox_corners, guibox_edges, guibox_center);

            // GUIBox draws through a static game reference, taken here from TransitionScreen.game
            // rather than from the parameter. It has to be set before any GUIBox Update or Draw
            // runs.
            GUIBox.game = TransitionScreen.game;

            spinnerInner = game.Content.Load<Texture2D>("textures/UI/GUIBox/" + dir + "/SpinInside");
            spinnerOuter = game.Content.Load<Texture2D>("textures/UI/GUIBox/" + dir + "/SpinOutside_gear");

            scanLines = game.Content.Load<Texture2D>("textures/UI/GUIBox/scan_lines");

            staticNoise = game.Content.Load<Texture2D>("textures/UI/GUIBox/staticNoise");

            guiBox.SetSpinner(spinnerInner, spinnerOuter);

            // When bLoadBackground is false, animatedBackground stays null and Update and Draw
            // skip it.
            if (bLoadBackground)
            {
                animatedBackground = new FilteredBackground();
                animatedBackground.LoadContent(game);
            }
        }

        public override void Reset()
        {
            ResetRect(Rectangle.Empty);
            time = 0.0f;
        }

        /// <summary>
        /// Acts only when the box has no rectangle yet and a real target is given. It then places
        /// the closed band at the target's X and width, centred on a 720-pixel-tall screen: with
        /// the 128-pixel band, Y is (720 - 128) / 2 = 296. A box that already has a rectangle is
        /// left alone.
        /// </summary>
        public void ResetRect(Rectangle targetRect)
        {
            if (guiBox.GetRect() == Rectangle.Empty &&
                targetRect != Rectangle.Empty)
            {
                resetRect.Width = targetRect.Width;
                resetRect.X = targetRect.X;
                resetRect.Y = (720 - resetRect.Height) / 2;

                guiBox.SetRect(resetRect);
            }
        }

        public override void SetScreen(TransitionScreen srcScreen, TransitionScreen destScreen, TransitionCompleteFunction guiTransition)
        {
            // No destination: the current box is animated down to the closed band, keeping its X
            // and width and recentring Y.
            if (destScreen == null)
            {
                // Shrink box closed
                Rectangle tempRect = guiBox.GetRect();
                tempRect.Height = topCornerSize.Y + bottomCornerHeight;
                tempRect.Y = (720 - tempRect.Height) / 2;

                guiBox.StartTransition(tempRect, TransitionScreen.defaultTransTime, guiTransition);
            }
            else
            {
                // No source: the box snaps straight to a closed band at the target's X and width,
                // then opens from there to the full target rectangle.
                if (srcScreen == null)
                {
                    // Grow the box closed then start transition to open
                    Rectangle tempRect = destScreen.GetTargetRect();
                    tempRect.Height = topCornerSize.Y + bottomCornerHeight;
                    tempRect.Y = (720 - tempRect.Height) / 2;
                    guiBox.SetRect(tempRect);

                    guiBox.StartTransition(destScreen.GetTargetRect(), TransitionScreen.defaultTransTime, guiTransition);
                }
                else
                {
                    // Transition from one open screen to another
                    Rectangle targetRect = destScreen.GetTargetRect();
                    // When the target equals the current rectangle, no transition starts and
                    // guiTransition is not called.
                    if (targetRect != guiBox.GetRect())
                    {
                        // Changes something only when the box has no rectangle yet, giving the
                        // resize a closed band to start from instead of an empty rectangle.
                        ResetRect(targetRect);
                        guiBox.StartTransition(targetRect, TransitionScreen.defaultTransTime, guiTransition);
                    }
                }
            }
        }

        public override void LoadComplete()
        {
        }

        public override void Update(float timeSeconds)
        {
            time += timeSeconds;

            if (animatedBackground != null)
            {
                animatedBackground.Update(timeSeconds);
            }

            // This also advances the box's spinner, records held gamepad buttons and moves any
            // running resize forward.
            guiBox.Update(timeSeconds);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (animatedBackground != null)
            {
                animatedBackground.Draw(spriteBatch);
            }
            guiBox.Draw(spriteBatch);
        }

        public override void DrawTransition(SpriteBatch spriteBatch, byte alpha)
        {
            Color drawColor = this.drawColor;
            drawColor.A = alpha;
        }

        public override void DrawLast(SpriteBatch spriteBatch)
        {
            Color drawColor = Color.Gray;
            drawColor.A = 32;

            // SaveState makes End restore the device state, so the wrap addressing set next does
            // not carry over to later drawing.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            game.GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            game.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

            // The box is inset by 5 on each side, 37 from the top and 48 from the bottom. For a
            // 1280 by 720 box at the origin, r becomes (5, 37, 1270, 635).
            Rectangle r = guiBox.GetRect();
            r.X += 5;
            r.Y += 37;
            r.Width -= 10;
            r.Height -= 85;

            // The source rectangle matches the destination's size and starts at the texture
            // origin. Under wrap addressing, a source bigger than the texture repeats it, so the
            // lines keep their pixel size rather than stretching.
            Rectangle rs = new Rectangle(0, 0, r.Width, r.Height);

            spriteBatch.Draw(scanLines, r, rs, drawColor);

            spriteBatch.End();
        }
    }
}
