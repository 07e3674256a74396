// Stand-in for XNA Game Studio 3.1: the graphics device of a machine with no screen. It draws
// nothing; the values the game reads back (a 1280x720 viewport and back buffer) stay consistent.
using System;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum Blend { Zero, One, SourceAlpha, InverseSourceAlpha }
    public enum BlendFunction { Add }
    public enum CompareFunction { Greater }
    public enum DepthFormat { Unknown, Depth24Stencil8 }
    public enum FillMode { Solid, WireFrame }
    public enum PrimitiveType { PointList, TriangleList }
    public enum RenderTargetUsage { DiscardContents, PlatformContents }
    public enum ShaderProfile { PS_2_0, PS_3_0, VS_3_0 }
    public enum SurfaceFormat { Color }
    public enum TextureAddressMode { Wrap }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public SurfaceFormat BackBufferFormat { get; set; }
        public RenderTargetUsage RenderTargetUsage { get; set; }
    }

    public struct Viewport
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public float AspectRatio
        {
            // A zero Height gives infinity here, or NaN when Width is also zero, where XNA returns
            // 0 whenever either side is zero.
            get { return Width / (float)Height; }
        }

        public Vector3 Project(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix matrix = world * view * projection;
            Vector3 v = Vector3.Transform(source, matrix);
            float w = source.X * matrix.M14 + source.Y * matrix.M24 + source.Z * matrix.M34 + matrix.M44;
            if (w != 1)
            {
                v = v / w;
            }
            // Depth comes back unscaled. That equals XNA's result only for its default 0..1 depth
            // range, since this viewport has no MinDepth or MaxDepth.
            return new Vector3((v.X + 1) / 2 * Width + X, (1 - v.Y) / 2 * Height + Y, v.Z);
        }
    }

    public class RenderState
    {
        public bool AlphaBlendEnable { get; set; }
        public bool AlphaTestEnable { get; set; }
        public bool DepthBufferEnable { get; set; }
        public bool DepthBufferWriteEnable { get; set; }
        public bool PointSpriteEnable { get; set; }
        public int ReferenceAlpha { get; set; }
        public Blend SourceBlend { get; set; }
        public Blend DestinationBlend { get; set; }
        public Blend AlphaSourceBlend { get; set; }
        public Blend AlphaDestinationBlend { get; set; }
        public BlendFunction AlphaBlendOperation { get; set; }
        public CompareFunction AlphaFunction { get; set; }
        public FillMode FillMode { get; set; }
    }

    public class SamplerState
    {
        public TextureAddressMode AddressU { get; set; }
        public TextureAddressMode AddressV { get; set; }
    }

    public class SamplerStateCollection
    {
        private SamplerState[] states = { new SamplerState(), new SamplerState(), new SamplerState(), new SamplerState() };

        public SamplerState this[int index]
        {
            get { return states[index]; }
        }
    }

    public class VertexStream
    {
        public void SetSource(VertexBuffer vertexBuffer, int offsetInBytes, int vertexStride)
        {
        }
    }

    public class VertexStreamCollection
    {
        private VertexStream[] streams = { new VertexStream(), new VertexStream() };

        public VertexStream this[int index]
        {
            get { return streams[index]; }
        }
    }

    public class GraphicsDevice
    {
        internal GraphicsDevice()
        {
            PresentationParameters = new PresentationParameters();
            PresentationParameters.BackBufferWidth = 1280;
            PresentationParameters.BackBufferHeight = 720;
            Viewport = new Viewport { Width = 1280, Height = 720 };
            RenderState = new RenderState();
            SamplerStates = new SamplerStateCollection();
            Vertices = new VertexStreamCollection();
        }

        public PresentationParameters PresentationParameters { get; private set; }
        /// <summary>
        /// The setter is private, so the game cannot change the viewport as it can through XNA's
        /// public setter, and it stays 1280x720.
        /// </summary>
        public Viewport Viewport { get; private set; }
        public RenderState RenderState { get; private set; }
        public SamplerStateCollection SamplerStates { get; private set; }
        public VertexStreamCollection Vertices { get; private set; }
        public VertexDeclaration VertexDeclaration { get; set; }
        public IndexBuffer Indices { get; set; }

        public void Clear(Color color)
        {
        }

        public void ResolveBackBuffer(ResolveTexture2D resolveTarget)
        {
        }

        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
        }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
        }

        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount)
        {
        }
    }
}
