// Stand-in for the SunBurn lighting engine: the splash screen and the deferred renderer, which
// accept what the game submits and draw nothing.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Lights;

namespace SynapseGaming.LightingSystem.Rendering
{
    /// <summary>
    /// The engine's logo screen. Its display is complete once it has been drawn.
    /// </summary>
    public class SplashScreenGameComponent : DrawableGameComponent
    {
        public SplashScreenGameComponent(Game game, IGraphicsDeviceService graphicsDeviceService)
            : base(game)
        {
        }

        public static bool DisplayComplete { get; private set; }
        public bool ShowDuringDevelopment { get; set; }

        public override void Draw(GameTime gameTime)
        {
            DisplayComplete = true;
        }
    }
}

namespace SynapseGaming.LightingSystem.Rendering.Deferred
{
    public enum DeferredBufferSizing { BackBufferSize }

    public class DeferredBufferManager
    {
        public DeferredBufferManager(IGraphicsDeviceService graphicsDeviceService, DeferredBufferSizing sizing, int width, int height, DetailPreference bufferDetail, DetailPreference depthPrecision)
        {
        }

        public void ApplyPreferences(ILightingSystemPreferences preferences)
        {
        }

        public void Unload()
        {
        }
    }

    public class DeferredRenderManager
    {
        public DeferredRenderManager(IGraphicsDeviceService graphicsDeviceService)
        {
            LightManager = new LightManager();
        }

        public LightManager LightManager { get; private set; }

        public void ApplyPreferences(ILightingSystemPreferences preferences)
        {
        }

        public void BeginFrameRendering(SceneState sceneState, DeferredBufferManager bufferManager)
        {
        }

        public void SubmitRenderableObject(Model model, ModelMesh mesh, Matrix meshToObject, Matrix objectToWorld, ObjectVisibility visibility, ObjectLifeSpan lifeSpan)
        {
        }

        public void SubmitRenderableObject(Model model, ModelMesh mesh, Matrix meshToObject, Matrix objectToWorld, Matrix[] skinBones, ObjectVisibility visibility, ObjectLifeSpan lifeSpan)
        {
        }

        public void SubmitRenderableObject(Model model, ModelMesh mesh, ModelMeshPart part, Effect effect, Matrix meshToObject, Matrix objectToWorld, Matrix[] skinBones, ObjectVisibility visibility, ObjectLifeSpan lifeSpan)
        {
        }

        public void SubmitRenderableObject(BoundingSphere bounds, Effect effect, IndexBuffer indexBuffer, VertexBuffer vertexBuffer, VertexDeclaration vertexDeclaration, int streamOffset, PrimitiveType primitiveType, int primitiveCount, int startIndex, int vertexCount, int baseVertex, int vertexStride, Matrix meshToObject, Matrix[] objectToWorld, ObjectVisibility visibility, ObjectLifeSpan lifeSpan)
        {
        }

        public void Render()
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
