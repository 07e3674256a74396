/*
 * Particle settings for a gray, smoky fire. Up to 100 particles each live about 2 seconds, drift
 * at up to 10 units per second on both velocity axes, fall along negative Z and grow from 20–40 to
 * 200–300 in size.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion


namespace Particle3DSample
{
    /// <summary>
    /// Custom particle system for creating a flame effect.
    /// </summary>
    class FireParticleSystem : ParticleSystem
    {
        public FireParticleSystem(Game game, ContentManager content) 
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "particles\\explosion";
            settings.MaxParticles = 100;

            settings.Duration = TimeSpan.FromSeconds(2);

            // A randomness of 1 lets a particle's lifetime differ from the 2-second duration by up
            // to the full amount.
            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = -10;
            settings.MaxHorizontalVelocity = 10;

            settings.MinVerticalVelocity = -10;
            settings.MaxVerticalVelocity = 10;

            // An end velocity of zero slows each particle to a stop by the end of its life.
            settings.EndVelocity = 0;

            // Acceleration along negative Z only, so the X and Y drift comes only from the random
            // start velocities.
            settings.Gravity = new Vector3(0, 0, -15);

            settings.MinColor = Color.DarkGray;
            settings.MaxColor = Color.Gray;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = 20;
            settings.MaxStartSize = 40;

            // End sizes far above start sizes make each particle swell as it ages.
            settings.MinEndSize = 200;
            settings.MaxEndSize = 300;

            // Additive blending.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.One;
        }
    }
}
