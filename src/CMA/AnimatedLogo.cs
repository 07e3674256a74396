/*
 * Moves one texture around the screen in random bursts. Each burst picks a duration, a direction,
 * a speed, a scale rate and a spin rate, and Update advances them by the elapsed seconds.
 * LoadContent must run before Update or Draw, because it loads the texture, sets the limits from
 * the viewport and picks the first burst. After every step CheckBounds clamps position and scale,
 * so the logo rests at an edge or a size limit until the next burst starts.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    /// <summary>
    /// Background logo that drifts, spins and scales randomly within the screen.
    /// </summary>
    public class AnimatedLogo : AnimatedBackground
    {
        private static float MoveRateMax = 512.0f;
        private static float MoveTimeoutMax = 5.0f;
        private static float MaxScaleMax = 4.0f;
        private static float MaxRotMax = 10.0f;

        private Texture2D image;
        private Vector2 origin;

        // limits
        private Vector2 minBounds;
        private Vector2 maxBounds;
        private Vector2 scaleBounds; // X = min, Y = max

        // current random motion
        private float time;
        private float timeOut;
        private Vector2 moveAmount;
        private float scaleAmount;
        private float rotAmount;

        // current state
        private Vector2 pos;
        private float rotation;
        private float scale;

        public override void LoadContent(ObmeDor.Engine.GameEngine game)
        {
            this.image = game.Content.Load<Texture2D>("screens/mouse_head_icon_128");
            // These are integer halves of the texture size, so a 128-pixel texture gives (64, 64);
            // this point is both the rotation and scale pivot and the edge margin.
            this.origin = new Vector2((float)(this.image.Width / 2), (float)(this.image.Height / 2));

            Viewport viewport = game.GraphicsDevice.Viewport;

            this.minBounds = this.origin;
            // With a 1280x720 viewport and origin (64, 64), the centre stays within (64, 64) to
            // (1216, 656); the margin does not change with the current scale.
            this.maxBounds = new Vector2(viewport.Width - this.origin.X, viewport.Height - this.origin.Y);
            this.scaleBounds = new Vector2(0.25f, 4.0f);

            this.pos = new Vector2((float)(viewport.Width / 2), (float)(viewport.Height / 2));
            this.time = 0;
            this.scale = 1.0f;
            this.rotation = 0;

            SetRandomParams();
        }

        private void SetRandomParams()
        {
            this.time = 0;
            // The burst lasts between 0 and 5 seconds; a value near zero makes the next Update
            // pick a new burst.
            this.timeOut = (float)(GameData.random.NextDouble() * MoveTimeoutMax);

            // The angle is uniform in [0, 2π), and (sin, cos) gives a unit direction; for example,
            // π/2 gives (1, 0).
            float angle = (float)GameData.random.NextDouble();
            angle *= (float)Math.PI;
            angle *= 2.0f;
            this.moveAmount.X = (float)Math.Sin(angle);
            this.moveAmount.Y = (float)Math.Cos(angle);

            // The speed in pixels per second is in [0, 512).
            float speed = (float)(GameData.random.NextDouble() * MoveRateMax);
            this.moveAmount *= speed;

            float scaleRand = (float)GameData.random.NextDouble();
            scaleRand -= 0.5f;
            // NextDouble minus 0.5 lies in [-0.5, 0.5), so scale changes by [-2, 2) per second;
            // the same step gives rotation [-5, 5) radians per second.
            this.scaleAmount = scaleRand * MaxScaleMax;

            float rotRand = (float)GameData.random.NextDouble();
            rotRand -= 0.5f;
            this.rotAmount = rotRand * MaxRotMax;
        }

        private void CheckBounds()
        {
            if (this.pos.X < this.minBounds.X)
            {
                this.pos.X = this.minBounds.X;
            }
            else if (this.pos.X > this.maxBounds.X)
            {
                this.pos.X = this.maxBounds.X;
            }

            if (this.pos.Y < this.minBounds.Y)
            {
                this.pos.Y = this.minBounds.Y;
            }
            else if (this.pos.Y > this.maxBounds.Y)
            {
                this.pos.Y = this.maxBounds.Y;
            }

            if (this.scale < this.scaleBounds.X)
            {
                this.scale = this.scaleBounds.X;
            }
            else if (this.scale > this.scaleBounds.Y)
            {
                this.scale = this.scaleBounds.Y;
            }
        }

        public override void Update(float timeSeconds)
        {
            this.time += timeSeconds;

            // time is reset to zero rather than reduced, so the overshoot is dropped, and the new
            // burst already applies in this frame.
            if (this.time > this.timeOut)
            {
                SetRandomParams();
            }

            Vector2 move = this.moveAmount;
            move *= timeSeconds;
            this.pos += move;

            this.rotation += this.rotAmount * timeSeconds;
            this.scale += this.scaleAmount * timeSeconds;

            // Clamping comes after integration, so a position pushed past a limit is pulled back
            // before Draw.
            CheckBounds();
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            // The pivot is origin, so pos is the texture centre on screen.
            spriteBatch.Draw(this.image, this.pos, null, Color.White, this.rotation, this.origin, this.scale, SpriteEffects.None, 0);
            spriteBatch.End();
        }
    }
}
