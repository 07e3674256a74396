using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Particle3DSample
{
    /// <summary>
    /// How a particle system's particles look and move. Each system fills these in its
    /// InitializeSettings; fields it leaves alone keep the defaults below.
    /// </summary>
    public class ParticleSettings
    {
        /// <summary>
        /// Texture asset, relative to the content root.
        /// </summary>
        public string TextureName = null;

        /// <summary>
        /// Size of the ring buffer: particles added while it is full are dropped.
        /// </summary>
        public int MaxParticles = 100;

        /// <summary>
        /// How long a particle lives.
        /// </summary>
        public TimeSpan Duration = TimeSpan.FromSeconds(1);

        /// <summary>
        /// 0 gives every particle the full Duration; above 0 the shader shortens some lives at
        /// random.
        /// </summary>
        public float DurationRandomness = 0;

        /// <summary>
        /// Share of the emitter's velocity that a new particle inherits.
        /// </summary>
        public float EmitterVelocitySensitivity = 1;

        /// <summary>
        /// Random speed in the X/Y plane, the floor of this game's world.
        /// </summary>
        public float MinHorizontalVelocity = 0;
        public float MaxHorizontalVelocity = 0;

        /// <summary>
        /// Random speed along Z, positive upward (away from the floor, toward negative Z).
        /// </summary>
        public float MinVerticalVelocity = 0;
        public float MaxVerticalVelocity = 0;

        /// <summary>
        /// Acceleration applied over a particle's life.
        /// </summary>
        public Vector3 Gravity = Vector3.Zero;

        /// <summary>
        /// Speed at the end of a particle's life as a share of its start speed.
        /// </summary>
        public float EndVelocity = 1;

        /// <summary>
        /// Each particle's colour lies between these two.
        /// </summary>
        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;

        /// <summary>
        /// Spin in radians per second.
        /// </summary>
        public float MinRotateSpeed = 0;
        public float MaxRotateSpeed = 0;

        /// <summary>
        /// Point size at birth and at the end of life.
        /// </summary>
        public float MinStartSize = 100;
        public float MaxStartSize = 100;
        public float MinEndSize = 100;
        public float MaxEndSize = 100;

        /// <summary>
        /// Alpha blending by default; the additive systems set DestinationBlend to One.
        /// </summary>
        public Blend SourceBlend = Blend.SourceAlpha;
        public Blend DestinationBlend = Blend.InverseSourceAlpha;
    }
}
