/*
 * Supplies fixed settings for a smoke particle system used for projectile trails: the smoke
 * texture, a 1000-particle cap, a three-second duration, and ranges for velocity, colour, rotation
 * and size.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Particle3DSample
{
    /// <summary>
    /// Custom particle system for creating the smoke trail
    /// that lags behind projectiles.
    /// </summary>
    class ProjectileTrailParticleSystem : ParticleSystem
    {
        public ProjectileTrailParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }


        /// <summary>
        /// Every value is a constant, so all instances produce trails that look the same.
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            settings.MaxParticles = 1000;

            settings.Duration = TimeSpan.FromSeconds(3);

            settings.DurationRandomness = 1.5f;

            settings.EmitterVelocitySensitivity = 0.1f;

            settings.MinHorizontalVelocity = 0f;
            settings.MaxHorizontalVelocity = 1f;

            settings.MinVerticalVelocity = -1f;
            settings.MaxVerticalVelocity = 1f;

            settings.MinColor = new Color(64, 96, 128, 255);
            settings.MaxColor = new Color(255, 255, 255, 128);

            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;

            // Start sizes of 20 to 30 against end sizes of 80 to 120 make each puff grow to about
            // four times its starting size over its life.
            settings.MinStartSize = 20;
            settings.MaxStartSize = 30;

            settings.MinEndSize = 80;
            settings.MaxEndSize = 120;
        }
    }
}
