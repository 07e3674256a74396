using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using SynapseGaming.LightingSystem.Editor;
using SynapseGaming.LightingSystem.Rendering;

namespace ObmeDor.Sunburn
{
    /// <summary>
    /// Provides source vertex and index data to be replicated by virtue
    /// of instancing. 
    /// </summary>
    public interface IInstanceSourceData
    {
        /// <summary>
        /// Vertex and index data that gets copied for each instance.
        /// </summary>
        VertexPositionNormalTextureBump[] Vertices { get; }
        /// <summary>
        /// 16-bit indices, so one source mesh can address at most 32,767 vertices.
        /// </summary>
        short[] Indices { get; }
    }
}
