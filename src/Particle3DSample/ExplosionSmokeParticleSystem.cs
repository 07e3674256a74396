/*
 * Configures a particle-system preset for explosion smoke: up to 200 light-grey to white
 * particles, each living four seconds, thrown outward at random speeds, spinning either way and
 * swelling as they drift sideways.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Particle3DSample
{
    /// <summary>
    /// Custom particle system for creating an explosion with lots of smoke.
    /// </summary>
    class ExplosionSmokeParticleSystem : ParticleSystem
    {
        public ExplosionSmokeParticleSystem(Microsoft.Xna.Framework.Game game, ContentManager content)
            : base(game, content)
        { }


        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = @"particles\smoke";

            settings.MaxParticles = 200;

            settings.Duration = TimeSpan.FromSeconds(4);

            settings.MinHorizontalVelocity = 20;
            settings.MaxHorizontalVelocity = 100;

            // The vertical range goes below zero, so some puffs start out moving downward.
            settings.MinVerticalVelocity = -50;
            settings.MaxVerticalVelocity = 100;

            // Create a wind effect by tilting all the particles to one side.
            settings.Gravity = new Vector3(0, 0, -20);

            // An end velocity of zero makes each particle slow to a stop over its lifetime.
            settings.EndVelocity = 0;

            settings.MinColor = Color.LightGray;
            settings.MaxColor = Color.White;

            settings.MinRotateSpeed = -2;
            settings.MaxRotateSpeed = 2;

            settings.MinStartSize = 50;
            settings.MaxStartSize = 80;

            // Start sizes of 50–80 growing to 200–300 make each puff expand, for example from 60
            // to 240.
            settings.MinEndSize = 200;
            settings.MaxEndSize = 300;
        }

    }
}
