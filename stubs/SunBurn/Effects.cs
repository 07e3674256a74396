// Stand-in for the SunBurn lighting engine: its deferred material effect, an XNA effect whose
// properties keep their values.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SynapseGaming.LightingSystem.Effects.Deferred
{
    public class DeferredObjectEffect : Effect
    {
        public DeferredObjectEffect(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Vector3 EmissiveColor { get; set; }
        public Texture2D EmissiveMapTexture { get; set; }
        public bool Skinned { get; set; }

        public override Effect Clone(GraphicsDevice device)
        {
            return (Effect)MemberwiseClone();
        }
    }
}
