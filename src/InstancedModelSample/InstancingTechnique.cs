using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace InstancedModelSample
{
    //this enum used to allow testing of various instancing techniques
    public enum InstancingTechnique
    {
        /// <summary>
        /// Instancing techniques that can be switched between for testing.
        /// </summary>
        VFetchInstancing,
        NoInstancing,
        NoInstancingOrStateBatching
    }
}
