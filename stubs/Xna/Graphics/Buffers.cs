// Stand-in for XNA Game Studio 3.1: vertex and index buffers and vertex formats. A buffer keeps
// the data set into it, so what is read back is what was written.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum BufferUsage { None, WriteOnly }
    public enum IndexElementSize { SixteenBits }
    public enum VertexElementFormat { Single, Vector2, Vector3, Color }
    public enum VertexElementMethod { Default }
    public enum VertexElementUsage { Position, Normal, TextureCoordinate, Color, Tangent, Binormal }

    public struct VertexElement
    {
        public VertexElement(short stream, short offset, VertexElementFormat elementFormat, VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex)
        {
        }
    }

    public class VertexDeclaration : GraphicsResource
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
            : base(graphicsDevice)
        {
        }
    }

    public class VertexBuffer : GraphicsResource
    {
        private Array contents;

        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage)
            : base(graphicsDevice)
        {
            SizeInBytes = sizeInBytes;
        }

        public int SizeInBytes { get; private set; }

        public void GetData<T>(T[] data, int startIndex, int elementCount) where T : struct
        {
            if (contents != null)
            {
                Array.Copy(contents, 0, data, startIndex, elementCount);
            }
        }
    }

    public class IndexBuffer : GraphicsResource
    {
        private Array contents;

        public IndexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage, IndexElementSize elementSize)
            : base(graphicsDevice)
        {
            SizeInBytes = sizeInBytes;
        }

        public int SizeInBytes { get; private set; }

        public void GetData<T>(T[] data, int startIndex, int elementCount) where T : struct
        {
            if (contents != null)
            {
                Array.Copy(contents, 0, data, startIndex, elementCount);
            }
        }
    }
}
