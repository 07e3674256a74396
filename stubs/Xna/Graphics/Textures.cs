// Stand-in for XNA Game Studio 3.1: graphics resources and textures. They hold no pixels, only
// the size the game reads back.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class GraphicsResource : IDisposable
    {
        protected GraphicsResource(GraphicsDevice graphicsDevice)
        {
            GraphicsDevice = graphicsDevice;
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    public enum ImageFileFormat { Png }

    public class Texture2D : GraphicsResource
    {
        internal Texture2D(GraphicsDevice graphicsDevice, int width, int height)
            : base(graphicsDevice)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }

        /// <summary>
        /// Writes nothing: a texture here holds no pixels.
        /// </summary>
        public void Save(string filename, ImageFileFormat format)
        {
        }
    }

    public class ResolveTexture2D : Texture2D
    {
        public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(graphicsDevice, width, height)
        {
        }
    }

    public class RenderTarget2D : GraphicsResource
    {
        private Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(graphicsDevice)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }

        /// <summary>
        /// The same texture, of the target's size, every time.
        /// </summary>
        public Texture2D GetTexture()
        {
            if (texture == null)
            {
                texture = new Texture2D(GraphicsDevice, Width, Height);
            }
            return texture;
        }
    }
}
