/*
 * Configures the explosion effect for the shared particle system. It uses up to 100 fire-textured
 * particles that live about two seconds with randomised duration, fly out horizontally at 30 to 50
 * and vertically at -40 to 40, spin slowly, and grow from 20–30 to 400–500 in size. Colours range
 * from DarkBlue to Gray. Additive blending adds each particle's colour, weighted by its alpha, to
 * what is already drawn, so overlapping particles brighten rather than cover one another.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace Particle3DSample
{
    class ExplosionParticleSystem : ParticleSystem
    {
        public ExplosionParticleSystem(Game game, ContentManager content)
            : base(game, content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "particles\\fire";

            settings.MaxParticles = 100;

            settings.Duration = TimeSpan.FromSeconds(2);

            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = 30f;
            settings.MaxHorizontalVelocity = 50f;

            settings.MinVerticalVelocity = -40f;
            settings.MaxVerticalVelocity = 40f;

            settings.EndVelocity = 0;

            settings.MinColor = Color.DarkBlue;
            settings.MaxColor = Color.Gray;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = 20;
            settings.MaxStartSize = 30;

            settings.MinEndSize = 400;
            settings.MaxEndSize = 500;

            // Use additive blending.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.One;
        }
    }
}
