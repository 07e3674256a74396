/*
 * Flattens a model into one vertex array and one 16-bit index array for instancing. The
 * constructor walks every mesh and part, reads each mesh's raw vertex and index buffers into
 * reused scratch arrays, and moves each vertex into model space with its parent bone's absolute
 * transform. It emits triangle-list indices. Vertices are deduplicated by buffer index within a
 * mesh, so a vertex shared by several triangles of a mesh is copied once. The struct below defines
 * the byte layout that the buffer reads depend on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Geometry;
using ObmeDor.Sunburn;
using MVertex = ObmeDor.Sunburn.VertexPositionNormalTextureBump;


namespace ObmeDor.Sunburn
{
    /// <summary>
    /// Provides vertices and indices in a format expected by 
    /// IEffectInstanceSurfaceAllocator implementations to allocate instances 
    /// with.
    /// </summary>
    public class ModelInstanceSourceData : IInstanceSourceData
    {
        #region Fields
        /// <summary>
        /// The vertices that make up this soure.
        /// </summary>
        public VertexPositionNormalTextureBump[] Vertices { get { return _Vertices; } }

        /// <summary>
        /// The indices that make up this source.
        /// </summary>
        public short[] Indices { get { return _Indices; } }

        /// <summary>
        /// Replaced by the built arrays at the end of the constructor.
        /// </summary>
        private VertexPositionNormalTextureBump[] _Vertices = new VertexPositionNormalTextureBump[1];

        private short[] _Indices = new short[1];
        #endregion

        #region Instance Methods



        #region Initialization
        /// <summary>
        /// Constructs a new ModelInstanceSourceData from the given model.
        /// Every mesh is flattened into one vertex and index list, with the
        /// bone transforms applied to the vertices.
        /// </summary>
        /// <param name="model">
        /// The model to extract vertex and index data from.
        /// </param>
        public ModelInstanceSourceData(Model model)
        {
            List<VertexPositionNormalTextureBump> vertices = new List<VertexPositionNormalTextureBump>(256);
            List<short> indices = new List<short>(256);
            Dictionary<int, int> indexMap = new Dictionary<int, int>(256); // model-vertex-index -> our-vertex-index

            // Scratch buffers reused for every mesh and grown only when a mesh needs more room
            // than any earlier one.
            VertexPositionNormalTextureBump[] vertexData = new VertexPositionNormalTextureBump[1];
            short[] indexData = new short[1];
            Matrix[] absoluteBoneTransforms = new Matrix[model.Bones.Count];
            // Absolute transforms include every parent bone, so each mesh lands in model space
            // rather than in its bone's local space.
            model.CopyAbsoluteBoneTransformsTo(absoluteBoneTransforms);
            for (int meshIndex = 0; meshIndex < model.Meshes.Count; ++meshIndex)
            {
                ModelMesh mesh = model.Meshes[meshIndex];
                // The vertex count comes from the buffer's byte size: a 5600-byte buffer holds
                // 5600 / 56 = 100 vertices. This holds only if every vertex in the buffer uses the
                // 56-byte layout.
                int vertexCount = mesh.VertexBuffer.SizeInBytes / VertexPositionNormalTextureBump.SizeInBytes;
                // Indices are read as 16-bit values, two bytes each.
                int indexCount = mesh.IndexBuffer.SizeInBytes / sizeof(short);
                if (vertexData.Length < vertexCount) vertexData = new VertexPositionNormalTextureBump[vertexCount];
                if (indexData.Length < indexCount) indexData = new short[indexCount];
                mesh.VertexBuffer.GetData<VertexPositionNormalTextureBump>(vertexData, 0, vertexCount); // assumes 'VertexPositionNormalTextureBump'!
                mesh.IndexBuffer.GetData<short>(indexData, 0, indexCount);
                Matrix transform = absoluteBoneTransforms[mesh.ParentBone.Index];
                // Cleared for each mesh because the keys are positions in this mesh's vertex
                // buffer; the same number in another mesh names a different vertex.
                indexMap.Clear();
                for (int partIndex = 0; partIndex < mesh.MeshParts.Count; ++partIndex)
                {
                    ModelMeshPart part = mesh.MeshParts[partIndex];
                    // A part with a nonzero stream offset stops the whole construction with an
                    // exception.
                    if (part.StreamOffset != 0) throw new Exception("Stream offset not supported.");
                    // Reads three indices per primitive starting at StartIndex, so every part is
                    // treated as a triangle list.
                    for (int i = 0; i < part.PrimitiveCount * 3; ++i) // 3 == number of vertices for a triangle: hard-coded for per-triangle
                    {
                        // BaseVertex shifts the stored index into the buffer: with StartIndex 30,
                        // BaseVertex 100 and indexData[30] equal to 5, vertex 105 is used.
                        int index = indexData[i + part.StartIndex] + part.BaseVertex;
                        if (indexMap.ContainsKey(index)) indices.Add((short)indexMap[index]);
                        else
                        {
                            VertexPositionNormalTextureBump vert = vertexData[index];
                            // Position gets the full transform, including translation, while the
                            // direction vectors use TransformNormal, which ignores translation;
                            // all three are renormalized because scaling in the bone transform
                            // changes their length.
                            vert.Position = Vector3.Transform(vert.Position, transform);
                            vert.Normal = Vector3.TransformNormal(vert.Normal, transform);
                            vert.Tangent = Vector3.TransformNormal(vert.Tangent, transform);
                            vert.Binormal = Vector3.TransformNormal(vert.Binormal, transform);
                            vert.Normal.Normalize();
                            vert.Tangent.Normalize();
                            vert.Binormal.Normalize();
                            // The new vertex's index is the list count before the Add and is
                            // stored as a short, so the combined vertex count must stay within
                            // 32767 for the indices to be correct.
                            int vertexIndex = vertices.Count;
                            indexMap.Add(index, vertexIndex);
                            indices.Add((short)vertexIndex);
                            vertices.Add(vert);
                        }
                    }
                }
            }
            _Vertices = vertices.ToArray();
            _Indices = indices.ToArray();
        }

        #endregion
        #endregion
    }//ModelInstanceSourceData

    #region VertexPositionNormalTextureBump Class Stolen from AAC B7
    /// <summary>
    /// Copy of the AAC VertexPositionNormalTextureBump class.
    /// </summary>
    public struct VertexPositionNormalTextureBump
    {
        #region Fields
        /// <summary>
        /// Field order and sizes must match VertexElements and the 56-byte stride, because GetData
        /// copies raw buffer bytes into this struct.
        /// </summary>
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;
        public Vector3 Tangent;
        public Vector3 Binormal;

        /// <summary>
        /// Each Vector3 takes 12 bytes and the Vector2 takes 8, so Position 0, Normal 12,
        /// TextureCoordinate 24, Tangent 32 and Binormal 44 end at 56, the value of SizeInBytes.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            new VertexElement(0, 24, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
            new VertexElement(0, 32, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Tangent, 0),
            new VertexElement(0, 44, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Binormal, 0),
        };
        #endregion

 
        /// <summary>
        /// Size of one vertex in bytes.
        /// </summary>
        public static int SizeInBytes { get { return 56; } }
 
    }//VertexPositionNormalTextureBump
    #endregion
}//
