#region File Description

//-----------------------------------------------------------------------------
// DebrisExplosionParticleSystem.cs
//
// Explosion can be performed by the main game.  All this class does is setup up 
// how the particles will look after being spawned (what they'll do over its life) and how they'll
// be drawn.  Here you can specify if it does fades, color changes, how many particles, how to draw (orientation) or if it uses a texture, etc.
// Put textures in Content/particle directory.  Be sure to give it absolute path in the filename when loading.
//-----------------------------------------------------------------------------

#endregion File Description

#region Using Statements

using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

#endregion Using Statements

#region Namespace Statement

namespace Particle3DSample
{
    #region DebrisExplosionParticleSystem class

    /// <summary>
    /// Custom particle system for creating a debris explosion.
    /// </summary>
    class DebrisExplosionParticleSystem : ParticleSystem
    {
        public DebrisExplosionParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            // Path relative to the content root.
            settings.TextureName = @"particles\debris\explosion";

            // No more than 100 debris particles exist at once.
            settings.MaxParticles = 100;

            settings.Duration = TimeSpan.FromSeconds(2);

            // A value above zero lets particle lifetimes differ instead of all lasting exactly 2
            // s.
            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = 30;
            settings.MaxHorizontalVelocity = 50;
            
            // The vertical range is symmetric, so debris spreads both up and down.
            settings.MinVerticalVelocity = -40;
            settings.MaxVerticalVelocity = 40;

            // Particles slow to a stop by the end of their life.
            settings.EndVelocity = 0;

            settings.MinColor = Color.DarkBlue;
            settings.MaxColor = Color.Gray;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = 20;
            settings.MaxStartSize = 30;

            // Particles grow about tenfold, from 20–30 to 200–300.
            settings.MinEndSize = 200;
            settings.MaxEndSize = 300;

            // Additive blending, so overlapping debris brightens what is behind it.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.One;
        }
    }//DebrisExplosionParticleSystem

    #endregion
}//Namespace
#endregion Namespace Statement
