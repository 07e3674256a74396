using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SynapseGaming.LightingSystem.Effects.Deferred;

namespace ObmeDor.Sunburn
{
    /// <summary>
    /// Draws many copies of one model through SunBurn's skinned deferred effect. The model's
    /// geometry is repeated NumInstances times in one vertex and index buffer; every vertex of
    /// copy k is bound with full weight to bone k, so the skin-bone palette that
    /// SunburnRenderer.SubmitInstancedModel passes holds one world transform per copy. A draw
    /// of n copies uses the first n * VerticesPerInstance vertices and
    /// n * PrimitivesPerInstace triangles.
    /// </summary>
    public class InstanceContainerSceneObject
    {
        /// <summary>
        /// Bones in the palette of one skinned draw, so the most copies one draw holds. Kept
        /// small enough for the shader's constant registers.
        /// </summary>
        const int PaletteSize = 30;

        /// <summary>
        /// Vertices 16-bit indices can reach (they are stored as signed shorts).
        /// </summary>
        const int MaxVertices = short.MaxValue + 1;

        GraphicsDevice device;
        DeferredObjectEffect effect;

        InstanceVertex[] vertices = new InstanceVertex[0];
        short[] indices = new short[0];

        public InstanceContainerSceneObject(GraphicsDevice device, DeferredObjectEffect effect)
        {
            this.device = device;
            this.effect = effect;
            NumInstances = PaletteSize;
        }

        /// <summary>
        /// Copies in one buffer, the most that one draw can hold.
        /// </summary>
        public int NumInstances { get; private set; }

        public int VerticesPerInstance { get; private set; }

        /// <summary>
        /// Triangles in one copy.
        /// </summary>
        public int PrimitivesPerInstace { get; private set; }

        public PrimitiveType PrimitiveType
        {
            get { return PrimitiveType.TriangleList; }
        }

        public int VertexStride
        {
            get { return InstanceVertex.SizeInBytes; }
        }

        public Effect Effect
        {
            get { return effect; }
        }

        /// <summary>
        /// Made by Build; null while there is no geometry.
        /// </summary>
        public IndexBuffer IndexBuffer { get; private set; }
        public VertexBuffer VertexBuffer { get; private set; }
        public VertexDeclaration VertexDeclaration { get; private set; }

        /// <summary>
        /// Repeats the source's vertices and indices NumInstances times, copy k's indices
        /// offset by k * VerticesPerInstance and its vertices bound to bone k.
        /// </summary>
        public void FillWithModel(IInstanceSourceData source)
        {
            VertexPositionNormalTextureBump[] sourceVertices = source.Vertices;
            short[] sourceIndices = source.Indices;

            VerticesPerInstance = sourceVertices.Length;
            PrimitivesPerInstace = sourceIndices.Length / 3;

            // Fewer copies when a big model would run past the 16-bit indices; a model with no
            // vertices keeps the full palette.
            NumInstances = PaletteSize;
            if (VerticesPerInstance > 0)
            {
                NumInstances = Math.Max(1, Math.Min(PaletteSize, MaxVertices / VerticesPerInstance));
            }

            vertices = new InstanceVertex[NumInstances * VerticesPerInstance];
            indices = new short[NumInstances * sourceIndices.Length];

            for (int k = 0; k < NumInstances; k++)
            {
                int firstVertex = k * VerticesPerInstance;
                for (int v = 0; v < VerticesPerInstance; v++)
                {
                    VertexPositionNormalTextureBump sourceVertex = sourceVertices[v];
                    InstanceVertex vertex;
                    vertex.Position = sourceVertex.Position;
                    vertex.Normal = sourceVertex.Normal;
                    vertex.TextureCoordinate = sourceVertex.TextureCoordinate;
                    vertex.Tangent = sourceVertex.Tangent;
                    vertex.Binormal = sourceVertex.Binormal;
                    vertex.BlendIndices = (uint)k;
                    vertex.BlendWeights = new Vector4(1, 0, 0, 0);
                    vertices[firstVertex + v] = vertex;
                }

                int firstIndex = k * sourceIndices.Length;
                for (int i = 0; i < sourceIndices.Length; i++)
                {
                    indices[firstIndex + i] = (short)(sourceIndices[i] + firstVertex);
                }
            }
        }

        /// <summary>
        /// Makes the buffers and the vertex declaration from what FillWithModel made. A model
        /// with no geometry gets none, as empty buffers cannot be made.
        /// </summary>
        public void Build()
        {
            VertexDeclaration = new VertexDeclaration(device, InstanceVertex.VertexElements);

            if (vertices.Length == 0 || indices.Length == 0)
            {
                VertexBuffer = null;
                IndexBuffer = null;
                return;
            }

            VertexBuffer = new VertexBuffer(device, vertices.Length * InstanceVertex.SizeInBytes, BufferUsage.WriteOnly);
            VertexBuffer.SetData(vertices);

            IndexBuffer = new IndexBuffer(device, indices.Length * sizeof(short), BufferUsage.WriteOnly, IndexElementSize.SixteenBits);
            IndexBuffer.SetData(indices);
        }
    }

    /// <summary>
    /// A VertexPositionNormalTextureBump bound to one bone: the copy's instance index.
    /// </summary>
    struct InstanceVertex
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;
        public Vector3 Tangent;
        public Vector3 Binormal;

        /// <summary>
        /// Four byte-sized bone indices, the first in the lowest byte: the instance index, then
        /// three unused zeros.
        /// </summary>
        public uint BlendIndices;

        /// <summary>
        /// (1, 0, 0, 0): the first bone alone moves the vertex.
        /// </summary>
        public Vector4 BlendWeights;

        /// <summary>
        /// 56 bytes of VertexPositionNormalTextureBump, 4 of indices, 16 of weights.
        /// </summary>
        public const int SizeInBytes = 76;

        public static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            new VertexElement(0, 24, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
            new VertexElement(0, 32, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Tangent, 0),
            new VertexElement(0, 44, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Binormal, 0),
            new VertexElement(0, 56, VertexElementFormat.Byte4, VertexElementMethod.Default, VertexElementUsage.BlendIndices, 0),
            new VertexElement(0, 60, VertexElementFormat.Vector4, VertexElementMethod.Default, VertexElementUsage.BlendWeight, 0)
        };
    }
}
