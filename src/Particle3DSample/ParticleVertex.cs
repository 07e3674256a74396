/*
 * Defines the per-vertex layout for point-sprite particles: four fields packed into 32 bytes, plus
 * a matching vertex declaration that maps each field to a shader input.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Particle3DSample
{
    /// <summary>
    /// Custom vertex structure for drawing point sprite particles.
    /// </summary>
    struct ParticleVertex
    {
        public Vector3 Position;
        public Vector3 Velocity;
        public Color Random;
        public float Time;

        public const int SizeInBytes = 32;


        /// <summary>
        /// Offsets 0, 12, 24 and 28 follow the field sizes (two 12-byte Vector3s, a 4-byte Color
        /// and a float) and add up to SizeInBytes. Velocity is carried in the Normal usage and Time
        /// in the texture coordinate.
        /// </summary>
        public static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            new VertexElement(0, 24, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0),
            new VertexElement(0, 28, VertexElementFormat.Single, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0)
        };
    }
}
