// Stand-in for the SunBurn lighting engine: the in-game lighting editor. It never takes the
// camera, so the game's own camera controls run.
using System;
using Microsoft.Xna.Framework;
using SynapseGaming.LightingSystem.Core;

namespace SynapseGaming.LightingSystem.Editor
{
    public class LightingSystemEditor
    {
        public LightingSystemEditor(IServiceProvider serviceProvider, IGraphicsDeviceService graphicsDeviceService, Game game)
        {
        }

        public float MoveScale { get; set; }

        public bool Update(GameTime gameTime, ref Matrix view)
        {
            return false;
        }

        public void ApplyPreferences(ILightingSystemPreferences preferences)
        {
        }

        public void BeginFrameRendering(SceneState sceneState)
        {
        }

        public void EndFrameRendering()
        {
        }

        public void Unload()
        {
        }
    }
}
