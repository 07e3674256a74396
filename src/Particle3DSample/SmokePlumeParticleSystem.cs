using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace Particle3DSample
{
    /// <summary>
    /// Custom particle system for creating a giant plume of long lasting
    /// smoke that drifts slowly upward into the sky.
    /// </summary>
    class SmokePlumeParticleSystem : ParticleSystem
    {
        public SmokePlumeParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }


        /// <summary>
        /// Sets the particle system settings.
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            // The texture path is relative to the content root; the backslash is escaped in the C#
            // string.
            settings.TextureName = "particles\\smoke";
            
            // This caps live particles; with a ten second Duration, emitting more than 60 a second
            // uses them all up.
            settings.MaxParticles = 600;

            settings.Duration = TimeSpan.FromSeconds(10);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 15;

            settings.MinVerticalVelocity = 10;
            settings.MaxVerticalVelocity = 20;

            // Gravity acts over the full ten seconds, so the Z term, eight times the X and Y
            // terms, dominates the drift.
            settings.Gravity = new Vector3(-5, -5, -40);

            settings.MinColor = Color.Black;
            settings.MaxColor = Color.LightGray;

            // At 0.75 each particle ends its life at three quarters of its starting speed.
            settings.EndVelocity = .75f;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = 30;
            settings.MaxStartSize = 100;

            settings.MinEndSize = 50;
            settings.MaxEndSize = 200;
        }
    }
}
