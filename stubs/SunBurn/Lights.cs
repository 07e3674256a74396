// Stand-in for the SunBurn lighting engine: lights and the light manager. Lights are property
// bags; the manager accepts them and lights nothing.
using Microsoft.Xna.Framework;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Shadows;

namespace SynapseGaming.LightingSystem.Shadows
{
    public enum ShadowType { None }
}

namespace SynapseGaming.LightingSystem.Lights
{
    public interface ILight
    {
    }

    public class PointLight : ILight
    {
        public Vector3 Position { get; set; }
        public Vector3 DiffuseColor { get; set; }
        public float Intensity { get; set; }
        public float Radius { get; set; }
        public ShadowType ShadowType { get; set; }
    }

    public class SpotLight : ILight
    {
        public Vector3 Position { get; set; }
        public Vector3 Direction { get; set; }
        public Vector3 DiffuseColor { get; set; }
        public float Intensity { get; set; }
        public float Radius { get; set; }
        public float Angle { get; set; }
        public float FalloffStrength { get; set; }
        public bool FillLight { get; set; }
        public ShadowType ShadowType { get; set; }
    }

    public class DirectionalLight : ILight
    {
        public Vector3 Direction { get; set; }
        public Vector3 DiffuseColor { get; set; }
        public float Intensity { get; set; }
        public ShadowType ShadowType { get; set; }
    }

    public class LightManager
    {
        public void SubmitLight(ILight light, ObjectLifeSpan lifeSpan)
        {
        }

        public void SubmitAmbientLight(Vector3 color, float intensity, ObjectLifeSpan lifeSpan)
        {
        }
    }
}
