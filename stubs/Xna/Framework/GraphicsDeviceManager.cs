// Stand-in for XNA Game Studio 3.1: GraphicsDeviceManager. It makes the (inert) device at once
// and offers it to the game's services, so the device exists from the game's constructor on.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    public class GraphicsDeviceInformation
    {
        public PresentationParameters PresentationParameters { get; internal set; }
    }

    public class PreparingDeviceSettingsEventArgs : EventArgs
    {
        public GraphicsDeviceInformation GraphicsDeviceInformation { get; internal set; }
    }

    public class GraphicsDeviceManager : IGraphicsDeviceService
    {
        public GraphicsDeviceManager(Game game)
        {
            GraphicsDevice = new GraphicsDevice();
            PreferredBackBufferWidth = 1280;
            PreferredBackBufferHeight = 720;
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
        }

        public event EventHandler<PreparingDeviceSettingsEventArgs> PreparingDeviceSettings;

        public GraphicsDevice GraphicsDevice { get; private set; }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public DepthFormat PreferredDepthStencilFormat { get; set; }
        public ShaderProfile MinimumPixelShaderProfile { get; set; }
        public ShaderProfile MinimumVertexShaderProfile { get; set; }

        public void ApplyChanges()
        {
            // The event fires only from this call, and the preferred sizes never reach the device,
            // unlike XNA, which raises it whenever it creates or resets the device, including when
            // the game starts.
            if (PreparingDeviceSettings != null)
            {
                GraphicsDeviceInformation information = new GraphicsDeviceInformation();
                information.PresentationParameters = GraphicsDevice.PresentationParameters;
                PreparingDeviceSettingsEventArgs args = new PreparingDeviceSettingsEventArgs();
                args.GraphicsDeviceInformation = information;
                PreparingDeviceSettings(this, args);
            }
        }
    }
}
