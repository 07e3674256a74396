using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace InstancedModelSample
{
    /// <summary>
    /// One indexed triangle list of an InstancedModel, with the effect that draws it. Its form
    /// in the content stream, in order:
    /// - Int32 index count, then that many Int16 indices;
    /// - Int32 vertex element count, then for each element Int16 offset, Byte format
    ///   (VertexElementFormat), Byte usage (VertexElementUsage) and Byte usage index;
    /// - Int32 vertex stride, Int32 vertex count, then vertex count * stride bytes of vertices;
    /// - String effect asset, loaded through the content manager. The effect has a technique per
    ///   InstancingTechnique name and takes World, View and Projection.
    /// </summary>
    class InstancedModelPart
    {
        int indexCount;
        int vertexCount;
        int vertexStride;

        IndexBuffer indexBuffer;
        VertexBuffer vertexBuffer;
        VertexDeclaration vertexDeclaration;

        Effect effect;

        GraphicsDevice device;

        internal InstancedModelPart(ContentReader input, GraphicsDevice device)
        {
            this.device = device;

            indexCount = input.ReadInt32();
            short[] indices = new short[indexCount];
            for (int i = 0; i < indexCount; i++)
            {
                indices[i] = input.ReadInt16();
            }

            VertexElement[] elements = new VertexElement[input.ReadInt32()];
            for (int i = 0; i < elements.Length; i++)
            {
                short offset = input.ReadInt16();
                VertexElementFormat format = (VertexElementFormat)input.ReadByte();
                VertexElementUsage usage = (VertexElementUsage)input.ReadByte();
                byte usageIndex = input.ReadByte();
                elements[i] = new VertexElement(0, offset, format, VertexElementMethod.Default, usage, usageIndex);
            }

            vertexStride = input.ReadInt32();
            vertexCount = input.ReadInt32();
            byte[] vertices = input.ReadBytes(vertexCount * vertexStride);

            effect = input.ContentManager.Load<Effect>(input.ReadString());

            // A part with nothing to draw gets no buffers; Draw skips it.
            if (indexCount == 0 || vertexCount == 0)
            {
                return;
            }

            indexBuffer = new IndexBuffer(device, indexCount * sizeof(short), BufferUsage.WriteOnly, IndexElementSize.SixteenBits);
            indexBuffer.SetData(indices);

            vertexBuffer = new VertexBuffer(device, vertices.Length, BufferUsage.WriteOnly);
            vertexBuffer.SetData(vertices);

            vertexDeclaration = new VertexDeclaration(device, elements);
        }

        /// <summary>
        /// Draws the part once per transform. The buffers and the camera are set once; only the
        /// world matrix changes between copies.
        /// </summary>
        internal void Draw(InstancingTechnique technique, Matrix[] instanceTransforms, Matrix view, Matrix projection)
        {
            if (indexBuffer == null || instanceTransforms.Length == 0)
            {
                return;
            }

            device.VertexDeclaration = vertexDeclaration;
            device.Vertices[0].SetSource(vertexBuffer, 0, vertexStride);
            device.Indices = indexBuffer;

            effect.CurrentTechnique = effect.Techniques[technique.ToString()];
            effect.Parameters["View"].SetValue(view);
            effect.Parameters["Projection"].SetValue(projection);

            EffectParameter worldParameter = effect.Parameters["World"];

            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();

                for (int i = 0; i < instanceTransforms.Length; i++)
                {
                    worldParameter.SetValue(instanceTransforms[i]);
                    effect.CommitChanges();

                    device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, vertexCount, 0, indexCount / 3);
                }

                pass.End();
            }
            effect.End();
        }
    }
}
