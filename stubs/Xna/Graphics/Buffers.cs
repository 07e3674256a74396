// Stand-in for XNA Game Studio 3.1: vertex and index buffers and vertex formats. A buffer keeps
// the data set into it, so what is read back is what was written.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum BufferUsage { None, WriteOnly }
    public enum IndexElementSize { SixteenBits }
    public enum VertexElementFormat { Single, Vector2, Vector3, Vector4, Color, Byte4 }
    public enum VertexElementMethod { Default }
    public enum VertexElementUsage { Position, Normal, TextureCoordinate, Color, Tangent, Binormal, BlendIndices, BlendWeight }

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

    /// <summary>
    /// What vertex and index buffers share: their size and the data set into them.
    /// </summary>
    public abstract class BufferData : GraphicsResource
    {
        internal Array contents;

        internal BufferData(GraphicsDevice graphicsDevice, int sizeInBytes)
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

        public void SetData<T>(T[] data) where T : struct
        {
            contents = (T[])data.Clone();
        }
    }

    public class VertexBuffer : BufferData
    {
        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage)
            : base(graphicsDevice, sizeInBytes)
        {
        }

        /// <summary>
        /// Writes elementCount elements at offsetInBytes, one vertexStride apart; the rest of
        /// what the buffer holds stays.
        /// </summary>
        public void SetData<T>(int offsetInBytes, T[] data, int startIndex, int elementCount, int vertexStride) where T : struct
        {
            T[] elements = contents as T[];
            if (elements == null)
            {
                elements = new T[SizeInBytes / vertexStride];
                contents = elements;
            }
            Array.Copy(data, startIndex, elements, offsetInBytes / vertexStride, elementCount);
        }
    }

    public class IndexBuffer : BufferData
    {
        public IndexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage, IndexElementSize elementSize)
            : base(graphicsDevice, sizeInBytes)
        {
        }
    }
}
