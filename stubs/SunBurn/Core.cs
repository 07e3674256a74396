// Stand-in for the SunBurn lighting engine: the lighting system, its preferences and the scene
// state. It keeps what the game sets and draws nothing.
using System;
using Microsoft.Xna.Framework;

namespace SynapseGaming.LightingSystem.Core
{
    public enum DetailPreference { High, Medium, Low }
    public enum SamplingPreference { Trilinear }
    public enum ObjectLifeSpan { Immediate }
    public enum ObjectVisibility { Rendered }

    public interface ILightingSystemPreferences
    {
    }

    public class LightingSystemPreferences : ILightingSystemPreferences
    {
        public DetailPreference EffectDetail { get; set; }
        public DetailPreference PostProcessingDetail { get; set; }
        public DetailPreference ShadowDetail { get; set; }
        public DetailPreference TextureQuality { get; set; }
        public SamplingPreference TextureSampling { get; set; }
        public float ShadowQuality { get; set; }
        public int MaxAnisotropy { get; set; }
    }

    public class LightingSystemManager
    {
        public LightingSystemManager(IServiceProvider serviceProvider)
        {
        }

        public void Unload()
        {
        }
    }

    /// <summary>
    /// Loaded as content; the far plane of the game's SunBurn camera is its visible distance.
    /// </summary>
    public class SceneEnvironment
    {
        public SceneEnvironment()
        {
            VisibleDistance = 1000;
        }

        public Vector3 FogColor { get; set; }
        public float VisibleDistance { get; set; }
    }

    public class SceneState
    {
        public void BeginFrameRendering(Matrix view, Matrix projection, GameTime gameTime, SceneEnvironment environment)
        {
        }

        public void EndFrameRendering()
        {
        }
    }
}
