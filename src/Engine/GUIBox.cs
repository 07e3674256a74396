/*
 * Draws a resizable framed window from nine textures (four corners, four edges and a centre) and
 * animates its rectangle from a start to an end over a set time. StartTransition and SetRect
 * change currRect and mark the layout dirty. Update advances any running resize, and Draw
 * recomputes the piece rectangles only when they are dirty, then draws a backdrop, the centre,
 * edges, corners and an optional two-part spinner. Update also counts gamepad buttons held across
 * all pads, keeps the highest count in maxSecretCount, and calls game.CheckAwards each time that
 * count rises. The static game field has to be set before Update or Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using ObmeDor.CMA;

namespace ObmeDor.Engine
{
    public class GUIBoxTextures
    {
        public Texture2D[] corners;
        public Texture2D[] edges;
        public Texture2D center;

        public GUIBoxTextures()
        {
            corners = new Texture2D[4];
            edges = new Texture2D[4];
        }
    }

    public class GUIBoxRects
    {
        public Rectangle[] corners;
        public Rectangle[] edges;
        public Rectangle center;

        public GUIBoxRects()
        {
            corners = new Rectangle[4];
            edges = new Rectangle[4];
        }
    }

    public class GUIBox
    {
        public static GameEngine game;

        private Point topCornerSize;
        private int bottomCornerHeight;

        public GUIBoxTextures textures;

        public GUIBoxRects rects;
        /// <summary>
        /// CalculateRects sizes the centre and edge source rectangles to match their destinations,
        /// so under wrap addressing those textures repeat rather than stretch.
        /// </summary>
        public GUIBoxRects sourceRects;

        protected Rectangle currRect;
        protected Rectangle startRect;
        protected Rectangle endRect;

        protected float time;
        protected float endTime;

        public bool bResizing;
        /// <summary>
        /// Set whenever currRect changes; Draw calls CalculateRects only while it is true.
        /// </summary>
        public bool bDirty;

        public TransitionCompleteFunction guiTransition;

        private bool bSpinner;
        private Texture2D spinnerInner;
        private Texture2D spinnerOuter;

        private Vector2 spinnerPos;
        private Vector2 spinnerOrigin;
        private float spinTimer;

        /// <summary>
        /// Highest number of gamepad buttons seen held at once across all pads; nothing here lowers
        /// it.
        /// </summary>
        public int maxSecretCount;

        public Rectangle alphaRect;
        public Color alphaColor;

        /// <summary>
        /// Single-size form: the bottom corners take the same height as the top ones.
        /// </summary>
        public GUIBox(Point newCornerSize)
        {
            textures = new GUIBoxTextures();
            rects = new GUIBoxRects();
            sourceRects = new GUIBoxRects();

            this.topCornerSize = newCornerSize;
            this.bottomCornerHeight = this.topCornerSize.Y;

            bSpinner = false;

            GlobalInit();
        }

        public GUIBox(Point newTopCornerSize, int newBottomCornerHeight)
        {
            textures = new GUIBoxTextures();
            rects = new GUIBoxRects();
            sourceRects = new GUIBoxRects();

            this.topCornerSize = newTopCornerSize;
            this.bottomCornerHeight = newBottomCornerHeight;

            GlobalInit();
        }

        public void GlobalInit()
        {
            // Black at alpha 192: the translucent backdrop Draw lays under the frame pieces in
            // alphaRect.
            alphaColor = Color.Black;
            alphaColor.A = 192;
        }

        /// <summary>
        /// Each array needs four entries. Corner source and destination rectangles share one size,
        /// so each corner is drawn 1:1 from its texture's top-left. The top corners use
        /// topCornerSize; the bottom corners use its width with bottomCornerHeight. Edge
        /// destinations start at topCornerSize, the bottom edge then takes bottomCornerHeight, and
        /// CalculateRects later sets the lengths along the box.
        /// </summary>
        public void SetTextures(Texture2D[] corners,
                                Texture2D[] edges,
                                Texture2D center)
        {
            for (int i = 0; i < 4; i++)
            {
                this.textures.corners[i] = corners[i];
                this.textures.edges[i] = edges[i];

                this.sourceRects.edges[i].Width = edges[i].Width;
                this.sourceRects.edges[i].Height = edges[i].Height;

                this.rects.edges[i].Width = this.topCornerSize.X;
                this.rects.edges[i].Height = this.topCornerSize.Y;
            }

            for (int i = 0; i < 2; i++)
            {
                this.sourceRects.corners[i].Width = this.topCornerSize.X;
                this.sourceRects.corners[i].Height = this.topCornerSize.Y;

                this.rects.corners[i].Width = this.topCornerSize.X;
                this.rects.corners[i].Height = this.topCornerSize.Y;
            }
            for (int i = 2; i < 4; i++)
            {
                this.sourceRects.corners[i].Width = this.topCornerSize.X;
                this.sourceRects.corners[i].Height = this.bottomCornerHeight;

                this.rects.corners[i].Width = this.topCornerSize.X;
                this.rects.corners[i].Height = this.bottomCornerHeight;
            }

            this.rects.edges[1].Height = this.bottomCornerHeight;

            this.textures.center = center;
        }

        /// <summary>
        /// Both textures rotate about the centre of the inner texture, so the outer gear turns
        /// about the same point.
        /// </summary>
        public void SetSpinner(Texture2D inner, Texture2D outer)
        {
            bSpinner = true;
            spinnerInner = inner;
            spinnerOuter = outer;
            spinnerOrigin = new Vector2(inner.Width/2, inner.Height/2);
            spinTimer = 0.0f;
        }

        /// <summary>
        /// Starts from wherever the box is now, so a resize begun during another starts from the
        /// partly moved rectangle. The zero-step update at the end marks the layout dirty before
        /// the next Draw.
        /// </summary>
        public void StartTransition(Rectangle newEndRect, float newEndTime, TransitionCompleteFunction guiTransition)
        {
            this.startRect = this.currRect;
            this.endRect = newEndRect;
            this.endTime = newEndTime;
            this.time = 0.0f;
            this.bResizing = true;
            this.guiTransition = guiTransition;

            this.UpdateTransition(0.0f);
        }

        public void StartTransition(Rectangle newStartRect, Rectangle newEndRect, float newEndTime, TransitionCompleteFunction guiTransition)
        {
            this.startRect = newStartRect;
            this.endRect = newEndRect;
            this.endTime = newEndTime;
            this.time = 0.0f;
            this.bResizing = true;
            this.guiTransition = guiTransition;

            this.UpdateTransition(0.0f);
        }

        /// <summary>
        /// Snaps the box and cancels any running resize without calling its guiTransition callback.
        /// </summary>
        public void SetRect(Rectangle newRect)
        {
            this.currRect = newRect;
            this.bResizing = false;
            this.bDirty = true;
        }

        public Rectangle GetRect()
        {
            return this.currRect;
        }

        /// <summary>
        /// The interior is currRect minus a corner width on each side and minus the top and bottom
        /// corner heights. For the closed band (0, 296, 1280, 128) with 128 by 64 corners and
        /// 64-pixel bottom corners, the interior is (128, 360, 1024, 0): the right corners sit at X
        /// 1152 and the side edges have zero height. Widths under twice the corner width, or
        /// heights under the two corner heights added together, give negative interior sizes.
        /// </summary>
        private void CalculateRects()
        {
            Rectangle innerRect = Rectangle.Empty;

            innerRect.X = currRect.X + topCornerSize.X;
            innerRect.Y = currRect.Y + topCornerSize.Y;
            innerRect.Width = currRect.Width - topCornerSize.X * 2;
            innerRect.Height = currRect.Height - (topCornerSize.Y + bottomCornerHeight);

            this.rects.corners[0].X = currRect.X;
            this.rects.corners[0].Y = currRect.Y;
            this.rects.corners[1].X = innerRect.X + innerRect.Width;
            this.rects.corners[1].Y = currRect.Y;
            this.rects.corners[2].X = currRect.X;
            this.rects.corners[2].Y = innerRect.Y + innerRect.Height;
            this.rects.corners[3].X = innerRect.X + innerRect.Width;
            this.rects.corners[3].Y = innerRect.Y + innerRect.Height;

            this.rects.edges[0].X = innerRect.X;
            this.rects.edges[0].Y = currRect.Y;
            this.rects.edges[0].Width = innerRect.Width;

            this.rects.edges[1].X = innerRect.X;
            this.rects.edges[1].Y = innerRect.Y + innerRect.Height;
            this.rects.edges[1].Width = innerRect.Width;

            this.rects.edges[2].X = currRect.X;
            this.rects.edges[2].Y = innerRect.Y;
            this.rects.edges[2].Height = innerRect.Height;

            this.rects.edges[3].X = innerRect.X + innerRect.Width;
            this.rects.edges[3].Y = innerRect.Y;
            this.rects.edges[3].Height = innerRect.Height;

            this.rects.center = innerRect;

            sourceRects.center.Width = innerRect.Width;
            sourceRects.center.Height = innerRect.Height;

            sourceRects.edges[0].Width = rects.edges[0].Width;
            sourceRects.edges[1].Width = rects.edges[1].Width;
            sourceRects.edges[2].Height = rects.edges[2].Height;
            sourceRects.edges[3].Height = rects.edges[3].Height;

            // Draw puts spinnerOrigin at spinnerPos, so the spin centre lands 36 plus origin.X
            // left of the right side and 8 plus origin.Y above the bottom. With a 64 by 64 inner
            // texture on a box whose right side is at 1280, that is X 1212.
            spinnerPos.X = currRect.X + currRect.Width - (8+28)  - spinnerOrigin.X;
            spinnerPos.Y = currRect.Y + currRect.Height - (8) - spinnerOrigin.Y;

            bDirty = false;

            // The backdrop is inset 5 on each side, 37 from the top and 18 from the bottom, so it
            // reaches lower than the scan lines CMAMenuBox.DrawLast draws.
            alphaRect = currRect;
            alphaRect.X += 5;
            alphaRect.Y += 37;
            alphaRect.Width -= 10;
            alphaRect.Height -= 55;
        }

        /// <summary>
        /// Each button held on any pad adds another timeSeconds to spinTimer. Holding 3 buttons
        /// makes the spinner turn four times as fast, and a running resize adds one more step.
        /// </summary>
        public void Update(float timeSeconds)
        {
            spinTimer += timeSeconds;

            int len = GameInput.ButtonArray.Count;

            int count = 0;

            for (int i = 0; i < GameInput.MaxInputs; i++)
            {
                GamePadState gps = game.gameInput.currentGamePadState[i];
                for (int j = 0; j < len; j++)
                {
                    if (gps.IsButtonDown(GameInput.ButtonArray[j]))
                    {
                        spinTimer += timeSeconds;
                        count++;
                    }
                }
            }

            // CheckAwards is called only when a new maximum appears, not on every frame the
            // buttons stay down.
            if (count > maxSecretCount)
            {
                maxSecretCount = count;
                game.CheckAwards();
            }

            if (bResizing)
            {
                this.UpdateTransition(timeSeconds);
            }
        }

        /// <summary>
        /// Progress is time over endTime: with endTime 0.5 and time 0.25 the ratio is 0.5. At 1 or
        /// more, currRect is set exactly to endRect and bResizing is cleared before guiTransition
        /// runs, so the callback can start another resize without it being cancelled.
        /// </summary>
        private void UpdateTransition(float timeSeconds)
        {
            time += timeSeconds;

            spinTimer += timeSeconds;

            float ratio = time / endTime;

            if (ratio >= 1)
            {
                currRect = endRect;
                bResizing = false;
                bDirty = true;

                if (guiTransition != null)
                {
                    guiTransition();
                }
            }
            else
            {
                currRect.X = MathFunctions.InterpolateValuePercent(startRect.X, endRect.X, ratio);
                currRect.Y = MathFunctions.InterpolateValuePercent(startRect.Y, endRect.Y, ratio);
                currRect.Width = MathFunctions.InterpolateValuePercent(startRect.Width, endRect.Width, ratio);
                currRect.Height = MathFunctions.InterpolateValuePercent(startRect.Height, endRect.Height, ratio);

                bDirty = true;
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (bDirty)
            {
                CalculateRects();
            }

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            game.GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            game.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

            game.spriteBatch.Draw(TransitionScreen.fadeTexture, alphaRect, alphaColor);
            
            game.spriteBatch.Draw(this.textures.center, this.rects.center, this.sourceRects.center, Color.White);

            for (int i = 0; i < 4; i++)
            {
                game.spriteBatch.Draw(this.textures.edges[i], this.rects.edges[i], this.sourceRects.edges[i], Color.White);
            }

            for (int i = 0; i < 4; i++)
            {
                game.spriteBatch.Draw(this.textures.corners[i], this.rects.corners[i], this.sourceRects.corners[i], Color.White);
            }

            if (bSpinner)
            {
                // The outer part turns at 2 radians per unit of spinTimer, and the inner part at
                // half that speed the other way: at spinTimer 1.5 they sit at 3 and -1.5 radians.
                float rotationOuter = spinTimer * 2;
                float rotationInner = rotationOuter * -0.5f;

                game.spriteBatch.Draw(spinnerOuter, spinnerPos, null, Color.White, rotationOuter, spinnerOrigin, 1f, SpriteEffects.None, 0);

                game.spriteBatch.Draw(spinnerInner, spinnerPos, null, Color.White, rotationInner, spinnerOrigin, 1f, SpriteEffects.None, 0);
            }
     
            spriteBatch.End();
        }
    }
}
